using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using MidaVex.Geometry;


namespace MidaVex.GdtAnalysis
{	
	/// <summary>
	/// A RPS constraint.
	/// </summary>
	[Guid("E2A68E74-FFD5-4d93-9EE9-9515A89F4BDB")]
	[CLSCompliant(true)]
	[ComVisible(true)]	
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("A RPS Constraint")]
	public class RpsConstraint : IDisposable
	{
            
        /// <summary>
        /// The RPS constraint type
        /// </summary>
        [Guid("E5B6E416-3062-4bc2-BFD3-DC0051E0119D")]
		[ComVisible(true)]		
		[Description("The RPS constraint type.")]
        public enum RpsConstraintType
        {
			/// <summary>
			/// Point constraint.
			/// </summary>
			[Description("The RpsConstraint is a point constraint.")]
            Point,
			/// <summary>
			/// Line constraint.
			/// </summary>
			[Description("The RpsConstraint is a line constraint.")]
            Line,
			/// <summary>
			/// Plane constraint.
			/// </summary>
			[Description("The RpsConstraint is a plane constraint.")]
            Plane
        }	
	
        #region Private Fields

		private GeoPoint	m_pNomPoint;
		private GeoUnitVector m_pNomVector;
		private GeoPoint	m_pActPoint;
        /// <summary>
        /// Point, Line and Plane take the implicit values 0, 1 and 2, which COM clients see.
        /// Reordering or inserting members changes those numbers.
        /// </summary>
        private RpsConstraintType m_constraintType;
		/// <summary>
		/// Null when the four-argument constructor is used, meaning no seed coordinates were given.
		/// </summary>
		private GeoPoint	m_pNomCoordinates;

        #endregion
		
		/// <summary>
		/// Datum constructor defining Nominal Point, Nominl Vector, and Actual Point
		/// </summary>
		/// <param name="nomPoint">The nominal point.</param>
		/// <param name="nomVector">The nominal vector.</param>
		/// <param name="actPoint">The actual point.</param>
		/// <param name="constraintType">The RpsPoint and RpsLine constraint type.</param>
		public RpsConstraint(GeoPoint nomPoint, GeoUnitVector nomVector, GeoPoint actPoint,RpsConstraintType constraintType)
		{
			// No argument is checked. Nulls are stored as given and later returned by the
			// properties.
			m_pNomPoint = nomPoint;
			m_pNomVector = nomVector;
			m_pActPoint = actPoint;
			m_constraintType = constraintType;
			// Explicit null marks that this constraint carries no nominal seed coordinates.
			m_pNomCoordinates = null;

		}

		/// <summary>
		/// Datum constructor defining Nominal Point, Nominal Vector, Actual Point, and Nominal Seed Transform Coordinates
		/// </summary>
		/// <param name="nomPoint">The nominal point.</param>
		/// <param name="nomVector">The nominal vector.</param>
		/// <param name="actPoint">The actual point.</param>
		/// <param name="nomCoordinates">The point coordinates in the nominal transform. Used to set the nominal seed transform.</param>
		/// <param name="constraintType">The RpsPoint and RpsLine constraint type.</param>
		public RpsConstraint(GeoPoint nomPoint, GeoUnitVector nomVector, GeoPoint actPoint, GeoPoint nomCoordinates,RpsConstraintType constraintType)
		{
			m_pNomPoint = nomPoint;
			m_pNomVector = nomVector;
			m_pActPoint = actPoint;
			m_constraintType = constraintType;
			m_pNomCoordinates = nomCoordinates;
		}

					

		#region Public Properties
		
		/// <summary>
		/// The nominal point.
		/// </summary>
		[Description("The nominal point.")]
		public GeoPoint NomPoint
		{
			get { return m_pNomPoint;}			
		}
		
		/// <summary>
		/// The nominal vector.
		/// </summary>
		[Description("The nominal vector.")]
		public GeoUnitVector NomVector
		{
			get { return m_pNomVector;}			
		}
		
		/// <summary>
		/// The actual point.
		/// </summary>
		[Description("The actual point.")]
		public GeoPoint ActPoint
		{
			get { return m_pActPoint; }			
		}

        /// <summary>
        /// The The constraint type.
        /// </summary>
        [Description("The The constraint type.")]
        public RpsConstraintType ConstraintType 
        {			
			get { return m_constraintType; }			
        }

		/// <summary>
		/// The point coordinates in the nominal transform, used to set the nominal seed transform.
		/// </summary>
		[Description("The point coordinates in the nominal transform, used to set the nominal seed transform.")]
		public GeoPoint NomCoordinates
		{
			// Callers must handle null here. It is null after the four-argument constructor and
			// after Dispose.
			get { return m_pNomCoordinates; }			
		}
		
		#endregion

        #region Dispose

        /// <summary>
        /// Disposes of the used resources.
        /// </summary>
        private void MyDispose()
        {
            MyCleanUp();
        }//end Dispose

		/// <summary>
		/// Cleans up used memory.
		/// </summary>
		private void MyCleanUp()
		{
			// Only the references are dropped, and the referenced objects are not disposed.
			// Afterwards the point and vector properties return null, while ConstraintType keeps
			// its value. The null checks make repeated calls harmless.
			if (m_pNomPoint!=null) m_pNomPoint = null;
			if (m_pNomVector!=null) m_pNomVector = null;
			if (m_pActPoint!=null) m_pActPoint = null;
			if (m_pNomCoordinates!=null) m_pNomCoordinates = null;
		}

		#endregion 

		#region IDisposable Members

		/// <summary>
		/// Overrided method to clean up used memory.
		/// </summary>
		/// <param name="disposing"></param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			// Both branches end in MyCleanUp, so the outcome is the same whether disposing is true
			// or false.
			if (disposing)
			{
				MyDispose();
			}
			else
			{
				MyCleanUp();
			}
		}

		/// <summary>
		/// Clean up used memory.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			// Runs after cleanup so that no finalizer repeats it for this object.
			GC.SuppressFinalize(this);
		}

		#endregion
  


	}

}//End MidaVex.GdtAnalysis

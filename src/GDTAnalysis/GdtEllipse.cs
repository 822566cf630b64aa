using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

using MidaVex.Geometry;
using MidaVex.GdtAnalysis;

namespace MidaVex.GdtAnalysis
{
#if ! CGDT_LIB_PROJECT

	/// <summary>
	/// An ellipse feature object.
	/// </summary>
	[ComVisible(true)]
	[Description("An ellipse feature object.")]
	[Guid("1EE01903-3C98-4E38-9370-DCB1CA81AEF3")]
	[CLSCompliant(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	unsafe public partial class GdtEllipse : GdtSimpleEllipse, IMeasurePoints, IConstructPoints, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// The method used to evaluate the feature.
		/// </summary>
		[ComVisible(true)]
		[Description("The method used to evaluate the feature.")]
		[Guid("E5F8DE0E-68AA-4810-9BFB-03ADC8647E12")]
		public enum GdtEllipseEvalTech
		{
			/// <summary>
			/// Computations are based on the least squares method.
			/// </summary>
			LeastSquares,
			/// <summary>
			/// Computations are based on the least squares method and using the high points only.
			/// </summary>
			LeastSquaresHighPoint,
			/// <summary>
			/// Computations are based on the minimum circumscribed method.
			/// </summary>
			MinimumCircumscribe,
			/// <summary>
			/// Computations are based on the maximum inscribed method.
			/// </summary>
			MaximumInscribe,
			/// <summary>
			/// Computations are based on the minimum separation method.
			/// </summary>
			MinimumSeparation,

			/// <summary>
			/// Computations are based on the least squares method using high points and high-point filtering by
			/// positive standard deviations.
			/// </summary>
			LeastSquaresHighPoint1Stddev,
			/// <summary>
			/// Computations are based on the least squares method using high points and high-point filtering by
			/// two standard deviations.
			/// </summary>
			LeastSquaresHighPoint2Stddev,
			/// <summary>
			/// Computations are based on the least squares method using high points and high-point filtering that
			/// halves the difference of the evaluated values and the minimum.
			/// </summary>
			LeastSquaresHighPointHalfway,
			/// <summary>
			/// Computations are based on the minimum separation method using high points.
			/// </summary>
			MinimumSeparationHighPoint,
			/// <summary>
			/// Computations are based on the minimum separation method using low points.
			/// </summary>
			MinimumSeparationLowPoint,
		}

		private static int m_version = 1;

		private global::GDTAnalysis.CGDTEllipse* m_pCGDTEllipse;

		/// <summary>
		/// Constructor.
		/// </summary>
		public GdtEllipse() : base()
		{
			bool constructed = false;
			try
			{
				// The 1128-byte size must match the size ReleaseNativeGdtEllipse frees.
				global::GDTAnalysis.CGDTEllipse* memory = (global::GDTAnalysis.CGDTEllipse*)Module1.@new(1128UL);
				bool initialized = false;
				try
				{
					m_pCGDTEllipse = (memory != null) ? Module1.ConstructEllipse(memory) : null;
					initialized = true;
				}
				finally
				{
					if (!initialized)
						Module1.delete(memory, 1128UL);
				}
				SetSimpleEllipse((global::GDTAnalysis.IGDTSimpleEllipse*) m_pCGDTEllipse);
				constructed = true;
			}
			finally
			{
				if (!constructed)
					base.Dispose(true);
			}
		}

		/// <summary>
		/// Get a copy of the probing points assigned to the feature.
		/// </summary>
		[Description("Get a copy of the probing points assigned to the feature.")]
		public virtual ProbePointCollection GetProbePoints()
		{
			return InternalGetProbePoints();
		}

        /// <summary>
        /// Add probing points to the feature.
        /// </summary>
        /// <param name="source">Teh source of the points, e.g. <see cref="ProbeRoutine.Points"/>.</param>
        [ComVisible(false)]
        public virtual void SetProbePoints(IProbePointAccess source)
        {
            InternalSetProbePoints(source);
        }

		/// <summary>
		/// Add probing points to the feature.
		/// </summary>
		[Description("Add probing points to the feature.")]
		public virtual void SetProbePoints(ProbePointCollection pts)
		{
			InternalSetProbePoints(pts);
		}

		/// <summary>
		/// Get a copy of the compensated points assigned to the feature.
		/// </summary>
		[Description("Get a copy of the compensated points assigned to the feature.")]
		public virtual CompPtCollection GetCompPts()
		{
			return InternalGetCompPts();
		}

        /// <summary>
        /// Add compensated points to the feature.
        /// </summary>
        /// <param name="source">The source with the points, e.g. <see cref="CompensatedPoints.Points"/></param>
        [ComVisible(false)]
        public virtual void SetCompPts(ICompPointAccess source)
        {
            InternalSetCompPoints(source);
        }

		/// <summary>
		/// Add compensated points to the feature.
		/// </summary>
		[Description("dd compensated points to the feature.")]
		public virtual void SetCompPts(CompPtCollection pts)
		{
			InternalSetCompPoints(pts);
		}

        /// <summary>
        /// Get the selected probe point.
        /// </summary>
        /// <param name="index">The zero-based index of probe point.</param>
        /// <param name="nomPointX">Receives the coordinates of the nominal point.</param>
        /// <param name="nomPointY">Receives the coordinates of the nominal point.</param>
        /// <param name="nomPointZ">Receives the coordinates of the nominal point.</param>
        /// <param name="nomNormalI">Receives the components of the nominal normal vector.</param>
        /// <param name="nomNormalJ">Receives the components of the nominal normal vector.</param>
        /// <param name="nomNormalK">Receives the components of the nominal normal vector.</param>
        /// <param name="actPointX">Receives the coordinates of the actual point.</param>
        /// <param name="actPointY">Receives the coordinates of the actual point.</param>
        /// <param name="actPointZ">Receives the coordinates of the actual point.</param>
        /// <param name="actNormalI">Receives the components of the actual normal vector.</param>
        /// <param name="actNormalJ">Receives the components of the actual normal vector.</param>
        /// <param name="actNormalK">Receives the components of the actual normal vector.</param>
        /// <param name="rubyRadius">Receives the ruby radius. The ruby radius is already subtracted from the actual
        /// coordinates.</param>
        /// <remarks>The coordinates are returned in the service coordinate system. The coordinate system including
        /// any feature local coordinate systems is returned in <see cref="ProbePoints.ServiceToRoot"/>.</remarks>
        [ComVisible(false)]
        public virtual void GetProbePoint(int index,
            ref double nomPointX, ref double nomPointY, ref double nomPointZ,
            ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK,
            ref double actPointX, ref double actPointY, ref double actPointZ,
            ref double actNormalI, ref double actNormalJ, ref double actNormalK,
			ref double rubyRadius)
        {
            InternalGetProbePoint(index, ref nomPointX, ref nomPointY, ref nomPointZ,
				ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ,
				ref actNormalI, ref actNormalJ, ref actNormalK, ref rubyRadius);
        }

        /// <summary>
        /// Get the selected compensated point.
        /// </summary>
        /// <param name="index">The zero-based index of probe point.</param>
        /// <param name="nomPointX">Receives the coordinates of the nominal point.</param>
        /// <param name="nomPointY">Receives the coordinates of the nominal point.</param>
        /// <param name="nomPointZ">Receives the coordinates of the nominal point.</param>
        /// <param name="nomNormalI">Receives the components of the nominal normal vector.</param>
        /// <param name="nomNormalJ">Receives the components of the nominal normal vector.</param>
        /// <param name="nomNormalK">Receives the components of the nominal normal vector.</param>
        /// <param name="actPointX">Receives the coordinates of the actual point.</param>
        /// <param name="actPointY">Receives the coordinates of the actual point.</param>
        /// <param name="actPointZ">Receives the coordinates of the actual point.</param>
        /// <param name="actNormalI">Receives the components of the actual normal vector.</param>
        /// <param name="actNormalJ">Receives the components of the actual normal vector.</param>
        /// <param name="actNormalK">Receives the components of the actual normal vector.</param>
        /// <remarks>The coordinates are returned in the service coordinate system. The coordinate system including
        /// any feature local coordinate systems is returned in <see cref="CompensatedPoints.ServiceToRoot"/>.</remarks>
        [ComVisible(false)]
        public virtual void GetCompPoint(int index,
            ref double nomPointX, ref double nomPointY, ref double nomPointZ,
            ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK,
            ref double actPointX, ref double actPointY, ref double actPointZ,
            ref double actNormalI, ref double actNormalJ, ref double actNormalK)
        {
            InternalGetCompPoint(index, ref nomPointX, ref nomPointY, ref nomPointZ,
                ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ,
                ref actNormalI, ref actNormalJ, ref actNormalK);
        }

        /// <summary>
        /// Copy the compensated points to a data array.
        /// </summary>
        /// <param name="startIndex">The zero-based index of the point to start with.</param>
        /// <param name="count">How many points to copy.</param>
        /// <param name="flags">Specifies which components to copy.</param>
        /// <returns>The number of entries per point is the number of enabled coordinates, 
        /// the nominal normals,  and the radius,
        /// so between 2 and 10. The last copied point may be partial.
        /// </returns>
        [ComVisible(false)]
        public virtual double[] GetCompPoints(int startIndex, int count, CompPtFlags flags)
        {
            return InternalGetCompPts(startIndex, count, flags);
        }

		/// <summary>
		/// Connect this object with an external object that provides nominal and compensated points.
		/// </summary>
		/// <remarks>The source is called back to get the points. 
		/// This feature is disconnected when the referenced object deleted itself or the referenced object
		/// was successfully closed.</remarks>
        [ComVisible(false)]
        unsafe public virtual void SetExternalSource(global::GDTAnalysis.IProbeAndCompPointExternalSource* probeAndCompPoints)
		{
            InternalSetExternalSource(probeAndCompPoints);
		}

		/// <summary>
		/// Connect this object with an external object that provides nominal and compensated points.
		/// </summary>
		/// <remarks>The source is called back to get the points. 
		/// This feature is disconnected when the referenced object deleted itself or the referenced object
		/// was successfully closed.</remarks>
        [ComVisible(false)]
        public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
        {
            InternalSetExternalSource(probeAndCompPoints);
        }

		/// <summary>
		/// Returns an integer identifying the object to the implementation of <see cref="IGdtPersistance"/>.
		/// </summary>
		/// <returns>An identifier that must be different for every class.</returns>
        [ComVisible(false)]
		public override int GetVersion()
		{
			return m_version;
		}
		
		/// <summary>
		/// Returns a collection of strings to be saved to a file.
		/// </summary>
        /// <returns>A collection of objects that do not implement <see cref="IGdtPersistance"/>.</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			GdtPersistancePairCollection c = base.GetStrings();
			return c;
		}
		
		/// <summary>
		/// Returns a collection of integers to be saved to a file.
		/// </summary>
        /// <returns>A collection of objects that do not implement <see cref="IGdtPersistance"/>.</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection c = base.GetIntegers();

			c.Add(new GdtPersistancePair("EvalTech", (int) DesiredComputationTechnique));
			c.Add(new GdtPersistancePair("IsInner", IsInner ? 1 : 0));
			c.Add(new GdtPersistancePair("RequiredSolvedAs", (int) RequiredSolvedAs));

			return c;
		}
		
		/// <summary>
		/// Returns a collection of doubles to be saved to a file.
		/// </summary>
        /// <returns>A collection of objects that do not implement <see cref="IGdtPersistance"/>.</returns>
        [ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection c = base.GetDoubles();
			return c;
		}

		/// <summary>
		/// Returns a collection of implementations of <see cref="IGdtPersistance"/> to be saved to a file.
		/// </summary>
        /// <returns>A collection of objects that do not implement <see cref="IGdtPersistance"/>.</returns>
        [ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			GdtPersistancePairCollection c = base.GetFeatures();
			return c;
		}

		/// <summary>
		/// Returns a collection of annotations to be saved to a file.
		/// </summary>
        /// <returns>A collection of objects that do not implement <see cref="IGdtPersistance"/>.</returns>
        [ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			GdtPersistancePairCollection c = base.GetAnnotations();
			return c;
		}

		/// <summary>
		/// Returns a collection of related objects to be saved to a file.
		/// </summary>
        /// <returns>A collection of objects that do not implement <see cref="IGdtPersistance"/>.</returns>
        [ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection c = base.GetRelatedObjects();
			return c;
		}

		/// <summary>
		/// Update the features referenced by this object during restoring from a file.
		/// </summary>
        /// <returns>A collection of objects that do not implement <see cref="IGdtPersistance"/>.</returns>
		/// <param name="current">The current collection with features.</param>
        [ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return base.ReferencedFeatures(current);
		}

		/// <summary>
		/// Update the annotations referenced by this object during restoring from a file.
		/// </summary>
        /// <returns>A collection of objects that do not implement <see cref="IGdtPersistance"/>.</returns>
		/// <param name="current">The current collection with annotations.</param>
        [ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return base.ReferencedAnnotations(current);
		}

		/// <summary>
		/// Reset the object with the properties of the input version. Return <c>true</c> on success and <c>false</c>
		/// if the data cannot be interpreted. For example, a <c>tag</c> was missing or the values were not consistent.
		/// </summary>
        [ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version,
						GdtPersistancePairCollection integers,
						GdtPersistancePairCollection doubles,
						GdtPersistancePairCollection strings,
						GdtPersistancePairCollection features,
						GdtPersistancePairCollection annotations,
						GdtPersistancePairCollection relatedobjects)
		{
			if (version != m_version)
				return false;

			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				return false;

			int found = 0;

			// retrieve integers

			GdtPersistancePair p;
			for (int i = 0; integers != null && i < integers.Count; ++ i)
			{
				p = integers[i];
				if (p.Name.CompareTo("EvalTech") == 0)
				{
					++found;
					this.DesiredComputationTechnique = (GdtEllipse.GdtEllipseEvalTech) p.NamedObject;
				}
				else if (p.Name.CompareTo("IsInner") == 0)
				{
					++found;
					bool o = ((int) p.NamedObject != 0);
					this.IsInner = o;
				}
				else if (p.Name.CompareTo("RequiredSolvedAs") == 0)
				{
					++found;
					this.RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs) p.NamedObject;
				}
				if (found >= 3)
					break;
			}

			return true;
		}

		/// <summary>
		/// GDT system internal method, you do not need to call it.
		/// </summary>
		/// <returns>A string describing this kind of objects.</returns>
		[Description("A string describing the object type")]
		override public string ToString()
		{
			return Module1.ResourceString("IDS_ELLIPSE");
		}

		private void CleanupGdtEllipse()
		{
			ReleaseNativeGdtEllipse();
		}

		/// <summary>
		///   The method used to compute the feature.
		/// </summary>
		[Description("The method used to compute the feature.")]
		public unsafe GdtEllipseEvalTech DesiredComputationTechnique
		{
			get { return m_pCGDTEllipse != null ? (GdtEllipseEvalTech)m_pCGDTEllipse->EvalTech : GdtEllipseEvalTech.LeastSquares; }
			set { if (m_pCGDTEllipse != null) m_pCGDTEllipse->EvalTech = (int)value; }
		}

		/// <summary>
		///   The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeatureSolvedAs RequiredSolvedAs
		{
			get { return m_pCGDTEllipse != null ? (GdtFeatureSolvedAs)m_pCGDTEllipse->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
			set { if (m_pCGDTEllipse != null) m_pCGDTEllipse->RequiredSolvedAs = (int)value; }
		}

		/// <summary>
		///   True if the ellipse is a hole, false if pin.
		/// </summary>
		[Description("True if the ellipse is a hole, false if pin.")]
		public unsafe bool IsInner
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get { return m_pCGDTEllipse != null ? m_pCGDTEllipse->IsInner : true; }
			set { if (m_pCGDTEllipse != null) m_pCGDTEllipse->IsInner = value; }
		}

		/// <summary>
		///   Destroys the native ellipse and frees its 1128-byte block.
		/// </summary>
		private unsafe void ReleaseNativeGdtEllipse()
		{
			if (m_pCGDTEllipse != null)
			{
				Module1.ReleaseObject(m_pCGDTEllipse, 1128UL);
				m_pCGDTEllipse = null;
			}
		}

        [HandleProcessCorruptedStateExceptions]
		unsafe protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					CleanupGdtEllipse();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					ReleaseNativeGdtEllipse();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

#endif // CGDT_LIB_PROJECT

}

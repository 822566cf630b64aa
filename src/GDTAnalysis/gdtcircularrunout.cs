using System.ComponentModel;
using System.Runtime.InteropServices;
using System;

namespace MidaVex.GdtAnalysis {
	/// <summary>
	///    <para>A circular runout tolerance object.</para>
	/// </summary>
	[
		CLSCompliant(true),
		Description("A circular runout tolerance object."),
		ComVisible(true),
		ClassInterface(ClassInterfaceType.AutoDual),
		Guid("6934D645-927F-4602-9F11-9307C79067D3")
	]
	public partial class GdtCircularRunout : GdtWithDatums, ICloneable, IGdtPersistance {
		#region Internal Data

		// pointer to the CircularRunout core object.
		private unsafe global::GDTAnalysis.CGDTCircularRunout *m_pCGDTCircularRunout;
		#endregion


		#region Constructors
		/// <summary>
		/// Default Constructor
		/// </summary>
		unsafe public GdtCircularRunout() {
			// If the core object is created but SetWithDatums throws, Dispose(true) is run so the
			// base can release what it was given before the exception is rethrown unchanged.
			try {
				global::GDTAnalysis.CGDTCircularRunout* pNative = (global::GDTAnalysis.CGDTCircularRunout*)Module1.@new(1496ul);
				try {
					m_pCGDTCircularRunout = (pNative != null) ? Module1.ConstructCircularRunout(pNative) : null;
				} catch {
					Module1.delete(pNative, 1496ul);
					throw;
				}
				SetWithDatums((global::GDTAnalysis.IGDTWithDatums*)m_pCGDTCircularRunout);
			} catch {
				this.Dispose(true);
				throw;
			}
		}
		#endregion

		#region static helper data structures and methods
		/// <summary>
		/// The version number of this object
		/// </summary>
		static int m_version = 1;	//The version number for this object persistance
		#endregion

		#region ICloneable Members
		#endregion

		#region IGdtPersistance non interface methods
		/// <summary>
		/// <para>Required for IGdtPersistance interface.  Returns the version number of
		/// this GdtItem.</para>
		/// </summary>
		/// <returns>The version number of this GdtItem.</returns>
		[ComVisible(false)]
		public override int GetVersion() {
			// LoadObject rejects any other version, so raising this value makes previously saved
			// objects fail to load unless LoadObject is taught the old layout.
			return(m_version);
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings() {
			GdtPersistancePairCollection strings = base.GetStrings();

			return strings;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers() {
			GdtPersistancePairCollection integers = base.GetIntegers();


			return integers;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles() {
			GdtPersistancePairCollection doubles = base.GetDoubles();

			// Assigning the double to a ValueType boxes it; LoadObject unboxes with (double),
			// which works only because a double was boxed here.
			ValueType tempdbl;
			// The names written here must match the names LoadObject looks for; renaming one side
			// silently drops the value on reload.
			doubles.Add(new GdtPersistancePair("Tolerance", tempdbl = Tolerance));

			doubles.Add(new GdtPersistancePair("CrossSectionCriteria", tempdbl = CrossSectionCriteria));

			return doubles;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures() {
			GdtPersistancePairCollection features = base.GetFeatures();

			return features;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations() {
			GdtPersistancePairCollection annotations = base.GetAnnotations();

			return annotations;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects() {
			GdtPersistancePairCollection related = base.GetRelatedObjects();

			// Saved under the name LoadObject reads back; a null vector is stored as is and set
			// back as null on load.
			related.Add(new GdtPersistancePair("NonSurfaceNormalEvaluationVector", GetNonSurfaceNormalEvaluationVector()));

			return related;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) {
			return base.ReferencedFeatures(current);
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) {
			return base.ReferencedAnnotations(current);
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers,
			GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings,
			GdtPersistancePairCollection features, GdtPersistancePairCollection annotations,
			GdtPersistancePairCollection relatedobjects) {
			//Check if provided with correct version number
			if(version != m_version) {
				return(false);
			}

			//Load base class
			if(base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false) {
				return (false);
			}

			int i;
			int iters = 0;
			GdtPersistancePair pair;
			//Retrieve the values relating to the underlying Tolerance object
			for(i = 0; (doubles != null) && (i < doubles.Count); i++) {
				pair = doubles[i];
				if(pair.Name.CompareTo("Tolerance") == 0) {
					iters++;
					// Throws InvalidCastException if the stored value is not a boxed double, for
					// example a boxed int or float.
					Tolerance = (double)pair.NamedObject;
				}
				else if(pair.Name.CompareTo("CrossSectionCriteria") == 0) {
					iters++;
					CrossSectionCriteria = (double)pair.NamedObject;
				}
				// Stops after two matches, so if a name is repeated the first entries win and
				// later ones may never be read.
				if(iters >= 2) { break; }
			}

			iters = 0;
			for(i = 0; (relatedobjects != null) && (i < relatedobjects.Count); i++) {
				GdtPersistancePair pair2 = relatedobjects[i];
				if(pair2.Name.CompareTo("NonSurfaceNormalEvaluationVector") == 0) {
					iters++;
					// A value of another type becomes null through "as" and is passed on as null
					// rather than throwing.
					SetNonSurfaceNormalEvaluationVector(pair2.NamedObject as Geometry.GeoUnitVector);
				}
				if(iters >= 1) { break; }
			}

			return(true);
		}
		#endregion

		#region Results
		/// <summary>
		/// The results of the last evaluation, one per evaluated section.
		/// </summary>
		[
			Description("The results of the last evaluation, one per evaluated section.")
		]
		public GdtCircularRunoutResultCollection GetResults() {
			GdtCircularRunoutResultCollection results = new GdtCircularRunoutResultCollection();
			for(int i = 0; i < ResultCount; i++) {
				// Each result holds the measured deviation of its section.
				results.Add(new GdtCircularRunoutResult(GetResultFeature(i), GetResultValue(i, 0), GetResultPoints(i)));
			}
			return results;
		}
		#endregion

		#region Non-interface methods
		/// <summary>
		///    <para>A string describing the object
		///       type</para>
		/// </summary>
		/// <returns><para>This model type</para></returns>
		/// <remarks>
		/// This method should not be invoked directly.  Instead, it should be invoked
		/// via the static <see cref="System.Convert.ToString"/> method to manage any null reference
		/// exceptions which may occur.
		/// </remarks>
		[
			Description("A string describing the object type")
		]
		public override string ToString() {
			return Module1.ResourceString("IDS_CIRCULARRUNOUT");
		}
		#endregion

		#region DisposePattern
		void Dispose_True_CompleteCase()
		{
			Dispose_True_NonObservingCase();
		}

		/// <summary>
		/// Releases the native circular runout with the size it was allocated with.
		/// </summary>
		unsafe void Dispose_True_NonObservingCase()
		{
			global::GDTAnalysis.CGDTCircularRunout* pNative = m_pCGDTCircularRunout;
			if (pNative != null) {
				m_pCGDTCircularRunout = null;
				Module1.ReleaseObject(pNative, 1496ul);
			}
		}

		[
			System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions(),
		]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool Explicitly)
		{
			if(Explicitly)
			{
			    // The base dispose sits in finally so it runs even if this class's own cleanup
			    // throws.
			    try
			    {
			        Dispose_True_CompleteCase();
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
					Dispose_True_NonObservingCase();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		#endregion
	}
}

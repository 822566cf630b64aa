using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// Dimension object for computing cone angle.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual), Guid("88FC3B7E-C3A8-44f0-9D11-592FB40E1E97"), ComVisible(true)]
	[CLSCompliant(true), Description("A cone angle tolerance object.")]
	public partial class GdtConeAngle : GdtDimensionTolerance, ICloneable, IGdtPersistance
	{
		// Members
		private static int m_version = 1;

		/// <summary>
		/// The native cone angle object.
		/// </summary>
		private unsafe CGDTConeAngle* m_pCGDTConeAngle;

		/// <summary>
		/// Constructor.
		/// </summary>
		public GdtConeAngle()
		{
            // The native object starts at zero so that a failure before or during allocation
            // leaves a pointer the cleanup path can test.
            unsafe
            {
                bool bError = true;
                m_pCGDTConeAngle = (CGDTConeAngle*)IntPtr.Zero;
                try
                {
                    CGDTConeAngle* memory = (CGDTConeAngle*)Module1.@new(Module1.ConeAngleSize);
                    bool constructed = false;
                    try
                    {
                        m_pCGDTConeAngle = memory != null ? Module1.ConstructConeAngle(memory) : null;
                        constructed = true;
                    }
                    finally
                    {
                        // The block is freed here only when the construction threw.
                        if (!constructed)
                            Module1.delete(memory, Module1.ConeAngleSize);
                    }
                    if (m_pCGDTConeAngle != (CGDTConeAngle*)IntPtr.Zero)
                        m_pCGDTConeAngle->AddRef();

                    // The base class takes the same native object as its dimension tolerance, so
                    // the base and derived views share one native instance.
                    SetDimensionTolerance((IGDTDimensionTolerance*)m_pCGDTConeAngle);

                    // Reached only when every step above succeeded; any exception leaves bError
                    // true and the finally block disposes the half-built object.
                    bError = false;
                }
                finally
                {
                    if (bError)
                        (this as IDisposable).Dispose();
                }
            }
		}

		/// <summary>
		/// The state of the attached native coneangle, null while detached.
		/// </summary>
		private unsafe ConeAngleState ConeAngleState
		{
			get { return Module1.GetState<ConeAngleState>(m_pCGDTConeAngle); }
		}

		/// <summary>
		/// True if the half angle of the cone is toleranced rather than the full angle.
		/// </summary>
		[Description("True if the half angle of the cone is toleranced rather than the full angle.")]
		public bool IsHalfAngle
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				ConeAngleState state = ConeAngleState;
				return (state != null && state.IsHalfAngle);
			}
			[param: MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				ConeAngleState state = ConeAngleState;
				if (state != null)
					state.IsHalfAngle = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>
		/// The results of the last evaluation: each holds the measured angle and the angle out of
		/// tolerance.
		/// </summary>
		[Description("The results of the last evaluation, one per evaluated feature.")]
		public GdtConeAngleResultCollection GetResults()
		{
			GdtConeAngleResultCollection results = new GdtConeAngleResultCollection();
			foreach (ToleranceResult r in LastResults)
				results.Add(new GdtConeAngleResult(ResultValues.Feature(r), ResultValues.Value(r, 0), ResultValues.Value(r, 1)));
			return (results);
		}

		/// <summary>
		/// Get the version of the persistance data associated with this object.
		/// </summary>
		[ComVisible(false)]
		public override int GetVersion()
		{
			return (m_version);
		}

		/// <summary>
		/// Get all of the strings that can be saved to storage from a GdtConeAngle object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			return (base.GetStrings());
		}

		/// <summary>
		/// Get all of the integers that can be saved to storage from a GdtConeAngle object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			// The base integers come first and IsHalfAngle is appended, so a saved file holds the
			// base values plus this one flag.
			GdtPersistancePairCollection coll = base.GetIntegers();

			// The flag is stored as 1 or 0 because the integer collection holds only whole
			// numbers; LoadObject reads any nonzero value as true.
			coll.Add( new GdtPersistancePair("IsHalfAngle", (IsHalfAngle ? 1 : 0)));

			return (coll);
		}

		/// <summary>
		/// Get all of the doubles that can be saved to storage from a GdtConeAngle object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			return (base.GetDoubles());
		}

		/// <summary>
		/// Get all of the features that can be saved to storage from a GdtConeAngle object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			return (base.GetFeatures());
		}

		/// <summary>
		/// Get all of the annotations that can be saved to storage from a GdtConeAngle object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return (base.GetAnnotations());
		}

		/// <summary>
		/// Get all of the related objects that can be saved to storage from a GdtConeAngle object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			return (base.GetRelatedObjects());
		}

		/// <summary>
		/// Adds all referenced feature objects which can be saved to file.
		/// </summary>
		/// <param name="current">Specifies the collection which should be updated with referenced feature objects.</param>
		/// <returns>Returns a GdtPersistancePairCollection object containing a list of objects that should be saved to file.</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return (base.ReferencedFeatures(current));
		}

		/// <summary>
		/// Adds all referenced annotation objects which can be saved to file.
		/// </summary>
		/// <param name="current">Specifies the collection which should be updated with referenced annotation objects.</param>
		/// <returns>Returns a GdtPersistancePairCollection object containing a list of annotation objects that should be saved to file.</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return (base.ReferencedAnnotations(current));
		}

		/// <summary>
		/// Load all valid persistance data into this GdtConeAngle object.
		/// </summary>
		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// Data written under any other version number is refused outright rather than read in
			// part.
			if (version != m_version)
				return (false);

			// The base data must load first; if it fails, nothing of this class's own data is
			// applied.
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				return (false);

			// Load integers
			int nFoundCount = 0;
			// A null integer collection is treated as empty, so IsHalfAngle keeps its current
			// value.
			for (int i = 0; integers != null && i < integers.Count; i++)
			{
				GdtPersistancePair pair = integers[i];
				if (pair.Name.CompareTo("IsHalfAngle") == 0)
				{
					nFoundCount++;

					IsHalfAngle = (((int)pair.NamedObject) != 0);
				}
				// Only one integer belongs to this class, so the scan stops at the first match; a
				// duplicate later entry is never read.
				if (nFoundCount >= 1)
					break;
			}

			return (true);
		}

		/// <summary>
		/// Returns a string representing the object.
		/// </summary>
		[Description("A string describing the object type")]
		public override string ToString()
		{
			return (Module1.ResourceString("IDS_CONEANGLE"));
		}

		/// <summary>
		/// Releases the native cone angle object.
		/// </summary>
		/// <param name="disposing">Specifies a value indicating whether the method was called by the IDisposable.Dispose method.</param>
		/// <summary>
		/// Drops the reference taken in the constructor; the last reference frees the native
		/// object with the size it was allocated with.
		/// </summary>
		private unsafe void ReleaseNativeObject()
		{
			CGDTConeAngle* p = m_pCGDTConeAngle;
			m_pCGDTConeAngle = null;
			if (p != null)
				p->Release();
		}

		protected override void Dispose(bool disposing)
		{
			// The native cone angle is released in the try so that base.Dispose still runs if the
			// release throws.
			try
			{
				ReleaseNativeObject();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}
}

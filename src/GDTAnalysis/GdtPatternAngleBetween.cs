using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>A pattern angle between dimension tolerance object.</summary>
	[ComVisible(true)]
	[Guid("908E1967-E086-41AE-8070-54D03265BCA7")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[CLSCompliant(true)]
	[Description("A pattern angle between dimension tolerance object.")]
	public partial class GdtPatternAngleBetween : GdtDimensionTolerance, ICloneable, IGdtPersistance
	{
		private unsafe CGDTPatternAngleBetween* m_pCGDTPatternAngleBetween;

		/// <summary>
		/// Version number written with saved data and required on load.
		/// </summary>
		private static int m_version = 1;

		public GdtPatternAngleBetween()
		{
			bool blnOperationSucceeded = false;

			try
			{
				unsafe
				{
					// Native storage is allocated with a fixed size of 376 bytes; the same size
					// must be passed to Delete if construction fails.
					CGDTPatternAngleBetween* pAllocated = (CGDTPatternAngleBetween*)Module1.@new(376ul);
					CGDTPatternAngleBetween* pConstructed;
					bool blnConstructed = false;
					try
					{
						// A null allocation leaves the pointer null rather than constructing into
						// it.
						pConstructed = pAllocated != null ? Module1.ConstructPatternAngleBetween(pAllocated) : null;
						blnConstructed = true;
					}
					finally
					{
						// Frees the raw allocation only when the native constructor throws, so
						// memory obtained from @new is not leaked before ownership passes to this
						// object.
						if (!blnConstructed) Module1.delete(pAllocated, 376ul);
					}
					m_pCGDTPatternAngleBetween = pConstructed;
					// Registers the native object with the base class under its tolerance
					// interface, so inherited members work on this object.
					SetDimensionTolerance((IGDTDimensionTolerance*)m_pCGDTPatternAngleBetween);
				}
				blnOperationSucceeded = true;
			}
			finally
			{
				// If any step fails, the base class releases whatever was set up so far.
				if (!blnOperationSucceeded) base.Dispose(true);
			}
		}

		[ComVisible(false)]
		public override int GetVersion()
		{
			return m_version;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			return base.GetStrings();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			return base.GetIntegers();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			return base.GetDoubles();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			return base.GetFeatures();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return base.GetAnnotations();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			return base.GetRelatedObjects();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return base.ReferencedFeatures(current);
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return base.ReferencedAnnotations(current);
		}

		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// Saved data from any other version is rejected, and false is returned without
			// loading.
			if(version!=m_version)
				return false;
			return base.LoadObject(version,integers,doubles,strings,features,annotations,relatedobjects);
		}

		/// <summary>
		/// The results of the last evaluation: each holds the nominal angle, the measured angle
		/// between a member and the one before it and the angle out of tolerance.
		/// </summary>
		[Description("The results of the last evaluation, one per pair of neighbouring members.")]
		public GdtAngleBetweenResultCollection GetResults()
		{
			return GdtAngleBetweenResultCollection.Of(LastResults);
		}

		/// <summary>A string describing the object type</summary>
		[Description("A string describing the object type")]
		public override string ToString()
		{
			return Module1.ResourceString("IDS_PATTERNANGLEBETWEEN");
		}

		private void DisposeUnmanagedResources()
		{
			DeleteNativeObject();
		}

		/// <summary>
		/// Releases the native pattern angle between with the size it was allocated with.
		/// </summary>
		private unsafe void DeleteNativeObject()
		{
			CGDTPatternAngleBetween* p = m_pCGDTPatternAngleBetween;
			m_pCGDTPatternAngleBetween = null;
			Module1.ReleaseObject(p, 376ul);
		}

		/// <summary>Disposes the GdtPatternAngleBetween object</summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// Both branches free the native object before the base class runs; only the flag
			// passed to the base differs.
			if(disposing)
			{
				try
				{
					DisposeUnmanagedResources();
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
					DisposeUnmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}
}

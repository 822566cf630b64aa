using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// The result type for an angle measurement.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual), Guid("B96EAE42-07EC-40ed-819A-E9903639A32B"), ComVisible(true)]
	[CLSCompliant(true), Description("An angle size tolerance result.")]
	public class GdtAngleSizeResult : IDisposable
	{
		// Members
		private GdtFeature m_pFeature;
		/// <summary>
		/// Both values are fixed at construction; this class exposes no setter for them.
		/// </summary>
		private double m_dMeasuredResult;
		private double m_dAngleOutOfTol;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <remarks>
		/// Do not use this constructor.
		/// </remarks>
		public GdtAngleSizeResult(GdtFeature feat, double measuredResult, double angleOutOfTol)
		{
			m_pFeature = feat;
			m_dMeasuredResult = measuredResult;
			m_dAngleOutOfTol = angleOutOfTol;
		}

		/// <summary>
		/// Gets the feature on the angle.
		/// </summary>
		[Description("The feature used to compute the angle result.")]
		public GdtFeature Feature
		{
			get
			{
				return (m_pFeature);
			}
		}

		/// <summary>
		/// Gets the angle measurement for the feature.
		/// </summary>
		[Description("The measured angle result for this feature.")]
		public double MeasuredResult
		{
			get
			{
				return (m_dMeasuredResult);
			}
		}

		/// <summary>
		/// Gets the angle out of tolerance for the feature.
		/// </summary>
		[Description("The measured angle out of tolerance for this feature.")]
		public double AngleOutOfTol
		{
			get
			{
				return (m_dAngleOutOfTol);
			}
		}
		#region IDisposable Members

		/// <summary>
		/// Implement the IDisposable method Dispose necessary to free up unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose method, do not call this method directly.
		/// </summary>
		/// <param name="disposing">Specifies a value indicating whether the method was called by the IDisposable.Dispose method.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Dispose only drops the feature reference; the feature object itself is left alive
			// for its other owners.
			m_pFeature = null;
		}
		#endregion
	}
	/// <summary>
	/// A collection of GdtAngleSizeResult objects.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual), Guid("F6086168-8A88-4e97-8039-734D4DE7C48A"), ComVisible(true)]
	[CLSCompliant(true), Description("A collection of angle size result objects.")]
	public class GdtAngleSizeResultCollection: System.Collections.CollectionBase, IDisposable
	{
		/// <summary>
		/// Default constructor for a angle size result object.
		/// </summary>
		public GdtAngleSizeResultCollection()
		{
		}

		/// <summary>
		/// Retrieve the value at the specified index.
		/// </summary>
		[Description("Retrieves a specific angle size result from the collection by index.")]
		public GdtAngleSizeResult this[int index] 
		{  
			get  
			{ 
				return ((GdtAngleSizeResult)  (InnerList[index]));  
			}
		}

		/// <summary>
		/// Will add a GdtAngleSizeResult object to the collection.
		/// </summary>
		[Description("Will add an angle size result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the cone angle object.")]
		public int Add(GdtAngleSizeResult obj)
		{  
			return InnerList.Add(obj);
		}

		/// <summary>
		/// Return the index of the given object.
		/// </summary>
		[Description("Returns the index of a given angle size result object.")]
		public int IndexOf(GdtAngleSizeResult value)
		{ 
			return InnerList.IndexOf(value); 
		}

		/// <summary>
		/// The given object is in the collection.
		/// </summary>
		[Description("Returns true if the given angle size result object is in the collection")]
		public bool Contains(GdtAngleSizeResult value)
		{ 
			return InnerList.Contains(value); 
		}

#region IDisposable Members
		/// <summary>
		/// Implement the IDisposable method Dispose necessary to free up unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			
			GC.SuppressFinalize (this);
		}

		/// <summary>
		/// Dispose method, do not call this method directly.
		/// </summary>
		/// <param name="disposing">Specifies a value indicating whether the method was called by the IDisposable.Dispose method.</param>
		protected virtual void Dispose(bool disposing)
		{
		}
#endregion
	}
	/// <summary>
	/// Dimension object for computing angle size.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual), Guid("6381B38A-FE3B-44d9-AB80-946DE1E45287"), ComVisible(true)]
	[CLSCompliant(true), Description("An angle size tolerance object.")]
	public partial class GdtAngleSize : GdtDimensionTolerance, ICloneable, IGdtPersistance
	{
		// Members
		private static int m_version = 1;

		/// <summary>
		/// The native angle size object.
		/// </summary>
		private unsafe CGDTAngleSize* m_pCGDTAngleSize;

		/// <summary>
		/// Constructor.
		/// </summary>
		public GdtAngleSize()
		{
            // The native angle size starts at zero so that a failure before allocation leaves a
            // pointer the cleanup path can test.
            unsafe
            {
                bool bError = true;
                m_pCGDTAngleSize = (CGDTAngleSize*)IntPtr.Zero;
                try
                {
                    CGDTAngleSize* memory = (CGDTAngleSize*)Module1.@new(Module1.AngleSizeSize);
                    bool constructed = false;
                    try
                    {
                        m_pCGDTAngleSize = memory != null ? Module1.ConstructAngleSize(memory) : null;
                        constructed = true;
                    }
                    finally
                    {
                        // The block is freed here only when the construction threw.
                        if (!constructed)
                            Module1.delete(memory, Module1.AngleSizeSize);
                    }
                    if (m_pCGDTAngleSize != (CGDTAngleSize*)IntPtr.Zero)
                        m_pCGDTAngleSize->AddRef();

                    // The base class takes the same native object as its dimension tolerance.
                    SetDimensionTolerance((IGDTDimensionTolerance*)m_pCGDTAngleSize);

                    // Reached only on full success; otherwise the finally block disposes the
                    // half-built object.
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
		/// The results of the last evaluation: each holds the measured angle and the angle out of
		/// tolerance.
		/// </summary>
		[Description("The results of the last evaluation, one per evaluated feature.")]
		public GdtAngleSizeResultCollection GetResults()
		{
			GdtAngleSizeResultCollection results = new GdtAngleSizeResultCollection();
			foreach (ToleranceResult r in LastResults)
				results.Add(new GdtAngleSizeResult(ResultValues.Feature(r), ResultValues.Value(r, 0), ResultValues.Value(r, 1)));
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
		/// Get all of the strings that can be saved to storage from a GdtAngleSize object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			return (base.GetStrings());
		}

		/// <summary>
		/// Get all of the integers that can be saved to storage from a GdtAngleSize object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			return (base.GetIntegers());
		}

		/// <summary>
		/// Get all of the doubles that can be saved to storage from a GdtAngleSize object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			return (base.GetDoubles());
		}

		/// <summary>
		/// Get all of the features that can be saved to storage from a GdtAngleSize object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			return (base.GetFeatures());
		}

		/// <summary>
		/// Get all of the annotations that can be saved to storage from a GdtAngleSize object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return (base.GetAnnotations());
		}

		/// <summary>
		/// Get all of the related objects that can be saved to storage from a GdtAngleSize object.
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
		/// Load all valid persistance data into this GdtAngleSize object.
		/// </summary>
		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// Data from any other version is refused; this class adds no fields of its own, so the
			// base does the rest of the load.
			if (version != m_version)
				return (false);

			return (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects));
		}

		/// <summary>
		/// Returns a string representing the object.
		/// </summary>
		[Description("A string describing the object type")]
		public override string ToString()
		{
			return (Module1.ResourceString("IDS_ANGLESIZE"));
		}

		/// <summary>
		/// Releases the native angle size object.
		/// </summary>
		/// <param name="disposing">Specifies a value indicating whether the method was called by the IDisposable.Dispose method.</param>
		/// <summary>
		/// Drops the reference taken in the constructor; the last reference frees the native
		/// object with the size it was allocated with.
		/// </summary>
		private unsafe void ReleaseNativeObject()
		{
			CGDTAngleSize* p = m_pCGDTAngleSize;
			m_pCGDTAngleSize = null;
			if (p != null)
				p->Release();
		}

		protected override void Dispose(bool disposing)
		{
			// The native object is released in the try so that base.Dispose still runs if the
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

using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
	/// <summary> Class <c>GdtLengthResultCollection</c> is a type-safe collection that stores length result objects. </summary>
	[
	System.Runtime.InteropServices.ComVisibleAttribute(true),
	System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual),
	System.CLSCompliant(true),
	System.Runtime.InteropServices.Guid("93FA5120-5105-46D2-A9F3-2D8DF247D093"),
	Description("A collection of length tolerance result objects.")
	]
	public class GdtLengthResultCollection : System.Collections.CollectionBase, IDisposable
	{
		#region Constructors

		public GdtLengthResultCollection()
		{
		}

		#endregion





		#region Overloaded Methods

		/// <summary>
		/// Retrieves a specific length result from the collection by index.
		/// </summary>
		[Description("Retrieves a specific length result from the collection by index.")]
		public GdtLengthResult this[int index]
		{
			get
			{
				// A stored item that is not a GdtLengthResult would throw InvalidCastException
				// here; the typed Add keeps the list holding only results.
				return (GdtLengthResult)InnerList[index];
			}
		}

		#endregion



		#region Public Functions

		/// <summary> 
		/// Will add a length result to the collection. 
		/// It is not expected that this method will be used, nor will the data be added to the 
		/// internal structures for the length object.
		/// </summary>
		/// <param name="obj"> The length result to be added. </param>
		[Description("Will add a length result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the length object.")]
		public int Add(GdtLengthResult obj)
		{
			// Only this collection changes; the owning length object's internal data does not.
			return InnerList.Add(obj);
		}

		/// <summary> Returns the index of a given length result object. </summary>
		/// <param name="value"> The length result to be queried. </param> 
		[Description("Returns the index of a given length result object.")]
		public int IndexOf(GdtLengthResult value)
		{
			// Matching uses Equals, which by default is reference identity, so an equal-valued
			// result that is a different object returns -1.
			return InnerList.IndexOf(value);
		}


		/// <summary> 
		/// Returns if a given length result object is in the collection.
		/// </summary>
		/// <param name="value"> The desired GDTAnalysis object.</param>
		/// <returns> True if the result object is in the collection</returns>
		[Description("Returns true if the given length result object is in the collection.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Contains(GdtLengthResult value)
		{
			return InnerList.Contains(value);
		}
		#endregion

		#region Disposable Pattern

		private void DisposeObject()
		{
			ReleaseObject();
		}

		/// <summary>
		/// Has nothing to release, so disposing leaves the stored results as they were and does not
		/// dispose them.
		/// </summary>
		private void ReleaseObject()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Call the class destructor
				DisposeObject();
			}
			else
			{
				ReleaseObject();
			}
		}

		/// <summary> Implementation of IDisposable for the collection </summary>
		public void Dispose()
		{
			Dispose(true);
			// No finalizer is declared here, so this call matters only to derived classes that add
			// one.
			GC.SuppressFinalize(this);
		}

		#endregion

	}

	/// <summary> 
	/// Type-safe object that contains the measured result for a feature we measured and its distance beyond
	/// the tolerance.
	/// </summary>
	[
	System.Runtime.InteropServices.ComVisibleAttribute(true),
	System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual),
	System.CLSCompliant(true),
	System.Runtime.InteropServices.Guid("A104015D-6C50-43AE-97BD-68A012E30ED7"),
	Description("A length tolerance result object.")
	]
	public class GdtLengthResult : IDisposable
	{
		private GdtFeature m_pFeature;
		private double m_dMeasuredResult;
		private double m_dDistanceOutOfTol;

		#region Public Constructors

		/// <summary> Sets the tolerance result </summary>
		/// <param name="feat"> The feature to associate with this object. </param>
		/// <param name="measuredResult"> The actual length to set to the object.</param>
		/// <param name="distanceOutOfTol"> The length of the object beyond the tolerance.</param>
		public GdtLengthResult(GdtFeature feat, double measuredResult, double distanceOutOfTol)
		{
			// The feature is held by reference only; this result neither copies it nor disposes
			// it.
			m_pFeature = feat;
			m_dMeasuredResult = measuredResult;
			m_dDistanceOutOfTol = distanceOutOfTol;
		}

		#endregion



		#region Public Readonly properties

		/// <summary>Returns the feature that this result references.</summary>
		[Description("The feature used to compute the length result.")]
		public GdtFeature Feature
		{
			get
			{
				return this.m_pFeature;
			}
		}


		/// <summary>Returns the resultant measured length for this result.</summary>
		[Description("The measured length result for this feature.")]
		public double MeasuredResult
		{
			get
			{
				return this.m_dMeasuredResult;
			}
		}


		/// <summary>The distance beyond the tolerance of this object.</summary>
		[Description("The measured distance out of tolerance for this feature.")]
		public double DistanceOutOfTol
		{
			get
			{
				return this.m_dDistanceOutOfTol;
			}
		}
		#endregion


		#region IDisposable Pattern

		private void DisposeObject()
		{
			ReleaseObject();
		}

		private void ReleaseObject()
		{
			// Releasing only drops the reference; the feature stays alive for anyone else holding
			// it.
			m_pFeature = null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Call the class destructor
				DisposeObject();
			}
			else
			{
				ReleaseObject();
			}
		}

		/// <summary> Implements IDisposable.Dispose </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}

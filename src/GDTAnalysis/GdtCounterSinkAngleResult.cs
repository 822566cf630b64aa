/*
 * Holds the outcome of one countersink angle evaluation, plus a collection of such outcomes for
 * COM clients. GdtCounterSinkAngle.GetResults fills the collection with results built from its
 * last evaluation. The values never change after construction, and Dispose only drops the feature
 * reference.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A countersink angle tolerance result object.
	/// </summary>
	[GuidAttribute("CD72F182-866E-4667-802D-8585C8F5E177")]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[Description("A countersink angle tolerance result object.")]
	[ComVisibleAttribute(true)]
	[CLSCompliantAttribute(true)]
	public class GdtCounterSinkAngleResult:System.IDisposable
	{
		/// <summary>
		/// Feature the result was computed for. InternalFinalize sets it to null, after which
		/// Feature returns null while the two numbers stay.
		/// </summary>
		GdtFeature m_pFeature;
		double m_dMeasuredResult = 0.0;
		double m_dAngleOutOfTol = 0.0;

		#region Constructors
		/// <summary>
		/// No checks are made: a null feature and any double, NaN included, are stored as given.
		/// </summary>
		public GdtCounterSinkAngleResult(GdtFeature feat, double measuredResult, double angleOutOfTol)
		{
			m_pFeature = feat;
			m_dMeasuredResult = measuredResult;
			m_dAngleOutOfTol = angleOutOfTol;

		}
		#endregion //Constructors
		[Description("The feature used to compute the countersinkangle result.")]
		public GdtFeature Feature
		{
			get { return m_pFeature; }
		}
		[Description("The measured countersinkangle result for this feature.")]
		public double MeasuredResult
		{
			get { return m_dMeasuredResult; }
		}
		[Description("The measured angle out of tolerance for this feature.")]
		public double AngleOutOfTol
		{
			get	{ return m_dAngleOutOfTol; }
		}
		#region IDisposable Implementation
		private void InternalDispose() 
		{
			this.InternalFinalize();
		}
		private void InternalFinalize() 
		{
			m_pFeature = null;
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs (UnmanagedType.U1)] bool disposing)
		{
			if(disposing)
			{
				this.InternalDispose();
			}
			else
			{
				this.InternalFinalize();
			}
		}
		public void Dispose()
		{
			// Dispose may be called more than once; each call only sets the feature reference to
			// null again.
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		#endregion //IDisposable Implementation
	}
	/// <summary>
	/// A collection of countersink angle result objects.
	/// </summary>
	[GuidAttribute("B84635BA-A186-4A35-92BC-E039D2709C15")]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[Description("A collection of countersink angle result objects.")]
	[ComVisibleAttribute(true)]
	[CLSCompliantAttribute(true)]
	public class GdtCounterSinkAngleResultCollection:System.Collections.CollectionBase, System.IDisposable
	{
		#region Constructors
		public GdtCounterSinkAngleResultCollection()
		{}
		#endregion //Constructors

		#region Methods
		[Description("Retrieves a specific countersinkangle result from the collection by index.")]
		public GdtCounterSinkAngleResult this[int index]
		{
			get
			{
				// An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the
				// underlying ArrayList.
				return (GdtCounterSinkAngleResult)InnerList[index];
			}
		}
		[Description("Will add a countersinkangle result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the countersinkangle object.")]
		public int Add(GdtCounterSinkAngleResult obj)
		{
			// Writes to InnerList directly, so the CollectionBase OnValidate and OnInsert hooks
			// are not called. Adding here does not affect the tolerance, since GetResults builds a
			// new collection on each call.
			return InnerList.Add(obj);
		}
		[Description("Returns the index of a given countersinkangle result object.")]
		public int IndexOf(GdtCounterSinkAngleResult value)
		{
			// Matching uses Equals, which the result class does not override, so only the same
			// instance matches. Two results with equal values are still distinct, and IndexOf
			// returns -1 for a copy.
			return InnerList.IndexOf(value);
		}
		[Description("Returns true if the given countersinkangle result object is in the collection.")]
		[return: MarshalAs (UnmanagedType.VariantBool)]
		public bool Contains(GdtCounterSinkAngleResult value)
		{
			return InnerList.Contains(value);
		}
		#endregion //Methods

		#region IDisposable Implementation
		private void InternalDispose() 
		{
			this.InternalFinalize();
		}
		/// <summary>
		/// Nothing is released here: disposing the collection neither removes nor disposes its
		/// results.
		/// </summary>
		private void InternalFinalize() 
		{
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs (UnmanagedType.U1)] bool disposing)
		{
			if(disposing)
			{
				this.InternalDispose();
			}
			else
			{
				this.InternalFinalize();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		#endregion //IDisposable Implementation
	}
}

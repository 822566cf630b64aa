using System.ComponentModel;
using System.Runtime.InteropServices;
using System;
using System.Collections;

namespace MidaVex.GdtAnalysis {
	/// <summary>
	///    <para>
	/// A collection of circular runout result objects.</para>
	/// </summary>
	[
		CLSCompliant(true),
		Description("A collection of circular runout result objects."),
		ComVisible(true),
		ClassInterface(ClassInterfaceType.AutoDual),
		Guid("381FCB1E-B8CE-4483-AB1B-5C1F12935BBB")
	]
	public class GdtCircularRunoutResultCollection : System.Collections.CollectionBase, IDisposable {
		#region Constructors
		/// <summary>
		///    <para>The default constructor.</para>
		/// </summary>
		public GdtCircularRunoutResultCollection() {
		}
		#endregion

		#region Properties
		/// <summary>
		///    <para>Retrieves a specific circular runout result from the collection by
		///       index.</para>
		/// </summary>
		[
			Description("Retrieves a specific circular runout result from the collection by index.")
		]
		public GdtCircularRunoutResult this[int index] {
			get {
				// The cast throws InvalidCastException if the slot holds anything other than a
				// circular runout result; an index outside 0..Count-1 throws
				// ArgumentOutOfRangeException from the inner list.
				return (GdtCircularRunoutResult)InnerList[index];
			}
		}
		#endregion

		#region Methods
		/// <summary>
		///    <para>Will add a circular runout result to the collection.  It is not expected
		///       that this method will be used, nor will the data be added to
		///       the internal structures for the circular runout object.</para>
		/// </summary>
		/// <param name="obj">The circular runout result object to add.</param>
		/// <returns>The location where the object was added.</returns>
		[
			Description("Will add a circular runout result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the circular runout object.")
		]
		public int Add(GdtCircularRunoutResult obj) {
			// Adds straight to InnerList, so CollectionBase's OnInsert and OnValidate hooks are
			// not run; a null entry is accepted and duplicates are kept.
			return(InnerList.Add(obj));
		}

		/// <summary>
		///    <para>Returns the index of a given circular runout result object.</para>
		/// </summary>
		/// <param name="value">The circular runout result object.</param>
		/// <returns>The location of the given circular runout result object.</returns>
		[
			Description("Returns the index of a given circular runout result object.")
		]
		public int IndexOf(GdtCircularRunoutResult value) {
			// Matching uses the object's Equals, which here is reference identity, so an
			// equal-valued copy gives -1.
			return(InnerList.IndexOf(value));
		}

		/// <summary>
		///    <para>Returns true if the given circular runout result object is in the
		///       collection.</para>
		/// </summary>
		/// <param name="value">The circular runout result object.</param>
		/// <returns><para>True if the given circular runout result object is found in the
		///       collection.</para></returns>
		[
			Description("Returns true if the given circular runout result object is in the collection.")
		]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Contains(GdtCircularRunoutResult value) {
			// Marshalled as VARIANT_BOOL so COM clients see -1 for true rather than 1.
			return(InnerList.Contains(value));
		}
		#endregion

		#region DisposePattern
		private void Dispose_True_CompleteCase()
		{
			Dispose_True_NonObservingCase();
		}

		private void Dispose_True_NonObservingCase()
		{
		}

		/// <summary>
		/// Both branches end in the same empty cleanup; the collection releases nothing, and
		/// disposing it leaves the held results undisposed and still in the list.
		/// </summary>
		[
			System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions(),
		]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool Explicitly)
		{
				if(Explicitly)
				{
					Dispose_True_CompleteCase();
				}
				else
				{
					try
					{
						Dispose_True_NonObservingCase();
					}
					finally
					{
					}
				}
		}
		#endregion

		#region IDisposable
		/// <summary>
		///    <para>Use this method to return allocated memory back to the system once a
		///       none.NET program is finished using the object.</para>
		/// </summary>
		public void Dispose()
		{
			// Dispose(true) must run before SuppressFinalize so cleanup has happened before the
			// finalizer is dropped.
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion IDisposable
	}
}

using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A collection of GdtDatumTarget objects.
	/// </summary>
	[ComVisible(true), Guid("B5F7CE64-888E-4E6E-B2A8-E2C4C7485F02"), CLSCompliant(true), Description("A collection of GdtDatumTarget objects."), ClassInterface(ClassInterfaceType.AutoDual)]
	public class GdtDatumTargetCollection : CollectionBase, IGdtPersistance
	{
		private static int m_version = 1;

		/// <summary>
		/// Gets or Sets an item at a given index.
		/// </summary>
		[Description("Gets or Sets an item at a given index.")]
		public GdtDatumTarget this[int index]
		{
			get
			{
				// InnerList bypasses the CollectionBase OnValidate and OnSet hooks. Any type or
				// null check must be written here.
				return (GdtDatumTarget)this.InnerList[index];
			}
			set
			{
				this.InnerList[index] = value;
			}
		}

		/// <summary>
		/// Adds an item to the collection.
		/// </summary>
		/// <param name="pt">The datum target to add.</param>
		/// <returns>The index at which the datum target was added.</returns>
		[Description("Adds an item to the collection.")]
		public int Add(GdtDatumTarget pt)
		{
			// Add, Insert and Remove also use InnerList, so no CollectionBase hook runs for them.
			return this.InnerList.Add(pt);
		}

		/// <summary>
		/// Copies a datum target to the specified index.
		/// </summary>
		/// <param name="pts">The Collection containing the datum target to copy.</param>
		/// <param name="index">The desired index.</param>
		[Description("Copies a datum target to the specified index.")]
		public void CopyTo(GdtDatumTargetCollection pts, int index)
		{
			// The array holds Count+index slots, or pts's count when larger. For example, with 3
			// items here, index 2 and 2 items in pts it has 5 slots, and pts ends up with that many.
			Array array = Array.CreateInstance(typeof(GdtDatumTarget),Math.Max(pts.Count,Count+index));
			int i;
			// The existing items of pts go first.
			for( i=0; i<pts.Count; i++)
				array.SetValue(pts[i],i);
			// This collection's items overwrite slots index onward, so pts items at those
			// positions are dropped. Slots below index that pts did not fill stay null.
			this.List.CopyTo(array, index);
			// Clearing and re-adding rebuilds pts from the array, so its count matches the array
			// length.
			pts.Clear();
			for( i=0; i<array.Length; i++ )
				pts.Add((GdtDatumTarget)array.GetValue(i));
		}

		/// <summary>
		/// Inserts a datum target at the specified index.
		/// </summary>
		/// <param name="index">The specified index.</param>
		/// <param name="value">The datum target to insert.</param>
		[Description("Inserts a datum target at the specified index.")]
		public void Insert(int index, GdtDatumTarget value) 
		{
			this.InnerList.Insert(index, value);
		}

		/// <summary>
		/// Returns the index of a datum target.
		/// </summary>
		/// <param name="value">The datum target to search the collection for.</param>
		/// <returns>The datum target's index.</returns>
		[Description("Returns the index of a datum target.")]
		public int IndexOf(GdtDatumTarget value) 
		{
			return this.InnerList.IndexOf(value);
		}

		/// <summary>
		/// True if a given datum target is contained in the collection.
		/// </summary>
		/// <param name="value">The datum target to search the collection for.</param>
		/// <returns>True if datum target is contained in collection.</returns>
		[Description("True if datum target is contained in collection.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Contains(GdtDatumTarget value) 
		{
			return this.InnerList.Contains(value);
		}

		/// <summary>
		/// Removes a datum target from the collection.
		/// </summary>
		/// <param name="value">The datum target to remove.</param>
		[Description("Removes a datum target from the collection.")]
		public void Remove(GdtDatumTarget value) 
		{
			this.InnerList.Remove(value);
		}

		[ComVisible(false)]
		public virtual int GetVersion()
		{
			return m_version;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetStrings()
		{
			// This collection keeps no values of its own in this form, so an empty set is
			// returned.
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual  GdtPersistancePairCollection GetIntegers()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual  GdtPersistancePairCollection GetDoubles()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetFeatures()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetAnnotations()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetRelatedObjects()
		{
			// The targets are saved as related objects, which is where LoadObject reads them.
			GdtPersistancePairCollection pairs = new GdtPersistancePairCollection();
			for( int i=0; i<Count; i++ )
				pairs.Add(new GdtPersistancePair("DatumTarget", this[i]));
			return pairs;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Nothing is referenced here, so the incoming set is returned unchanged.
			return current;
		}

		[ComVisible(false)]
		public virtual  GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return current;
		}

		[ComVisible(false)]
		public virtual  bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// A version mismatch returns false before anything is added, so the collection is left
			// untouched.
			if( version != m_version )
				return false;

			if( relatedobjects != null )
			{
				// Loaded targets are appended after any items already present. The collection is
				// not cleared first.
				for(int i=0; i<relatedobjects.Count; i++ )
				{
					GdtPersistancePair pair = relatedobjects[i];
					// Pairs without an object are skipped, so the loaded count can be smaller than
					// relatedobjects.Count.
					if( pair.NamedObject != null )
					{
						// The cast throws if a related object is not a GdtDatumTarget, and items
						// added before it stay in the list.
						GdtDatumTarget target = (GdtDatumTarget)pair.NamedObject;
						this.Add(target);
					}
				}
			}
			return true;
		}
	}
}

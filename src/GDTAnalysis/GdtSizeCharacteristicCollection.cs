/*
 * Keeps an ordered list of GdtSizeCharacteristic objects on CollectionBase's inner list, with a
 * typed indexer, Add, IndexOf and Contains. It saves itself only as related objects.
 * GetRelatedObjects emits one pair per member, in list order, and LoadObject appends each non-null
 * object it is given. So each member's own state is saved by that member object, and the
 * collection adds no integer, double or string pairs of its own. The Referenced methods pass the
 * incoming collection through each member in turn.
 */
using System;
using System.Collections;
using System.ComponentModel;
using be = System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace MidaVex.GdtAnalysis
{
	[be::Guid("E27BA3D8-6109-4B5F-AE80-412EA90C879A")]
	[be::ClassInterface(be::ClassInterfaceType.AutoDual)]
	[be::ComVisible(true)]
	[Description("A collection of size constraint tolerance result objects.")]
	[CLSCompliant(true)]
	public class GdtSizeCharacteristicCollection : CollectionBase, IGdtPersistance, IDisposable
	{
		/// <summary>
		/// Reported by GetVersion and required by LoadObject.
		/// </summary>
		private static int m_version = 1;

		public GdtSizeCharacteristicCollection()
		{
		}

		[Description("Retrieves a specific size characteristic from the collection by index.")]
		public GdtSizeCharacteristic this[int index]
		{
			// An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the inner
			// list.
			get { return (GdtSizeCharacteristic)this.InnerList[index]; }
		}

		[Description("Will add a size characteristic to the collection.")]
		public int Add(GdtSizeCharacteristic obj)
		{
			// Returns the new item's index. The inner list accepts duplicates and null without
			// checks.
			return this.InnerList.Add(obj);
		}

		[Description("Returns the index of a given size characteristic object.")]
		public int IndexOf(GdtSizeCharacteristic value)
		{
			// GdtSizeCharacteristic does not override Equals, so the match is by reference: a
			// different object with the same settings gives -1.
			return this.InnerList.IndexOf(value);
		}

		[Description("Returns true if the given size characteristic object is in the collection.")]
		[return: be::MarshalAs(be::UnmanagedType.VariantBool)]
		public bool Contains(GdtSizeCharacteristic value)
		{
			return this.InnerList.Contains(value);
		}

		[be::ComVisible(false)]
		public virtual int GetVersion()
		{
			return m_version;
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection GetStrings()
		{
			return new GdtPersistancePairCollection();
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection GetIntegers()
		{
			return new GdtPersistancePairCollection();
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection GetDoubles()
		{
			return new GdtPersistancePairCollection();
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection GetFeatures()
		{
			return new GdtPersistancePairCollection();
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection GetAnnotations()
		{
			return new GdtPersistancePairCollection();
		}

		/// <summary>
		/// The members are saved as related objects, in list order, which is where LoadObject reads
		/// them.
		/// </summary>
		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection pairs = new GdtPersistancePairCollection();
			for (int i = 0; i < this.InnerList.Count; i++)
			{
				// Every pair has the same name, so only their position tells them apart.
				pairs.Add(new GdtPersistancePair("SizeCharacteristic", this.InnerList[i]));
			}
			return pairs;
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			int i = 0;
			// The guarded do-while works like a for loop. An empty list returns current unchanged,
			// and otherwise each member's result becomes the next member's input.
			if (i < this.InnerList.Count)
			{
				do
				{
					current = ((GdtSizeCharacteristic)this.InnerList[i]).ReferencedFeatures(current);
					i = i + 1;
				}
				while (i < this.InnerList.Count);
			}
			return current;
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			int i = 0;
			if (i < this.InnerList.Count)
			{
				do
				{
					current = ((GdtSizeCharacteristic)this.InnerList[i]).ReferencedAnnotations(current);
					i = i + 1;
				}
				while (i < this.InnerList.Count);
			}
			return current;
		}

		[return: be::MarshalAs(be::UnmanagedType.U1)]
		[be::ComVisible(false)]
		public virtual bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			if (version != m_version)
			{
				return false;
			}
			int i = 0;
			// Items are appended, not replaced, so loading into a non-empty collection keeps its
			// existing members. Pair names are not checked.
			while (relatedobjects != null && i < relatedobjects.Count)
			{
				GdtPersistancePair pair = relatedobjects[i];
				if (pair.NamedObject != null)
				{
					// Any non-null object that is not a GdtSizeCharacteristic makes this cast
					// throw InvalidCastException.
					GdtSizeCharacteristic obj = (GdtSizeCharacteristic)pair.NamedObject;
					this.Add(obj);
				}
				i = i + 1;
			}
			// Returns true whether or not any object was added, including when relatedobjects is
			// null.
			return true;
		}

		private void DestroyObject()
		{
			ReleaseResources();
		}

		private void ReleaseResources()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([be::MarshalAs(be::UnmanagedType.U1)] bool disposing)
		{
			// Both branches reach ReleaseResources, directly or through DestroyObject.
			if (disposing)
			{
				DestroyObject();
				return;
			}
			ReleaseResources();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

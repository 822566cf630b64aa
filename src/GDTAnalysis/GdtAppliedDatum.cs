using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A datum applied in one tier (primary, secondary or tertiary) of a tolerance's datum reference
	/// frame.
	/// </summary>
	[ComVisible(true), Guid("3C0F6E52-8B1D-4F0A-9C57-6A2D41E7B3A1"), CLSCompliant(true), Description("A datum applied in a datum reference frame."), ClassInterface(ClassInterfaceType.AutoDual)]
	public class GdtAppliedDatum : IGdtPersistance
	{
		private static int m_version = 1;
		private GdtDatum m_pDatum;

		/// <summary>
		/// Constructor for an applied datum without a datum; LoadObject supplies it.
		/// </summary>
		public GdtAppliedDatum()
		{
			m_pDatum = null;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="datum">The datum that is applied.</param>
		public GdtAppliedDatum(GdtDatum datum)
		{
			m_pDatum = datum;
		}

		/// <summary>
		/// The datum that is applied.
		/// </summary>
		[Description("The datum that is applied.")]
		public GdtDatum Datum
		{
			get
			{
				return m_pDatum;
			}
		}

		[ComVisible(false)]
		public virtual int GetVersion()
		{
			return m_version;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetStrings()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetIntegers()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetDoubles()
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
			GdtPersistancePairCollection pairs = new GdtPersistancePairCollection();
			if (m_pDatum != null)
			{
				// The key is the datum's IUnknown address written as text, as GdtAnnotation does
				// for its feature.
				IntPtr ptr = Marshal.GetIUnknownForObject(m_pDatum);
				pairs.Add(new GdtPersistancePair(ptr.ToString(), m_pDatum));
				Marshal.Release(ptr);
			}
			return pairs;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetRelatedObjects()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			if (m_pDatum != null)
			{
				current = m_pDatum.ReferencedFeatures(current);
			}
			return current;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			if (m_pDatum != null)
			{
				// The search happens before the add, so the datum's own references are followed
				// only the first time it is listed.
				bool found = false;
				for (int i = 0; i < current.Count; i++)
				{
					if (current[i].NamedObject == m_pDatum)
					{
						found = true;
						break;
					}
				}
				IntPtr ptr = Marshal.GetIUnknownForObject(m_pDatum);
				current.Add(new GdtPersistancePair(ptr.ToString(), m_pDatum));
				Marshal.Release(ptr);
				if (!found)
				{
					current = m_pDatum.ReferencedAnnotations(current);
				}
			}
			return current;
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			if (version != m_version)
				return false;

			if (annotations != null && annotations.Count > 0)
			{
				m_pDatum = annotations[0].NamedObject as GdtDatum;
			}
			return true;
		}
	}

	/// <summary>
	/// Datums applied together as one common datum (for example A-B).
	/// </summary>
	[ComVisible(true), Guid("5E8A1F07-2C64-4B39-8D1E-97A0C3B46F25"), CLSCompliant(true), Description("Datums applied together as one common datum."), ClassInterface(ClassInterfaceType.AutoDual)]
	public class GdtCommonDatumGroup : CollectionBase, IGdtPersistance
	{
		private static int m_version = 1;

		/// <summary>
		/// Gets or Sets an applied datum at a given index.
		/// </summary>
		[Description("Gets or Sets an applied datum at a given index.")]
		public GdtAppliedDatum this[int index]
		{
			get
			{
				return (GdtAppliedDatum)this.InnerList[index];
			}
			set
			{
				this.InnerList[index] = value;
			}
		}

		/// <summary>
		/// Adds an applied datum to the group.
		/// </summary>
		[Description("Adds an applied datum to the group.")]
		public int Add(GdtAppliedDatum datum)
		{
			return this.InnerList.Add(datum);
		}

		[ComVisible(false)]
		public virtual int GetVersion()
		{
			return m_version;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetStrings()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetIntegers()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetDoubles()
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
			GdtPersistancePairCollection pairs = new GdtPersistancePairCollection();
			for (int i = 0; i < Count; i++)
			{
				pairs.Add(new GdtPersistancePair("AppliedDatum", this[i]));
			}
			return pairs;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i] != null)
					current = this[i].ReferencedFeatures(current);
			}
			return current;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i] != null)
					current = this[i].ReferencedAnnotations(current);
			}
			return current;
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			if (version != m_version)
				return false;

			for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
			{
				GdtAppliedDatum datum = relatedobjects[i].NamedObject as GdtAppliedDatum;
				if (datum != null)
					Add(datum);
			}
			return true;
		}
	}

	/// <summary>
	/// The common datum groups of an applied datum collection.
	/// </summary>
	[ComVisible(true), Guid("A4D27C3B-61F9-4E80-B5A3-0C9E7D12F846"), CLSCompliant(true), Description("A collection of GdtCommonDatumGroup objects."), ClassInterface(ClassInterfaceType.AutoDual)]
	public class GdtCommonDatumGroupCollection : CollectionBase
	{
		/// <summary>
		/// Gets or Sets a common datum group at a given index.
		/// </summary>
		[Description("Gets or Sets a common datum group at a given index.")]
		public GdtCommonDatumGroup this[int index]
		{
			get
			{
				return (GdtCommonDatumGroup)this.InnerList[index];
			}
			set
			{
				this.InnerList[index] = value;
			}
		}

		/// <summary>
		/// Adds a common datum group to the collection.
		/// </summary>
		[Description("Adds a common datum group to the collection.")]
		public int Add(GdtCommonDatumGroup group)
		{
			return this.InnerList.Add(group);
		}
	}

	/// <summary>
	/// The datums applied in one tier (primary, secondary or tertiary) of a datum reference frame,
	/// with the common datum groups of that tier.
	/// </summary>
	[ComVisible(true), Guid("D6B3E95A-07C2-4A1F-8E64-2F5B9C80A713"), CLSCompliant(true), Description("A collection of GdtAppliedDatum objects."), ClassInterface(ClassInterfaceType.AutoDual)]
	public class GdtAppliedDatumCollection : GdtCommonDatumGroup
	{
		private GdtCommonDatumGroupCollection m_pCommonDatumGroup = new GdtCommonDatumGroupCollection();

		/// <summary>
		/// The common datum groups of this tier.
		/// </summary>
		[Description("The common datum groups of this tier.")]
		public GdtCommonDatumGroupCollection CommonDatumGroup
		{
			get
			{
				return m_pCommonDatumGroup;
			}
		}

		/// <summary>
		/// True if this tier uses common datum groups.
		/// </summary>
		[Description("True if this tier uses common datum groups.")]
		public bool IsUsingCommonDatumGroup
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				return m_pCommonDatumGroup.Count > 0;
			}
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			// The applied datums first, then the common datum groups; LoadObject tells them apart
			// by type.
			GdtPersistancePairCollection pairs = base.GetRelatedObjects();
			for (int i = 0; i < m_pCommonDatumGroup.Count; i++)
			{
				pairs.Add(new GdtPersistancePair("CommonDatumGroup", m_pCommonDatumGroup[i]));
			}
			return pairs;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			current = base.ReferencedFeatures(current);
			for (int i = 0; i < m_pCommonDatumGroup.Count; i++)
			{
				if (m_pCommonDatumGroup[i] != null)
					current = m_pCommonDatumGroup[i].ReferencedFeatures(current);
			}
			return current;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current);
			for (int i = 0; i < m_pCommonDatumGroup.Count; i++)
			{
				if (m_pCommonDatumGroup[i] != null)
					current = m_pCommonDatumGroup[i].ReferencedAnnotations(current);
			}
			return current;
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				return false;

			for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
			{
				GdtCommonDatumGroup group = relatedobjects[i].NamedObject as GdtCommonDatumGroup;
				if (group != null)
					m_pCommonDatumGroup.Add(group);
			}
			return true;
		}
	}
}

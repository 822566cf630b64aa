namespace MidaVex.GdtAnalysis
{
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.ComponentModel;

/// <summary>
/// A collection of CadRef objects.
/// </summary>
[CLSCompliant(true)]
[Description("A collection of CadRef objects.")]
[Guid("E83D3FC8-40E5-4020-BA50-A5F48893717C")]
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.AutoDual)]
public class CadRefCollection : CollectionBase, IGdtPersistance
{
	/// <summary>
	/// LoadObject accepts only data saved under exactly this version.
	/// </summary>
	static int m_version = 1; //increment when change occurs - always valid.

	/// <summary>
	/// Returns a particular CAD ref in the collection.
	/// </summary>
	[Description("Returns an item at a given index.")]
	public virtual CadRef this[int index] 
	{   
		get { return (CadRef) InnerList[index]; }
        // Replaces the item in place. An index equal to Count throws rather than appending.
        set { InnerList[index] = value; }
    }

	/// <summary>
	/// Adds a CAD ref to a collection.
	/// </summary>
	[Description("Adds an item to the collection.")]
	public int Add(CadRef dat)
	{
		return InnerList.Add(dat);
	}

	/// <summary>
	/// Copies a CAD ref to a given index.
	/// </summary>
	[Description("Copies a CAD ref to the specified index.")]
	public void CopyTo(CadRefCollection dats, int index)
	{
		Array myArray;
		int i;
		
		//save current items of the target collection before
		//this collection's items are copied over them.
		myArray = Array.CreateInstance(typeof(CadRef), Math.Max(dats.Count, this.Count + index));
		for (i = 0; i<dats.Count; i++)
		{
			myArray.SetValue(dats[i],i);
		}

		//clear entire list and place backup inside.
		List.CopyTo(myArray, index);
		// The target is rebuilt from the array, so any slots that were never filled are added as
		// null entries.
		dats.Clear();
		for (i=0; i<myArray.Length;i++)
		{
			dats.Add((CadRef) myArray.GetValue(i));
		}
	}

	/// <summary>
	/// Inserts a CAD ref into a collection at a given index.
	/// </summary>
	[Description("Inserts a CAD ref at the specified index.")]
	public void Insert(int index, CadRef value)
	{
		// An index equal to Count appends.
		InnerList.Insert(index, value);
	}

	/// <summary>
	/// Returns the index of a particular CAD ref in a collection.
	/// </summary>
	[Description("Returns the index of a CAD ref.")]
	public int IndexOf(CadRef value)
	{
		return InnerList.IndexOf(value);
	}

	/// <summary>
	/// Returns true if CAD ref class instance exists within this collection.
	/// </summary>
	[Description("True if CAD ref is contained in collection.")]
	[return: MarshalAs(UnmanagedType.VariantBool)]
	public bool Contains(CadRef value) 
	{
		return InnerList.Contains(value);
	}

	/// <summary>
	/// Remove a CAD ref from a collection
	/// </summary>
	[Description("Removes a CAD ref from the collection.")]
	public void Remove(CadRef value) 
	{
		// Does nothing when the item is absent, and removes only the first match.
		InnerList.Remove(value);
	}

	[ComVisible(false)]
	public virtual int GetVersion()
	{
		return m_version;
	}

	[ComVisible(false)]
	public virtual GdtPersistancePairCollection GetStrings()
	{
		// Returns a new empty collection on each call, so none of these categories carries any
		// data.
		GdtPersistancePairCollection rh;
		rh = new GdtPersistancePairCollection();
		return rh;
	}

	[ComVisible(false)]
	public virtual GdtPersistancePairCollection GetIntegers()
	{
		GdtPersistancePairCollection rh;
		rh = new GdtPersistancePairCollection();
		return rh;
	}

	[ComVisible(false)]
	public virtual GdtPersistancePairCollection GetDoubles()
	{
		GdtPersistancePairCollection rh;
		rh = new GdtPersistancePairCollection();
		return rh;
	}
	
	[ComVisible(false)]
	public virtual GdtPersistancePairCollection GetFeatures()
	{
		GdtPersistancePairCollection rh;
		rh = new GdtPersistancePairCollection();
		return rh;
	}

	[ComVisible(false)]
	public virtual GdtPersistancePairCollection GetAnnotations()
	{
		GdtPersistancePairCollection rh;
		rh = new GdtPersistancePairCollection();
		return rh;
	}

	[ComVisible(false)]
	public virtual GdtPersistancePairCollection GetRelatedObjects()
	{
		GdtPersistancePairCollection rh;
		rh = new GdtPersistancePairCollection();
		for (int i = 0; i < Count; i++)
		{
			rh.Add(new GdtPersistancePair("CadRef", this[i]));
		}
		return rh;
	}

	[ComVisible(false)]
	public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
	{
		// The input is passed back unchanged, because this collection adds no feature references.
		return current;
	}

	[ComVisible(false)]
	public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
	{
		return current;
	}

	[ComVisible(false)]
	[return:MarshalAs(UnmanagedType.U1)]
	public virtual bool LoadObject(int version,
		GdtPersistancePairCollection integers,
		GdtPersistancePairCollection doubles,
		GdtPersistancePairCollection strings,
		GdtPersistancePairCollection features,
		GdtPersistancePairCollection annotations,
		GdtPersistancePairCollection relatedobjects)
	{
		int i;
		GdtPersistancePair nvp;
		CadRef cad;
		
		// On a version mismatch nothing is added and false is returned.
		if (version != m_version)
			return false;
		// A null relatedobjects is treated as empty, and the other inputs are ignored.
		for (i = 0; relatedobjects != null && i < relatedobjects.Count;i++)
		{
			nvp = relatedobjects[i];
			if (nvp.NamedObject != null)
			{
				// A non-null object that is not a CadRef throws InvalidCastException, leaving the
				// items added so far in place.
				cad = (CadRef) nvp.NamedObject;
				// Items are appended to existing ones, so loading twice duplicates them.
				Add(cad);
			}
		}
		return true;
	}
}
}

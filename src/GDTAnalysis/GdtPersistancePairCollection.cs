namespace MidaVex.GdtAnalysis
{
using System;
using System.ComponentModel;
using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// A collection of GdtPersistancePair objects.
/// </summary>
[CLSCompliant(true)]
[Description("A collection of GdtPersistancePair objects.")]
[ComVisible(true)]
[Guid("8FF028F1-14CB-4D48-953C-A109E6028DF5")]
[ClassInterface(ClassInterfaceType.AutoDual)]
public class GdtPersistancePairCollection : CollectionBase
{
	/// <summary>
	/// Starts empty. Pairs are appended through Add.
	/// </summary>
	public GdtPersistancePairCollection()
	{
	}
	
	/// <summary>
	/// Returns a particular GdtPersistancePair in the collection.
	/// </summary>
	public virtual GdtPersistancePair this[int index] 
	{   
        // Read-only indexer. An index outside 0..Count-1 throws ArgumentOutOfRangeException.
        get { return (GdtPersistancePair) InnerList[index]; }
    }

	/// <summary>
	/// Adds a GDT persistance pair to the collection.
	/// </summary>
	[Description("Will add a peristance pair result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the circular runout object.")]
	public int Add(GdtPersistancePair obj)
	{
		// Returns the new item's position. Null and duplicate pairs are both accepted.
		return InnerList.Add(obj);
	}

	/// <summary>
	/// Returns the index of a given persistance pair.
	/// </summary>
	[Description("Returns the index of a given peristance pair result object.")]
	public int IndexOf(GdtPersistancePair value)
	{
		// Matching is by reference, since the pair class does not override Equals. A different
		// pair with the same name is not found, and -1 is returned.
		return InnerList.IndexOf(value);
	}

	/// <summary>
	/// Returns true if a persistance pair is found in the collection.
	/// </summary>
	[Description("Returns true if the given peristance pair object is in the collection.")]
	[return: MarshalAs(UnmanagedType.VariantBool)]
	public bool Contains(GdtPersistancePair value)  
	{
		// Marshalled as VARIANT_BOOL so COM clients receive -1 for true.
		return InnerList.Contains(value);
	}
}
}

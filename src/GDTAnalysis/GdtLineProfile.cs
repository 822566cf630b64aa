/*
 * Wraps a native line profile tolerance object for managed and COM callers, holding a pointer to
 * native memory that the constructor allocates and Dispose releases. The property and method calls
 * pass that pointer to Module1 functions and return false or zero when it is null. The persistence
 * overrides add the cross-section technique, criteria, planar zone vector and axis point to the
 * base collections. LoadObject reads these values back only after the base load succeeds, and it
 * rejects any version but the current one.
 */
using System;
using System.Runtime.InteropServices;
using MidaVex.Geometry;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	[Description("A line profile tolerance object.")]
	[ComVisible(true),Guid("CB35C8C4-052A-409C-9719-7A743A12D062")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[CLSCompliant(true)]
	public partial class GdtLineProfile : GdtProfile, ICloneable, IGdtPersistance
	{
	/// <summary>
	/// GetVersion reports this version, and LoadObject accepts no other.
	/// </summary>
	static int m_version = 1;
	#region Construct
	public GdtLineProfile()
	{
		bool constructed = false;
		try
		{
			unsafe
			{
				// This byte count must match the size given to delete below and to ReleaseObject
				// in DestroyNative.
				CGDTLineProfile* memory = (CGDTLineProfile*)Module1.@new(1576ul);
				CGDTLineProfile* native = null;
				bool initialized = false;
				try
				{
					if (memory != null)
					{
						native = Module1.ConstructLineProfile(memory);
					}
					initialized = true;
				}
				finally
				{
					// If ConstructLineProfile throws, initialized stays false, so the raw block is
					// freed before the exception leaves the constructor.
					if (!initialized)
					{
						Module1.delete(memory, 1576ul);
					}
				}
				// When the allocation returned null, native stays null, so the getters here return
				// their defaults instead of calling into native code.
				m_pCGDTLineProfile = native;
				SetProfile((IGDTProfile*)native);
			}
			constructed = true;
		}
		finally
		{
			// Any exception in the try leaves constructed false, so the base object is disposed
			// before the exception reaches the caller.
			if (!constructed)
			{
				base.Dispose(true);
			}
		}
	}
	#endregion

	[Description("The line profile invalid cross section found.")]
	public bool InvalidCrossSectionFound
	{
	[return: MarshalAs(UnmanagedType.VariantBool)]
	get
	{	bool ret = false; unsafe {CGDTLineProfile*p=m_pCGDTLineProfile;if(p!=null){ret=Module1.GetInvalidCrossSectionFound((IGDTLineProfile*)p);}}return ret; }
	}
	
	//methods
	[Description("Returns if the planar zone vector is required to be set for feature/tolerance zone shape.")]
	public GdtAnnotation.GdtDirectionVectorSpecification IsPlanarZoneVectorRequired()
	{
	// With a null pointer, ret stays 0 and the result is the enum member whose value is 0.
	int ret = 0; unsafe { CGDTLineProfile*pT1=m_pCGDTLineProfile;if(pT1!=null) {ret= Module1.IsPlanarZoneVectorRequired(pT1); }}return (GdtAnnotation.GdtDirectionVectorSpecification)ret; 
	}
	
	#region IGdtPersistance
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
		GdtPersistancePairCollection tlist =  base.GetIntegers();
		// The enum is stored as its int value, and LoadObject casts it back.
		tlist.Add( new GdtPersistancePair("CrossSectionTechnique",(int)this.CrossSectionTechnique) );
		return tlist;
	}

	[ComVisible(false)]
	public override GdtPersistancePairCollection GetDoubles()
	{
		GdtPersistancePairCollection tlist =  base.GetDoubles();
		tlist.Add( new GdtPersistancePair("CrossSectionCriteria",this.CrossSectionCriteria) );
		return tlist;
	}

	[ComVisible(false)]
	public override GdtPersistancePairCollection GetFeatures()
	{
		GdtPersistancePairCollection tlist =  base.GetFeatures();
		return tlist;
	}

	[ComVisible(false)]
	public override GdtPersistancePairCollection GetAnnotations()
	{
		GdtPersistancePairCollection tlist =  base.GetAnnotations();
		return tlist;
	}

	[ComVisible(false)]
	public override GdtPersistancePairCollection GetRelatedObjects()
	{
		GdtPersistancePairCollection tlist =  base.GetRelatedObjects();
		tlist.Add( new GdtPersistancePair("PlanarZoneVector",this.GetPlanarZoneVector()) );
		tlist.Add( new GdtPersistancePair("AxisPoint",this.GetAxisPoint()) );
		return tlist;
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
	public override bool LoadObject(int version,GdtPersistancePairCollection integers,
											GdtPersistancePairCollection doubles,
											GdtPersistancePairCollection strings,
											GdtPersistancePairCollection features,
											GdtPersistancePairCollection annotations,
											GdtPersistancePairCollection relatedobjects )
	{
		// For example, data saved with version 2 returns false here before the base load runs.
		if( version!=m_version ) { return false; }
		if( !base.LoadObject(version,integers,doubles,strings,features,annotations,relatedobjects ) ) { return false; } 
		
		int count = 0;

		//doubles
		int i = 0;
		// The scan stops at the first match, so later pairs with the same name are ignored, and a
		// missing pair leaves the property unchanged.
		while (doubles!=null && i<doubles.Count )
		{
			GdtPersistancePair pair = doubles[i];
			if (pair.Name.CompareTo("CrossSectionCriteria")==0) 
			{
				count++;
				CrossSectionCriteria= (double)pair.NamedObject;
			}
			++i;
			if (count>=1) { break; }
		}
		//integers
		count = 0; int k = 0;
		while (integers!=null && k<integers.Count )
		{
			GdtPersistancePair pair = integers[k];
			if (pair.Name.CompareTo("CrossSectionTechnique")==0) 
			{
				count++;
				CrossSectionTechnique= (GdtLineProfileCrossSectionTech)((int)pair.NamedObject);
			}
			++k;
			if (count>=1) { break; }
		}
		
		//relatedobjects
		count = 0; int j = 0;
		// The count covers both names together, so the scan ends once any two matching pairs have
		// been seen.
		while (relatedobjects!=null && j<relatedobjects.Count )
		{
			GdtPersistancePair pair = relatedobjects[j];
			if (pair.Name.CompareTo("PlanarZoneVector")==0) 
			{
				count++;
				// Because of the as cast, a value of another type is passed to the setter as null.
				SetPlanarZoneVector(pair.NamedObject as GeoUnitVector);
			}
			else if (pair.Name.CompareTo("AxisPoint")==0) 
			{
				count++;
				SetAxisPoint(pair.NamedObject as GeoPoint);
			}
			++j;
			if (count>=2) {break;}
		}
		
		// True is returned even when none of the expected pairs were found.
		return true;
	}
	#endregion

	#region Description
	[Description("The method used to cross sections")]
	[Guid("FCF46E60-94A4-4fa5-B0D7-2D932B99BF25")]
	[ComVisible(true)]
	public enum GdtLineProfileCrossSectionTech : int
	{ 
		/// <summary>
		/// These values are persisted as ints through GetIntegers.
		/// </summary>
		Standard = 0,
		AxisRevolve = 1
	}
	#endregion

	#region To String
	[Description("A string describing the object type")]
	public override string ToString()
	{
		return Module1.ResourceString("IDS_LINEPROFILE");
	}
	#endregion
	#region Native Implementation
	unsafe private CGDTLineProfile* m_pCGDTLineProfile;
	#endregion
	
	#region IDisposable
	private void DestroyManaged()
	{
		DestroyNative();
	}
	/// <summary>
	/// Releases the native line profile with the size it was allocated with.
	/// </summary>
	unsafe private void DestroyNative()
	{
		// The field is cleared before the release, so later getter calls see null and return
		// defaults.
		CGDTLineProfile* p = m_pCGDTLineProfile;
		m_pCGDTLineProfile = null;
		Module1.ReleaseObject(p, 1576ul);
	}
	unsafe protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
	{
		// Both branches release the native object, and the finally blocks make sure the base
		// Dispose runs even if the release throws.
		if( disposing )
		{
			try
			{
				DestroyManaged();
			}
			finally
			{
				base.Dispose (true);
			}
		}
		else
		{
			try
			{
				DestroyNative();
			}
			finally
			{
				base.Dispose (false);
			}
		}
	}
	#endregion
	}
}

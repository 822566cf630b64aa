using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
//---need to wrap this because there is a conflict with a commented field name, i.e., if in a debuggin mode
#pragma warning disable 1573

namespace MidaVex.GdtAnalysis
{
/// <summary>
/// <para>
/// A constructed midpoint feature object.
/// </para>
/// </summary>
[Guid("1AEC0801-D9C3-4959-9E1F-EBB80A6BACF1"),
ClassInterface(ClassInterfaceType.AutoDual),
ComVisible(true),
CLSCompliant(true),
Description("A constructed midpoint feature object.")]
public partial class GdtMidPoint : GdtSimplePoint, IConstructPoints, System.ICloneable, IGdtPersistance
{   
	/// <summary>
	/// Written with each archive. LoadObject accepts only this exact value, so raising it makes
	/// archives written with the old value fail to load.
	/// </summary>
	private static int m_version = 1;
	private unsafe global::GDTAnalysis.CGDTMidPoint* m_pCGDTMidPoint;
	//---approach used to hold reference to "construction" points associated with this feature; Note that references of type IGdtAppliedFeature in feature;
	//---if we change to methods that require a GdtAppliedFeature pointer, then we need to cast it to that type; it would not appear to be advisable to store point values similar to primary points
	//---because memory would be used unecessarily plus this object is dynamically delay loaded.
	private GdtAppliedFeature m_pGdtAppliedFeature1;
	private GdtAppliedFeature m_pGdtAppliedFeature2;
	/// <summary>
	/// <para>
	/// Default Constructor.
	/// </para>
	/// </summary>
	public unsafe GdtMidPoint()
	{
		global::GDTAnalysis.CGDTMidPoint* pa;
		bool flag = false;

		try
		{
			// This size must match the size passed to Module1.delete below.
			global::GDTAnalysis.CGDTMidPoint* ptr2 = (global::GDTAnalysis.CGDTMidPoint*)Module1.@new(408UL);
			bool flag1 = false;

			// If Module1.ConstructMidPoint throws, flag1 stays false and the raw block is given to
			// Module1.delete with the same size it was allocated with. Once ConstructMidPoint returns, the block
			// is no longer freed here.
			try
			{
				if (ptr2 != null)
				{
					pa = Module1.ConstructMidPoint(ptr2);
					flag1 = true;
				}
				else
				{
					// A null allocation leaves the native pointer null, and SetSimplePoint then
					// receives null.
					pa = null;
					flag1 = true;
				}
			}
			finally
			{
				if (!flag1)
				{
					Module1.delete(ptr2, 408UL);
				}
			}

			m_pCGDTMidPoint = pa;
			SetSimplePoint((global::GDTAnalysis.IGDTSimplePoint*)pa);
			flag = true;
		}
		finally
		{
			// flag is false only if something threw after the allocation step. Only the base
			// class's Dispose runs then, and ReleaseNative is not called.
			if (!flag)
			{
				base.Dispose(true);
			}
		}
	}//end GdtMidPoint construct
 
	//---computes actual or nominal
	/// <summary>
	/// <para>
	/// Returns a nonzero to indicate TRUE if successful; otherwise zero for FALSE.
	/// </para>
	/// </summary>
	[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
    [return: MarshalAs(UnmanagedType.VariantBool)]
	public unsafe bool Compute
	(
		GdtActualNominal which,
		CommandErrorMessageCollection msgs
	)
	{
		global::GDTAnalysis.CCommandErrorQueue* pa;
        global::GDTAnalysis.CCommandConfiguration* pa1;
        bool flag;
        
        pa1 = (base.m_commandConfiguration == null) ? null : base.m_commandConfiguration.m_pCCommandConfiguration;
        pa = (msgs == null) ? null : msgs.m_pCCommandErrorQueue;
		// A null error queue or configuration pointer is passed through when msgs or the command
		// configuration is absent.
		flag = Module1.ComputeMidPoint((global::GDTAnalysis.IGDTMidPoint*)m_pCGDTMidPoint, (global::GDTAnalysis.GDTActualNominal)which, pa, pa1);
		// Update is called only after the native call, and only when a collection was supplied.
		if (msgs != null)
		{
			msgs.Update();
		}

		return flag;
	}//end Compute

	/// <summary>
	/// <para>
	/// Returns a nonzero to indicate TRUE if successful; otherwise zero for FALSE.
	/// </para>
	/// </summary>
	[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
    [return: MarshalAs(UnmanagedType.VariantBool)]
	public unsafe bool Compute
	(
		GdtActualNominal which
	)
	{
		global::GDTAnalysis.CCommandConfiguration* pa;

        pa = (base.m_commandConfiguration == null) ? null : base.m_commandConfiguration.m_pCCommandConfiguration;
        // A null error queue is passed, so this overload reports no messages to the caller.
        return Module1.ComputeMidPoint((global::GDTAnalysis.IGDTMidPoint*)m_pCGDTMidPoint, (global::GDTAnalysis.GDTActualNominal)which, null, pa);
	}//end Compute

	#region --- advanced point construction ---
    /// <summary>Method to release features referenced by this object.</summary>
    [ComVisible(false)]
    [Description("Method to release features referenced by this object.")]
    public override void ReleaseFeatureReferences()
    {
        //---assert these points so COM CLRs don't terminate
        SetPointFeature1(null);
        SetPointFeature2(null);
        base.ReleaseFeatureReferences();
    }//end ReleaseFeatureReferences
	#endregion --- advanced point construction ---

	#region --- IGdtPersistance Members ---
	/// <summary>
    /// <para>
    /// Method to return the version of object.  Used to save object data and re-instantiate.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override int GetVersion()
    {
        return m_version;
    }//end GetVersion
    /// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override GdtPersistancePairCollection GetStrings()
    {
        return base.GetStrings();
    }//end GetStrings
    /// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override GdtPersistancePairCollection GetIntegers()
    {
        return base.GetIntegers();
    }//end GetIntegers
    /// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override GdtPersistancePairCollection GetDoubles()
    {
        return base.GetDoubles();
    }//end GetDoubles
    /// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override GdtPersistancePairCollection GetFeatures()
    {
        return base.GetFeatures();
    }//end GetFeatures
    /// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override GdtPersistancePairCollection GetAnnotations()
    {
     	return base.GetAnnotations();  
	}//end GetAnnotations
	/// <summary>
	/// <para>
	/// For archiving purposes a descendent of this base class should make a call to its base class.
	/// </para>
	/// </summary>
	[ComVisible(false)]
	public override GdtPersistancePairCollection GetRelatedObjects()
	{
		GdtPersistancePairCollection relatedObjects;
		GdtPersistancePair pair1, pair2;

		relatedObjects = base.GetRelatedObjects();
		// These names must match the keys LoadObject looks for.
		pair1 = new GdtPersistancePair("PointFeature1", GetPointFeature1());
		relatedObjects.Add(pair1);
		pair2 = new GdtPersistancePair("PointFeature2", GetPointFeature2());
		relatedObjects.Add(pair2);

		return relatedObjects;
	}//end GetRelatedObjects
	#region --- advanced point construction ---
	/// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override GdtPersistancePairCollection ReferencedFeatures
	(
		GdtPersistancePairCollection current
	)
    {
        GdtAppliedFeature iGdtAppliedFeature;

        current = base.ReferencedFeatures(current);

        // Entries from the base and from both features are appended without a duplicate check.
        iGdtAppliedFeature = m_pGdtAppliedFeature1;
        if (iGdtAppliedFeature != null)
            current = iGdtAppliedFeature.ReferencedFeatures(current);

        iGdtAppliedFeature = m_pGdtAppliedFeature2;
        if (iGdtAppliedFeature != null)
            current = iGdtAppliedFeature.ReferencedFeatures(current);

      return current;
    }//end ReferencedFeatures
    /// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
	public override GdtPersistancePairCollection ReferencedAnnotations
	(
		GdtPersistancePairCollection current
	)
    {
        GdtAppliedFeature iGdtAppliedFeature;

        current = base.ReferencedAnnotations(current);

        iGdtAppliedFeature = m_pGdtAppliedFeature1;
        if (iGdtAppliedFeature != null)
            current = iGdtAppliedFeature.ReferencedAnnotations(current);

        iGdtAppliedFeature = m_pGdtAppliedFeature2;
        if (iGdtAppliedFeature != null)
            current = iGdtAppliedFeature.ReferencedAnnotations(current);

      return current;
    }//end ReferencedAnnotations
	#endregion --- advanced point construction ---
	/// <summary>
    /// <para>
    /// Method to reconstruct object.  The object will have been newed using new() before calling this method.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    [return: MarshalAs(UnmanagedType.U1)]
	public override Boolean LoadObject
	(
		System.Int32 version,
		GdtPersistancePairCollection integers,
		GdtPersistancePairCollection doubles,
		GdtPersistancePairCollection strings,
		GdtPersistancePairCollection features,
		GdtPersistancePairCollection annotations,
		GdtPersistancePairCollection relatedobjects
	)
    {
		Int32 numFoundRelated = 0;

		// Exact match only: an archive written with any other version is refused.
		if( version != m_version )
			return false;

		// The base state loads first; if it fails, nothing of this class is restored.
		if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)
			return false;

		//---related object pairs
        int index = 0;
        while( relatedobjects != null && index < relatedobjects.Count )
        {
			GdtPersistancePair pair = relatedobjects[index];
			if( pair.Name.CompareTo( "PointFeature1" ) == 0 )
			{
				++numFoundRelated;
				// A saved object that is not a GdtAppliedFeature becomes null through the as cast,
				// so the reference is cleared.
				SetPointFeature1( pair.NamedObject as GdtAppliedFeature );
			}
			else if( pair.Name.CompareTo( "PointFeature2" ) == 0 )
			{
				++numFoundRelated;
				SetPointFeature2( pair.NamedObject as GdtAppliedFeature );
			}
			++index;
			// Scanning stops after two matches. Matches are counted per pair, so two PointFeature1
			// entries also stop it before a later PointFeature2 is read.
			if( numFoundRelated >= 2 ) 
				break;
        }//end while

		return true;
    }//end LoadObject
	#endregion --- IGdtPersistance Members ---

	#region --- IUnknown Overrides ---
    /// <summary>
    /// <para>
    /// Returns a string describing the object type to the caller.
    /// </para>
    /// </summary>
    [Description("A string describing the object type")]
    public override System.String ToString()
    {
        return Module1.ResourceString("IDS_MIDPOINT");
	}//end ToString
	#endregion --- IUnknown Methods ---

    private void ReleaseInstance()
    {
      ReleaseNative();
    }

	[Description("Returns the first point feature.")]
	public GdtAppliedFeature GetPointFeature1()
	{
		return m_pGdtAppliedFeature1;
	}

	[Description("Sets the first point feature.")]
	public unsafe void SetPointFeature1(GdtAppliedFeature feat)
	{
		m_pGdtAppliedFeature1 = feat;
		if (m_pCGDTMidPoint != null)
			m_pCGDTMidPoint->SetPointFeature1(Module1.AppliedFeaturePointer(feat), Module1.AppliedFeatureWhich(feat));
	}

	[Description("Returns the second point feature.")]
	public GdtAppliedFeature GetPointFeature2()
	{
		return m_pGdtAppliedFeature2;
	}

	[Description("Sets the second point feature.")]
	public unsafe void SetPointFeature2(GdtAppliedFeature feat)
	{
		m_pGdtAppliedFeature2 = feat;
		if (m_pCGDTMidPoint != null)
			m_pCGDTMidPoint->SetPointFeature2(Module1.AppliedFeaturePointer(feat), Module1.AppliedFeatureWhich(feat));
	}

	/// <summary>
	///   Destroys the native mid point and frees its 408-byte block.
	/// </summary>
	private unsafe void ReleaseNative()
	{
		if (m_pCGDTMidPoint != null)
		{
			Module1.ReleaseObject(m_pCGDTMidPoint, 408UL);
			m_pCGDTMidPoint = null;
		}
	}

    /// <summary>
    /// Without this attribute, a corrupted-state exception from the native release would skip the
    /// finally, and base.Dispose would not run.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Both paths release through ReleaseNative and then always reach base.Dispose with the same flag, even
      // if ReleaseNative throws.
      if (disposing)
      {
        try
        {
          ReleaseInstance();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
      {
        try
        {
          ReleaseNative();
        }
        finally
        {
          base.Dispose(false);
        }
      }
    }
}

/// <summary>
/// <para>
/// A constructed cone sphere feature object.
/// </para>
/// </summary>
[ClassInterface(ClassInterfaceType.AutoDual),
ComVisible(true),
Guid("4890D218-385C-40ce-B88A-12A91C384701"),
CLSCompliant(true),
Description("A constructed cone sphere feature object.")]
public partial class GdtMinimumSphere : GdtSimpleSphere, IConstructPoints, System.ICloneable, IGdtPersistance
{   
	private static int m_version = 1;
	private unsafe global::GDTAnalysis.CGDTMinimumSphere* m_pCGDTMinimumSphere;
	//---approach used to hold reference to "construction" points associated with this feature; Note that references of type IGdtAppliedFeature in feature;
	//---if we change to methods that require a GdtAppliedFeature pointer, then we need to cast it to that type; it would not appear to be advisable to store point values similar to primary points
	//---because memory would be used unecessarily plus this object is dynamically delay loaded.
	private GdtAppliedFeature m_pGdtAppliedFeature1;
	private GdtAppliedFeature m_pGdtAppliedFeature2;
	/// <summary>
	/// <para>
	/// Default Constructor.
	/// </para>
	/// </summary>
	public unsafe GdtMinimumSphere()
	{
		global::GDTAnalysis.CGDTMinimumSphere* pa;
		bool flag = false;

		try
		{
			global::GDTAnalysis.CGDTMinimumSphere* ptr2 = (global::GDTAnalysis.CGDTMinimumSphere*)Module1.@new(464UL);
			bool flag1 = false;

			// If Module1.ConstructMinimumSphere throws, flag1 stays false and the raw block is freed with the same
			// 464 bytes it was allocated with.
			try
			{
				if (ptr2 != null)
				{
					pa = Module1.ConstructMinimumSphere(ptr2);
					flag1 = true;
				}
				else
				{
					pa = null;
					flag1 = true;
				}
			}
			finally
			{
				if (!flag1)
				{
					Module1.delete(ptr2, 464UL);
				}
			}

			m_pCGDTMinimumSphere = pa;
			SetSimpleSphere((global::GDTAnalysis.IGDTSimpleSphere*)pa);
			flag = true;
		}
		finally
		{
			// flag is false only if something threw after the allocation step. Only the base
			// class's Dispose runs then.
			if (!flag)
			{
				base.Dispose(true);
			}
		}
	}//end GdtMinimumSphere construct

	//---computes actual or nominal
	/// <summary>
	/// <para>
	/// Returns a nonzero to indicate TRUE if successful; otherwise zero for FALSE.
	/// </para>
	/// </summary>
	[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
    [return: MarshalAs(UnmanagedType.VariantBool)]
	public unsafe bool Compute
	(
		GdtActualNominal which,
		CommandErrorMessageCollection msgs
	)
	{
        global::GDTAnalysis.CCommandErrorQueue* pa;
        global::GDTAnalysis.CCommandConfiguration* pa1;
		bool flag;
        
        pa1 = (base.m_commandConfiguration == null) ? null : base.m_commandConfiguration.m_pCCommandConfiguration;
        pa = (msgs == null) ? null : msgs.m_pCCommandErrorQueue;
		// A null error queue or configuration pointer is passed through when msgs or the command
		// configuration is absent.
		flag = Module1.ComputeMinimumSphere((global::GDTAnalysis.IGDTMinimumSphere*)m_pCGDTMinimumSphere, (global::GDTAnalysis.GDTActualNominal)which, pa, pa1);
		if (msgs != null)
		{
			msgs.Update();
		}

		return flag;
	}//end Compute

	/// <summary>
	/// <para>
	/// Returns a nonzero to indicate TRUE if successful; otherwise zero for FALSE.
	/// </para>
	/// </summary>
	[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
    [return: MarshalAs(UnmanagedType.VariantBool)]
	public unsafe bool Compute
	(
		GdtActualNominal which
	)
	{
        global::GDTAnalysis.CCommandConfiguration* pa;

        pa = (base.m_commandConfiguration == null) ? null : base.m_commandConfiguration.m_pCCommandConfiguration;
        // A null error queue is passed, so this overload reports no messages to the caller.
        return Module1.ComputeMinimumSphere((global::GDTAnalysis.IGDTMinimumSphere*)m_pCGDTMinimumSphere, (global::GDTAnalysis.GDTActualNominal)which, null, pa);
    }//end Compute

		#region --- advanced point construction ---
    /// <summary>Method to release features referenced by this object.</summary>
    [ComVisible(false)]
    [Description("Method to release features referenced by this object.")]
    public override void ReleaseFeatureReferences()
    {
        //---assert these points so COM CLRs don't terminate
        SetFeature1(null);
        SetFeature2(null);
        base.ReleaseFeatureReferences();
    }//end ReleaseFeatureReferences
		#endregion --- advanced point construction ---

	#region --- IGdtPersistance Members ---
	/// <summary>
    /// <para>
    /// Method to return the version of object.  Used to save object data and re-instantiate.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override int GetVersion()
    {
        return m_version;
    }//end GetVersion
    /// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override GdtPersistancePairCollection GetStrings()
    {
        return base.GetStrings();
    }//end GetStrings
    /// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override GdtPersistancePairCollection GetIntegers()
    {
        return base.GetIntegers();
    }//end GetIntegers
    /// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override GdtPersistancePairCollection GetDoubles()
    {
        return base.GetDoubles();
    }//end GetDoubles
    /// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override GdtPersistancePairCollection GetFeatures()
    {
        return base.GetFeatures();
    }//end GetFeatures
    /// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override GdtPersistancePairCollection GetAnnotations()
    {
     	return base.GetAnnotations();  
	}//end GetAnnotations
	/// <summary>
	/// <para>
	/// For archiving purposes a descendent of this base class should make a call to its base class.
	/// </para>
	/// </summary>
	[ComVisible(false)]
	public override GdtPersistancePairCollection GetRelatedObjects()
	{
		GdtPersistancePairCollection relatedObjects;
		GdtPersistancePair pair1, pair2;

		relatedObjects = base.GetRelatedObjects();
		// These names must match the keys LoadObject looks for, and they differ from the
		// midpoint's keys.
		pair1 = new GdtPersistancePair("Feature1", GetFeature1());
		relatedObjects.Add(pair1);
		pair2 = new GdtPersistancePair("Feature2", GetFeature2());
		relatedObjects.Add(pair2);

		return relatedObjects;
	}//end GetRelatedObjects
	#region --- advanced point construction ---
	/// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    public override GdtPersistancePairCollection ReferencedFeatures
	(
		GdtPersistancePairCollection current
	)
    {
        GdtAppliedFeature iGdtAppliedFeature;

        current = base.ReferencedFeatures(current);

        // Entries from the base and from both features are appended without a duplicate check.
        iGdtAppliedFeature = m_pGdtAppliedFeature1;
        if (iGdtAppliedFeature != null)
            current = iGdtAppliedFeature.ReferencedFeatures(current);

        iGdtAppliedFeature = m_pGdtAppliedFeature2;
        if (iGdtAppliedFeature != null)
            current = iGdtAppliedFeature.ReferencedFeatures(current);

      return current;
    }//end ReferencedFeatures
    /// <summary>
    /// <para>
    /// For archiving purposes a descendent of this base class should make a call to its base class.
    /// </para>
    /// </summary>
    [ComVisible(false)]
	public override GdtPersistancePairCollection ReferencedAnnotations
	(
		GdtPersistancePairCollection current
	)
    {
        GdtAppliedFeature iGdtAppliedFeature;

        current = base.ReferencedAnnotations(current);

        iGdtAppliedFeature = m_pGdtAppliedFeature1;
        if (iGdtAppliedFeature != null)
            current = iGdtAppliedFeature.ReferencedAnnotations(current);

        iGdtAppliedFeature = m_pGdtAppliedFeature2;
        if (iGdtAppliedFeature != null)
            current = iGdtAppliedFeature.ReferencedAnnotations(current);

      return current;
    }//end ReferencedAnnotations
	#endregion --- advanced point construction ---
	/// <summary>
    /// <para>
    /// Method to reconstruct object.  The object will have been newed using new() before calling this method.
    /// </para>
    /// </summary>
    [ComVisible(false)]
    [return: MarshalAs(UnmanagedType.U1)]
	public override Boolean LoadObject
	(
		System.Int32 version,
		GdtPersistancePairCollection integers,
		GdtPersistancePairCollection doubles,
		GdtPersistancePairCollection strings,
		GdtPersistancePairCollection features,
		GdtPersistancePairCollection annotations,
		GdtPersistancePairCollection relatedobjects
	)
    {
		Int32 numFoundRelated = 0;

		// Exact match only: an archive written with any other version is refused.
		if( version != m_version )
			return false;

		if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)
			return false;

		//---related object pairs
        int index = 0;
        while( relatedobjects != null && index < relatedobjects.Count )
        {
			GdtPersistancePair pair = relatedobjects[index];
			if( pair.Name.CompareTo( "Feature1" ) == 0 )
			{
				++numFoundRelated;
				// A saved object that is not a GdtAppliedFeature becomes null through the as cast.
				SetFeature1( pair.NamedObject as GdtAppliedFeature );
			}
			else if( pair.Name.CompareTo( "Feature2" ) == 0 )
			{
				++numFoundRelated;
				SetFeature2( pair.NamedObject as GdtAppliedFeature );
			}
			++index;
			// Stops after two matches; a repeated Feature1 entry also counts toward the two.
			if( numFoundRelated >= 2 ) 
				break;
        }//end while

		return true;
    }//end LoadObject
	#endregion --- IGdtPersistance Members ---

	#region --- IUnknown Overrides ---
    /// <summary>
    /// <para>
    /// Returns a string describing the object type to the caller.
    /// </para>
    /// </summary>
    [Description("A string describing the object type")]
    public override System.String ToString()
    {
        return Module1.ResourceString("IDS_MINIMUMSPHERE");
	}//end ToString
	#endregion --- IUnknown Methods ---
    
    private void ReleaseInstance()
    {
      ReleaseNative();
    }

	[Description("Returns the first feature.")]
	public GdtAppliedFeature GetFeature1()
	{
		return m_pGdtAppliedFeature1;
	}

	[Description("Sets the first feature.")]
	public unsafe void SetFeature1(GdtAppliedFeature feat)
	{
		m_pGdtAppliedFeature1 = feat;
		if (m_pCGDTMinimumSphere != null)
			m_pCGDTMinimumSphere->SetFeature1(Module1.AppliedFeaturePointer(feat), Module1.AppliedFeatureWhich(feat));
	}

	[Description("Returns the second feature.")]
	public GdtAppliedFeature GetFeature2()
	{
		return m_pGdtAppliedFeature2;
	}

	[Description("Sets the second feature.")]
	public unsafe void SetFeature2(GdtAppliedFeature feat)
	{
		m_pGdtAppliedFeature2 = feat;
		if (m_pCGDTMinimumSphere != null)
			m_pCGDTMinimumSphere->SetFeature2(Module1.AppliedFeaturePointer(feat), Module1.AppliedFeatureWhich(feat));
	}

	/// <summary>
	///   Destroys the native minimum sphere and frees its 464-byte block.
	/// </summary>
	private unsafe void ReleaseNative()
	{
		if (m_pCGDTMinimumSphere != null)
		{
			Module1.ReleaseObject(m_pCGDTMinimumSphere, 464UL);
			m_pCGDTMinimumSphere = null;
		}
	}

    /// <summary>
    /// Needed so the finally still runs base.Dispose when the native release raises a
    /// corrupted-state exception.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        try
        {
          ReleaseInstance();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
      {
        try
        {
          ReleaseNative();
        }
        finally
        {
          base.Dispose(false);
        }
      }
    }
}

	/// <summary>
	/// <para>
	/// The Notch object.
	/// </para>
	/// </summary>
	[ComVisible(true),
	Guid("2F6F16DB-D728-4D29-9DBF-20A0A3CED4DB"),
	ClassInterface(ClassInterfaceType.AutoDual),
	CLSCompliant(true),
	Description("A notch feature object.")]
	public partial class GdtNotch : GdtSimpleNotch, IConstructPoints, IMeasurePoints, System.ICloneable, IGdtPersistance
	{
    /// <summary>
    /// <para>
    /// The method used to compute the feature.
    /// </para>
    /// </summary>
		[Guid("F51CBD60-F7F4-4EDA-A8FE-A81FEE8AF003"),
		ComVisible(true),
		Description("The method used to compute the feature.")]
    public enum GdtNotchEvalTech : int
    {
      /// <summary>
      /// Persisted as its integer under EvalTech, so changing this value changes the meaning of
      /// saved archives.
      /// </summary>
      LeastSquares = 0
    }//end GdtNotchEvalTech enum
	
		private static int m_version = 1;
		private GdtFeature m_pGdtTopReferenceFeature;
		private GdtFeature m_pGdtOpenSideReferenceFeature;
		private unsafe global::GDTAnalysis.CGDTNotch* m_pCGDTNotch;

		/// <summary>
		///   The method used to compute the feature.
		/// </summary>
		[Description("The method used to compute the feature.")]
		public unsafe GdtNotchEvalTech DesiredComputationTechnique
		{
			get { return m_pCGDTNotch != null ? (GdtNotchEvalTech)m_pCGDTNotch->EvalTech : GdtNotchEvalTech.LeastSquares; }
			set { if (m_pCGDTNotch != null) m_pCGDTNotch->EvalTech = (int)value; }
		}

		/// <summary>
		///   The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeatureSolvedAs RequiredSolvedAs
		{
			get { return m_pCGDTNotch != null ? (GdtFeatureSolvedAs)m_pCGDTNotch->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
			set { if (m_pCGDTNotch != null) m_pCGDTNotch->RequiredSolvedAs = (int)value; }
		}

		/// <summary>
		///   True if the notch is a hole, false if pin.
		/// </summary>
		[Description("True if the notch is a hole, false if pin.")]
		public unsafe bool IsInner
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get { return m_pCGDTNotch != null ? m_pCGDTNotch->IsInner : true; }
			set { if (m_pCGDTNotch != null) m_pCGDTNotch->IsInner = value; }
		}

		[Description("Returns the nominal bottom plane.")]
		public unsafe MidaVex.Geometry.GeoPlane GetNomBottom()
		{
			double[] v = m_pCGDTNotch != null ? m_pCGDTNotch->NomBottom : new double[6];
			MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
			result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
			return result;
		}

		[Description("Sets the nominal bottom plane.")]
		public unsafe void SetNomBottom(MidaVex.Geometry.GeoPlane value)
		{
			if (m_pCGDTNotch != null)
				m_pCGDTNotch->NomBottom = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		[Description("Sets the feature that references the top of the notch.")]
		public unsafe void SetTopReferenceFeature(GdtFeature feat)
		{
			m_pGdtTopReferenceFeature = feat;
			if (m_pCGDTNotch != null)
				m_pCGDTNotch->SetTopReferenceFeature(Module1.FeaturePointer(feat));
		}

		[Description("Sets the feature that references the open side of the notch.")]
		public unsafe void SetOpenSideReferenceFeature(GdtFeature feat)
		{
			m_pGdtOpenSideReferenceFeature = feat;
			if (m_pCGDTNotch != null)
				m_pCGDTNotch->SetOpenSideReferenceFeature(Module1.FeaturePointer(feat));
		}
	
		/// <summary>
		/// <para>
		/// Default Constructor.
		/// </para>
		/// </summary>
		public unsafe GdtNotch()
		{
		global::GDTAnalysis.CGDTNotch* pa;
		bool flag = false;

		try
		{
			global::GDTAnalysis.CGDTNotch* ptr2 = (global::GDTAnalysis.CGDTNotch*)Module1.@new(1064UL);
			bool flag1 = false;

			// If Module1.ConstructNotch throws, flag1 stays false and the raw block is freed with the same
			// 1064 bytes it was allocated with.
			try
			{
				if (ptr2 != null)
				{
					pa = Module1.ConstructNotch(ptr2);
					flag1 = true;
				}
				else
				{
					pa = null;
					flag1 = true;
				}
			}
			finally
			{
				if (!flag1)
				{
					Module1.delete(ptr2, 1064UL);
				}
			}

			m_pCGDTNotch = pa;
			m_pGdtTopReferenceFeature = null;
			m_pGdtOpenSideReferenceFeature = null;
			SetSimpleNotch((global::GDTAnalysis.IGDTSimpleNotch*)pa);
			flag = true;
		}
		finally
		{
			// flag is false only if something threw after the allocation step. Only the base
			// class's Dispose runs then.
			if (!flag)
			{
				base.Dispose(true);
			}
		}
		}//end GdtNotch construct
  
		/// <summary>
		/// <para>
		/// Method to return the referenced features that are not required for controlling feature.
		/// </para>
		/// </summary>
        [Description("Method to return the referenced features that are not required for controlling feature.")]
        public override GdtObjectCollection GetNotRequiredReferenceFeatures()
        {
            GdtObjectCollection notRequired;
            GdtFeature pGdtFeature;
            GdtPersistancePairCollection extract;
				int index;
				nint iUnk;

            notRequired = base.GetNotRequiredReferenceFeatures();
            extract = new GdtPersistancePairCollection();

            pGdtFeature = m_pGdtTopReferenceFeature;
            if (pGdtFeature != null)
            {
                // The IUnknown reference is released at once; its address is used only as the
                // pair's name.
                iUnk = Marshal.GetIUnknownForObject(pGdtFeature);
                extract.Add(new GdtPersistancePair(iUnk.ToString(), m_pGdtTopReferenceFeature));
                Marshal.Release(iUnk);
                // Features that the top feature references are appended to the same collection, so
                // they also end up in the result.
                extract = m_pGdtTopReferenceFeature.ReferencedFeatures(extract);
            }
            pGdtFeature = m_pGdtOpenSideReferenceFeature;
            if (pGdtFeature != null)
            {
                iUnk = Marshal.GetIUnknownForObject(pGdtFeature);
                extract.Add(new GdtPersistancePair(iUnk.ToString(), m_pGdtOpenSideReferenceFeature));
                Marshal.Release(iUnk);
                extract = m_pGdtOpenSideReferenceFeature.ReferencedFeatures(extract);
            }

            GdtPersistancePair CurrentPair;
            for (index = 0; index < extract.Count; index++ )
            {
                CurrentPair = extract[index];
                // Every collected pair must hold a GdtObject, or the cast throws
                // InvalidCastException. Nothing is deduplicated, so a feature reachable from both
                // references appears more than once.
                notRequired.Add((GdtObject)CurrentPair.NamedObject);
            }

            return notRequired;
        }//end GetNotRequiredReferenceFeatures


		/// <summary>
		/// <para>
		/// Get a copy of the probing points assigned to the feature.
		/// </para>
		/// </summary>
		[Description("Get a copy of the probing points assigned to the feature.")]
		public virtual ProbePointCollection GetProbePoints()
		{
			return InternalGetProbePoints();
		}
		/// <summary>
		/// <para>
		/// Assign a list of probing points to the feature using a <c>ProbePointCollection</c>.
		/// </para>
		/// </summary>
		[ComVisible(false)]
		public virtual void SetProbePoints(IProbePointAccess source)
		{
			InternalSetProbePoints(source);
		}
		/// <summary>
		/// <para>
		/// Add probing points to the feature.
		/// </para>
		/// </summary>
		[Description("Add probing points to the feature.")]
		public virtual void SetProbePoints(ProbePointCollection pts)
		{
			InternalSetProbePoints(pts);
		}

		/// <summary>
		/// <para>
		/// Get a copy of the compensated points assigned to the feature.
		/// </para>
		/// </summary>
		[Description("Get a copy of the compensated points assigned to the feature.")]
		public virtual CompPtCollection GetCompPts()
		{
			return InternalGetCompPts();
		}
		/// <summary>
		/// <para>
		/// Assign a list of probing points to the feature using a <c>ProbePointCollection</c>.
		/// </para>
		/// </summary>
		[ComVisible(false)]
		public virtual void SetCompPts(ICompPointAccess source)
		{
			InternalSetCompPoints(source);
		}
		/// <summary>
		/// <para>
		/// Add compensated points to the feature.
		/// </para>
		/// </summary>
		[Description("Add compensated points to the feature.")]
		public virtual void SetCompPts(CompPtCollection pts)
		{
			InternalSetCompPoints(pts);
		}

		/// <summary>
		/// <para>
		/// Return a single probing point and associated data.
		/// </para>
		/// </summary>
		[ComVisible(false)]
		public virtual void GetProbePoint
		(
			System.Int32 index,
			ref System.Double nomPointX,
			ref System.Double nomPointY,
			ref System.Double nomPointZ,
			ref System.Double nomNormalI,
			ref System.Double nomNormalJ,
			ref System.Double nomNormalK,
			ref System.Double actPointX,
			ref System.Double actPointY,
			ref System.Double actPointZ,
			ref System.Double actNormalI,
			ref System.Double actNormalJ,
			ref System.Double actNormalK,
			ref System.Double rubyRadius
		)
		{
			InternalGetProbePoint( index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK, ref rubyRadius );
		}//end GetProbePoint

		/// <summary>
		/// <para>
		/// Return a single compensated point and associated data.
		/// </para>
		/// </summary>
		[ComVisible(false)]
		public virtual void GetCompPoint
		(
			System.Int32 index,
			ref System.Double nomPointX,
			ref System.Double nomPointY,
			ref System.Double nomPointZ,
			ref System.Double nomNormalI,
			ref System.Double nomNormalJ,
			ref System.Double nomNormalK,
			ref System.Double actPointX,
			ref System.Double actPointY,
			ref System.Double actPointZ,
			ref System.Double actNormalI,
			ref System.Double actNormalJ,
			ref System.Double actNormalK
		)
		{
			InternalGetCompPoint( index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK );
		}//end GetCompPoint

		/// <summary>
		/// <para>
		/// Returns a range of point data.  The calling thread is responsible for deleting the 
		/// returned array using delete[] (stl).
		/// </para>
		/// </summary>
		[ComVisible(false)]
		public virtual double[] GetCompPoints
		(
			System.Int32 startIndex,
			System.Int32 count,
			CompPtFlags flags
		)
		{
			return InternalGetCompPts( startIndex, count, flags );
		}//end GetCompPoints

		/// <summary>
		/// <para>
		/// Assigns point I/O source used to load points for computing.
		/// </para>
		/// </summary>
		[ComVisible(false)]
        public unsafe virtual void SetExternalSource(global::GDTAnalysis.IProbeAndCompPointExternalSource* probeAndCompPoints)
		{
			InternalSetExternalSource( probeAndCompPoints );
		}
		/// <summary>
		/// <para>
		/// Assigns point I/O source used to load points for computing.
		/// </para>
		/// </summary>
		[ComVisible(false)]
		public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
		{
			InternalSetExternalSource( probeAndCompPoints );
		}

		#region --- IGdtPersistance Members ---
        /// <summary>
        /// <para>
        /// Method to return the version of object.  Used to save object data and re-instantiate.
        /// </para>
        /// </summary>
        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }//end GetVersion
        /// <summary>
        /// <para>
        /// For archiving purposes a descendent of this base class should make a call to its base class.
        /// </para>
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            GdtPersistancePairCollection strings;

            strings = base.GetStrings();

            return strings;
        }//end GetStrings
        /// <summary>
        /// <para>
        /// For archiving purposes a descendent of this base class should make a call to its base class.
        /// </para>
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection integers;
            GdtPersistancePair pair1, pair2, pair3;
            ValueType vt;
            int references, specified;

            integers = base.GetIntegers();

            // Stored as a boxed int. LoadObject unboxes each of these values with (int), so they
            // must stay Int32.
            vt = (int)this.DesiredComputationTechnique;
            pair1 = new GdtPersistancePair("EvalTech", vt);
            integers.Add(pair1);

            // Stored as 1 or 0; on load, any nonzero value reads as true.
            vt = this.IsInner ? 1 : 0;
            pair2 = new GdtPersistancePair("IsInner", vt);
            integers.Add(pair2);

            references = (m_pGdtTopReferenceFeature == null) ? 0 : 1;
            // Bit mask of the reference features that are set: 1 for the top feature, 2 for the
            // open-side feature. With both set this gives 1 + 2*1 = 3, with only the open side 0 +
            // 2*1 = 2, and with none 0. LoadObject depends on these exact values to map saved
            // features back.
            specified = references + 2 * ((m_pGdtOpenSideReferenceFeature == null) ? 0 : 1);
            vt = specified;
            // The name must match the key LoadObject reads before it restores the features.
            pair3 = new GdtPersistancePair("SpecifiedFeats", vt);
            integers.Add(pair3);

            vt = (int)this.RequiredSolvedAs;
            GdtPersistancePair pair;
            pair = new GdtPersistancePair("RequiredSolvedAs", vt);
            integers.Add(pair);

            return integers;
        }//end GetIntegers
        /// <summary>
        /// <para>
        /// For archiving purposes a descendent of this base class should make a call to its base class.
        /// </para>
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection doubles;

            doubles = base.GetDoubles();

            return doubles;
        }//end GetDoubles
        /// <summary>
        /// <para>
        /// For archiving purposes a descendent of this base class should make a call to its base class.
        /// </para>
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection features;
            GdtPersistancePair pair;
            GdtFeature instance;
            nint iUnk;

            features = base.GetFeatures();

            instance = m_pGdtTopReferenceFeature;
            if (instance != null)
            {
                // GetIUnknownForObject adds a COM reference, so it is released straight after. The
                // pointer value serves only as the pair's name.
                iUnk = Marshal.GetIUnknownForObject(instance);
                pair = new GdtPersistancePair(iUnk.ToString(), m_pGdtTopReferenceFeature);
                // The top feature is added before the open-side feature, and LoadObject reads them
                // back by this order.
                features.Add(pair);
                Marshal.Release(iUnk);
            }
            instance = m_pGdtOpenSideReferenceFeature;
            if (instance != null)
            {
                iUnk = Marshal.GetIUnknownForObject(instance);
                pair = new GdtPersistancePair(iUnk.ToString(), m_pGdtOpenSideReferenceFeature);
                features.Add(pair);
                Marshal.Release(iUnk);
            }

            return features;
        }//end GetFeatures
        /// <summary>
        /// <para>
        /// For archiving purposes a descendent of this base class should make a call to its base class.
        /// </para>
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }//end GetAnnotations
		/// <summary>
		/// <para>
		/// For archiving purposes a descendent of this base class should make a call to its base class.
		/// </para>
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection relatedObjects;
			GdtPersistancePair pair;

			relatedObjects = base.GetRelatedObjects();
			// The name must match the key LoadObject looks for.
			pair = new GdtPersistancePair("NomBottom", GetNomBottom());
			relatedObjects.Add(pair);

			return relatedObjects;
		}//end GetRelatedObjects
        /// <summary>
        /// <para>
        /// For archiving purposes a descendent of this base class should make a call to its base class.
        /// </para>
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures
		(
			GdtPersistancePairCollection current
		)
        {
            int index;
            GdtPersistancePair pair;
            GdtFeature instance;
            nint iUnk;
            bool found;

            // Base references are collected first, so a reference feature the base already listed
            // is not walked again.
            current = base.ReferencedFeatures(current);

            instance = m_pGdtTopReferenceFeature;
            if (instance != null)
            {
                found = false;
                for(index = 0; index < current.Count; index++)
                {
                    pair = current[index];
                    // Every entry already in current needs a non-null NamedObject, because Equals
                    // is called on it.
                    if (!pair.NamedObject.Equals(instance))
                        continue;
                    found = true;
                    break;
                }
                iUnk = Marshal.GetIUnknownForObject(instance);
                pair = new GdtPersistancePair(iUnk.ToString(), instance);
                current.Add(pair);
                Marshal.Release(iUnk);
                // The pair is added even when the feature is already listed, but that feature's
                // own references are walked only the first time. A feature reached twice, or a
                // chain that leads back to a listed feature, is not expanded again.
                if ( !found )
                    current = instance.ReferencedFeatures(current);
            }

            instance = m_pGdtOpenSideReferenceFeature;
            if (instance != null)
            {
                found = false;
                for (index = 0; index < current.Count; index++)
                {
                    pair = current[index];
                    if (!pair.NamedObject.Equals(instance))
                        continue;
                    found = true;
                    break;
                }
                iUnk = Marshal.GetIUnknownForObject(instance);
                pair = new GdtPersistancePair(iUnk.ToString(), instance);
                current.Add(pair);
                Marshal.Release(iUnk);
                if ( !found )
                    current = instance.ReferencedFeatures(current);
            }

            return current;
        }//end ReferencedFeatures
        /// <summary>
        /// <para>
        /// For archiving purposes a descendent of this base class should make a call to its base class.
        /// </para>
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations
		(
			GdtPersistancePairCollection current
		)
        {
            return base.ReferencedAnnotations(current);
        }//end ReferencedAnnotations
		/// <summary>
		/// <para>
		/// Method to reconstruct object.  The object will have been newed using new() before calling this method.
		/// </para>
		/// </summary>
        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
		public override Boolean LoadObject
		(
			System.Int32 version,
			GdtPersistancePairCollection integers,
			GdtPersistancePairCollection doubles,
			GdtPersistancePairCollection strings,
			GdtPersistancePairCollection features,
			GdtPersistancePairCollection annotations,
			GdtPersistancePairCollection relatedobjects
		)
        {
			int numFoundStrings = 0;
			int numFoundIntegers = 0;
			int numFoundFeatures = 0;
			GdtPersistancePair pair;
			int index;
			long fitBits = 0;

			if( version != m_version )
				return false;

			if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)
				return false;

			//---Integer Pairs
            index = 0;
			while( integers != null && index < integers.Count )
			{
				pair = integers[index];
				if( pair.Name.CompareTo( "EvalTech" ) == 0 )
				{
					++numFoundIntegers;
					// GdtNotchEvalTech defines only LeastSquares (0), and the stored integer is
					// cast without a range check.
					DesiredComputationTechnique = (GdtNotch.GdtNotchEvalTech)(int) pair.NamedObject;
				}
				else if( pair.Name.CompareTo( "IsInner" ) == 0 )
				{
					++numFoundIntegers;
					IsInner = (int) pair.NamedObject != 0 ? true : false;
				}
				else if( pair.Name.CompareTo( "SpecifiedFeats" ) == 0 )
				{
					++numFoundIntegers;
					// fitBits is only recorded here and is applied when features are read below,
					// so the integers must be scanned before the features.
					fitBits = (int) pair.NamedObject;
				}
                else if (pair.Name.CompareTo("RequiredSolvedAs") == 0)
                {
                    ++numFoundIntegers;
                    RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)(int)pair.NamedObject;
                }
				++index;
				// Scanning stops once four integer keys have matched, and a repeated key counts
				// toward the four.
				if( numFoundIntegers >= 4 ) 
					break;
			}//end while

			//---related object pairs
			numFoundStrings = 0;
            index = 0;
			while( relatedobjects != null && index < relatedobjects.Count )
			{
				pair = relatedobjects[index];
				// Only the first NomBottom pair is used. An object that is not a GeoPlane is set
				// as null.
				if( pair.Name.CompareTo( "NomBottom" ) == 0 )
				{
					++numFoundStrings;
					SetNomBottom( pair.NamedObject as MidaVex.Geometry.GeoPlane );
				}
				++index;
				if( numFoundStrings >= 1 ) 
					break;
			}//end while

			numFoundFeatures = 0;
			index = 0;
			// Saved feature pairs are named by an IUnknown address string, which does not carry
			// over between sessions, so they are matched by position and not by name. GetFeatures
			// writes the top feature before the open-side one, and this loop reads index 0 and
			// index 1 in that order. Changing either order breaks reloading.
			while( features != null && index < features.Count )
			{
				pair = features[index];
				++numFoundFeatures;
				if( index == 0 )
				{
					// When SpecifiedFeats is 1 or 3, the first pair is the top feature. When it is
					// 2, the first pair is the open-side feature. If SpecifiedFeats was absent,
					// fitBits stays 0 and no reference is restored.
					if( fitBits == 1 || fitBits == 3 )
						SetTopReferenceFeature( pair.NamedObject as GdtFeature );
					else if( fitBits == 2 )
						SetOpenSideReferenceFeature( pair.NamedObject as GdtFeature );
				}
				else if( index == 1 && fitBits == 3 )
					SetOpenSideReferenceFeature( pair.NamedObject as GdtFeature );

		        ++index;
				// Only the first two feature pairs are examined; later entries are ignored.
				if( numFoundFeatures >= 2 ) break;
			}//end while

			return true;
        }//end LoadObject
		#endregion --- IGdtPersistance Members ---

		#region --- IUnknown Overrides ---
        /// <summary>
        /// <para>
        /// Returns a string describing the object type to the caller.
        /// </para>
        /// </summary>
        [Description("A string describing the object type")]
        public override System.String ToString()
        {
            return Module1.ResourceString("IDS_NOTCH");
	}//end ToString
		#endregion --- IUnknown Methods ---
        
        private void ReleaseInstance()
        {
          ReleaseNative();
        }

		/// <summary>
		///   Destroys the native notch and frees its 1064-byte block.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			if (m_pCGDTNotch != null)
			{
				Module1.ReleaseObject(m_pCGDTNotch, 1064UL);
				m_pCGDTNotch = null;
			}
		}

        /// <summary>
        /// Needed so the finally still runs base.Dispose when the native release raises a
        /// corrupted-state exception.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
          if (disposing)
          {
            try
            {
              ReleaseInstance();
            }
            finally
            {
              base.Dispose(true);
            }
          }
          else
          {
            try
            {
              ReleaseNative();
            }
            finally
            {
              base.Dispose(false);
            }
          }
        }
	}//end class GdtNotch
}//end namespace MidaVex.GdtAnalysis

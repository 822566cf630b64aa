/*
 * Wraps a natively allocated compound width object, reached through a raw pointer, as a
 * COM-visible GDT feature. The constructor allocates and constructs the native block and registers
 * it with the base class. Every property and Get/Set pair then reads or writes fields of that
 * block, falling back to fixed defaults when the pointer is null. The two plane features are kept
 * as managed references and also pushed into the native object. The Get* persistence methods emit
 * named pairs that LoadObject reads back in the same shapes, and Dispose releases the native
 * block.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using GDTAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
  [ClassInterface(ClassInterfaceType.AutoDual)]
  [ComVisible(true)]
  [CLSCompliant(true)]
  [Guid("49052573-A15C-44C4-BF12-8E79F9E57BAC")]
  [Description("An open slot feature object.")]
  public partial class GdtCompoundWidth : GdtFeature, System.ICloneable, IGdtPersistance
  {
    /// <summary>
    /// Returned by GetVersion; LoadObject refuses any stored version that differs from it.
    /// </summary>
    private static int m_version = 1;

    /// <summary>
    /// The numeric values are stored as plain ints, both in the native EvalTech field and under the
    /// "EvalTech" persistence key. Renumbering them would change the meaning of objects that were
    /// already saved.
    /// </summary>
    [ComVisible(true)]
    [Guid("738162BF-80D5-4704-B00F-48C227F7DEEF")]
    [Description("The method used to compute the feature.")]
    public enum GdtCompoundWidthEvalTech
    {
      LeastSquares                      = 0,
      MinimumCircumscribe               = 1,
      MaximumInscribe                   = 2,
      LeastSquaresHighPoint             = 3,
      LeastSquaresHighPoint1Stddev      = 4,
      LeastSquaresHighPoint2Stddev      = 5,
      LeastSquaresHighPointHalfway      = 6,
      MinimumSeparation                 = 7,
      MinimumSeparationHighPoint        = 8,
      MinimumSeparationLowPoint         = 9,
    };

    /// <summary>
    /// A null result from Module1.@new leaves m_pCGDTCompoundWidth null instead of throwing. Every
    /// accessor below checks for that and falls back to a default.
    /// </summary>
    public unsafe GdtCompoundWidth() : base()
    {
      try
      {
        // The byte count must match the one passed to Module1.delete below, because the block is
        // freed by size if construction throws.
        CGDTCompoundWidth *pCGDTCompoundWidth = (CGDTCompoundWidth *) Module1.@new(784UL); 
        // The inner catch covers only native construction and frees the raw block before
        // rethrowing, so a failed construction does not keep the 784 bytes.
        try
        {
          this.m_pCGDTCompoundWidth = (pCGDTCompoundWidth != null) ? Module1.ConstructCompoundWidth(pCGDTCompoundWidth) : null; 
        }
        catch (Exception)
        {
          Module1.delete(pCGDTCompoundWidth, 784UL);
          throw; 
        }
      
        // Both plane references start empty, so a new object reports SpecifiedFeats = 0 until a
        // plane is set.
        m_pGdtPlaneFeature1    = null;
        m_pGdtPlaneFeature2    = null;

        // Gives the base class the same native object, cast to its feature interface, so base and
        // derived calls share one block.
        this.SetFeature((IGDTFeature *) m_pCGDTCompoundWidth);
      }
      catch
      {
        // Any failure after the base constructor has run disposes the base part before the
        // exception propagates.
        base.Dispose(true);
        throw;
      }
    }

    [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
    [return : MarshalAs(UnmanagedType.VariantBool)]
    public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
    {
      CCommandErrorQueue *    pmsgs  = (msgs != null) ? msgs.m_pCCommandErrorQueue: null;
      CCommandConfiguration * pmyAnn = (m_commandConfiguration != null) ? m_commandConfiguration.m_pCCommandConfiguration : null;
      bool status                    = Module1.IGDTCompoundWidth_Compute((IGDTCompoundWidth *) this.m_pCGDTCompoundWidth, (GDTActualNominal) which,  pmsgs, pmyAnn);
      
      if (msgs != null)
        msgs.Update();
          
      return status;
    }

    [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
    [return : MarshalAs(UnmanagedType.VariantBool)]
    public unsafe bool Compute(GdtActualNominal which)
    {
      CCommandConfiguration * pmyAnn = (m_commandConfiguration != null) ? m_commandConfiguration.m_pCCommandConfiguration : null;
      return Module1.IGDTCompoundWidth_Compute((IGDTCompoundWidth *) this.m_pCGDTCompoundWidth, (GDTActualNominal) which,  null, pmyAnn);
    }

    [Description("The method used to compute the feature.")]
    public unsafe GdtCompoundWidthEvalTech DesiredComputationTechnique
    {
      // With no native object, the getter reports LeastSquares. The cast is unchecked, so any int
      // stored natively comes back as an enum value, even one outside the declared range.
      get
      {
        CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
        return (pCGDTCompoundWidth != null) ? (GdtCompoundWidthEvalTech) pCGDTCompoundWidth->EvalTech : GdtCompoundWidthEvalTech.LeastSquares;
      }
      // The setter silently does nothing when the native object is absent.
      set
      {
        CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
        if (pCGDTCompoundWidth != null)
          pCGDTCompoundWidth->EvalTech = (int) value;
      }
    }

    [Description("The geometry the feature is required to be solved as.")]
    public unsafe GdtFeatureSolvedAs RequiredSolvedAs
    {
      // Returns NotSolved when there is no native object.
      get
      {
        CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
        return (pCGDTCompoundWidth != null) ? (GdtFeatureSolvedAs) pCGDTCompoundWidth->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved;
      }
      set
      {
        CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
        if (pCGDTCompoundWidth != null)
          pCGDTCompoundWidth->RequiredSolvedAs = (int) value;
      }
    }

    [Description("True if internal feature, false if external.")]
    public unsafe bool IsInner
    {
      [return : MarshalAs(UnmanagedType.VariantBool)]
      get
      {
        CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
        return (pCGDTCompoundWidth != null) ? pCGDTCompoundWidth->IsInner : true;
      }
      set
      {
        CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
        if (pCGDTCompoundWidth != null)
          pCGDTCompoundWidth->IsInner = value;
      }
    }

    [Description("The nominal length of the width feature.")]
    public unsafe double NomLength
    {
      get
      {
        CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
        return (pCGDTCompoundWidth != null) ? pCGDTCompoundWidth->NomLength : 0.0;
      }
      // The event below is raised even when there is no native object and nothing was stored.
      // Length, height and projected zone direction report FeatureBoundary, while origin,
      // longitude and compound width report FeatureGeometric.
      set
      {
        CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
        if (pCGDTCompoundWidth != null)
          pCGDTCompoundWidth->NomLength = value;
        raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
      }
    }

    [Description("The nominal height of the width feature.")]
    public unsafe double NomHeight
    {
      get
      {
        CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
        return (pCGDTCompoundWidth != null) ? pCGDTCompoundWidth->NomHeight : 0.0;
      }
      set
      {
        CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
        if (pCGDTCompoundWidth != null)
          pCGDTCompoundWidth->NomHeight = value;
        raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
      }
    }

    /// <summary>
    /// With no native object this returns the point (0, 0, 0).
    /// </summary>
    [Description("Returns the nominal origin.")]
    public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
    {
      double[] v = this.m_pCGDTCompoundWidth != null ? this.m_pCGDTCompoundWidth->NomOrigin : new double[3];
      return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
    }

    [Description("Sets the nominal origin.")]
    public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
    {
      // A null point is stored as three zeros rather than being rejected.
      if (this.m_pCGDTCompoundWidth != null)
        this.m_pCGDTCompoundWidth->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
      raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
    }

    [Description("Returns the nominal longitude.")]
    public unsafe MidaVex.Geometry.GeoUnitVector GetNomLongitude()
    {
      // With no native object, the three components passed to GeoUnitVector are all zero.
      double[] v = this.m_pCGDTCompoundWidth != null ? this.m_pCGDTCompoundWidth->NomLongitude : new double[3];
      return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
    }

    [Description("Sets the nominal longitude.")]
    public unsafe void SetNomLongitude(MidaVex.Geometry.GeoUnitVector value)
    {
      if (this.m_pCGDTCompoundWidth != null)
        this.m_pCGDTCompoundWidth->NomLongitude = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
      raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
    }

    [Description("Returns the nominal projected zone direction.")]
    public unsafe MidaVex.Geometry.GeoUnitVector GetNomProjectedZoneDirection()
    {
      double[] v = this.m_pCGDTCompoundWidth != null ? this.m_pCGDTCompoundWidth->NomProjectedZoneDirection : new double[3];
      return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
    }

    [Description("Sets the nominal projected zone direction.")]
    public unsafe void SetNomProjectedZoneDirection(MidaVex.Geometry.GeoUnitVector value)
    {
      if (this.m_pCGDTCompoundWidth != null)
        this.m_pCGDTCompoundWidth->NomProjectedZoneDirection = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
      raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
    }

    /// <summary>
    /// The seven doubles are stored in the order X, Y, Z, I, J, K, Width. GetNomCompoundWidth reads
    /// them back in that same order.
    /// </summary>
    [Description("Method to set the nominal compound width.")]
    public unsafe void SetNomCompoundWidth(GeoOpenSlot slot)
    {
      CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
      // A null slot clears the nominal.
      if (pCGDTCompoundWidth != null)
        pCGDTCompoundWidth->NomCompoundWidth = (slot == null) ? null : new double[] { slot.X, slot.Y, slot.Z, slot.VectorI, slot.VectorJ, slot.VectorK, slot.Width };
      raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
    }

    [Description("Method to return the nominal compound width.")]
    public unsafe GeoOpenSlot GetNomCompoundWidth()
    {
      GeoOpenSlot slot = new GeoOpenSlot();
      CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
      double[] v = (pCGDTCompoundWidth != null) ? pCGDTCompoundWidth->NomCompoundWidth : null;
      // An unset nominal returns a default slot.
      if (v != null)
        slot.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5], v[6]);
      return slot;
    }

    [Description("Method to set the first plane feature of the width.")]
    public unsafe void SetPlaneFeature1(GdtFeature feature)
    {
      // The managed reference is kept even when the native object is absent. GetIntegers,
      // GetFeatures and ReferencedFeatures read only this managed field.
      this.m_pGdtPlaneFeature1 = feature;
      CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
      if (pCGDTCompoundWidth != null)
        pCGDTCompoundWidth->SetPlaneFeature1(Module1.FeaturePointer(feature));
    }

    [Description("Method to set the second plane feature of the width.")]
    public unsafe void SetPlaneFeature2(GdtFeature feature)
    {
      this.m_pGdtPlaneFeature2 = feature;
      CGDTCompoundWidth * pCGDTCompoundWidth = this.m_pCGDTCompoundWidth;
      if (pCGDTCompoundWidth != null)
        pCGDTCompoundWidth->SetPlaneFeature2(Module1.FeaturePointer(feature));
    }

    /// <summary>
    /// Passing null to both setters clears the managed field and the native pointer before the base
    /// releases its own references.
    /// </summary>
    [ComVisible(false)]
    [Description("Method to release features referenced by this object.")]
    public override void ReleaseFeatureReferences()
    {
      SetPlaneFeature1(null);
      SetPlaneFeature2(null);

      base.ReleaseFeatureReferences();
    }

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
      // EvalTech and IsInner are read through the properties, so their null-pointer defaults are
      // what get saved when there is no native object.
      GdtPersistancePairCollection integers = base.GetIntegers();
      integers.Add(new GdtPersistancePair("EvalTech", (int)DesiredComputationTechnique));
      integers.Add(new GdtPersistancePair("IsInner", IsInner ? 1 : 0));
      
      GdtFeature pPlaneFeature1 = this.m_pGdtPlaneFeature1;
      GdtFeature pPlaneFeature2 = this.m_pGdtPlaneFeature2;
      
      // SpecifiedFeats is a bitmask: bit 0 means plane 1 is present and bit 1 means plane 2 is
      // present. For example, only plane 2 gives 0 + 2 = 2, and both planes give 1 + 2 = 3.
      // LoadObject tests these same bits.
      int bPlaneFeature1Is       = (pPlaneFeature1 != null) ? 1 : 0;
      int numSpecifiedFeats      = (pPlaneFeature2 != null) ? 2 : 0;
      
      numSpecifiedFeats += bPlaneFeature1Is;
      
      integers.Add(new GdtPersistancePair("SpecifiedFeats", numSpecifiedFeats));
      integers.Add(new GdtPersistancePair("RequiredSolvedAs", (int)RequiredSolvedAs));

      return integers;
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetDoubles()
    {
      GdtPersistancePairCollection doubles = base.GetDoubles();
      
      // Both values come from the property getters, so 0.0 is saved when there is no native
      // object.
      doubles.Add(new GdtPersistancePair("NomLength", NomLength));
      doubles.Add(new GdtPersistancePair("NomHeight", NomHeight));
      
      return doubles;
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetFeatures()
    {
      // Plane 1 is appended before plane 2. LoadObject consumes its plane entries in that order.
      GdtPersistancePairCollection features = base.GetFeatures();
      
      GdtFeature pPlaneFeature1 = this.m_pGdtPlaneFeature1;
      
      if (pPlaneFeature1 != null)
      {
        // Only the numeric value of the IUnknown pointer is used, as the pair's name. The
        // reference it added is released straight away.
        IntPtr ptrFeat1 = Marshal.GetIUnknownForObject(pPlaneFeature1);
        features.Add(new GdtPersistancePair(ptrFeat1.ToString(), m_pGdtPlaneFeature1));
        Marshal.Release(ptrFeat1);
      }
      
      GdtFeature pPlaneFeature2 = this.m_pGdtPlaneFeature2;
      
      if (pPlaneFeature2 != null)
      {
        IntPtr ptrFeat2 = Marshal.GetIUnknownForObject(pPlaneFeature2);
        features.Add(new GdtPersistancePair(ptrFeat2.ToString(), m_pGdtPlaneFeature2));
        Marshal.Release(ptrFeat2);
      }
      
      return features;
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetAnnotations()
    {
      return base.GetAnnotations();
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetRelatedObjects()
    {
      GdtPersistancePairCollection relateds = base.GetRelatedObjects();

      // These four names match the ones LoadObject looks for. The getters save defaults when there
      // is no native object.
      relateds.Add(new GdtPersistancePair("NomCompoundWidth",          this.GetNomCompoundWidth()));
      relateds.Add(new GdtPersistancePair("NomOrigin",                 this.GetNomOrigin()));
      relateds.Add(new GdtPersistancePair("NomLongitude",              this.GetNomLongitude()));
      relateds.Add(new GdtPersistancePair("NomProjectedZoneDirection", this.GetNomProjectedZoneDirection()));
      
      return relateds;
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
    {
      // The base class contributes its references first, and each plane is then handled the same
      // way.
      current = base.ReferencedFeatures(current);
      
      if (m_pGdtPlaneFeature1 != null)
      {
        // The list is scanned with Equals to see whether plane 1 was already collected.
        bool InList = false;
        for (int i=0; i<current.Count; i++)
        {
          InList = (current[i].NamedObject.Equals(m_pGdtPlaneFeature1) ? true : InList);
          if (InList)
           break;
        }
      
        // Plane 1 is appended whether or not the scan found it. Only its own references are
        // skipped when it was already present, so a feature reached twice is expanded once.
        IntPtr ptrFeat1 = Marshal.GetIUnknownForObject(m_pGdtPlaneFeature1);
        current.Add(new GdtPersistancePair(ptrFeat1.ToString(), m_pGdtPlaneFeature1));
        Marshal.Release(ptrFeat1);
      
        if (!InList)
          current = m_pGdtPlaneFeature1.ReferencedFeatures(current);
      }
      
      if (m_pGdtPlaneFeature2 != null)
      {
        bool InList = false;
        for (int i=0; i<current.Count; i++)
        {
          InList = (current[i].NamedObject.Equals(m_pGdtPlaneFeature2) ? true : InList);
          if (InList)
           break;
        }
      
        IntPtr ptrFeat2 = Marshal.GetIUnknownForObject(m_pGdtPlaneFeature2);
        current.Add(new GdtPersistancePair(ptrFeat2.ToString(), m_pGdtPlaneFeature2));
        Marshal.Release(ptrFeat2);
      
        if (!InList)
          current = m_pGdtPlaneFeature2.ReferencedFeatures(current);
      }
      
      return current;
    }
    
    [ComVisible(false)]
    public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
    {
      return base.ReferencedAnnotations(current);
    }
    
    [ComVisible(false)]
    [return : MarshalAs(UnmanagedType.U1)]
    public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
    {
      // The version is checked before anything is read, so a mismatched stream changes no state.
      if (version != m_version)
        return false;
        
      if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
        return false;
      
      // integers
      int numIntsDecoded = 0;
      int specifiedFeats = 0;
      // Unknown names are skipped, and the loop stops once four known names are read. Each value
      // is unboxed as int, so the stored object must be a boxed int. SpecifiedFeats is kept for
      // the features step and stays 0 if absent.
      for (int i=0; integers!=null && i<integers.Count; i++)
      {
        GdtPersistancePair ptrInt = integers[i];
        
        if (ptrInt.Name.CompareTo("EvalTech") == 0)
        {
          numIntsDecoded = numIntsDecoded + 1;
          DesiredComputationTechnique = (GdtCompoundWidthEvalTech) ((int) ptrInt.NamedObject);
        }
        else if (ptrInt.Name.CompareTo("IsInner") == 0) 
        {
          numIntsDecoded = numIntsDecoded + 1;
          IsInner = ((int)ptrInt.NamedObject != 0);
        }
        else if (ptrInt.Name.CompareTo("SpecifiedFeats") == 0)
        {
          numIntsDecoded = numIntsDecoded + 1;
          specifiedFeats = (int)ptrInt.NamedObject;
        }
        else if (ptrInt.Name.CompareTo("RequiredSolvedAs") == 0)
        {
          numIntsDecoded = numIntsDecoded + 1;
          RequiredSolvedAs = (GdtFeatureSolvedAs) ((int)ptrInt.NamedObject);
        }
        
        if (numIntsDecoded >= 4)
        break;
      }
      
      // doubles
      numIntsDecoded = 0;
      // The counter is reused here: the loop stops after NomLength and NomHeight. Each setter
      // raises a nominal-modified event during loading.
      for (int i=0; doubles!=null && i<doubles.Count; i++)
      {
        GdtPersistancePair ptrInt = doubles[i];
        
        if (ptrInt.Name.CompareTo("NomLength") == 0)
        {
          numIntsDecoded = numIntsDecoded + 1;
          NomLength = (double)ptrInt.NamedObject;
        }
        else if (ptrInt.Name.CompareTo("NomHeight") == 0) 
        {
          numIntsDecoded = numIntsDecoded + 1;
          NomHeight = (double)ptrInt.NamedObject;
        }
      
        if (numIntsDecoded >= 2)
        break;
      }
      // relatedobjects
      numIntsDecoded = 0;
      // The "as" casts turn an entry of the wrong type into null. The setters then store zeros, or
      // clear the compound width.
      for (int i=0; relatedobjects!=null && i<relatedobjects.Count; i++)
      {
        GdtPersistancePair prInt = relatedobjects[i];

        if (prInt.Name.CompareTo("NomOrigin") == 0)
        {
          numIntsDecoded = numIntsDecoded + 1;
          SetNomOrigin(prInt.NamedObject as GeoPoint);
        }
        else if (prInt.Name.CompareTo("NomLongitude") == 0) 
        {
          numIntsDecoded = numIntsDecoded + 1;
          SetNomLongitude(prInt.NamedObject as GeoUnitVector);
        }
        else if (prInt.Name.CompareTo("NomCompoundWidth") == 0) 
        {
          numIntsDecoded = numIntsDecoded + 1;
          SetNomCompoundWidth(prInt.NamedObject as GeoOpenSlot);
        }
        else if (prInt.Name.CompareTo("NomProjectedZoneDirection") == 0) 
        {
          numIntsDecoded = numIntsDecoded + 1;
          SetNomProjectedZoneDirection(prInt.NamedObject as GeoUnitVector);
        }

        if (numIntsDecoded >= 4)
          break;
      }

      // features
      numIntsDecoded = 0;
      // numIntsDecoded now serves as a read cursor into features, advancing only when a bit is
      // set. For example, SpecifiedFeats = 2 skips bit 0, then loads features[0] as plane 2.
      // SpecifiedFeats = 3 loads features[0] as plane 1 and features[1] as plane 2.
      for (int i=0; features != null && i<2; i++)
      {
        if ((1 << i) == (specifiedFeats & (1 << i)))
        {
          if (i == 0)
          {
            // If the list is shorter than the bitmask implies, that plane is left unset instead of
            // failing.
            if (numIntsDecoded < features.Count)
            {
              GdtPersistancePair prFeat0 = features[numIntsDecoded];
              SetPlaneFeature1(prFeat0.NamedObject as GdtFeature);
              numIntsDecoded = numIntsDecoded + 1;
            }
          }
          else if (i == 1)
          {
            if (numIntsDecoded < features.Count)
            {
               GdtPersistancePair prFeat1 = features[numIntsDecoded];
               SetPlaneFeature2(prFeat1.NamedObject as GdtFeature);
               numIntsDecoded = numIntsDecoded + 1;
            }
          }
        }   
      }

      // Returns true once the version and base checks pass, even if some expected pairs were
      // missing.
      return true;
    }

    [Description("A string describing the object type")]
    public override string ToString()
    {
      // The display name comes from the resource string, not from the type name.
      return Module1.ResourceString("IDS_COMPOUNDWIDTH"); 
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Both branches end in DisposeMembers, because AbandonMembers only forwards to it. The
      // finally blocks make base.Dispose run even if releasing the native block throws.
      bool managed = disposing;
      if (managed)
      {
        try
        {
          this.AbandonMembers();
        }
        finally
        {
          base.Dispose(managed);
        }
        return;
      }
      try
      {
        this.DisposeMembers();
      }
      finally
      {
        base.Dispose(managed);
      }
    }

    // Releases the native width with the 784 bytes it was allocated with.
    private unsafe void DisposeMembers()
    {
      // Setting the pointer to null afterwards sends every accessor down its null branch.
      Module1.ReleaseObject(this.m_pCGDTCompoundWidth, 784UL);
      this.m_pCGDTCompoundWidth = null;
    }

    private void AbandonMembers()
    {
      this.DisposeMembers();
    }

    /// <summary>
    /// Null when allocation returned null or after disposal. Every member that reads it checks for
    /// null first.
    /// </summary>
    private unsafe CGDTCompoundWidth * m_pCGDTCompoundWidth;

    /// <summary>
    /// These managed references mirror the native plane pointers and are the only source for
    /// persistence and reference collection.
    /// </summary>
    private GdtFeature m_pGdtPlaneFeature1;

    private GdtFeature m_pGdtPlaneFeature2;
  }
}

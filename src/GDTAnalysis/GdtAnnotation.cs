/*
 * Wraps a native annotation object for .NET and COM callers. Each property and each evaluate or
 * check call goes through the native pointer when one is attached; otherwise properties return a
 * fixed default and setters skip the native call. Derived classes attach the native object with
 * SetAnnotation, which also records it in a process-wide map so GetAnnotationWrapper can turn a
 * native pointer back into this wrapper; disposal removes that entry. Setters of most nominal
 * parameters raise a nominal-modified event. The Get* persistence methods extend the base pairs
 * with this level's values, and LoadObject reads the same names back, so the names in both must
 * match.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
	[Guid("47FEE6F0-9A08-4912-8DED-389CC2CD5144")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[CLSCompliant(true)]
	[ComVisible(true)]
	[Description("An annotation object, base class for all tolerance and dimension types.")]
	public abstract partial class GdtAnnotation : GdtObject, IGdtPersistance
	{
		/// <summary>
		/// Format version of the pairs written at this level: GetIntegers stores it as
		/// AnnotationVersion and GetVersion returns it. It is static, so every annotation reports
		/// the same value.
		/// </summary>
		static private int m_version = 1;
		/// <summary>
		/// Native annotation that all calls forward to. It is null from construction until
		/// SetAnnotation runs, and null again after ClearFromMap.
		/// </summary>
		private unsafe global::GDTAnalysis.IGDTAnnotation *m_pGDTAnnotation;
		/// <summary>
		/// Managed wrapper of the feature, kept so Feature, the persistence methods and
		/// ReferencedFeatures can return it without asking the native side.
		/// </summary>
		private GdtFeature m_pGdtFeature;
		private IGdtMultipleAnalysisUpdate m_GdtMultipleAnalysis;
		private unsafe global::GDTAnalysis.MultipleAnalysisUpdate *m_multipleAnalysis;

		/// <summary>
		/// Told before each analysis of an evaluation that runs several (the tolerances of a
		/// simultaneous analysis, the tiers of a composite, the members of a pattern); it may stop
		/// the evaluation. Null for none.
		/// </summary>
		[Description("The update told before each analysis of a multiple analysis evaluation, which may stop it.")]
		public IGdtMultipleAnalysisUpdate GdtMultipleAnalysis
		{
			get { return m_GdtMultipleAnalysis; }
			set { m_GdtMultipleAnalysis = value; }
		}

		[Guid("AEDF37AC-C047-4259-B04E-669155753CF6")]
		[ComVisible(true)]
		[Description("The technique used to evaluate position and orientation tolerances axial features.")]
		public enum GdtAxialTechnique
		{
			PerStandard = 0,
			ResolvedGeometry = 1,
			DerivedMedianPoints = 2
		}

		[Guid("477A29FC-7A96-496f-9405-DD2B0B24510C")]
		[ComVisible(true)]
		[Description("The CZ, SZ or not specified for pattern treatment.")]
		public enum GdtPatternZoneTreatment
		{
			/// <summary>
			/// PatternZoneTreatment casts these values to int for the native object and for saved
			/// pairs, so a saved 2 reloads as CombinedZone; renumbering would change both.
			/// </summary>
			NotSpecified = 0,
			SeparateZone = 1,
			CombinedZone = 2
		}	

		[Guid("5599A0EB-7089-4C3D-B4CD-BB8918E82141")]
		[ComVisible(true)]
		[Description("The satus of the evaluation.")]
		public enum GdtEvaluationStatus
		{
			TolNotEvaluated = 0,
			TolPassed = 1,
			TolFailed = 2,
			TolError = 3
		}

		[Guid("EA3573F7-4231-46EF-81B2-55D8E0482B11")]
		[ComVisible(true)]
		[Description("Whether or not the direction vector is required for the tolerance zone and feature combination.")]
		public enum GdtDirectionVectorSpecification
		{
			NotRequired = 0,
			Required = 1,
			Optional = 2
		}

		[Description("The feature for which the tolerance or datum is being applied.")]
		public GdtFeature Feature
		{
			get
			{
				return m_pGdtFeature;
			}
			set
			{
				// The native annotation gets the feature's native object too, so evaluation
				// works on the same feature.
				m_pGdtFeature = value;
				unsafe
				{
					global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
					if(pIGDTAnnotation != null)
					{
						// A null feature clears the native feature as well. The managed field is
						// set above whether or not a native annotation exists.
						pIGDTAnnotation->SetFeature( value != null ? value.GetNativePointer() : null );
					}
				}
			}
		}

		[Description("True if free state.")]
		public unsafe Boolean IsFreeState
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// Without a native annotation this reads true, as IsStatistical and
				// IsToBeInspected do, so saving an unattached annotation writes 1 for each.
				Boolean retVal = true;
				global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
				if(pIGDTAnnotation != null)
				{
					retVal = pIGDTAnnotation->IsFreeState;
				}
				return retVal;
			}
			set
			{
				global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
				if(pIGDTAnnotation != null)
				{
					pIGDTAnnotation->SetFreeState( value );
				}
				// Raised even when no native annotation took the value, so listeners hear of every
				// assignment, including those LoadObject makes.
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		[Description("True if statistical.")]
		public unsafe Boolean IsStatistical
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				Boolean retVal = true;
				global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
				if(pIGDTAnnotation != null)
				{
					retVal = pIGDTAnnotation->IsStatistical;
				}
				return retVal;
			}
			set
			{
				global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
				if(pIGDTAnnotation != null)
				{
					pIGDTAnnotation->SetStatistical( value );
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		[Description("True if annotation is to be inspected.")]
		public unsafe Boolean IsToBeInspected
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				Boolean retVal = true;
				global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
				if(pIGDTAnnotation != null)
				{
					retVal = pIGDTAnnotation->IsToBeInspected;
				}
				return retVal;
			}
			// Unlike the free-state and statistical flags, this setter raises no nominal-modified
			// event.
			set
			{
				global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
				if(pIGDTAnnotation != null)
				{
					pIGDTAnnotation->SetToBeInspected( value );
				}
			}
		}

		[Description("The pattern zone treatment, CZ, SZ or not specified.")]
		public unsafe GdtPatternZoneTreatment PatternZoneTreatment
		{
			get
			{
				GdtPatternZoneTreatment retVal = GdtPatternZoneTreatment.NotSpecified;
				global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
				if(pIGDTAnnotation != null)
				{
					// The native value is an int cast without a range check, so an unknown number
					// comes back as an unnamed enum value.
					retVal = (GdtPatternZoneTreatment)pIGDTAnnotation->PatternZoneTreatment;
				}
				return retVal;
			}
			set
			{
				global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
				if(pIGDTAnnotation != null)
				{
					pIGDTAnnotation->PatternZoneTreatment = (int)value;
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		[Description("True if the ISO united feature (UF) is specified.")]
		public unsafe Boolean IsoUnitedFeature
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// Defaults to false, not true as the other flags do.
				Boolean retVal = false;
				global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
				if(pIGDTAnnotation != null)
				{
					retVal = pIGDTAnnotation->IsoUnitedFeature;
				}
				return retVal;
			}
			set
			{
				global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
				if(pIGDTAnnotation != null)
				{
					pIGDTAnnotation->IsoUnitedFeature = value;
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		[Description("The criteria used to find opposed points.")]
		public unsafe double OpposedCriteria
		{
			get
			{
				double retVal = 0.0;
				global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
				if(pIGDTAnnotation != null)
				{
					retVal = pIGDTAnnotation->OpposedCriteria;
				}
				return retVal;
			}
			// As with IsToBeInspected, no event is raised here.
			set
			{
				global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
				if(pIGDTAnnotation != null)
				{
					pIGDTAnnotation->OpposedCriteria = value;
				}
			}
		}

		[Description("Method to get the annotation plane vector, null if not set.")]
		public unsafe MidaVex.Geometry.GeoUnitVector GetAnnotationPlaneVector()
		{
			MidaVex.Geometry.GeoUnitVector retVal = null;
			global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
			double i, j, k;
			// The native call's return says whether a vector is set. The out components are used
			// only when it is true; otherwise the result stays null.
			if(pIGDTAnnotation != null && pIGDTAnnotation->GetAnnotationPlaneVector( out i, out j, out k ))
			{
				retVal = new MidaVex.Geometry.GeoUnitVector( i, j, k );
			}
			return retVal;
		}

		[Description("Method to set the annotation plane vector, null to clear it.")]
		public unsafe void SetAnnotationPlaneVector( MidaVex.Geometry.GeoUnitVector vector )
		{
			global::GDTAnalysis.IGDTAnnotation *pIGDTAnnotation = m_pGDTAnnotation;
			if(pIGDTAnnotation != null)
			{
				// Null is sent as a false flag with zero components, which clears the vector on
				// the native side rather than storing a zero vector.
				if( vector != null )
				{
					pIGDTAnnotation->SetAnnotationPlaneVector( true, vector.ComponentI, vector.ComponentJ, vector.ComponentK );
				}
				else
				{
					pIGDTAnnotation->SetAnnotationPlaneVector( false, 0.0, 0.0, 0.0 );
				}
			}
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		[Description("Method to evaluate the tolerance.  A false return signifies an error in evaluation.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe Boolean Evaluate()
		{
			// No message queue is given, so error details are not collected. The command
			// configuration is passed when one is set, else null.
			return m_pGDTAnnotation->Evaluate( null, m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null );
		}

		[Description("Method to evaluate the tolerance using the specified standard.  A false return signifies an error in evaluation.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe Boolean EvaluatePerStandard( GdtObject.GdtStandard standard )
		{
			// This is a value cast, so the managed and native standard enums must share numbering
			// for the same standard to be chosen.
			global::GDTAnalysis.GDTStandard newStd = (global::GDTAnalysis.GDTStandard)standard;

			return m_pGDTAnnotation->EvaluateStd( newStd, null, m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null );
		}

		[Description("Method to check the validity of the tolerance.  A false return signifies an error in the tolerance.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe Boolean Check()
		{
			return m_pGDTAnnotation->Check( null, m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null );
		}

		[Description("Method to check the validity of the tolerance per standard.  A false return signifies an error in the tolerance.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe Boolean CheckPerStandard( GdtObject.GdtStandard standard, [MarshalAs(UnmanagedType.VariantBool)]Boolean checkSemantics )
		{
			global::GDTAnalysis.GDTStandard newStd = (global::GDTAnalysis.GDTStandard)standard;

			// checkSemantics goes to the native check unchanged.
			return m_pGDTAnnotation->CheckStd( newStd, checkSemantics, null, m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null );
		}

		[Description("Method to evaluate the tolerance.  A false return signifies an error in evaluation.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe Boolean EvaluateWithMsgs( CommandErrorMessageCollection msgs )
		{
			Boolean retVal = m_pGDTAnnotation->Evaluate( msgs.m_pCCommandErrorQueue, m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null );
			// Update runs after the native call so the managed collection picks up what the native
			// queue gathered during it; the result is returned only afterwards.
			msgs.Update();

			return retVal;
		}

		[Description("Method to evaluate the tolerance using the specified standard.  A false return signifies an error in evaluation.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe Boolean EvaluatePerStandardWithMsgs( GdtObject.GdtStandard standard, CommandErrorMessageCollection msgs )
		{
			global::GDTAnalysis.GDTStandard newStd = (global::GDTAnalysis.GDTStandard)standard;

			Boolean retVal = m_pGDTAnnotation->EvaluateStd( newStd, msgs.m_pCCommandErrorQueue, m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null );
			msgs.Update();

			return retVal;
		}

		[Description("Method to check the validity of the tolerance.  A false return signifies an error in the tolerance.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe Boolean CheckWithMsgs( CommandErrorMessageCollection msgs )
		{
			Boolean retVal = m_pGDTAnnotation->Check( msgs.m_pCCommandErrorQueue, m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null );
			msgs.Update();

			return retVal;
		}

		[Description("Method to check the validity of the tolerance per standard.  A false return signifies an error in the tolerance.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe Boolean CheckPerStandardWithMsgs( GdtObject.GdtStandard standard, [MarshalAs(UnmanagedType.VariantBool)]Boolean checkSemantics, CommandErrorMessageCollection msgs )
		{
			global::GDTAnalysis.GDTStandard newStd = (global::GDTAnalysis.GDTStandard)standard;

			Boolean retVal = m_pGDTAnnotation->CheckStd( newStd, checkSemantics, msgs.m_pCCommandErrorQueue, m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null );
			msgs.Update();

			return retVal;
		}


		[Description("Method to return  the features that establish the location for this tolerance.")]
		public virtual GdtObjectCollection GetControllingFeatures()
		{
			// No controlling features at this level; derived tolerances override this to add
			// theirs. Each call returns a fresh empty collection.
			GdtObjectCollection gdtObjects = new GdtObjectCollection();
			return gdtObjects;
		}

		[ComVisible(false)]
		[Description("Method to release features referenced by this object.")]
		public override void ReleaseFeatureReferences()
		{
			// Only the managed reference is dropped; the native annotation keeps whatever feature
			// it was given.
			m_pGdtFeature = null;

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
			GdtPersistancePairCollection stringPairs = base.GetStrings();
			return stringPairs;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection integerPairs = base.GetIntegers();

			ValueType tmpVT;

			// Keep the object version
			tmpVT = m_version;
			integerPairs.Add( new GdtPersistancePair("AnnotationVersion" , tmpVT) );

			// Flags go out as boxed ints 1 or 0. LoadObject unboxes them as int and treats any
			// nonzero value as true. Example: a free-state, non-statistical, inspected annotation
			// with combined zones writes AnnotationVersion 1, IsFreeState 1, IsStatistical 0,
			// IsToBeInspected 1 and PatternZoneTreatment 2.
			tmpVT = IsFreeState ? 1 : 0;
			integerPairs.Add( new GdtPersistancePair("IsFreeState" , tmpVT) );

			tmpVT = IsStatistical ? 1 : 0;
			integerPairs.Add( new GdtPersistancePair("IsStatistical" , tmpVT) );

			tmpVT = IsToBeInspected ? 1 : 0;
			integerPairs.Add( new GdtPersistancePair("IsToBeInspected" , tmpVT) );

			 tmpVT = (int)PatternZoneTreatment;
			integerPairs.Add( new GdtPersistancePair("PatternZoneTreatment" , tmpVT) );

			return integerPairs;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection doublePairs = base.GetDoubles();
			return doublePairs;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			GdtPersistancePairCollection featurePairs = base.GetFeatures();

			GdtFeature gdtFeature = m_pGdtFeature;
			if( gdtFeature != null )
			{
				// The key is the feature's IUnknown address as text, so one feature gets the same
				// key wherever it is written for as long as it lives. Release balances the
				// reference that GetIUnknownForObject added.
				IntPtr ptr = Marshal.GetIUnknownForObject( gdtFeature );
				featurePairs.Add( new GdtPersistancePair(ptr.ToString(),m_pGdtFeature) );
				Marshal.Release( ptr );
			}
			return featurePairs;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			GdtPersistancePairCollection annotationPairs = base.GetAnnotations();
			return annotationPairs;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection objectPairs = base.GetRelatedObjects();
			// Added even when no vector is set, with a null object, so LoadObject then clears any
			// vector.
			objectPairs.Add( new GdtPersistancePair("AnnotationPlaneVector", GetAnnotationPlaneVector() ) );
			return objectPairs;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Base entries are collected first, then this annotation's feature is appended to the
			// same collection.
			current = base.ReferencedFeatures( current );

			if( m_pGdtFeature != null )
			{
				Boolean found = false;
				// Looks for the feature already listed, comparing with Equals. The pair below is
				// appended in both cases; found only decides whether the feature's own references
				// are walked.
				for( int cnt = 0; cnt < current.Count; cnt++ )
				{
					if( current[cnt].NamedObject.Equals(Feature) )
					{
						found = true;
						break;
					}
				}

				IntPtr ptr = Marshal.GetIUnknownForObject( m_pGdtFeature );
				current.Add( new GdtPersistancePair(ptr.ToString(),m_pGdtFeature) );
				Marshal.Release( ptr );

				if( found == false )
				{
					// Walks into the feature's references only when it was not already listed,
					// which keeps the walk from repeating for a feature gathered earlier.
					current = m_pGdtFeature.ReferencedFeatures( current );
				}
			}

			return current;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations( current );

			return current;
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// The version belongs to the derived class, which has checked it; this level reads
			// back what its own Get* methods wrote.
			if( !base.LoadObject( version, integers, doubles, strings, features, annotations, relatedobjects ) )
			{
				return false;
			}

			// The loop condition also guards against a null collection. Unknown names, including
			// AnnotationVersion, are skipped.
			for( int cnt = 0; integers != null && cnt < integers.Count; cnt++ )
			{
				GdtPersistancePair pair = integers[cnt];
				if( pair.Name.CompareTo("IsFreeState") == 0 )
				{
					// Each value is assigned through its property, so it reaches the native
					// annotation and raises the event as a user change would.
					IsFreeState = (int)pair.NamedObject != 0;
				}
				else if( pair.Name.CompareTo("IsStatistical") == 0 )
				{
					IsStatistical = (int)pair.NamedObject != 0;
				}
				else if( pair.Name.CompareTo("IsToBeInspected") == 0 )
				{
					IsToBeInspected = (int)pair.NamedObject != 0;
				}
				else if( pair.Name.CompareTo("PatternZoneTreatment") == 0 )
				{
					// The stored int goes straight back to the enum; for example, 1 becomes
					// SeparateZone.
					PatternZoneTreatment = (GdtPatternZoneTreatment)(int)pair.NamedObject;
				}
			}

			// GetFeatures writes this annotation's feature first (GdtObject writes none).
			if( features != null && features.Count > 0 )
			{
				// A first entry that is not a GdtFeature leaves Feature unchanged.
				GdtFeature gdtFeature = features[0].NamedObject as GdtFeature;
				if( gdtFeature != null )
				{
					Feature = gdtFeature;
				}
			}

			for( int cnt = 0; relatedobjects != null && cnt < relatedobjects.Count; cnt++ )
			{
				GdtPersistancePair pair = relatedobjects[cnt];
				if( pair.Name.CompareTo("AnnotationPlaneVector") == 0 )
				{
					// A stored null casts to null, which clears the vector. Only the first
					// matching pair is used.
					SetAnnotationPlaneVector( pair.NamedObject as MidaVex.Geometry.GeoUnitVector );
					break;
				}
			}

			return true;
		}

		protected unsafe GdtAnnotation()
			: base()
		{
			// doThrow becomes true only once every field is reset. If the try stops early, the
			// finally disposes the base part before the exception leaves the constructor.
			bool doThrow = false;

			try
			{
				m_pGDTAnnotation = null;
				m_pGdtFeature = null;
				m_GdtMultipleAnalysis = null;
				m_multipleAnalysis = null;
				doThrow = true;
			}
			finally
			{
				if( doThrow == false )
				{
					base.Dispose( true );
				}
			}
		}

		private unsafe protected void SetAnnotation( global::GDTAnalysis.IGDTAnnotation *obj )
		{
			// When a pointer is replaced, the old pointer's map entry is erased first, so the map
			// keeps no entry for a pointer this wrapper no longer holds; the new pointer is then
			// added.
			if( m_pGDTAnnotation != null )
			{
				Mapping.CAnnotationMap.TheInstance().Erase( m_pGDTAnnotation );
				m_pGDTAnnotation = obj;
				Mapping.CAnnotationMap.TheInstance().Add( obj, this );
			}
			else
			{
				m_pGDTAnnotation = obj;
				Mapping.CAnnotationMap.TheInstance().Add( obj, this );
			}

			// The base class gets the same native object through its object interface, so
			// base-level calls act on it too.
			SetObject( (global::GDTAnalysis.IGDTObject*)obj );
		}

		unsafe private protected void ClearFromMap()
		{
			// The map entry is erased before the field is nulled, keeping the two in step. A
			// second call finds null and does nothing.
			global::GDTAnalysis.IGDTAnnotation *ann = m_pGDTAnnotation;
			if (ann != null)
			{
				Mapping.CAnnotationMap.TheInstance().Erase(ann);
				m_pGDTAnnotation = null;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe static internal Boolean HasReferenceAnnotations()
		{
			return (Mapping.CAnnotationMap.TheInstance().HasReferenceAnnotations());
		}

		unsafe static internal GdtAnnotation GetAnnotationWrapper(global::GDTAnalysis.IGDTAnnotation *feat)
		{
			GdtAnnotation retVal = null;

			if (feat != null)
			{
				// retVal starts null, and the map lookup fills it by reference with the wrapper
				// SetAnnotation registered.
				Mapping.CAnnotationMap.TheInstance().GetWrapper(feat, ref retVal);
			}

			return retVal;
		}

		static internal void OnBeforeSerialize()
		{
			// This and OnAfterSerialize pass the serialization notifications on to the shared
			// annotation map.
			Mapping.CAnnotationMap.TheInstance().OnBeforeSerialize();
		}

		static internal void OnAfterSerialize()
		{
			Mapping.CAnnotationMap.TheInstance().OnAfterSerialize();
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The finally blocks make the base class dispose even if unmapping throws; disposing
			// decides whether the base receives true or false.
			if( disposing )
			{
				try
				{
					DisposeManaged();
				}
				finally
				{
					base.Dispose( true );
				}
			}
			else
			{
				try
				{
					DisposeUnmanaged();
				}
				finally
				{
					base.Dispose( false );
				}
			}
		}

		private void DisposeManaged()
		{
			// The managed and unmanaged paths do the same work here, since this level holds only
			// references and a map entry.
			DisposeUnmanaged();
		}

		/// <summary>
		/// The derived class owns and frees the native annotation; this drops it from the map and
		/// forgets the references.
		/// </summary>
		private unsafe void DisposeUnmanaged()
		{
			// The map entry goes first, while the native pointer is still known.
			ClearFromMap();
			m_pGdtFeature = null;
			m_GdtMultipleAnalysis = null;
			m_multipleAnalysis = null;
		}
	}
}

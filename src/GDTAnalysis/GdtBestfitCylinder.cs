namespace MidaVex.GdtAnalysis
{

[System.Runtime.InteropServices.Guid("E1CFBC10-7878-43C5-BBB9-FEBDA9B1D687")] 
[System.CLSCompliant(true)]
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)] 
[System.ComponentModel.Description("A constructed bestfit cylinder object.")] 
[System.Runtime.InteropServices.ComVisible(true)]
public partial class GdtBestfitCylinder : GdtSimpleCylinder, IGdtSubFeatures, IConstructPoints, System.ICloneable, IGdtPersistance
{
	unsafe private global::GDTAnalysis.CGDTBestfitCylinder* m_pCGDTBestfitCylinder; //SAFE
	private GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection;
	/// <summary>
	/// Persisted format version. LoadObject accepts only this exact value, so changing it makes
	/// earlier saved data unloadable here.
	/// </summary>
	private static int m_version = 1;
	
	
		///GdtBestfitCylinder object constructor.
		unsafe public GdtBestfitCylinder()
		{
			unsafe
			{
				bool _bRCPrizes_ = false;
				try
				{
					global::GDTAnalysis.CGDTBestfitCylinder* _pPrizes_;
					// Reserves 1056 bytes of native memory for the native cylinder. The finally
					// block below frees it only if initialising it with ConstructBestfitCylinder throws.
					global::GDTAnalysis.CGDTBestfitCylinder* _pAllocated_ = (global::GDTAnalysis.CGDTBestfitCylinder*)Module1.@new(1056ul);
					bool _bRCPrizes_2 = false;
					try
					{
						if( _pAllocated_ != null)
						{
							_pPrizes_ = Module1.ConstructBestfitCylinder(_pAllocated_);
							_bRCPrizes_2 = true;
						}
						else
						{
							_pPrizes_ = null;
							// A null allocation still counts as handled. There is nothing to free,
							// and the null pointer is stored below.
							_bRCPrizes_2 = true;
						}
					}
					finally
					{
						if( ! _bRCPrizes_2)
						{
							// Runs only when ConstructBestfitCylinder threw, so the raw block is returned with the same
							// 1056-byte size it was allocated with.
							Module1.delete(_pAllocated_, 1056ul);
						} // end[if _bRCPrizes_ == false]
					}
					// end[try/finally]
					
					this.m_pCGDTBestfitCylinder = _pPrizes_;
					// The same native object also backs the simple-cylinder base class. The base
					// and this class share one pointer, so this field and the base must be set
					// from the same value.
					this.SetSimpleCylinder((global::GDTAnalysis.IGDTSimpleCylinder*)_pPrizes_);
					_bRCPrizes_ = true;
				}
				finally
				{
					// If anything after allocation fails, the base is disposed so that no partly
					// built native state is left behind.
					if( ! _bRCPrizes_)
					{
						base.Dispose(true);
					} // end[if _bRCPrizes_ == false]
				}
			}
		}
		
		[ System.ComponentModel.Description("True if the cylinder axis should be extrapolated.") ] 
		public bool IsAxisExtrapolated
		{
			[ return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)] 
			get
			{
				unsafe
				{
					global::GDTAnalysis.CGDTBestfitCylinder* _pCylinder_ = this.m_pCGDTBestfitCylinder;
					// With no native object the property reports true. A persisted cylinder
					// without native state therefore saves IsAxisExtrapolated as 1.
					bool _RV_ = true;
					if( _pCylinder_ != ((void*)0))
					{
						_RV_ = Module1.BestfitCylinderIsAxisExtrapolated((global::GDTAnalysis.IGDTBestfitCylinder*)_pCylinder_);
					} // end[if m_pCGDTBestfitCylinder != NULL]
					return _RV_;
				}
			} // get
			set
			{
				unsafe
				{
					global::GDTAnalysis.CGDTBestfitCylinder* _pCylinder_ = this.m_pCGDTBestfitCylinder;
					if( _pCylinder_ != ((void*)0))
					{
						Module1.BestfitCylinderSetIsAxisExtrapolated((global::GDTAnalysis.IGDTBestfitCylinder*)_pCylinder_, value);
					} // end[if m_pCGDTBestfitCylinder != NULL]
				}
			} // set
		}
		
		[ System.ComponentModel.Description("The method used to evaluate the feature.") ] 
		public GdtBestfitCylinderEvalTech DesiredComputationTechnique
		{
			get
			{
				unsafe
				{
					global::GDTAnalysis.CGDTBestfitCylinder* _pCylinder_ = this.m_pCGDTBestfitCylinder;
					return ( _pCylinder_ != ((void*)0)) ? (GdtBestfitCylinderEvalTech)_pCylinder_->DesiredComputationTechnique : GdtBestfitCylinderEvalTech.LeastSquares;
				}
			} // get
			set
			{
				unsafe
				{
					global::GDTAnalysis.CGDTBestfitCylinder* _pCylinder_ = this.m_pCGDTBestfitCylinder;
					if( _pCylinder_ != ((void*)0))
					{
						_pCylinder_->DesiredComputationTechnique = (int)value;
					}
				}
			} // set
		}
		
		[ System.ComponentModel.Description("The geometry the feature is required to be solved as.") ] 
		public GdtFeature.GdtFeatureSolvedAs RequiredSolvedAs
		{
			get
			{
				unsafe
				{
					global::GDTAnalysis.CGDTBestfitCylinder* _pCylinder_ = this.m_pCGDTBestfitCylinder;
					return ( _pCylinder_ != ((void*)0)) ? (GdtFeature.GdtFeatureSolvedAs)_pCylinder_->RequiredSolvedAs : GdtFeature.GdtFeatureSolvedAs.NotSolved;
				}
			} // get
			set
			{
				unsafe
				{
					global::GDTAnalysis.CGDTBestfitCylinder* _pCylinder_ = this.m_pCGDTBestfitCylinder;
					if( _pCylinder_ != ((void*)0))
					{
						_pCylinder_->RequiredSolvedAs = (int)value;
					}
				}
			} // set
		}
		
		[ System.ComponentModel.Description("Returns the nominal top plane.") ] 
		public unsafe MidaVex.Geometry.GeoPlane GetNomTop()
		{
		    double[] v = this.m_pCGDTBestfitCylinder != null ? this.m_pCGDTBestfitCylinder->NomTop : new double[6];
		    MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
		    result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
		    return result;
		}

		[ System.ComponentModel.Description("Sets the nominal top plane.") ] 
		public unsafe void SetNomTop(MidaVex.Geometry.GeoPlane value)
		{
		    if (this.m_pCGDTBestfitCylinder != null)
		        this.m_pCGDTBestfitCylinder->NomTop = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
		    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		[ System.ComponentModel.Description("Returns the nominal bottom plane.") ] 
		public unsafe MidaVex.Geometry.GeoPlane GetNomBottom()
		{
		    double[] v = this.m_pCGDTBestfitCylinder != null ? this.m_pCGDTBestfitCylinder->NomBottom : new double[6];
		    MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
		    result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
		    return result;
		}

		[ System.ComponentModel.Description("Sets the nominal bottom plane.") ] 
		public unsafe void SetNomBottom(MidaVex.Geometry.GeoPlane value)
		{
		    if (this.m_pCGDTBestfitCylinder != null)
		        this.m_pCGDTBestfitCylinder->NomBottom = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
		    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		#region Feature evaluation.
		/// <summary>
		/// Computes the actual or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		/// <param name="which">Actual or Nominal feature construction.</param>
		/// <param name="msgs">Error/warning messages.</param>
		/// <returns></returns>
		[ 
		System.ComponentModel.Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).") 
		] 
		[ 
		return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool) 
		] 
		unsafe
		public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{
			global::GDTAnalysis.CCommandErrorQueue* _pCCommandErrorQueue;
			global::GDTAnalysis.CCommandConfiguration* _pCommandConfigurationTmp;
			// A missing command configuration is passed on as a null native pointer rather than
			// rejected.
			_pCommandConfigurationTmp = ((( m_commandConfiguration != (null) )) ? m_commandConfiguration.m_pCCommandConfiguration : ((global::GDTAnalysis.CCommandConfiguration*)0));
			if( msgs != (null) )
			{
				_pCCommandErrorQueue = msgs.m_pCCommandErrorQueue;
			}
			else
			{
				// With no message collection, errors raised during computing go to a null queue
				// and are not reported back.
				_pCCommandErrorQueue = null;
			} // end[if msgs != NULL]
			bool _RV_ = Module1.ComputeBestfitCylinder((global::GDTAnalysis.IGDTBestfitCylinder*)this.m_pCGDTBestfitCylinder, (global::GDTAnalysis.GDTActualNominal)which, _pCCommandErrorQueue, _pCommandConfigurationTmp);
			if( msgs != (null) )
			{
				// The native call fills the shared queue directly. Update refreshes the managed
				// collection so that callers see the new messages.
				msgs.Update();
			} // end[if msgs != NULL]
			return _RV_;
		}
		
		
		/// <summary>
		/// Computes the actal or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		/// <param name="which">Actual (true) or nominal (false) computation.</param>
		/// <returns></returns>
		[ 
		System.ComponentModel.Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).") 
		] 
		[ 
		return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool) 
		] 
		unsafe
		public bool Compute(GdtActualNominal which)
		{
			global::GDTAnalysis.CCommandConfiguration* _pCommandConfigurationTmp;
			_pCommandConfigurationTmp = ((( m_commandConfiguration != (null) )) ? m_commandConfiguration.m_pCCommandConfiguration : ((global::GDTAnalysis.CCommandConfiguration*)0));
			// Same computation as the overload above, but no error queue is supplied, so messages
			// are dropped.
			return Module1.ComputeBestfitCylinder((global::GDTAnalysis.IGDTBestfitCylinder*)this.m_pCGDTBestfitCylinder, (global::GDTAnalysis.GDTActualNominal)which, null, _pCommandConfigurationTmp);
		}
		#endregion
		
		#region Misc.
		
		/// <summary>
		/// Method to release features referenced by this object.
		/// </summary>
		[ 
		System.ComponentModel.Description("Method to release features referenced by this object.") 
		] 
		[ 
		System.Runtime.InteropServices.ComVisibleAttribute(false) 
		] 
		public override void ReleaseFeatureReferences()
		{
			// Sub-features are cleared before the base releases its own references, so this object
			// holds no links to other features once the call returns.
			this.SetSubFeatures(null);
			base.ReleaseFeatureReferences();
		}
		
		#endregion
		
		#region IPersistance Implementation
		
		[ System.Runtime.InteropServices.ComVisibleAttribute(false) 
		] 
		override public int GetVersion()
		{
			return m_version;
		} // end[GetVersion]
		
		/// <summary>
		/// Method to retrieve the object string information.
		/// </summary>
		/// <returns></returns>
		[ 
		System.Runtime.InteropServices.ComVisibleAttribute(false) 
		] 
		override public GdtPersistancePairCollection GetStrings()
		{
			return base.GetStrings();
		} // end[GetStrings]
		
		
		/// <summary>
		/// Method to retrieve the integer persistance information.
		/// </summary>
		/// <returns></returns>
		[ 
		System.Runtime.InteropServices.ComVisibleAttribute(false) 
		] 
		override public GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection integers = base.GetIntegers();
			int _tmp_EvalTech_ = (int)this.DesiredComputationTechnique;
			// The enum is stored by its integer value, for example MinimumSeparation as 3.
			// Renumbering GdtBestfitCylinderEvalTech would change what older saved data loads as.
			integers.Add(new GdtPersistancePair("EvalTech", _tmp_EvalTech_));
			bool _tmp_IsAxisExtrapolated_ = this.IsAxisExtrapolated;
			// Booleans are stored as 1 or 0. LoadObject treats any nonzero value as true.
			integers.Add(new GdtPersistancePair("IsAxisExtrapolated", (_tmp_IsAxisExtrapolated_) ? (1) : (0)));
			int _tmp_RequiredSolvedAs_ = (int)this.RequiredSolvedAs;
			integers.Add(new GdtPersistancePair("RequiredSolvedAs", _tmp_RequiredSolvedAs_));
			return integers;
		} // end[GetIntegers]
		
		/// <summary>
		/// Method to retrieve the double persistance information.
		/// </summary>
		/// <returns></returns>
		[ 
		System.Runtime.InteropServices.ComVisibleAttribute(false) 
		] 
		override public GdtPersistancePairCollection GetDoubles()
		{
			return base.GetDoubles();
		} // end[GetDoubles]
		
		/// <summary>
		/// Method to retrieve the feature references to 
		/// other objects for persisting.
		/// </summary>
		/// <returns></returns>
		[ 
		System.Runtime.InteropServices.ComVisibleAttribute(false) 
		] 
		override public GdtPersistancePairCollection GetFeatures()
		{
			return base.GetFeatures();
		} // end[GetFeatures]
		
		/// <summary>
		/// Method to retrieve the annotation references to 
		/// other objects for persisting.
		/// </summary>
		/// <returns></returns>
		[ 
		System.Runtime.InteropServices.ComVisibleAttribute(false) 
		] 
		override public GdtPersistancePairCollection GetAnnotations()
		{
			return base.GetAnnotations();
		} // end[GetAnnotations]
		
		/// <summary>
		/// Method to retrieve the object reference information.
		/// </summary>
		/// <returns></returns>
		[ 
		System.Runtime.InteropServices.ComVisibleAttribute(false) 
		] 
		override public GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection relatedobjects = base.GetRelatedObjects();
			// The names "NomTop", "NomBottom" and "SubFeatures" must match the strings LoadObject
			// compares against.
			relatedobjects.Add(new GdtPersistancePair("NomTop", GetNomTop()));
			relatedobjects.Add(new GdtPersistancePair("NomBottom", GetNomBottom()));
			relatedobjects.Add(new GdtPersistancePair("SubFeatures", GetSubFeatures()));
			return relatedobjects;
		} // end[GetRelatedObjects]
		
		[ 
		System.Runtime.InteropServices.ComVisibleAttribute(false) 
		] 
		override
		public GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Base references are gathered first, and then sub-feature references are added to the
			// same collection.
			current = base.ReferencedFeatures(current);
			GdtAppliedFeatureCollection features = GetSubFeatures();
			if( features != (null) )
			{
				current = features.ReferencedFeatures(current);
			} // end[features != NULL]
			return current;
		} // end[ReferencedFeatures]
		
		[ 
		System.Runtime.InteropServices.ComVisibleAttribute(false) 
		] 
		override
		public GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current);
			GdtAppliedFeatureCollection features = GetSubFeatures();
			if( features != (null) )
			{
				current = features.ReferencedAnnotations(current);
			} // end[features != NULL]
			return current;
		} // end[ReferencedAnnotations]
		
		/// <summary>
		/// Method to load a persistance object from the string, double, and integer lists.
		/// </summary>
		/// <param name="strings"></param>
		/// <param name="doubles"></param>
		/// <param name="integers"></param>
		/// <returns></returns>
		[ 
		System.Runtime.InteropServices.ComVisibleAttribute(false) 
		] 
		[ 
		return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1) 
		] 
		override
		public bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// Check the version
			if( version != m_version )
			{
				// Any other version is refused outright, before any state is changed.
				return false;
			}
			
			// Load the base object.
			if( base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false )
			{
				// The base state is restored first. If it fails, none of this class's own values
				// are touched.
				return false;
			}
			
			int _nLoadingInt_ = 0;
			// Load the integer block
			if( integers != (null) )
			{
				// Entries are matched by exact, case-sensitive name, and unknown names are
				// skipped. A value whose name is absent keeps its current setting.
				int _indexingErgo_ = 0;
				while( _indexingErgo_ < integers.Count )
				{
					GdtPersistancePair _ErgodicTemporaryCastPair_0 = integers[_indexingErgo_];
					if( _ErgodicTemporaryCastPair_0.Name.CompareTo("EvalTech") == 0 )
					{
						++_nLoadingInt_;
						// The stored object must be a boxed int, or the unboxing cast throws. The
						// value is not range-checked against the enum.
						DesiredComputationTechnique = (GdtBestfitCylinder.GdtBestfitCylinderEvalTech)(int)_ErgodicTemporaryCastPair_0.NamedObject;
					}
					else
					if( _ErgodicTemporaryCastPair_0.Name.CompareTo("IsAxisExtrapolated") == 0 )
					{
						++_nLoadingInt_;
						IsAxisExtrapolated = ((((int)_ErgodicTemporaryCastPair_0.NamedObject != 0)) ? (true) : (false));
					}
					else
					if( _ErgodicTemporaryCastPair_0.Name.CompareTo("RequiredSolvedAs") == 0 )
					{
						++_nLoadingInt_;
						RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)((int)_ErgodicTemporaryCastPair_0.NamedObject);
					} // end[if tmp_pair.Name == "EvalTech"]
					++_indexingErgo_;
					// Scanning stops once three matches have been counted. Each match counts,
					// including a repeated name.
					if( _nLoadingInt_ >= 3 )
					{
						break;
					} // end[if _nLoadingInt_ >= 3]
				} // end[for i]
			} // end[if integers != NULL]
			// The counter is reset so that the related-objects block gets its own count of three.
			_nLoadingInt_ = 0;
			int _indexingRelated_ = 0;
			// Load the related objects block
			while( (relatedobjects != (null) ) && (_indexingRelated_ < relatedobjects.Count) )
			{
				GdtPersistancePair _ErgodicTemporaryCastPair_0 = relatedobjects[_indexingRelated_];
				if( _ErgodicTemporaryCastPair_0.Name.CompareTo("NomTop") == 0 )
				{
					++_nLoadingInt_;
					// An entry of the wrong type becomes null through "as", and null is passed on
					// to the setter.
					SetNomTop(_ErgodicTemporaryCastPair_0.NamedObject as MidaVex.Geometry.GeoPlane);
				}
				else
				if( _ErgodicTemporaryCastPair_0.Name.CompareTo("NomBottom") == 0 )
				{
					++_nLoadingInt_;
					SetNomBottom(_ErgodicTemporaryCastPair_0.NamedObject as MidaVex.Geometry.GeoPlane);
				}
				else
				if( _ErgodicTemporaryCastPair_0.Name.CompareTo("SubFeatures") == 0 )
				{
					++_nLoadingInt_;
					// A missing or wrongly typed collection yields null here, which clears the
					// sub-features in the same way ReleaseFeatureReferences does.
					SetSubFeatures(_ErgodicTemporaryCastPair_0.NamedObject as GdtAppliedFeatureCollection);
				} // end[if tmp_pair.Name == "NomTop"]
				++_indexingRelated_;
				if( _nLoadingInt_ >= 3 )
				{
					break;
				} // end[if _nLoadingInt_ >= 3]
			} // end[for i]
			// Returns true even when none of the expected entries were present.
			return true;
		} // end[LoadObject]
		#endregion
		
		
		#region Public Attributes
		
		/// <summary>
		/// The method used to evaluate the feature.
		/// </summary>
		/// <remarks>
		/// <para>Bestfit cylinders can be evaluated by one of four methods.</para>
		/// <para>LeastSquares - Uses each construction point in a least squares sense to define the cylinder.</para>
		/// <para>MinimumCircumscribe - Defines the cylinder containing all points with the minimum radius.</para>
		/// <para>MaximumInscribe - Defines the cylinder inscribed in all points with the maximum radius.</para>
		/// <para>MinimumSeparation - Defines the cylinder with the minimal separation between the construction points and the cylinder.</para>
		/// </remarks>
		[ 
		System.Runtime.InteropServices.ComVisibleAttribute(true) 
		] 
		[ 
		System.Runtime.InteropServices.Guid("A3CBE4ED-09A5-478D-A4F8-9272E53B382C") 
		] 
		[ 
		System.ComponentModel.Description("The method used to evaluate the feature.") 
		] 
		public enum GdtBestfitCylinderEvalTech : int
		{
			/// Uses all construction points in a least squares sense.
			LeastSquares = 0, 
			
			/// Uses all construction points to find the minimum circumscribing cylinder.
			MinimumCircumscribe = 1, 
			
			/// Uses all construction points to find the maximum inscribing cylinder.
			MaximumInscribe = 2, 
			
			/// Uses all points to find the cylinder that is minimally separated from the points.
			MinimumSeparation = 3
		}
		#endregion
		
		#region Overridden Object Methods
		
		/// <summary>
		/// A string describing the object type
		/// </summary>
		[ 
		System.ComponentModel.Description("A string describing the object type") 
		] 
		public override string ToString()
		{
			// The type name comes from the resource table, so it can vary with the loaded
			// resources rather than being fixed text.
			return Module1.ResourceString("IDS_BESTFITCYLINDER");
		} // end[ToString]
		
		#endregion
		
		
		private void Unprepare()
		{
			ReleaseNative();
		}
		
		unsafe private void ReleaseNative()
		{
			// The size must match the 1056 bytes allocated in the constructor.
			if( this.m_pCGDTBestfitCylinder != ((void*)0))
			{
				Module1.ReleaseObject(this.m_pCGDTBestfitCylinder, 1056ul);
				this.m_pCGDTBestfitCylinder = null;
			}
		}
		
		
		#region Private Implementation
		[ 
		System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions 
		] 
		override
		protected void Dispose([ System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1) ] bool disposing)
		{
			// Both branches run the native cleanup through ReleaseNative. The finally blocks make sure the
			// base is disposed even if that cleanup throws.
			if( disposing )
			{
				try
				{
					this.Unprepare();
				}
				finally
				{
					base.Dispose(true);
				} // end[try/finally]
			}
			else
			{
				try
				{
					// The finalizer path calls ReleaseNative directly, and base.Dispose(false) receives
					// false so that no managed objects are touched.
					this.ReleaseNative();
				}
				finally
				{
					base.Dispose(false);
				} // end[try/finally]
			} // if disposing
		} // end[Dispose]
		#endregion
	
} // end[GdtBestfitCylinder]

}

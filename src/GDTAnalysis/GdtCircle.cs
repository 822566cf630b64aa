using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis 
{
    
	/// <summary>
	/// A circle feature object.
	/// </summary>
	[ ComVisible( true ) ]
	[ ClassInterface( ClassInterfaceType.AutoDual ) ]
	[ CLSCompliant( true ) ]
	[ Description("A circle feature object.") ]
	[GuidAttribute("ED94C511-AC4A-442C-90FA-0057DCEC1817")]
	public partial class GdtCircle : GdtSimpleCircle, IMeasurePoints, IConstructPoints, ICloneable, IGdtPersistance
	{
		 /// <summary>
		 /// Version saved with each circle. LoadObject accepts only this exact number, so raising
		 /// it stops earlier saves of circles from loading. It is static, so all instances share
		 /// it.
		 /// </summary>
		 static int m_version = 1;
		/// <summary>
		/// Native circle built in place in the Module1.@new block. It stays null when allocation
		/// returned null, and IsThreaded checks for that case.
		/// </summary>
		private unsafe CGDTCircle* m_pCGDTCircle;

		/// <summary>
		/// The method used to evaluate the feature.
		/// </summary>
		[ComVisible(true)]
		[Description( "The method used to evaluate the feature." )]
		[GuidAttribute("62A99A75-5A82-4540-B328-F1EF77AF7EDF")]
		public enum GdtCircleEvalTech
		{
			/// <summary>
			/// Classic least squares.  The default method used by physical metrology equipment. The size of the cylinder could be large or small.
			/// </summary>
			LeastSquares = 0,
			/// <summary>
			/// Minimum circumscribed.  Finds the least squares axis, then adjusts the size of the cylinder to encompass all of the points, even if the
			/// cylinder is bigger than the least squares cylinder.
			/// </summary>
			MinimumCircumscribe,
			/// <summary>
			/// Maximum inscribed.  Finds the least squares axis, then adjusts the size of the cylinder to encompass all of the points, even if the
			/// cylinder is bigger than the least squares cylinder.
			/// </summary>
			MaximumInscribe,
			/// <summary>
			/// Minimum separation.  Finds a cylinder that brackets all of the extracted data, with the minimum radial separation.
            /// </summary>
			MinimumSeparation,
			/// <summary>
			/// Least squares highpoint.  Finds the least squares cylinder using both the extracted and nominal data.  This finds
			/// the cylinder that best fits all of the extracted data, starting with the nominal data.  Used for ensuring the use of
			/// correct material requirements, while avoiding the problem of shifting features.
			/// </summary>
			LeastSquaresHighPoint,
			/// <summary>
			/// 3D Least squares.  This finds the least squares axis of revolution of the data is noted in 3 dimensions.
			/// </summary>
			LeastSquares3D,
			/// <summary>
			/// Least squares highpoint with 1 standard dieviation lowpoint departure allowance.  Finds the least squares cylinder using both 
			/// the extracted and nominal data.  This finds the cylinder that best fits all of the extracted data, starting with the nominal data,
			/// allowing a deviation of 1 standard deviation of the difference between the most extreme points.
			/// </summary>
			LeastSquaresHighPoint1Stddev,
			/// <summary>
			/// Least squares highpoint with 2 standard dieviation lowpoint departure allowance.  Finds the least squares cylinder using both 
			/// the extracted and nominal data.  This finds the cylinder that best fits all of the extracted data, starting with the nominal data,
			/// allowing a deviation of 2 standard deviations of the difference between the most extreme points.
			/// </summary>
			LeastSquaresHighPoint2Stddev,
			/// <summary>
			/// Least squares highpoint with 50% departure from nominal allowance.  Finds the least squares cylinder using both 
			/// the extracted and nominal data.  This finds the cylinder that best fits all of the extracted data, starting with the nominal data,
			/// allowing a total deviation of 50% of the distance between the nominal data and the furthest away measured data.
			/// </summary>
			LeastSquaresHighPointHalfway,
			/// <summary>
			/// Minimum separation computed in relation to the nominal data.  Finds a cylinder that brackets all of the extracted data and has the lowest
			/// radial separation between the nominal and extracted data.  This is basically least squares brackets computed in relation to the nominal data rather
			/// than the high and low point of the extracted data.
			/// </summary>
			MinimumSeparationHighPoint,
			/// <summary>
			/// Minimum separation computed in relation to the nominal data.  Finds a cylinder that brackets all of the extracted data and has the lowest
			/// radial separation between the nominal and extracted data.  This is basically least squares brackets computed in relation to the nominal data rather
			/// than the high and low point of the extracted data.  This is an alternative method of taking the "inside" of the part to find the brackets cylinder.
			/// </summary>
			MinimumSeparationLowPoint,


		}
		
		/// <summary>
		/// Constructor for an GdtCircle
		/// </summary>
		public unsafe GdtCircle(  )
		{
			// Any failure releases base-class state and rethrows, so no partly built circle
			// reaches the caller.
			try
			{
				// The 992-byte size must match the size given to Module1.delete below. Both
				// literals change together.
				CGDTCircle* pMemory = (CGDTCircle*)Module1.@new( 992ul );
				try
				{
					// A null block skips construction and leaves the native pointer null.
					if( pMemory != null )
						m_pCGDTCircle = Module1.ConstructCircle( pMemory );
				}
				catch(Exception )
				{
					// The raw block is freed only when native construction throws, and the
					// exception is then passed on to the outer handler.
					Module1.delete(pMemory, 992ul );
					throw;
				}
				// This is reached only after construction returned. It registers the native circle
				// with the base class as its IGDTSimpleCircle.
				SetSimpleCircle( (IGDTSimpleCircle*)m_pCGDTCircle );

			}
			catch(Exception )
			{
				// This calls the base Dispose directly, so this class's override is skipped.
				base.Dispose( true );
				throw;
			}
		}
		/// <summary>
		/// True if the circle is threaded.
		/// </summary>
		[ Description("True if the circle is threaded.") ]
		public unsafe bool IsThreaded
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// The field is read once into a local, so the null check and the call use the same
				// pointer.
				CGDTCircle* pc = m_pCGDTCircle;
				// The default is true, so a circle with no native object reports as threaded.
				// GetIntegers then saves IsThreaded as 1.
				bool bres = true;
				if(pc != null)
				bres = Module1.IsCircleThreaded( (IGDTCircle*)pc );
				return(bres);
			}
			set
			{
				CGDTCircle* pc = m_pCGDTCircle;
				if(pc != null)
				Module1.SetCircleThreaded( (IGDTCircle*)pc, value );
			}
		}

		/// <summary>
		/// Get a copy of the probing points assigned to the feature.
		/// </summary>
		[ Description("Get a copy of the probing points assigned to the feature.") ]
		public virtual ProbePointCollection GetProbePoints()
		{
			return (InternalGetProbePoints());

		}
		/// <summary>
		/// Add probing points to the feature.
		/// </summary>
		/// <param name="source">The collection containing the points to be added.</param>
		[ComVisible(false)]
		public virtual void SetProbePoints(IProbePointAccess source)
		{
			InternalSetProbePoints(source);
		}
		/// <summary>
		/// Add probing points to the feature.
		/// </summary>
		/// <param name="pts">The collection containing the points to be added.</param>
		[ Description( "Add probing points to the feature.") ]
		public virtual void SetProbePoints( ProbePointCollection pts )
		{
			InternalSetProbePoints( pts );
		}
		/// <summary>
		/// Get a copy of the compensated points assigned to the feature.
		/// </summary>
		[ Description( "Get a copy of the compensated points assigned to the feature.") ]
		public virtual CompPtCollection GetCompPts( )
		{
			return( InternalGetCompPts( ) );

		}

		/// <summary>
		/// Add compensated points to the feature.
		/// </summary>
		/// <param name="source">The collection containing the points to be added.</param>
		[ComVisible(false)]
		public virtual void SetCompPts( ICompPointAccess source )
		{
			InternalSetCompPoints( source );
		}
		/// <summary>
		/// Add compensated points to the feature.
		/// </summary>
		/// <param name="pts">The collection containing the points to be added.</param>
		[ Description( "Add compensated points to the feature.") ]
		public virtual void SetCompPts( CompPtCollection pts  )
		{
			InternalSetCompPoints( pts  );
		}

		/// <summary>
		/// Get a single probepoint from the object.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="nomPointX">X component of nominal point.</param>
		/// <param name="nomPointY">Y component of nominal point.</param>
		/// <param name="nomPointZ">Z component of nominal point.</param>
		/// <param name="nomNormalI">I component of normal.</param>
		/// <param name="nomNormalJ">J component of normal.</param>
		/// <param name="nomNormalK">K component of normal.</param>
		/// <param name="actPointX">X component of actual point.</param>
		/// <param name="actPointY">Y component of actual point.</param>
		/// <param name="actPointZ">Z component of actual point.</param>
		/// <param name="actNormalI">I component of normal.</param>
		/// <param name="actNormalJ">J component of normal.</param>
		/// <param name="actNormalK">K component of normal.</param>
		/// <param name="rubyRadius">radius of ruby.</param>
		[ComVisible(false)]
		public virtual void GetProbePoint(
			int index, 
			ref double nomPointX, 
			ref double nomPointY, 
			ref double nomPointZ,
			ref double nomNormalI,
			ref double nomNormalJ,
			ref double nomNormalK,
			ref double actPointX, 
			ref double actPointY, 
			ref double actPointZ,
			ref double actNormalI,
			ref double actNormalJ,
			ref double actNormalK,
			ref double rubyRadius )
		{
			InternalGetProbePoint(index, 
				ref nomPointX, 
				ref nomPointY, 
				ref nomPointZ,
				ref nomNormalI,
				ref nomNormalJ,
				ref nomNormalK,
				ref actPointX, 
				ref actPointY, 
				ref actPointZ,
				ref actNormalI,
				ref actNormalJ,
				ref actNormalK,
				ref rubyRadius);
		
		}
		/// <summary>
		/// Get a single Compensated point from the object.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="nomPointX">X component of nominal point.</param>
		/// <param name="nomPointY">Y component of nominal point.</param>
		/// <param name="nomPointZ">Z component of nominal point.</param>
		/// <param name="nomNormalI">I component of normal.</param>
		/// <param name="nomNormalJ">J component of normal.</param>
		/// <param name="nomNormalK">K component of normal.</param>
		/// <param name="actPointX">X component of actual point.</param>
		/// <param name="actPointY">Y component of actual point.</param>
		/// <param name="actPointZ">Z component of actual point.</param>
		/// <param name="actNormalI">I component of normal.</param>
		/// <param name="actNormalJ">J component of normal.</param>
		/// <param name="actNormalK">K component of normal.</param>
		[ComVisible(false)]
		public virtual void GetCompPoint(
			int index, 
			ref double nomPointX, 
			ref double nomPointY, 
			ref double nomPointZ,
			ref double nomNormalI,
			ref double nomNormalJ,
			ref double nomNormalK,
			ref double actPointX, 
			ref double actPointY, 
			ref double actPointZ,
			ref double actNormalI,
			ref double actNormalJ,
			ref double actNormalK )
		{
			InternalGetCompPoint(index, 
				ref nomPointX, 
				ref nomPointY, 
				ref nomPointZ,
				ref nomNormalI,
				ref nomNormalJ,
				ref nomNormalK,
				ref actPointX, 
				ref actPointY, 
				ref actPointZ,
				ref actNormalI,
				ref actNormalJ,
				ref actNormalK);
		}

		/// <summary>
		/// Returns an array of doubles representing the requested data.  
		/// The data will always be in the order Actual Point, Actual Normal, Nominal Point, Nominal Normal.
		/// If data is not requested, it will not be returned.  The returned array will be 3 * numFlagsPresent * count.
		/// </summary>
		/// <param name="startIndex">The index into the Comp point collection to start at.</param>
		/// <param name="count">The number of Comp Points to retrieve.</param>
		/// <param name="flags">An integer describing wheter to return Points, Normals, or both.  Or'ed together CompPtFlags</param>
		/// <returns>A double array representing the requested data.</returns>
		/// 
		[ComVisible(false)]
		public virtual double[] GetCompPoints(int startIndex, int count, CompPtFlags flags)
		{
			return (InternalGetCompPts(startIndex, count, flags));

		}
		/// <summary>
		/// Assign an external source for datapoints to an object.
		/// </summary>
		[ComVisible(false)]
		public virtual unsafe void SetExternalSource(IProbeAndCompPointExternalSource* probeAndCompPoints)
		{
			InternalSetExternalSource(probeAndCompPoints);
		}
		/// <summary>
		/// Set an external source for probe and comp points.
		/// </summary>
		/// <param name="probeAndCompPoints">the external source for the probe and comp points.</param>
        ///
		[ComVisible(false)]
		public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
		{	
			InternalSetExternalSource(probeAndCompPoints);
		}
    
		/// <summary>
		///  Gets the version number of the object.  used internally by the system
		/// </summary>
		[ComVisible(false)]
		public override int GetVersion()
		{
			return( m_version);

		}

		/// <summary>
		/// Writes any Strings that are members of this class.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			GdtPersistancePairCollection collection = base.GetStrings();
			// "ThreadDesignation" is the key LoadObject searches for in the strings collection.
			// Both names must stay equal.
			collection.Add(new GdtPersistancePair("ThreadDesignation", ThreadDesignation));
			return(collection);

		}
		/// <summary>
		/// Writes any Integers that are members of this class.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection collection = base.GetIntegers();
			// These four integer keys must match the names LoadObject looks for. Enums are stored
			// as their int values.
			collection.Add(new GdtPersistancePair("EvalTech",(int) DesiredComputationTechnique));
			// Booleans are stored as 1 or 0. LoadObject treats any nonzero value as true.
			collection.Add(new GdtPersistancePair("IsInner", IsInner ?1:0));
			// This reads the getter above, which yields true when there is no native object.
			collection.Add(new GdtPersistancePair("IsThreaded", IsThreaded ?1:0));
			collection.Add(new GdtPersistancePair("RequiredSolvedAs",(int) RequiredSolvedAs));
			return(collection);
		}

		/// <summary>
		/// Writes any Doubles that are members of this class.
		/// </summary>
         
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			return( base.GetDoubles());
		}
		/// <summary>
		/// Writes any Features that are members of this class.
		/// </summary>
        /// 
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			return( base.GetFeatures());
		}
		/// <summary>
		/// Writes any Annotations that are members of this class.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return( base.GetAnnotations() );
		}
		/// <summary>
		/// Writes any Related Objects that are members of this class.  Related Objects are not managed objects
		/// that can consumed data in a root structure.  They are objects such as ProbePoints and CompPoints
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection collection = base.GetRelatedObjects();
			// The nominal projection plane is saved among the related objects, and LoadObject
			// reads it back from that collection under the same key.
			collection.Add(new GdtPersistancePair("NomProjectionPlane",this.GetNomProjectionPlane()));
			return(collection);
		}
		/// <summary>
		/// Writes out the references to the features that are part of this instance.  This class does not have any features.
		/// It calls down to the base classes for any features that they may have
		/// </summary>
		/// <param name="current">The cureent list of referened objects.  Used to avoid cicular references and resulting infinite loops.
		/// </param>
        /// 
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{			
			return( base.ReferencedFeatures(current) );
		}

		/// <summary>
		/// Writes out the references to the annotations that are part of this instance.  This class does not have 
		/// any annotations.  It calls down to the base classes for any annotations that they may have.
		/// </summary>
		/// <param name="current">The cureent list of referened objects.  Used to avoid cicular references and resulting infinite loops.
		/// </param>
		[ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return(base.ReferencedAnnotations(current));
		}

		/// <summary>
		/// Called to load an instance of this object from the database.
		/// Load the integers, doubles, and references to other structures.
		/// Call any base classs Load methods.
		/// </summary>
		/// <param name="version">The version number the integers and doubles were stored with.</param>
		/// <param name="integers">The collection of GdtPersistancePairs representing all of the integers.</param>
		/// <param name="doubles">The collection of GdtPersistancePairs representing all of the doubles.</param>
		/// <param name="strings">The collection of GdtPersistancePairs representing all of the strings.</param>
		/// <param name="features">The collection of GdtPersistancePairs representing all of the features.</param>
		/// <param name="annotations">The collection of GdtPersistancePairs representing all of the annotations.</param>
		/// <param name="relatedobjects">The collection of GdtPersistancePairs representing all of the relatedobjects.  Not used.</param>
		/// <returns>True to indicate that the load was succesfull, otherwise false.</returns>
		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, 
			GdtPersistancePairCollection strings, GdtPersistancePairCollection features,
			GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// Only an exact version match is accepted. Any other version returns false before the
			// base class reads anything.
			if(version != m_version)return(false);

			// Base values load first. If the base rejects the data, no circle value is applied.
			if(base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)return(false);

			// A null collection leaves the four integer-backed properties unchanged.
			if(integers != null)
			{
				// Matches are counted so the scan can end once all four keys are seen. Other names
				// are skipped.
				int intfound = 0;
				for(int index = 0; index < integers.Count; index++)
				{
					GdtPersistancePair pair = integers[index];
					if(pair.Name.CompareTo("EvalTech") == 0)
					{
						intfound ++;
						// This needs a boxed int; any other boxed type throws
						// InvalidCastException. An int outside the enum's range is assigned
						// unchecked.
						DesiredComputationTechnique = (GdtCircle.GdtCircleEvalTech)(int)pair.NamedObject;
					}
					else if(pair.Name.CompareTo("IsInner") == 0)
					{
						intfound ++;
						// Any nonzero value reads as true, matching the 1/0 written by
						// GetIntegers.
						bool bres =  ((int)pair.NamedObject != 0)?true:false;
						IsInner = bres;
					}
					else if(pair.Name.CompareTo("IsThreaded") == 0)
					{
						intfound ++;
						bool bres = ((int)pair.NamedObject != 0)?true:false;
						IsThreaded = bres;
					}
					else if(pair.Name.CompareTo("RequiredSolvedAs") == 0)
					{
						intfound ++;
						// This uses the same unboxing rule as EvalTech, with no range check on the
						// enum.
						RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)(int)pair.NamedObject;
					}
					// Once all four keys are found, the rest of the list is not read.
					if(intfound >= 4)break;
				}
			}
			// A null collection leaves ThreadDesignation unchanged.
			if(strings != null)
			{
				int strfound = 0;
				for(int index = 0; index < strings.Count; index++)
				{
					GdtPersistancePair pair = strings[index];
					if(pair.Name.CompareTo("ThreadDesignation") == 0)
					{
						strfound ++;
						// A stored null stays null, but a value that is not a string throws
						// InvalidCastException.
						ThreadDesignation = (string)pair.NamedObject;
					}

					if(strfound >= 1)break;
				}
			}
			// Related objects are read here only for the projection plane.
			if(relatedobjects != null)
			{
				int reffound = 0;
				for(int index = 0; index < relatedobjects.Count; index++)
				{
					GdtPersistancePair pair = relatedobjects[index];
					if(pair.Name.CompareTo("NomProjectionPlane") == 0)
					{
						reffound ++;
						// The as operator yields null rather than throwing when the stored object
						// is not a GeoPlane, and that null is passed on to SetNomProjectionPlane.
						this.SetNomProjectionPlane(pair.NamedObject as MidaVex.Geometry.GeoPlane);
					}

					if(reffound >= 1)break;
				}
			}
			// The result is also true when collections are null or keys are missing. Those
			// properties keep their previous values.
			return(true);
		}

		/// <summary>
		/// A string describing the object type
		/// </summary>
		[ Description("A string describing the object type") ]
		public override String ToString()
		{
			// This returns the localized resource text, not the type name.
			return (Module1.ResourceString("IDS_CIRCLE"));
		}

		private void ReleaseResources()
		{
			FreeUnmanagedResources();
		}

		/// <summary>
		///   The method used to compute the feature.
		/// </summary>
		[Description("The method used to compute the feature.")]
		public unsafe GdtCircleEvalTech DesiredComputationTechnique
		{
			get { return m_pCGDTCircle != null ? (GdtCircleEvalTech)m_pCGDTCircle->EvalTech : GdtCircleEvalTech.LeastSquares; }
			set { if (m_pCGDTCircle != null) m_pCGDTCircle->EvalTech = (int)value; }
		}

		/// <summary>
		///   The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeatureSolvedAs RequiredSolvedAs
		{
			get { return m_pCGDTCircle != null ? (GdtFeatureSolvedAs)m_pCGDTCircle->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
			set { if (m_pCGDTCircle != null) m_pCGDTCircle->RequiredSolvedAs = (int)value; }
		}

		/// <summary>
		///   True if the circle is a hole, false if pin.
		/// </summary>
		[Description("True if the circle is a hole, false if pin.")]
		public unsafe bool IsInner
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get { return m_pCGDTCircle != null ? m_pCGDTCircle->IsInner : true; }
			set { if (m_pCGDTCircle != null) m_pCGDTCircle->IsInner = value; }
		}

		/// <summary>
		///   The thread designation of a threaded circle.
		/// </summary>
		[Description("The thread designation of a threaded circle.")]
		public unsafe string ThreadDesignation
		{
			get { return m_pCGDTCircle != null ? m_pCGDTCircle->ThreadDesignation : string.Empty; }
			set { if (m_pCGDTCircle != null) m_pCGDTCircle->ThreadDesignation = value; }
		}

		[Description("Returns the nominal projection plane.")]
		public unsafe MidaVex.Geometry.GeoPlane GetNomProjectionPlane()
		{
			double[] v = m_pCGDTCircle != null ? m_pCGDTCircle->NomProjectionPlane : new double[6];
			MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
			result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
			return result;
		}

		[Description("Sets the nominal projection plane.")]
		public unsafe void SetNomProjectionPlane(MidaVex.Geometry.GeoPlane value)
		{
			if (m_pCGDTCircle != null)
				m_pCGDTCircle->NomProjectionPlane = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		/// <summary>
		///   Destroys the native circle and frees its 992-byte block.
		/// </summary>
		private unsafe void FreeUnmanagedResources()
		{
			if (m_pCGDTCircle != null)
			{
				Module1.ReleaseObject(m_pCGDTCircle, 992UL);
				m_pCGDTCircle = null;
			}
		}
 
		#region IDisposable Members

		/// <summary>
		/// Frees GDT Data.
		/// </summary>
        [HandleProcessCorruptedStateExceptions]
		protected override void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			
			// Both branches free the native data first and call the base Dispose in a finally
			// block, so the base runs even if freeing throws.
			if ( disposing )
			{
				try
				{
					ReleaseResources();
				}
				finally
				{
					
					// Call the base class dispose method.
					base.Dispose( true );
				}
				
			}
			else
			{
				// On the finalizer path, the same freeing step runs and the base is then called
				// with false.
				try
				{
					FreeUnmanagedResources();
				}
				finally
				{
					
					base.Dispose( false );
				}
			}
		}

		#endregion

	}
}

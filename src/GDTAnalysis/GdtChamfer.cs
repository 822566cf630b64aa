using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Collections;
using System.ComponentModel;
using GDTAnalysis;
namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A chamfer feature object.
	/// </summary>
	[ ComVisible( true ) ]
	[ ClassInterface( ClassInterfaceType.AutoDual ) ]
	[ CLSCompliant( true ) ]
	[ Description("A chamfer feature object.") ]
	[GuidAttribute("01FCD74C-E0F1-4783-9F37-F5035A85169B")]
	public partial class GdtChamfer : GdtFeature, IMeasurePoints, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Version written with every saved chamfer. LoadObject accepts only this exact number, so
		/// raising it makes all earlier saves of this type fail to load. It is static, so every
		/// instance shares it.
		/// </summary>
		static int m_version = 1;
		/// <summary>
		/// Native chamfer built in place inside a block from Module1.@new. It stays null
		/// when that call returns null.
		/// </summary>
		private unsafe CGDTChamfer* m_pCGDTChamfer;

		/// <summary>
		/// The type of chamfer angle.
		/// </summary>
		[ ComVisible( true ) ]
		[ Description( "The type of chamfer angle." ) ]
		[GuidAttribute("7D53634B-8A17-45DE-A7A8-6007DE792348")]
		public enum GdtChamferAngleType
		{
			/// <summary>
			/// A concave chamfer angle.
			/// </summary>
			Concave = 0,
			/// <summary>
			/// A convex chamfer angle.
			/// </summary>
			Convex = 1,
		}

		/// <summary>
		/// The method used to dimension the chamfer feature.
		/// </summary>
		[ ComVisible( true ) ]
		[ Description( "The method used to dimension the chamfer feature." ) ]
		[GuidAttribute("0FCA752D-D685-4D2D-9F09-2C3FA081A578")]
		public enum GdtChamferType
		{
			/// <summary>
			/// Dimensioned by a distance and an angle.
			/// </summary>
			DistanceAngle = 0,
			/// <summary>
			/// Dimensioned by two distances.
			/// </summary>
			DistanceDistance = 1,
			/// <summary>
			/// Dimensioned at the vertex.
			/// </summary>
			Vertex = 2,
		}

		/// <summary>
		///   The method used to dimension the chamfer feature.
		/// </summary>
		[Description("The method used to dimension the chamfer feature.")]
		public unsafe GdtChamferType Type
		{
			get { return m_pCGDTChamfer != null ? (GdtChamferType)m_pCGDTChamfer->Type : GdtChamferType.DistanceAngle; }
			set { if (m_pCGDTChamfer != null) m_pCGDTChamfer->Type = (int)value; }
		}

		/// <summary>
		///   The type of chamfer angle.
		/// </summary>
		[Description("The type of chamfer angle.")]
		public unsafe GdtChamferAngleType AngleType
		{
			get { return m_pCGDTChamfer != null ? (GdtChamferAngleType)m_pCGDTChamfer->AngleType : GdtChamferAngleType.Concave; }
			set { if (m_pCGDTChamfer != null) m_pCGDTChamfer->AngleType = (int)value; }
		}

		/// <summary>
		///   The first nominal distance of the chamfer.
		/// </summary>
		[Description("The first nominal distance of the chamfer.")]
		public unsafe double NomDistance1
		{
			get { return m_pCGDTChamfer != null ? m_pCGDTChamfer->NomDistance1 : 0.0; }
			set { if (m_pCGDTChamfer != null) m_pCGDTChamfer->NomDistance1 = value; raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric)); }
		}

		/// <summary>
		///   The second nominal distance of the chamfer.
		/// </summary>
		[Description("The second nominal distance of the chamfer.")]
		public unsafe double NomDistance2
		{
			get { return m_pCGDTChamfer != null ? m_pCGDTChamfer->NomDistance2 : 0.0; }
			set { if (m_pCGDTChamfer != null) m_pCGDTChamfer->NomDistance2 = value; raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric)); }
		}

		/// <summary>
		///   The nominal angle of the chamfer.
		/// </summary>
		[Description("The nominal angle of the chamfer.")]
		public unsafe double NomAngle
		{
			get { return m_pCGDTChamfer != null ? m_pCGDTChamfer->NomAngle : 0.0; }
			set { if (m_pCGDTChamfer != null) m_pCGDTChamfer->NomAngle = value; raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric)); }
		}

		/// <summary>
		/// Constructor for an GdtChamfer
		/// </summary>
		public unsafe GdtChamfer( )
		{
			// Any failure below releases what the base class holds and rethrows, so the caller
			// never receives a partly built chamfer.
			try
			{
				// The 344-byte size must match the size handed to Module1.delete below. Change
				// both together, or the block is freed with the wrong size.
				CGDTChamfer* pMemory = (CGDTChamfer*)Module1.@new( 344ul );
				try
				{
					// A null block skips construction and leaves the native pointer null.
					if( pMemory != null )
						m_pCGDTChamfer = Module1.ConstructChamfer( pMemory );
				}
				catch(Exception )
				{
					// The raw block is freed here only when native construction throws. The
					// rethrow then reaches the outer handler, which also releases base-class
					// state.
					Module1.delete(pMemory, 344ul );
					throw;
				}
				// This is reached only after construction returned, so the base class is never
				// given a pointer into a block that was just freed.
				SetFeature( (IGDTFeature*)m_pCGDTChamfer );
			}
			catch(Exception )
			{
				// This calls the base Dispose directly, so this class's override and its
				// ReleaseResources step are skipped.
				base.Dispose( true );
				throw;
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
		/// Returns an array of doubles representing the requested data.  
		/// The data will always be in the order Actual Point, Actual Normal, Nominal Point, Nominal Normal.
		/// If data is not requested, it will not be returned.  The returned array will be 3 * numFlagsPresent * count.
		/// </summary>
		/// <param name="startIndex">The index into the Comp point collection to start at.</param>
		/// <param name="count">The number of Comp Points to retrieve.</param>
		/// <param name="flags">An integer describing wheter to return Points, Normals, or both.  Or'ed together CompPtFlags</param>
		/// <returns>A double array representing the requested data.</returns>
		[ Description("Returns an array of doubles representing the requested data.  The data will always be in the order Actual Point, Actual Normal, Nominal Point, Nominal Normal.  If data is not requested, it will not be returned.  The returned array will be 3 * numFlagsPresent * count.") ]
		[ComVisible(false)]
		public virtual double[] GetCompPoints(int startIndex, int count, CompPtFlags flags)
		{
			// The array size follows the formula above. With two flags set and a count of 5, the
			// array holds 3 * 2 * 5 = 30 doubles, three for each point or normal.
			return (InternalGetCompPts(startIndex, count, flags));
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
		/// Assign an external source for datapoints to an object.
		/// </summary>
		[ComVisible(false)]
		public virtual unsafe void SetExternalSource(IProbeAndCompPointExternalSource* probeAndCompPoints)
		{
			// This overload takes a raw native interface pointer and is hidden from COM. The
			// managed overload below serves callers that hold only a managed source.
			InternalSetExternalSource(probeAndCompPoints);
		}
		/// <summary>
		/// Set an external source for probe and comp points.
		/// </summary>
		/// <param name="probeAndCompPoints">the external source for the probe and comp points.</param>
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
			return (base.GetStrings());
		}
		/// <summary>
		/// Writes any Integers that are members of this class.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection collection = base.GetIntegers();
			// "Type" and "AngleType" are the keys LoadObject looks for. Renaming one here without
			// renaming it there drops that value on reload. Enums are stored as their int values.
			collection.Add(new GdtPersistancePair("Type", (int)Type));
			collection.Add(new GdtPersistancePair("AngleType", (int)AngleType));
			return(collection);
		}

		/// <summary>
		/// Writes any Doubles that are members of this class.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection collection = base.GetDoubles();
			// The same rule applies to these three double keys: each must match a name LoadObject
			// searches for.
			collection.Add(new GdtPersistancePair("NomDistance1", NomDistance1));
			collection.Add(new GdtPersistancePair("NomDistance2", NomDistance2));
			collection.Add(new GdtPersistancePair("NomAngle", NomAngle));
			return(collection);
		}
		/// <summary>
		/// Writes any Features that are members of this class.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			return (base.GetFeatures());
		}
		/// <summary>
		/// Writes any Annotations that are members of this class.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return (base.GetAnnotations());
		}
		/// <summary>
		/// Writes any Related Objects that are members of this class.  Related Objects are not managed objects
		/// that can consumed data in a root structure.  They are objects such as ProbePoints and CompPoints
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			return (base.GetRelatedObjects());
		}
		/// <summary>
		/// Writes out the references to the features that are part of this instance.  This class does not have any features.
		/// It calls down to the base classes for any features that they may have
		/// </summary>
		/// <param name="current">The cureent list of referened objects.  Used to avoid cicular references and resulting infinite loops.
		/// </param>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return (base.ReferencedFeatures(current));
		}
		/// <summary>
		/// Writes out the references to the annotations that are part of this instance.  This class does not have any annotations.
		/// It calls down to the base classes for any annotations that they may have
		/// </summary>
		/// <param name="current">The cureent list of referened objects.  Used to avoid cicular references and resulting infinite loops.
		/// </param>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return (base.ReferencedAnnotations(current));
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
			// Only an exact version match is accepted. Stores written with an older or newer
			// version return false before the base class reads anything.
			if(version != m_version)return(false);

			// The base class loads first. If it rejects the data, no chamfer value is applied.
			if(base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)return(false);

			// A null collection leaves Type and AngleType at their current values.
			if(integers != null)
			{
				// Matches are counted so the scan can stop early. Pairs with other names,
				// including those written by base classes, are skipped.
				int intfound = 0;
				for(int index = 0; index < integers.Count; index++)
				{
					GdtPersistancePair pair = integers[index];
					if(pair.Name.CompareTo("Type") == 0)
					{
						intfound ++;
						// The boxed value must be an int; any other boxed type throws
						// InvalidCastException. An int outside the enum's range is assigned
						// without a check.
						Type = (GdtChamfer.GdtChamferType)(int)pair.NamedObject;
					}
					else if(pair.Name.CompareTo("AngleType") == 0)
					{
						intfound ++;
						AngleType = (GdtChamfer.GdtChamferAngleType)(int)pair.NamedObject;
					}
					// Once both keys are found, the rest of the list is not read.
					if(intfound >= 2)break;
				}
			}
			if(doubles != null)
			{
				int dblfound = 0;
				for(int index = 0; index < doubles.Count; index++)
				{
					GdtPersistancePair pair = doubles[index];
					if(pair.Name.CompareTo("NomDistance1") == 0)
					{
						dblfound ++;
						// Unboxing needs a boxed double. A boxed int or float here throws
						// InvalidCastException.
						NomDistance1 = (double)pair.NamedObject;
					}
					else if(pair.Name.CompareTo("NomDistance2") == 0)
					{
						dblfound ++;
						NomDistance2 = (double)pair.NamedObject;
					}
					else if(pair.Name.CompareTo("NomAngle") == 0)
					{
						dblfound ++;
						NomAngle = (double)pair.NamedObject;
					}
					// Once all three doubles are found, the rest of the list is not read.
					if(dblfound >= 3)break;
				}
			}
			// The result is also true when a collection is null or a key is absent. Those
			// properties keep the values they had before loading.
			return(true);
		}

		/// <summary>
		/// A string describing the object type
		/// </summary>
		[ Description("A string describing the object type") ]
		public override String ToString()
		{
			// This returns the localized resource text, not the type name.
			return (Module1.ResourceString("IDS_CHAMFER"));
		}

		private void ReleaseResources()
		{
			FreeUnmanagedResources();
		}

		/// <summary>
		///   Destroys the native chamfer and frees its 344-byte block.
		/// </summary>
		private unsafe void FreeUnmanagedResources()
		{
			if (m_pCGDTChamfer != null)
			{
				Module1.ReleaseObject(m_pCGDTChamfer, 344UL);
				m_pCGDTChamfer = null;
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
			// block, so the base still runs when freeing throws.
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

	/// <summary>
	/// A collection of chamfer dimension results.
	/// </summary>
	[ ComVisible( true ) ]
	[ ClassInterface( ClassInterfaceType.AutoDual ) ]
	[ CLSCompliant( true ) ]
	[GuidAttribute("C999CEE7-D62F-44DB-BDAB-AABAE12A8863")]
	public class GdtChamferDimensionResultCollection:CollectionBase, IDisposable
	{

		/// <summary>
		/// The collection starts empty, and this class adds results only through Add.
		/// </summary>
		public GdtChamferDimensionResultCollection( ) 
		{
		}


		/// <summary>
		/// Gets the indexed item
		/// </summary>
		/// <value>
		/// The indexed item.
		/// </value>
		public GdtChamferDimensionResult this[ int index ] // Indexer (read only)
		{
			get
			{
				// An index outside 0..Count-1 throws ArgumentOutOfRangeException from the
				// underlying ArrayList.
				return( (GdtChamferDimensionResult)InnerList[index] );
			}
		}
		// Strongly typed collection methods	
		
		/// <summary>
		/// Appends an object to the collection
		/// </summary>
		public int Add(GdtChamferDimensionResult obj)
		{
			// Returns the position of the new item. Nulls and repeated entries are accepted
			// without any check.
			return InnerList.Add(obj );
		}

		/// <summary>
		/// Returns the index of an object
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int IndexOf(GdtChamferDimensionResult value) 
		{
			return InnerList.IndexOf(value);
		}

		/// <summary>
		/// Returns true if the collection contains an object
		/// </summary>
		/// <returns>True if the collection contains an object.</returns>
		[return: MarshalAs( UnmanagedType.VariantBool )]
		public bool Contains(GdtChamferDimensionResult value)
		{
			// GdtChamferDimensionResult does not override Equals, so this matches the same
			// instance only, not a result with equal values.
			return InnerList.Contains(value);
		}

		#region IDisposable Members
				
		/// <summary>		
		/// IDisposable member.
		/// </summary>
		public void Dispose()
		{
			// Dispose(true) does nothing in this class, so the contained results are not disposed
			// along with the collection.
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Frees GDT Data.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
		}


		#endregion
	}
}

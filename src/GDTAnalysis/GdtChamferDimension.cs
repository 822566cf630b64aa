using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using GDTAnalysis;
namespace MidaVex.GdtAnalysis
{	
	/// <summary>
	/// A chamfer dimension tolerance object.
	/// </summary>
	[ ComVisible( true ) ]
	[ ClassInterface( ClassInterfaceType.AutoDual ) ]
	[ CLSCompliant( true ) ]
	[GuidAttribute("507A9A72-25D1-4266-9038-A8F96F7C82CE")]
	public partial class GdtChamferDimension : GdtDimensionTolerance, ICloneable, IGdtPersistance
	{
		 /// <summary>
		 /// Version saved with each chamfer dimension. LoadObject rejects any other number, so
		 /// raising it stops earlier saves of this type from loading. It is static, so all
		 /// instances share it.
		 /// </summary>
		 static int m_version = 1;
		/// <summary>
		/// Native dimension object built in place in the AllocateNative block. It stays null when
		/// allocation returned null.
		/// </summary>
		private unsafe CGDTChamferDimension* m_pCGDTChamferDimension;




		/// <summary>
		/// The chamfer dimension type.
		/// </summary>
		[GuidAttribute("4C4A3248-D76B-49D6-9630-DC1FA8F068C5")]
        [ ComVisible( true ) ]
		[Description( "The chamfer dimension type." )]
		public enum GdtChamferDimensionType
		{
			/// <summary>
			/// Chamfer dimension along the axis.
			/// </summary>
			LinearDistance1,
			/// <summary>
			/// Chamfer dimension perpandicular the axis
			/// </summary>
			LinearDistance2,
			/// <summary>
			/// Chamfer dimension of the Angle.
			/// </summary>
			Angle,
		
		}

		/// <summary>
		/// Constructor for an GdtChamferDimension
		/// </summary>
		public unsafe GdtChamferDimension( )
		{
			// On any failure, this releases base-class state and rethrows, so no partly built
			// dimension escapes.
			try
			{
				// The 384-byte size must match the size passed to Module1.delete below. Change
				// both together.
				CGDTChamferDimension* pMemory = (CGDTChamferDimension*)Module1.@new( 384ul );
				try
				{
					// A null block skips construction and leaves the native pointer null.
					if( pMemory != null )
						m_pCGDTChamferDimension = Module1.ConstructChamferDimension( pMemory );
				}
				catch(Exception )
				{
					// The raw block is freed only when native construction throws, and the
					// exception is then rethrown to the outer handler.
					Module1.delete(pMemory, 384ul );
					throw;
				}
				// This is reached only after construction returned. It hands the native object to
				// the base class as its IGDTDimensionTolerance.
				SetDimensionTolerance( (IGDTDimensionTolerance*)m_pCGDTChamferDimension );
			}
			catch(Exception )
			{
				// This calls the base Dispose directly, so this class's override is skipped.
				base.Dispose( true );
				throw;
			}
		}
		/// <summary>
		/// The state of the attached native chamfer dimension, null while detached.
		/// </summary>
		private unsafe global::GDTAnalysis.ChamferDimensionState ChamferDimensionState
		{
			get { return Module1.GetState<global::GDTAnalysis.ChamferDimensionState>(m_pCGDTChamferDimension); }
		}

		[Description("The chamfer dimension type.")]
		public GdtChamferDimensionType ChamferType
		{
			get
			{
				global::GDTAnalysis.ChamferDimensionState state = ChamferDimensionState;
				return state != null ? (GdtChamferDimensionType)state.ChamferType : GdtChamferDimensionType.LinearDistance1;
			}
			set
			{
				global::GDTAnalysis.ChamferDimensionState state = ChamferDimensionState;
				if (state != null)
					state.ChamferType = (int)value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>
		/// The results of the last evaluation: each holds the measured value and the distance out of tolerance.
		/// </summary>
		[Description("The results of the last evaluation, one per evaluated feature.")]
		public GdtChamferDimensionResultCollection GetResults()
		{
			GdtChamferDimensionResultCollection results = new GdtChamferDimensionResultCollection();
			foreach (global::GDTAnalysis.ToleranceResult r in LastResults)
				results.Add(new GdtChamferDimensionResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1)));
			return results;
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
		/// 
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			return (base.GetStrings());
		}
		/// <summary>
		/// Writes any Integers that are members of this class.
		/// </summary>
		/// 
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection collection = base.GetIntegers();
			// "ChamferType" is the key LoadObject looks for, and the enum is stored as its int
			// value. Renaming it on one side only loses the value on reload.
			collection.Add(new GdtPersistancePair("ChamferType", (int)ChamferType));
			return (collection);
			
		}

		/// <summary>
		/// Writes any Doubles that are members of this class.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			return (base.GetDoubles());
			
		}
		/// <summary>
		/// Writes any Features that are members of this class.
		/// </summary>
        /// 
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
        /// 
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
        /// 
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
			// Only an exact version match is accepted. Any other version returns false before the
			// base class reads anything.
			if(version != m_version)return(false);

			// Base values load first. A base failure stops the load before ChamferType is applied.
			if(base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)return(false);

			int intfound = 0;
			if(integers != null)
			{
				for(int index = 0; index < integers.Count; index++)
				{
					GdtPersistancePair pair = integers[index];
					if(pair.Name.CompareTo("ChamferType") == 0)
					{
						intfound ++;
						// This needs a boxed int; any other boxed type throws
						// InvalidCastException. Out-of-range ints are assigned unchecked.
						ChamferType = (GdtChamferDimension.GdtChamferDimensionType)(int)pair.NamedObject;
					}
					// The scan stops at the first match, and later pairs are not read.
					if(intfound >= 1)break;
				}
			}
			// The result is also true when integers is null or the key is missing. ChamferType
			// then keeps its previous value.
			return(true);
		}

		/// <summary>
		/// A string describing the object type
		/// </summary>
		[ Description("A string describing the object type") ]
		public override String ToString()
		{
			return (Module1.ResourceString("IDS_CHAMFERDIMENSION"));
		}

		private void ReleaseResources()
		{
			FreeUnmanagedResources();
		}

		/// <summary>
		/// Releases the native chamfer dimension with the size it was allocated with.
		/// </summary>
		private unsafe void FreeUnmanagedResources()
		{
			CGDTChamferDimension* p = m_pCGDTChamferDimension;
			m_pCGDTChamferDimension = null;
			Module1.ReleaseObject(p, 384ul);
		}
 
		#region IDisposable Members

		/// <summary>
		/// Frees GDT Data.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			
			// Native data is freed first, and the finally block ensures the base Dispose still
			// runs if freeing throws.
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

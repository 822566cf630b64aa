/*
 * Adds plane-specific data to the simple-plane base class. A 904-byte native plane holds the
 * evaluation technique, the required solved-as value, nominal length and width, and three nominal
 * geometry vectors. The constructor allocates that native object, keeps it in m_pCGDTPlane and
 * hands the same pointer to the base class through SetSimplePlane. Probe and compensated point
 * methods forward to base-class Internal helpers. Persistence appends this class's values to the
 * base collections, LoadObject reads them back only after the base load succeeds, and the nominal
 * setters raise OnNominalModified.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using MidaVex.Geometry;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A plane feature object.
	/// </summary>
	[Guid("1AB6E470-04B7-4A1C-8BD8-D09A20CE62F1")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("A plane feature object.")]
	[CLSCompliant(true)]
	public partial class GdtPlane : GdtSimplePlane, IMeasurePoints, IConstructPoints, System.ICloneable, IGdtPersistance
	{
		/// <summary>
		/// The method used to compute the <see cref="GdtPlane"/> feature.
		/// </summary>
		[Guid("831A4401-B68A-4D1D-B140-BC27CF59B5A6")]
		[ComVisible(true)]
		[Description("The method used to compute the feature.")]
		public enum GdtPlaneEvalTech
		{
			/// <summary>
			/// These numbers are saved as the EvalTech integer and cast straight back by
			/// LoadObject, so changing a value changes how stored planes load. LeastSquares, 0, is
			/// also what the getter reports when there is no native plane.
			/// </summary>
			LeastSquares = 0,
			MinimumSeparation = 1,
			HighPoint = 2,
			LeastSquaresHighPoint = 3,
			MinimumSeparationHighPoint = 4,
			EqualizedHighPoint = 5,
			EqualizedLsqHighPoint = 6,
			LeastSquaresHighPoint1Stddev = 7,
			LeastSquaresHighPoint2Stddev = 8,
			LeastSquaresHighPointHalfway = 9,
			LowPoint = 10,
			MinimumSeparationLowPoint = 11
		};

		/// <summary>
		/// Native plane owned by this class and freed with size 904 in ReleaseUnmanaged. The base
		/// class receives the same pointer viewed as IGDTSimplePlane*. It is null if allocation
		/// returned null or after disposal.
		/// </summary>
		private unsafe CGDTPlane* m_pCGDTPlane;
		private static int m_version = 1;

		/// <summary>
		/// Constructor.
		/// </summary>
		public unsafe GdtPlane()
		{
			// Outer guard, set only at the end. If anything from allocation through SetSimplePlane
			// throws, the finally runs base.Dispose(true).
			bool exceptionCaught = false;
			try
			{
				CGDTPlane* pUnmanaged = (CGDTPlane*)Module1.@new(904UL);
				// Inner guard, set once construction returns or the allocation is known to be
				// null. The raw 904-byte block is therefore freed exactly when ConstructCGDTPlane
				// throws.
				bool exceptionCaught2 = false;
				CGDTPlane* pCGDTPlane;
				try
				{
					if ( pUnmanaged != null )
					{
						pCGDTPlane = Module1.ConstructCGDTPlane(pUnmanaged);
						exceptionCaught2 = true;
					}
					else
					{
						pCGDTPlane = null;
						exceptionCaught2 = true;
					}
				}
				finally
				{
					if (!exceptionCaught2) Module1.delete(pUnmanaged, 904UL);
				}
				// The field is assigned before the base class receives the pointer. When
				// allocation returned null, both get null and every property falls back to its
				// default.
				this.m_pCGDTPlane = pCGDTPlane;
				base.SetSimplePlane ((IGDTSimplePlane*)pCGDTPlane);
				exceptionCaught = true;
			}
			finally
			{
				if (!exceptionCaught)
					base.Dispose(true);
			}
		}

		/// <summary>
		/// Get a copy of the probing points assigned to the feature.
		/// </summary>
		[Description("Get a copy of the probing points assigned to the feature.")]
		public virtual ProbePointCollection GetProbePoints()
		{
			// This method and the point methods after it forward their arguments unchanged to the
			// base-class Internal helpers.
			return this.InternalGetProbePoints();
		}

		/// <summary>
		/// Copy probing points assigned to the plane.
		/// </summary>
		[ComVisible(false)]
		public virtual void SetProbePoints(MidaVex.GdtAnalysis.IProbePointAccess source)
		{
			this.InternalSetProbePoints( source );
		}

		/// <summary>
		/// Add probing points to the feature.
		/// </summary>
		[Description("Add probing points to the feature.")]
		public virtual void SetProbePoints(ProbePointCollection pts)
		{
			this.InternalSetProbePoints( pts );
		}

		/// <summary>
		/// Get a copy of the compensated points assigned to the feature.
		/// </summary>
		[Description("Get a copy of the compensated points assigned to the feature.")]
		public virtual CompPtCollection GetCompPts()
		{
			return this.InternalGetCompPts();
		}

		/// <summary>
		/// Copy compensated points assigned to the plane.
		/// </summary>
		[ComVisible(false)]
		public virtual void SetCompPts(MidaVex.GdtAnalysis.ICompPointAccess source)
		{
			this.InternalSetCompPoints(source);
		}

		/// <summary>
		/// Add compensated points to the feature.
		/// </summary>
		[Description("Add compensated points to the feature.")]
		public virtual void SetCompPts(CompPtCollection pts)
		{
			this.InternalSetCompPoints( pts );
		}

		/// <summary>
		/// Get the coordinates of the specified probing point.
		/// </summary>
		[ComVisible(false)]
		public virtual void GetProbePoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK,
										  ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK,
		                                  ref double rubyRadius)
		{
			this.InternalGetProbePoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK,
									   ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK, ref rubyRadius);
		}

		/// <summary>
		/// Get the coordinates of the specified computed point.
		/// </summary>
		[ComVisible(false)]
		public virtual void GetCompPoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK, 
			                             ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK)
		{
			this.InternalGetCompPoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, 
									  ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK);
		}

		/// <summary>
		/// Gets the specified compensated points and returns in the form of an array of doubles.
		/// </summary>
		[ComVisible(false)]
		public virtual double[] GetCompPoints(int startIndex, int count, MidaVex.GdtAnalysis.CompPtFlags flags)
		{
			return this.InternalGetCompPts( startIndex, count, flags );
		}
		/// <summary>
		/// Set an external source containing probing and compensated points.
		/// </summary>
		[ComVisible(false)]
		public virtual unsafe void SetExternalSource(IProbeAndCompPointExternalSource* probeAndCompPoints)
		{
			this.InternalSetExternalSource( probeAndCompPoints );
		}

		/// <summary>
		/// Set an external source containing probing and compensated points.
		/// </summary>
		[ComVisible(false)]
		public virtual void SetExternalSource(MidaVex.GdtAnalysis.IGdtProbeAndCompPointExternalSource probeAndCompPoints)
		{
			this.InternalSetExternalSource( probeAndCompPoints );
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
			GdtPersistancePairCollection collection = base.GetIntegers();
			// The enum is saved as a boxed int under EvalTech, after the base entries. LoadObject
			// looks for this exact name.
			ValueType value = (int)DesiredComputationTechnique;

			collection.Add( new GdtPersistancePair( "EvalTech", value ) );
			value = (int)RequiredSolvedAs;

			collection.Add( new GdtPersistancePair( "RequiredSolvedAs", value ) );

			return (collection);
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection collection = base.GetDoubles();
			// Length and width go in as boxed doubles, which is what the (double) casts in
			// LoadObject require.
			ValueType value = NomLength;
			collection.Add(new GdtPersistancePair("NomLength", value));
			value = NomWidth;
			collection.Add(new GdtPersistancePair("NomWidth", value));

			return collection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			return base.GetFeatures();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return base.GetAnnotations();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection collection = base.GetRelatedObjects();
			// The getters build new GeoPoint and GeoUnitVector objects from the native arrays, and
			// with no native plane those objects hold zeros.
			GdtPersistancePair persistancePair = new GdtPersistancePair( "NomOrigin", GetNomOrigin() );

			collection.Add( persistancePair );

			persistancePair = new GdtPersistancePair( "NomLongitude", GetNomLongitude() );

			collection.Add( persistancePair );

			persistancePair = new GdtPersistancePair( "NomProjectedZoneDirection", GetNomProjectedZoneDirection() );

			collection.Add( persistancePair );

			return collection;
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
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles,
									   GdtPersistancePairCollection strings, GdtPersistancePairCollection features,
									   GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// The version must be 1 and the base load must succeed before any plane value is set,
			// so a failed base load leaves this class's values untouched.
			if (version != 1)
				return false;
			else if(!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				return false;

			// Each of the three loops scans one of the collections also passed to the base load
			// and picks out only its own names. A loop stops once it has matched as many entries
			// as it looks for, two, two and three, and a repeated name counts toward that limit.
			for ( int i = 0, j = 0;  integers != null && i < integers.Count; ++i )
			{
				GdtPersistancePair persistancePair = integers[i];

				if ( persistancePair.Name.CompareTo( "EvalTech" ) == 0)
				{
					++j;
					// Unboxing a boxed int directly to the enum is allowed because
					// GdtPlaneEvalTech has an int underlying type. A number outside the declared
					// members is stored as it is.
					this.DesiredComputationTechnique = (GdtPlaneEvalTech)persistancePair.NamedObject;
				}
				else if ( persistancePair.Name.CompareTo( "RequiredSolvedAs" ) == 0)
				{
					++j;
					this.RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs) persistancePair.NamedObject;
				}

				if ( j >= 2 )
					break;
			}

			for ( int i = 0, j = 0;  doubles != null && i < doubles.Count; ++i )
			{
				GdtPersistancePair persistancePair = doubles[i];
				if ( persistancePair.Name.CompareTo( "NomLength" ) == 0)
				{
					++j;
					// Each of the five geometry setters used in this load raises
					// OnNominalModified, so a full load fires five events. The EvalTech and
					// RequiredSolvedAs setters raise none.
					this.NomLength = (double)persistancePair.NamedObject;
				}
				else if ( persistancePair.Name.CompareTo( "NomWidth" ) == 0)
				{
					++j;
					this.NomWidth = (double)persistancePair.NamedObject;
				}

				if ( j >= 2 )
					break;
			}

			for ( int i = 0, j = 0;  relatedobjects != null && i < relatedobjects.Count; ++i )
			{
				GdtPersistancePair persistancePair = relatedobjects[i];
								
				if ( persistancePair.Name.CompareTo( "NomOrigin" ) == 0)
				{
					++j;
					// The as cast gives null for a missing or wrongly typed object, and the setter
					// then stores three zeros.
					this.SetNomOrigin( persistancePair.NamedObject as GeoPoint );
				}
				else if ( persistancePair.Name.CompareTo( "NomLongitude" ) == 0)
				{
					++j;
					this.SetNomLongitude( persistancePair.NamedObject as GeoUnitVector );
				}
				else if ( persistancePair.Name.CompareTo( "NomProjectedZoneDirection" ) == 0)
				{
					++j;
					this.SetNomProjectedZoneDirection( persistancePair.NamedObject as GeoUnitVector );
				}

				if ( j >= 3 )
					break;
			}

			return true;
		}

		/// <summary>
		/// A string describing the object type
		/// </summary>
		[Description("A string describing the object type")]
		public override string ToString()
		{
			// Returns the resource text stored under IDS_PLANE rather than the type name.
			return Module1.ResourceString("IDS_PLANE");
		}

		private void Destroy()
		{
			ReleaseUnmanaged();
		}

		/// <summary>
		///   The method used to compute the feature.
		/// </summary>
		[Description("The method used to compute the feature.")]
		public unsafe GdtPlaneEvalTech DesiredComputationTechnique
		{
			// The stored int is cast to the enum without a range check, so any value a load wrote
			// comes back unchanged.
			get { return m_pCGDTPlane != null ? (GdtPlaneEvalTech)m_pCGDTPlane->EvalTech : GdtPlaneEvalTech.LeastSquares; }
			set { if (m_pCGDTPlane != null) m_pCGDTPlane->EvalTech = (int)value; }
		}

		/// <summary>
		///   The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeatureSolvedAs RequiredSolvedAs
		{
			// Defaults to NotSolved when there is no native plane.
			get { return m_pCGDTPlane != null ? (GdtFeatureSolvedAs)m_pCGDTPlane->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
			set { if (m_pCGDTPlane != null) m_pCGDTPlane->RequiredSolvedAs = (int)value; }
		}

		/// <summary>
		///   The nominal length of the plane.
		/// </summary>
		[Description("The nominal length of the plane.")]
		public unsafe double NomLength
		{
			get { return m_pCGDTPlane != null ? m_pCGDTPlane->NomLength : 0.0; }
			// The event is outside the null check, so it fires with FeatureBoundary even when
			// there is no native plane to hold the value.
			set { if (m_pCGDTPlane != null) m_pCGDTPlane->NomLength = value; raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary)); }
		}

		/// <summary>
		///   The nominal width of the plane.
		/// </summary>
		[Description("The nominal width of the plane.")]
		public unsafe double NomWidth
		{
			get { return m_pCGDTPlane != null ? m_pCGDTPlane->NomWidth : 0.0; }
			set { if (m_pCGDTPlane != null) m_pCGDTPlane->NomWidth = value; raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary)); }
		}

		[Description("Returns the nominal origin.")]
		public unsafe GeoPoint GetNomOrigin()
		{
			// The native array holds X, Y and Z in elements 0 to 2. Without a native plane, a zero
			// array gives the point (0, 0, 0).
			double[] v = m_pCGDTPlane != null ? m_pCGDTPlane->NomOrigin : new double[3];
			return new GeoPoint(v[0], v[1], v[2]);
		}

		[Description("Sets the nominal origin.")]
		public unsafe void SetNomOrigin(GeoPoint value)
		{
			// A null argument is stored as three zeros rather than being ignored.
			if (m_pCGDTPlane != null)
				m_pCGDTPlane->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
			// Origin and longitude changes report FeatureGeometric, while length, width and the
			// projected zone direction report FeatureBoundary.
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
		}

		[Description("Returns the nominal longitude direction.")]
		public unsafe GeoUnitVector GetNomLongitude()
		{
			double[] v = m_pCGDTPlane != null ? m_pCGDTPlane->NomLongitude : new double[3];
			return new GeoUnitVector(v[0], v[1], v[2]);
		}

		[Description("Sets the nominal longitude direction.")]
		public unsafe void SetNomLongitude(GeoUnitVector value)
		{
			if (m_pCGDTPlane != null)
				m_pCGDTPlane->NomLongitude = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
		}

		[Description("Returns the nominal projected zone direction.")]
		public unsafe GeoUnitVector GetNomProjectedZoneDirection()
		{
			double[] v = m_pCGDTPlane != null ? m_pCGDTPlane->NomProjectedZoneDirection : new double[3];
			return new GeoUnitVector(v[0], v[1], v[2]);
		}

		[Description("Sets the nominal projected zone direction.")]
		public unsafe void SetNomProjectedZoneDirection(GeoUnitVector value)
		{
			if (m_pCGDTPlane != null)
				m_pCGDTPlane->NomProjectedZoneDirection = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		/// <summary>
		///   Destroys the native plane and frees its 904-byte block.
		/// </summary>
		private unsafe void ReleaseUnmanaged()
		{
			// The null check makes a second release do nothing. Clearing the field afterwards
			// makes the getters return their defaults.
			if (m_pCGDTPlane != null)
			{
				Module1.ReleaseObject(m_pCGDTPlane, 904UL);
				m_pCGDTPlane = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Each branch releases the native plane first and calls the base Dispose in a finally,
			// so the base cleanup runs even if the release throws. The disposing flag is passed
			// through unchanged.
			if (disposing)
			{
				try
				{
					Destroy();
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
					ReleaseUnmanaged();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}
}

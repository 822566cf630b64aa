/*
 * Holds a torus's centre, axis direction and major and minor radii in a native 104-byte object
 * that the constructor allocates and registers with the GeoGeometry base. Getters read through the
 * pointer and return 0.0, or false for IsValid, when it is null. XYZIJK sets all eight values at
 * once. Persistance writes those eight values as doubles and leaves the other collections empty.
 * LoadObject applies them through XYZIJK only when it counts eight matches, and Clone allocates a
 * new torus and copies the native state into it.
 */
using System.Runtime.CompilerServices;
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using MidaVex.Geometry;
using MidaVex.GdtAnalysis;
namespace MidaVex.Geometry
{
	/// <summary>
	/// An object used to define the geometry of a torus.
	/// </summary>
	[Guid("BE8D2C15-5247-47EE-BE46-30A6B0E1ACBD")]
	[Description("An object used to define the geometry of a torus.")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
	public partial class GeoTorus : GeoGeometry, MidaVex.GdtAnalysis.IGdtPersistance, System.ICloneable
	{
		/// <summary>
		/// Owned native torus; null when allocation returned null or after release.
		/// </summary>
		unsafe GDTAnalysis.CTorus* m_pCTorus;
		/// <summary>
		/// Stored format version; LoadObject returns false for any other.
		/// </summary>
		private static int m_version=1;
		/// <summary>
		/// Returns the X coordinate of the torus.
		/// </summary>
		[Description("Returns the X coordinate of the torus.")]
		public unsafe double X
		{
			get
			{
				// Location holds the centre; 0.0 is returned when there is no native object.
				GDTAnalysis.CTorus* p = m_pCTorus;
				double r=0.0;
				if (p != null)
				{
					r = p->Location->X;
				}
				return r;
			}
		}
		/// <summary>
		/// Returns the Y coordinate of the torus.
		/// </summary>
		[Description("Returns the Y coordinate of the torus.")]
		public unsafe double Y
		{
			get	
			{
				GDTAnalysis.CTorus* p = m_pCTorus;
				double r=0.0;
				if (p != null)
				{
					r = p->Location->Y;
				}
				return r;
			}
		}
		/// <summary>
		/// Returns the Z coordinate of the torus.
		/// </summary>
		[Description("Returns the Z coordinate of the torus.")]
		public unsafe double Z
		{
			get	
			{
				GDTAnalysis.CTorus* p = m_pCTorus;
				double r=0.0;
				if (p != null)
				{
					r = p->Location->Z;
				}
				return r;
			}
		}
		/// <summary>
		/// Returns the I component of the torus's vector.
		/// </summary>
		[Description("Returns the I component of the torus's vector.")]
		public unsafe double VectorI
		{
			get
			{
				// Direction holds the axis vector; with no native object all three components come
				// back as 0.0, which is not a unit vector.
				GDTAnalysis.CTorus* p = m_pCTorus;
				double r=0.0;
				if (p != null)
				{
					r = p->Direction->I;
				}
				return r;
			}
		}
		/// <summary>
		/// Returns the J component of the torus's vector.
		/// </summary>
		[Description("Returns the J component of the torus's vector.")]
		public unsafe double VectorJ
		{
			get
			{
				GDTAnalysis.CTorus* p = m_pCTorus;
				double r=0.0;
				if (p != null)
				{
					r = p->Direction->J;
				}
				return r;
			}
		}
		/// <summary>
		/// Returns the K component of the torus's vector.
		/// </summary>
		[Description("Returns the K component of the torus's vector.")]
		public unsafe double VectorK
		{
			get
			{
				GDTAnalysis.CTorus* p = m_pCTorus;
				double r=0.0;
				if (p != null)
				{
					r = p->Direction->K;
				}
				return r;
			}
		}
		/// <summary>
		/// Returns the major radius of the torus
		/// </summary>
		[Description("Returns the major radius of the torus")]
		public unsafe double MajorR
		{
			get
			{
				GDTAnalysis.CTorus* p = m_pCTorus;
				double r=0.0;
				if (p != null)
				{
					// MajorR and MinorR are read as stored; nothing here checks their order or
					// sign.
					r = p->MajorR;
				}
				return r;
			}
		}
		/// <summary>
		/// Returns the minor radius of the torus
		/// </summary>
		[Description("Returns the minor radius of the torus")]
		public unsafe double MinorR
		{
			get
			{
				GDTAnalysis.CTorus* p = m_pCTorus;
				double r=0.0;
				if (p != null)
				{
					r = p->MinorR;
				}
				return r;
			}
		}
		/// <summary>
		/// True if a valid torus is defined.
		/// </summary>
		[Description("True if a valid torus is defined.")]
		public unsafe bool IsValid
		{
			[return:MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				GDTAnalysis.CTorus* p = m_pCTorus;
				bool r=false;
				if (p != null)
				{
					// Validity is decided by the native torus; a missing object reports false.
					r = p->IsValid();
				}
				return r;
			}
		}
		/// <summary>
		/// Sets the centre, the axis vector and the major and minor radius of the torus; the
		/// vector is normalised.
		/// </summary>
		[Description("Method to set the centre, the axis vector and the radii of the torus.")]
		public unsafe void XYZIJK(double x, double y, double z, double i, double j, double k, double majorR, double minorR)
		{
			// Does nothing when there is no native object; the radii are stored as passed.
			GDTAnalysis.CTorus* p = m_pCTorus;
			if (p != null)
			{
				Module1.SetPoint(p->Location, x, y, z);
				// GetDoubles later saves the direction held by the native object, not the raw
				// arguments given here.
				Module1.SetUnitVector(p->Direction, i, j, k);
				p->MajorR = majorR;
				p->MinorR = minorR;
			}
		}
		/// <summary>
		///Constructor 
		///</summary>
		public unsafe GeoTorus()
		{
			// Any exception from allocation, construction or SetObject disposes the base and is
			// rethrown.
			try
			{
				GDTAnalysis.CTorus* pMemory = (GDTAnalysis.CTorus*)Module1.@new(104);
				bool constructed = false;
				// The raw 104 bytes are freed only if Construct throws; a null allocation leaves
				// m_pCTorus null.
				try
				{
					m_pCTorus = (pMemory != null)
									? GDTAnalysis.CTorus.Construct(pMemory)
									: (GDTAnalysis.CTorus*)0;
					constructed = true;
				}
				finally
				{
					if (!constructed)
						Module1.delete(pMemory, 104);
				}

				// Registers the native torus with the GeoGeometry base.
				SetObject((GDTAnalysis.CGeometry*)m_pCTorus);
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}
        /// <summary>
        /// Method to clone the object.
        /// </summary>
		[Description("Method to clone the object.")]
		public virtual unsafe object Clone(  )
		{
			// The clone has its own native object, and Assign copies this torus's native values
			// into it.
			GeoTorus torus= new GeoTorus();
			GDTAnalysis.CTorus.Assign(torus.m_pCTorus, m_pCTorus);
			return torus;
		}
		#region IGdtPersistance

		[ComVisible(false)]
		public virtual int GetVersion  ()
		{
			return m_version;
		}
		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetStrings  ()
		{
			// Tori store no strings, integers, features, annotations or related objects; empty
			// collections are returned rather than null.
			MidaVex.GdtAnalysis.GdtPersistancePairCollection strings = new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
			return strings;
		}
		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetIntegers  ()
		{
			MidaVex.GdtAnalysis.GdtPersistancePairCollection integers = new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
			return integers;

		}
		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetDoubles  ()
		{
			MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles =
				new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
			
			// Eight doubles are saved, each boxed under the key that LoadObject compares against.
			ValueType dX = X;
			MidaVex.GdtAnalysis.GdtPersistancePair pair = new MidaVex.GdtAnalysis.GdtPersistancePair("X", dX);
			doubles.Add(pair);
			ValueType dY = Y;
			pair = new MidaVex.GdtAnalysis.GdtPersistancePair("Y", dY);
			doubles.Add(pair);
			ValueType dZ = Z;
			pair = new MidaVex.GdtAnalysis.GdtPersistancePair("Z", dZ);
			doubles.Add(pair);
			ValueType dI = VectorI;
			pair = new MidaVex.GdtAnalysis.GdtPersistancePair("I", dI);
			doubles.Add(pair);
			ValueType dJ = VectorJ;
			pair = new MidaVex.GdtAnalysis.GdtPersistancePair("J", dJ);
			doubles.Add(pair);
			ValueType dK = VectorK;
			pair = new MidaVex.GdtAnalysis.GdtPersistancePair("K", dK);
			doubles.Add(pair);
			ValueType dMajorR = MajorR;
			pair = new MidaVex.GdtAnalysis.GdtPersistancePair("MajorR", dMajorR);
			doubles.Add(pair);
			ValueType dMinorR = MinorR;
			pair = new MidaVex.GdtAnalysis.GdtPersistancePair("MinorR", dMinorR);
			doubles.Add(pair);
			return doubles;

		}
		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetFeatures  ()
		{
			MidaVex.GdtAnalysis.GdtPersistancePairCollection features =
				new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
			return features;
		}
		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetAnnotations  ()
		{
			MidaVex.GdtAnalysis.GdtPersistancePairCollection annotations =
				new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
			return annotations;
		}
		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects  ()
		{
			MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedobjects =
				new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
			return relatedobjects;
		}

		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures  (MidaVex.GdtAnalysis.GdtPersistancePairCollection current)
		{
			// A torus references no features, so the incoming collection is passed back unchanged.
			return current;
		}
		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations  (MidaVex.GdtAnalysis.GdtPersistancePairCollection current)
		{
			return current;
		}
		[ComVisible(false)]
		[return:MarshalAs(UnmanagedType.U1)]
		public virtual bool LoadObject  ( int version,
									MidaVex.GdtAnalysis.GdtPersistancePairCollection integers,
									MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles,
									MidaVex.GdtAnalysis.GdtPersistancePairCollection strings,
									MidaVex.GdtAnalysis.GdtPersistancePairCollection features,
									MidaVex.GdtAnalysis.GdtPersistancePairCollection annotations,
									MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedobjects							  
							)
		{
			if (version != m_version)
				return false;
		
			// The loop index is l because i, j and k hold vector components; count tallies matched
			// pairs and ends the scan at eight.
			int count = 0;
			double x=0, y=0, z=0, i=0, j=0, k=0, majorR=0, minorR=0;
			if (doubles!=null)
			{
				for (int l=0; l<doubles.Count; l++)
				{
					MidaVex.GdtAnalysis.GdtPersistancePair pair = doubles[l];
					if (pair.Name.CompareTo("X")==0)
					{
						count++;
						// Each value must be a boxed double; anything else makes the unboxing
						// throw InvalidCastException.
						x = (double)pair.NamedObject;
					}
					else if (pair.Name.CompareTo("Y")==0)
					{
						count++;
						y = (double)pair.NamedObject;
					}
					else if (pair.Name.CompareTo("Z")==0)
					{
						count++;
						z = (double)pair.NamedObject;
					}
					else if (pair.Name.CompareTo("I")==0)
					{
						count++;
						i = (double)pair.NamedObject;
					}
					else if (pair.Name.CompareTo("J")==0)
					{
						count++;
						j = (double)pair.NamedObject;
					}
					else if (pair.Name.CompareTo("K")==0)
					{
						count++;
						k = (double)pair.NamedObject;
					}
					else if (pair.Name.CompareTo("MajorR")==0)
					{
						count++;
						majorR = (double)pair.NamedObject;
					}
					else if (pair.Name.CompareTo("MinorR")==0)
					{
						count++;
						minorR = (double)pair.NamedObject;
					}
					if(count >= 8)
						break;
				}
			}

			// Values are applied only when eight matches are counted: with MinorR absent, count
			// stops at 7, XYZIJK is skipped and the torus keeps its prior geometry, though true is
			// still returned.
			if (count ==8)
				XYZIJK(x,y,z,i,j,k,majorR,minorR); 
			return true;
		}
		#endregion

		#region Disposable

		private void DisposeManagedResources()
		{
		ReleaseNativeResources();
		}
		/// <summary>
		/// Frees the 104 bytes allocated in the constructor; the reset makes a second call harmless.
		/// </summary>
		private unsafe void ReleaseNativeResources()
		{
			if (m_pCTorus != null)
			{
				Module1.delete(m_pCTorus, 104);
				m_pCTorus = null;
			}
		}
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
				// Both branches free the native torus first and call the base Dispose in a finally
				// block, so the base runs with the same flag even if the free throws.
				if(disposing)
				{
					try
					{
						DisposeManagedResources();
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
						ReleaseNativeResources();
					}
					finally
					{
						base.Dispose(false);
					}
				}
		}
		
		#endregion
	}
		
}

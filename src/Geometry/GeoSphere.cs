/*
 * Holds a sphere's centre and radius in a native 56-byte object that the constructor allocates and
 * hands to the GeoGeometry base through SetObject. Every getter reads that object and returns 0.0,
 * or false for IsValid, when the pointer is null; XYZR is the only setter. Persistance saves four
 * doubles, X, Y, Z and R, and leaves the other collections empty. LoadObject applies the values
 * through XYZR only when it finds all four. Clone builds a fresh sphere and copies the native
 * state into it.
 */
using System.Runtime.CompilerServices;
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using MidaVex.Geometry;
namespace MidaVex.Geometry
{
	/// <summary>
	/// An object used to define the geometry of a sphere.
	/// </summary>
	[Guid("ADFBD5FE-8C08-47C5-AB3C-F17C83751171")]
	[Description("An object used to define the geometry of a sphere.")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
	public partial class GeoSphere : GeoGeometry, System.ICloneable
		                   						  , MidaVex.GdtAnalysis.IGdtPersistance
	{
		/// <summary>
		/// Owned native sphere; null after ReleaseNativeResources or when allocation returned null.
		/// </summary>
		unsafe GDTAnalysis.CSphere* m_pCSphere;
		/// <summary>
		/// LoadObject returns false for any other version.
		/// </summary>
		private static int m_version=1;
		/// <summary>
		/// Returns the X coordinate of the sphere.
		/// </summary>
		[Description("Returns the X coordinate of the sphere.")]
		public unsafe double X
		{
			// 0.0 is returned when no native object exists, which looks the same as a centre at
			// the origin.
			get
			{
				GDTAnalysis.CSphere* p = m_pCSphere;
				double r=0.0;
				if (p != null)
				{
					r = p->Location->X;
				}
				return r;
			}
		}
		/// <summary>
		/// Returns the Y coordinate of the sphere.
		/// </summary>
		[Description("Returns the Y coordinate of the sphere.")]
		public unsafe double Y
		{
			get	
			{
				GDTAnalysis.CSphere* p = m_pCSphere;
				double r=0.0;
				if (p != null)
				{
					r = p->Location->Y;
				}
				return r;
			}
		}
		/// <summary>
		/// Returns the Z coordinate of the sphere.
		/// </summary>
		[Description("Returns the Z coordinate of the sphere.")]
		public unsafe double Z
		{
			get	
			{
				GDTAnalysis.CSphere* p = m_pCSphere;
				double r=0.0;
				if (p != null)
				{
					r = p->Location->Z;
				}
				return r;
			}
		}
		/// <summary>
		/// Returns the radius of the sphere
		/// </summary>
		[Description("Returns the radius of the sphere")]
		public unsafe double R
		{
			get
			{
				GDTAnalysis.CSphere* p = m_pCSphere;
				double r=0.0;
				if (p != null)
				{
					r = p->R;
				}
				return r;
			}
		}
		/// <summary>
		/// True if a valid sphere is defined.
		/// </summary>
		[Description("True if a valid sphere is defined.")]
		public unsafe bool IsValid
		{
			[return:MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				GDTAnalysis.CSphere* p = m_pCSphere;
				bool r=false;
				if (p != null)
				{
					// Validity is decided by the native object; a missing object counts as
					// invalid.
					r = p->IsValid();
				}
				return r;
			}
		}
		/// <summary>
		/// Sets the centre and the radius of the sphere.
		/// </summary>
		[Description("Method to set the centre and the radius of the sphere.")]
		public unsafe void XYZR(double x, double y, double z, double r)
		{
			// With no native object the call does nothing; the radius is stored as given, without
			// checks here.
			GDTAnalysis.CSphere* p = m_pCSphere;
			if (p != null)
			{
				Module1.SetPoint(p->Location, x, y, z);
				p->R = r;
			}
		}
		/// <summary>
		///Constructor 
		///</summary>
		public unsafe GeoSphere()
		{
			// If allocation, construction or SetObject throws, the base is disposed and the
			// exception is rethrown.
			try
			{
				GDTAnalysis.CSphere* pMemory = (GDTAnalysis.CSphere*)Module1.@new(56);
				bool constructed = false;
				// The raw 56 bytes are freed only when Construct throws; a null allocation leaves
				// m_pCSphere null.
				try
				{
					m_pCSphere = (pMemory != null)
									? GDTAnalysis.CSphere.Construct(pMemory)
									: (GDTAnalysis.CSphere*)0;
					constructed = true;
				}
				finally
				{
					if (!constructed)
						Module1.delete(pMemory, 56);
				}

				// Registers the native sphere with the GeoGeometry base as its geometry.
				SetObject((GDTAnalysis.CGeometry*)m_pCSphere);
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
		public virtual unsafe object Clone  ()
		{
			// The new sphere allocates its own native object, and Assign copies this sphere's
			// native state into it, so each sphere keeps its own native object.
			GeoSphere sphere= new GeoSphere();
			GDTAnalysis.CSphere.Assign(sphere.m_pCSphere, m_pCSphere);
			return sphere;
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
			// Spheres store no strings; an empty collection is returned rather than null.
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
			
			// Each value is boxed as a double under its own key; LoadObject unboxes with (double),
			// so both the key and the type must match.
			ValueType dX = X;
			MidaVex.GdtAnalysis.GdtPersistancePair pair = new MidaVex.GdtAnalysis.GdtPersistancePair("X", dX);
			doubles.Add(pair);
			ValueType dY = Y;
			pair = new MidaVex.GdtAnalysis.GdtPersistancePair("Y", dY);
			doubles.Add(pair);
			ValueType dZ = Z;
			pair = new MidaVex.GdtAnalysis.GdtPersistancePair("Z", dZ);
			doubles.Add(pair);
			ValueType dR = R;
			pair = new MidaVex.GdtAnalysis.GdtPersistancePair("R", dR);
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
			// A sphere references no features, so the incoming collection is passed back
			// unchanged.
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
		
			// count tallies matched pairs, and the scan ends once four are counted. For X=1, Y=2,
			// Z=3 and R=5, count reaches 4 at R and the centre (1,2,3) with radius 5 is applied.
			int count = 0;
			double x=0, y=0, z=0, r=0;
			if (doubles!=null)
			{
				for (int i=0; i<doubles.Count; i++)
				{
					MidaVex.GdtAnalysis.GdtPersistancePair pair = doubles[i];
					if (pair.Name.CompareTo("X")==0)
					{
						count++;
						// Unboxing needs a boxed double; a boxed int or any other type throws
						// InvalidCastException.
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
					else if (pair.Name.CompareTo("R")==0)
					{
						count++;
						r = (double)pair.NamedObject;
					}
					if(count >= 4)
						break;
				}
			}

			// With fewer than four matches nothing is written: X, Y and Z alone give count 3, the
			// sphere keeps its current values, and true is still returned.
			if (count ==4)
				XYZR(x,y,z,r); 
			return true;
		}
		#endregion

		#region Disposable

		private void DisposeManagedResources()
		{
		ReleaseNativeResources();
		}
		/// <summary>
		/// Frees the 56 bytes allocated in the constructor; the reset makes a second call harmless.
		/// </summary>
		private unsafe void ReleaseNativeResources()
		{
			if (m_pCSphere != null)
			{
				Module1.delete(m_pCSphere, 56);
				m_pCSphere = null;
			}
		}
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
				// Both branches free the native sphere before the base Dispose; the finally blocks
				// run the base even if that free throws.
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

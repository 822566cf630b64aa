/*
 * Wraps a native cone record held in unmanaged memory, which the constructor allocates and hands
 * to the base geometry, and exposes the cone's position, axis vector and full angle to .NET and
 * COM callers. The read-only properties read straight from that block and fall back to 0 or false
 * once the pointer has been cleared. XYZIJKA sets all seven values together. Persistence works as
 * a pair: GetDoubles writes the seven values under fixed names and LoadObject reads those same
 * names back, so the two must change together.
 */
using System;
using System.Runtime.InteropServices;

namespace MidaVex.Geometry
{
	/// <summary>
	/// An object used to define the geometry of a cone.
	/// </summary>
	[CLSCompliant(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true), Guid("FF0F434F-9C64-4C2E-81EA-EF508994CDD8")]
	[System.ComponentModel.Description("An object used to define the geometry of a cone.")]
	public unsafe partial class GeoCone: GeoGeometry, System.ICloneable, MidaVex.GdtAnalysis.IGdtPersistance
	{
		/// <summary>
		/// Points at a block from AllocHGlobal that this object owns; FreeCone sets it to null, and
		/// the accessors check for that before reading.
		/// </summary>
		unsafe private GDTAnalysis.CCone* m_pCCone;

		public GeoCone()
		{
			try
			{
				// AllocHGlobal returns uninitialized memory, so the next line writes a freshly
				// constructed struct into it before the pointer is handed to the base class.
				m_pCCone = (GDTAnalysis.CCone*)Marshal.AllocHGlobal(sizeof(GDTAnalysis.CCone)).ToPointer();
				*m_pCCone = new GDTAnalysis.CCone();
				// Gives the same block to the base class as its generic geometry; this class still
				// frees it, in FreeCone.
				this.SetObject((GDTAnalysis.CGeometry*)m_pCCone);
			}
			catch
			{
				// If any step fails, the base is disposed before the exception is rethrown.
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Gets the cones X location.
		/// </summary>
        /// <value>X</value>
		[System.ComponentModel.Description("Returns the X coordinate of the cone.")]
		public double X 
		{
			get
			{
				// Reading after Dispose returns this default instead of dereferencing a null
				// pointer.
				double result = 0;
				if( m_pCCone != null )
					result = m_pCCone->mX;
				return result;
			}
		}

		/// <summary>
		/// Gets the cones Y location.
		/// </summary>
        /// <value>Y</value>
		[System.ComponentModel.Description("Returns the Y coordinate of the cone.")]
		public double Y
		{
			get
			{
				double result = 0;
				if( m_pCCone != null )
					result = m_pCCone->mY;
				return result;
			}
		}

        /// <value>Z</value>
		[System.ComponentModel.Description("Returns the Z coordinate of the cone.")]
		public double Z
		{
			get
			{
				double result = 0;
				if( m_pCCone != null )
					result = m_pCCone->mZ;
				return result;
			}
		}

		/// <summary>
		/// The I component of the cones vector.
		/// </summary>
        /// <value>DirectionI</value>
		[System.ComponentModel.Description("Returns the I component of the cones vector.")]
		public double DirectionI
		{
			get
			{
				double result = 0;
				if( m_pCCone != null )
					result = m_pCCone->mVector.mi;
				return result;
			}

		}

		/// <summary>
		/// The J component of the cones vector.
		/// </summary>
        /// <value>DirectionJ</value>
		[System.ComponentModel.Description("Returns the J component of the cones vector.")]
		public double DirectionJ
		{
			get
			{
				double result = 0;
				if( m_pCCone != null )
					result = m_pCCone->mVector.mj;
				return result;
			}
		}

        /// <value>DirectionK</value>
		[System.ComponentModel.Description("Returns the K component of the cones vector.")]
		public double DirectionK
		{
			get
			{
				double result = 0;
				// The K component is stored in the field named mz, and XYZIJKA writes k to that
				// same field.
				if( m_pCCone != null )
					result = m_pCCone->mVector.mz;
				return result;
			}
		}

		/// <summary>
		/// The full angle of the cone.
		/// </summary>
        /// <value>FullAngle</value>
		[System.ComponentModel.Description("Returns the full angle of the cone.")]
		public double FullAngle
		{
			get
			{
				double result = 0;
				if( m_pCCone != null )
					result = m_pCCone->mFullAngle;
				return result;
			}
		}

        /// <value>IsValid</value>
		[System.ComponentModel.Description("True if a valid cone if defined.")]
		public bool IsValid
		{
			[return:MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				bool result = false;
				// The native IsValid decides validity; a disposed cone reports false.
				if( m_pCCone != null )
					result = m_pCCone->IsValid();
				return result;
			}
		}

		/// <summary>
		/// Sets the location, the vector and the full angle (radians) of the cone.
		/// </summary>
		[System.ComponentModel.Description("Method to set the location, the vector and the full angle of the cone.")]
		public void XYZIJKA(double x, double y, double z, double i, double j, double k, double angle)
		{
			// After Dispose this does nothing. The values are stored as given, with no check or
			// normalization of the vector or angle.
			if( m_pCCone != null )
			{
				m_pCCone->mX = x;
				m_pCCone->mY = y;
				m_pCCone->mZ = z;
				m_pCCone->mVector.mi = i;
				m_pCCone->mVector.mj = j;
				m_pCCone->mVector.mz = k;
				m_pCCone->mFullAngle = angle;
			}
		}

		/// <summary>
		/// Method to clone the object.
		/// </summary>
		/// <returns>A GeoCone object that is an exact copy of the cone.</returns>
		[System.ComponentModel.Description("Method to clone the object.")]
		public virtual Object Clone()
		{
			GeoCone newCone = new GeoCone();
			// The copy is delegated to the native Clone, with this cone's block as the source and
			// the new cone's own separately allocated block as the target.
			newCone.m_pCCone->Clone(m_pCCone);
			return newCone;
		}

		// IGdtPersistance implementation
		[ComVisible(false)]
		public virtual int GetVersion()
		{
			// One static value is shared by all cones; LoadObject rejects data tagged with any
			// other number.
			return m_version;
		}

		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetStrings()
		{
			return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetIntegers()
		{
			return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetDoubles()
		{
			// These names must match the ones LoadObject looks for. For example, a cone at (1,2,3)
			// yields X=1, Y=2 and Z=3, followed by I, J, K and FullAngle.
			MidaVex.GdtAnalysis.GdtPersistancePairCollection collection = new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
			collection.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("X", this.X));
			collection.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("Y", this.Y));
			collection.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("Z", this.Z));
			collection.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("I", this.DirectionI));
			collection.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("J", this.DirectionJ));
			collection.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("K", this.DirectionK));
			collection.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("FullAngle", this.FullAngle));
			return collection;
		}

		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetFeatures()
		{
			return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetAnnotations()
		{
			return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects()
		{
			return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures(MidaVex.GdtAnalysis.GdtPersistancePairCollection current)
		{
			// Adds nothing and returns the caller's collection as it is.
			return current;
		}

		[ComVisible(false)]
		public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(MidaVex.GdtAnalysis.GdtPersistancePairCollection current)
		{
			return current;
		}

		[return:MarshalAs(UnmanagedType.U1)]
		public virtual bool LoadObject(int version, MidaVex.GdtAnalysis.GdtPersistancePairCollection integers, MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles, MidaVex.GdtAnalysis.GdtPersistancePairCollection strings, MidaVex.GdtAnalysis.GdtPersistancePairCollection features, MidaVex.GdtAnalysis.GdtPersistancePairCollection annotations, MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedobjects)
		{
			// A version mismatch returns false without touching the cone; this is the only path
			// that returns false.
			if(version != m_version) return false;
			int parsed = 0;
			MidaVex.GdtAnalysis.GdtPersistancePair pair;
			double x=0, y=0, z=0, i=0, j=0, k=0, angle=0;
			// A null doubles collection skips the loop, which leaves parsed at 0.
			for(int inx=0; doubles != null && inx < doubles.Count; inx++)
			{
				pair = doubles[inx];
				if(pair.Name.CompareTo("X") == 0)
				{
					parsed++;
					// The cast unboxes, so a NamedObject that is not a boxed double throws
					// InvalidCastException.
					x = (double)pair.NamedObject;
				}
				else if(pair.Name.CompareTo("Y") == 0)
				{
					parsed++;
					y = (double)pair.NamedObject;;
				}
				else if(pair.Name.CompareTo("Z") == 0)
				{
					parsed++;
					z = (double)pair.NamedObject;
				}
				else if(pair.Name.CompareTo("I") == 0)
				{
					parsed++;
					i = (double)pair.NamedObject;
				}
				else if(pair.Name.CompareTo("J") == 0)
				{
					parsed++;
					j = (double)pair.NamedObject;
				}
				else if(pair.Name.CompareTo("K") == 0)
				{
					parsed++;
					k = (double)pair.NamedObject;
				}
				else if(pair.Name.CompareTo("FullAngle") == 0)
				{
					parsed++;
					angle = (double)pair.NamedObject;
				}
				// parsed counts matches, not distinct names. Seven pairs with X twice and no
				// FullAngle still reach 7, stop here and apply an angle of 0.
				if(parsed  >= 7)
					break;
			}
			// With fewer than seven matches, such as six pairs with K missing, the cone keeps its
			// old values, yet the method still returns true.
			if(parsed == 7)
				this.XYZIJKA(x,y,z,i,j,k,angle);
			return true;
		}

		private void ReleaseCone()
		{
			this.FreeCone();
		}

		/// <summary>
		/// Frees the block taken from AllocHGlobal in the constructor; the reset makes a second call
		/// harmless.
		/// </summary>
		private void FreeCone()
		{
			if( m_pCCone != null )
			{
				Marshal.FreeHGlobal((IntPtr)m_pCCone);
				m_pCCone = null;
			}
		}

		/// <summary>
		/// Both branches free the unmanaged block and then call the base Dispose from finally, even
		/// if freeing throws. The managed path goes through ReleaseCone; the other path calls
		/// FreeCone directly.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing == true)
			{
				try
				{
					this.ReleaseCone();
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
					this.FreeCone();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		/// <summary>
		/// Returned by GetVersion and compared in LoadObject; changing it makes LoadObject return
		/// false for data saved under the old number.
		/// </summary>
		private static int m_version = 1; 
	}
}

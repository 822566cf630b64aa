/*
 * Wraps a native line object (a start point plus a direction) in a COM-visible managed class. The
 * constructor allocates and constructs the native line, then hands the same pointer to the base
 * geometry through SetObject. The coordinate, direction and validity getters read through that
 * pointer and fall back to 0 or false when it is null. GetDoubles saves the line as six named
 * doubles, and LoadObject reads them back and applies them only when six matches are found.
 * Dispose frees the native memory on both the explicit and the finalizer path before calling the
 * base Dispose.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MidaVex.Geometry
{
    /// Allows an object to define a geometric line in 3 dimensions.
    [Description("An object used to define the geometry of a line.")]
	[Guid("140FA848-8B30-4AEF-8FDF-4D50F7426C14")]
	[ComVisible(true)]
	[CLSCompliant(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public partial class GeoLine : GeoGeometry, System.ICloneable, GdtAnalysis.IGdtPersistance
	{
		/// <summary>
		/// The same byte count is passed to both allocation and deletion, so the two must stay
		/// equal.
		/// </summary>
		const ulong CLineSize = 80;
		/// <summary>
		/// Owned native line: null when allocation returned null and again after disposal, which is
		/// why every accessor tests it first.
		/// </summary>
		unsafe GDTAnalysis.CLine* m_pCLine;
		public unsafe GeoLine()
		{
			try
			{
				GDTAnalysis.CLine* pMemory = (GDTAnalysis.CLine*)Module1.@new(CLineSize);
				// If ConstructLine throws, m_pCLine is not yet set, so this catch is the only
				// place the raw block gets freed before the exception moves on.
				try
				{
					if (pMemory != null)
						m_pCLine = Module1.ConstructLine(pMemory);
					else
						m_pCLine = null;
				}
				catch
				{
					Module1.delete(pMemory, CLineSize);
					throw;
				}
				// The base receives the same pointer cast to its geometry type, and it may be null
				// here.
				this.SetObject((GDTAnalysis.CGeometry*)m_pCLine);
			}
			catch
			{
				// Any failure above disposes the base part before rethrowing, so a half-built
				// object is not left registered.
				base.Dispose(true);
				throw;
			}
		}
		/// Returns the X coordinate from the line.
		[Description("Returns the X coordinate of the line.")]
		public unsafe double X
		{
			get
			{
				// Returns 0 when unallocated or disposed, so a real zero coordinate cannot be told
				// apart from a missing line.
				GDTAnalysis.CLine * pCLine = m_pCLine;
				double retVal = 0;
				if (pCLine != null)
					retVal = *Module1.PointX(Module1.LineStart(pCLine));
				return retVal;
			}
		}
		/// Returns the Y coordinate from the line.
		[Description("Returns the Y coordinate of the line.")]
		public unsafe double Y
		{
			get
			{
				GDTAnalysis.CLine * pCLine = m_pCLine;
				double retVal = 0;
				if (pCLine != null)
					retVal = *Module1.PointY(Module1.LineStart(pCLine));
				return retVal;
			}
		}
		/// Returns the Z coordinate from the line.
		[Description("Returns the Z coordinate of the line.")]
		public unsafe double Z
		{
			get
			{
				GDTAnalysis.CLine * pCLine = m_pCLine;
				double retVal = 0;
				if (pCLine != null)
					retVal = *Module1.PointZ(Module1.LineStart(pCLine));
				return retVal;
			}
		}
		/// Returns the I component from the unit vector on the line.
		[Description("Returns the I component of the lines vector.")]
		public unsafe double DirectionI
		{
			get
			{
				GDTAnalysis.CLine * pCLine = m_pCLine;
				double retVal = 0;
				if (pCLine != null)
				{
					// The direction returned by LineDirection is cast to a vector so its I, J and
					// K accessors can be used.
					GDTAnalysis.CVector * pCVector = (GDTAnalysis.CVector *)Module1.LineDirection(pCLine);
					retVal = *Module1.VectorI(pCVector);
				}
				return retVal;
			}
		}
		/// Returns the J component from the unit vector on the line.
		[Description("Returns the J component of the lines vector.")]
		public unsafe double DirectionJ
		{
			get
			{
				GDTAnalysis.CLine * pCLine = m_pCLine;
				double retVal = 0;
				if (pCLine != null)
				{
					GDTAnalysis.CVector * pCVector = (GDTAnalysis.CVector *)Module1.LineDirection(pCLine);
					retVal = *Module1.VectorJ(pCVector);
				}
				return retVal;
			}
		}
		/// Returns the K component from the unit vector on the line.
		[Description("Returns the K component of the lines vector.")]
		public unsafe double DirectionK
		{
			get
			{
				GDTAnalysis.CLine * pCLine = m_pCLine;
				double retVal = 0;
				if (pCLine != null)
				{
					GDTAnalysis.CVector * pCVector = (GDTAnalysis.CVector *)Module1.LineDirection(pCLine);
					retVal = *Module1.VectorK(pCVector);
				}
				return retVal;
			}
		}
		/// True if this is a valid line.
		[Description("True if a valid line is defined.")]
		public unsafe bool IsValid
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				GDTAnalysis.CLine * pCLine = m_pCLine;
				bool retVal = false;
				if (pCLine != null)
					retVal = Module1.LineIsValid(pCLine);
				return retVal;
			}
		}
		/// Sets the start point and the direction of the line; the direction is normalised.
		[Description("Method to set the start point and the direction of the line.")]
		public unsafe void XYZIJK(double x, double y, double z, double i, double j, double k)
		{
			// Does nothing when there is no native line, so the call is silently ignored after
			// disposal.
			GDTAnalysis.CLine * pCLine = m_pCLine;
			if (pCLine != null)
			{
				Module1.SetPoint(Module1.LineStart(pCLine), x, y, z);
				Module1.SetUnitVector(Module1.LineDirection(pCLine), i, j, k);
			}
		}
		/// Method to clone this object.
		[Description("Method to clone the object.")]
		public virtual unsafe object Clone()
		{
			// The clone gets its own native allocation and LineCopy fills it from this line, so
			// disposing one object leaves the other intact.
			GeoLine clone = new GeoLine();
			Module1.LineCopy(clone.m_pCLine, m_pCLine);
			return clone;
		}
		/// Function to return the object version.
		[ComVisible(false)]
		public virtual int GetVersion()
		{
			// m_version is static and shared by every instance, and LoadObject rejects any other
			// version.
			return m_version;
		}
		// Functions to get and retrieve persistant parameters
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection GetStrings()
		{
			// Only the doubles category carries data for a line; every other category is returned
			// empty.
			return new GdtAnalysis.GdtPersistancePairCollection();
		}
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection GetIntegers()
		{
			return new GdtAnalysis.GdtPersistancePairCollection();
		}
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection GetDoubles()
		{
			GdtAnalysis.GdtPersistancePairCollection doubles = new GdtAnalysis.GdtPersistancePairCollection();
			// These names must match the ones LoadObject looks for.
			doubles.Add(new GdtAnalysis.GdtPersistancePair("X", this.X));
			doubles.Add(new GdtAnalysis.GdtPersistancePair("Y", this.Y));
			doubles.Add(new GdtAnalysis.GdtPersistancePair("Z", this.Z));
			doubles.Add(new GdtAnalysis.GdtPersistancePair("I", this.DirectionI));
			doubles.Add(new GdtAnalysis.GdtPersistancePair("J", this.DirectionJ));
			doubles.Add(new GdtAnalysis.GdtPersistancePair("K", this.DirectionK));
			return doubles;
		}
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection GetFeatures()
		{
			return new GdtAnalysis.GdtPersistancePairCollection();
		}
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection GetAnnotations()
		{
			return new GdtAnalysis.GdtPersistancePairCollection();
		}
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects()
		{
			return new GdtAnalysis.GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures(GdtAnalysis.GdtPersistancePairCollection current)
		{
			// A line references no features, so the caller's collection comes back unchanged.
			return current;
		}

		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(GdtAnalysis.GdtPersistancePairCollection current)
		{
			return current;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		[ComVisible(false)]
		public virtual bool LoadObject(int version, GdtAnalysis.GdtPersistancePairCollection integers, GdtAnalysis.GdtPersistancePairCollection doubles, GdtAnalysis.GdtPersistancePairCollection strings, GdtAnalysis.GdtPersistancePairCollection features, GdtAnalysis.GdtPersistancePairCollection annotations, GdtAnalysis.GdtPersistancePairCollection relatedobjects)
		{
			// A version mismatch is the only case that returns false; missing values still return
			// true.
			if (version != m_version)
				return false;
			int numFound = 0;
			double x = 0.0;
			double y = 0.0;
			double z = 0.0;
			double i = 0.0;
			double j = 0.0;
			double k = 0.0;
			int ip = 0;
			// A null collection skips the loop, leaves numFound at 0, and the line stays
			// unchanged.
			while (doubles != null && ip < doubles.Count)
			{
				GdtAnalysis.GdtPersistancePair p = doubles[ip];
				// Pairs with other names are ignored; unboxing throws InvalidCastException if a
				// matched value is not a boxed double.
				if (p.Name.CompareTo("X") == 0)
				{
					numFound++;
					x = (double)p.NamedObject;
				}
				else if (p.Name.CompareTo("Y") == 0)
				{
					numFound++;
					y = (double)p.NamedObject;
				}
				else if (p.Name.CompareTo("Z") == 0)
				{
					numFound++;
					z = (double)p.NamedObject;
				}
				else if (p.Name.CompareTo("I") == 0)
				{
					numFound++;
					i = (double)p.NamedObject;
				}
				else if (p.Name.CompareTo("J") == 0)
				{
					numFound++;
					j = (double)p.NamedObject;
				}
				else if (p.Name.CompareTo("K") == 0)
				{
					numFound++;
					k = (double)p.NamedObject;
				}
				ip++;
				// Matches are counted rather than distinct names, so a repeated name counts again;
				// the loop stops at the sixth match.
				if (numFound >= 6)
					break;
			}
			// With fewer than six matches the current line is kept and the method still reports
			// success.
			if (numFound == 6)
				this.XYZIJK(x, y, z, i, j, k);
			return true;
		}
		/// <summary>
		/// With disposing false this overload does nothing; the finalizer path calls the
		/// parameterless overload instead.
		/// </summary>
		void CustomDispose(bool disposing)
		{
			if (disposing)
				CustomDispose();
		}
		unsafe void CustomDispose()
		{
			// Nulling the pointer afterwards makes the getters return their defaults and XYZIJK do
			// nothing.
			Module1.delete(m_pCLine, CLineSize);
			m_pCLine = null;
		}
		/// <summary>
		/// On .NET Framework this attribute lets the finally blocks run even for corrupted-state
		/// exceptions such as access violations.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		override protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches free the native line, and base.Dispose runs in finally, so it still
			// happens if the release throws.
			if (disposing)
			{
				try
				{
					// Custom disposing
					CustomDispose(disposing);
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				try
				{
					// Release unmanaged memory!
					CustomDispose();
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
		}
		static int m_version = 1;
	}
}

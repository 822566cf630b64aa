using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// The datum simulator abstract base class.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("77C6B794-29EE-4b49-AD52-202C691858D9")]
    [ComVisible(true)]
    [Description("A Datum Simulator")]
    [CLSCompliant(true)]
    public abstract class DatumSimulator : IDisposable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        protected DatumSimulator() { }

        #region IDisposable Members

        /// <summary>
        /// Execute managedResources.
        /// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			// The base holds nothing, so both branches only invoke the empty release chain.
			// Subclasses call this from the finally blocks of their overrides.
			if (disposing)
				managedResources();
			else
				unmanagedResources();
		}

        /// <summary>
        /// Dispose call.
        /// </summary>
        public void Dispose()
        {
            // The object user should call this method
            // when the object is no longer needed.
            Dispose(true);
            // Because our object has an explicit call to Dispose,
            // we don't need the system call Finalize.
            GC.SuppressFinalize(this);
        }

		/// <summary>
		/// Private, so a subclass's own managedResources hides this one rather than overriding it.
		/// Each class releases its own fields, then chains to the base through Dispose.
		/// </summary>
		private void managedResources() { unmanagedResources(); }

		/// <summary>
		/// Empty because the base keeps no fields.
		/// </summary>
		private void unmanagedResources() { }

		#endregion
    }

    /// <summary>
    /// A Datum Plane Simulator
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("66430243-CC67-4372-85B7-83997FD6E86F")]
    [ComVisible(true)]
    [Description("A Datum Plane Simulator")]
    [CLSCompliant(true)]
    public class DatumPlaneSimulator : DatumSimulator
    {
        private GeoPlane m_pDatumPlane = null;

        internal DatumPlaneSimulator(MidaVex.Geometry.GeoPlane plane)
        {
			// Set to true only after every field is assigned. If an assignment throws, the finally
			// block disposes the partly built object before the exception propagates.
			Boolean dispose = false;
			try
			{
				m_pDatumPlane = plane;
				dispose = true;
			}
            finally
            {
                // Runs only on failure. Dispose nulls fields that may be unassigned, so it is
                // harmless on a half-built instance.
                if (dispose == false)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The datum plane.
        /// </summary>
        [Description("The datum plane.")]
        public GeoPlane DatumPlane
        {
            // Returns null after Dispose.
            get { return m_pDatumPlane; }
        }

		private void managedResources() { unmanagedResources(); }

		/// <summary>
		/// Only the reference is dropped. The plane is not disposed, because the caller passed it
		/// in and ownership stays with the caller.
		/// </summary>
		private void unmanagedResources() { m_pDatumPlane = null; }

		/// <summary>
		/// Execute SMA resource release.
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; False to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			// The derived fields are released first, and the finally block reaches the base even
			// if the release throws. The base therefore always runs its step.
			if (disposing)
			{
				try
				{
					managedResources();
				}
				finally
				{
					// Passes true explicitly, so the base follows the same branch as this call.
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					unmanagedResources();
				}
				finally
				{
					// Passes false explicitly, so the finalizer-path branch stays consistent down
					// the chain.
					base.Dispose(false);
				}
			}
		}
	}

    /// <summary>
    /// A Datum Line Data Simulator.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("C077898E-400A-4bfc-94EA-AFEC19582F01")]
    [ComVisible(true)]
    [Description("A Datum Line Simulator")]
    [CLSCompliant(true)]
    public class DatumLineSimulator : DatumSimulator
    {
        private GeoLine m_pDatumLine = null;
        /// <summary>
        /// Holds another simulator only by reference. Disposing this one does not dispose it.
        /// </summary>
        private DatumSimulator m_pActualDatumSimulator = null;

        internal DatumLineSimulator(MidaVex.Geometry.GeoLine line,
            DatumSimulator actualSimulator)
        {
			// Flips only after both assignments, so a failure partway through still disposes the
			// object.
			Boolean dispose = false;
			try
			{
				m_pDatumLine = line;
				m_pActualDatumSimulator = actualSimulator;
				dispose = true;
			}
            finally
            {
                if (dispose == false)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The datum line.
        /// </summary>
        [Description("The datum line.")]
        public GeoLine DatumLine
        {
            // Returns null after Dispose.
            get { return m_pDatumLine; }
        }

        /// <summary>
        /// The actual datum simulator.
        /// </summary>
        [Description("The actual datum simulator.")]
        public DatumSimulator ActualDatumSimulator
        {
            // Returns null after Dispose, and also when null was passed to the constructor.
            get { return m_pActualDatumSimulator; }
        }

		private void managedResources() { unmanagedResources(); }

		/// <summary>
		/// Both references are cleared together, so after disposal the getters return null and
		/// never a stale object.
		/// </summary>
		private void unmanagedResources() { m_pDatumLine = null; m_pActualDatumSimulator = null; }

		/// <summary>
		/// Execute SMA resource release.
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; False to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					managedResources();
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
					unmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

    /// <summary>
    /// A Datum Point Simulator
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("CA3F4F41-F1DB-425e-955D-E8B7CEAED261")]
    [ComVisible(true)]
    [Description("A Datum Point Simulator")]
    [CLSCompliant(true)]
    public class DatumPointSimulator : DatumSimulator
    {
        private GeoPoint m_pDatumPoint = null;

        internal DatumPointSimulator(MidaVex.Geometry.GeoPoint point)
        {
			Boolean dispose = false;
			try
			{
				m_pDatumPoint = point;
				dispose = true;
			}
            finally
            {
                if (dispose == false)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The datum point.
        /// </summary>
        [Description("The datum point.")]
        public GeoPoint DatumPoint
        {
            get { return m_pDatumPoint; }
        }

		private void managedResources() { unmanagedResources(); }

		private void unmanagedResources() { m_pDatumPoint = null; }

		/// <summary>
		/// Execute SMA resource release.
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; False to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					managedResources();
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
					unmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

    /// <summary>
    /// A Datum Circle Simulator
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("7EC78793-C275-46f5-822C-61777FA9C6B9")]
    [ComVisible(true)]
    [Description("A Datum Circle Simulator")]
    [CLSCompliant(true)]
    public class DatumCircleSimulator : DatumSimulator
    {
        private GeoCircle m_pDatumCircle = null;

        internal DatumCircleSimulator(MidaVex.Geometry.GeoCircle circle)
        {
			Boolean dispose = false;
			try
			{
				m_pDatumCircle = circle;
				dispose = true;
			}
            finally
            {
                if (dispose == false)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The datum circle.
        /// </summary>
        [Description("The datum circle.")]
        public GeoCircle DatumCircle
        {
            get { return m_pDatumCircle; }
        }

		private void managedResources() { unmanagedResources(); }

		private void unmanagedResources() { m_pDatumCircle = null; }

		/// <summary>
		/// Execute SMA resource release.
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; False to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					managedResources();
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
					unmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

    /// <summary>
    /// A Datum Cylinder Simulator
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("3E4A2A21-5D97-4044-B43C-0FE7115AED8F")]
    [ComVisible(true)]
    [Description("A Datum Cylinder Simulator")]
    [CLSCompliant(true)]
    public class DatumCylinderSimulator : DatumSimulator
    {
        private GeoCylinder m_pDatumCylinder = null;

        internal DatumCylinderSimulator(MidaVex.Geometry.GeoCylinder cylinder)
        {
			Boolean dispose = false;
			try
			{
				m_pDatumCylinder = cylinder;
				dispose = true;
			}
            finally
            {
                if (dispose == false)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The datum cylinder.
        /// </summary>
        [Description("The datum cylinder.")]
        public GeoCylinder DatumCylinder
        {
            get { return m_pDatumCylinder; }
        }

		private void managedResources() { unmanagedResources(); }

		private void unmanagedResources() { m_pDatumCylinder = null; }

		/// <summary>
		/// Execute SMA resource release.
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; False to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					managedResources();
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
					unmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

    /// <summary>
    /// A Datum Cone Simulator.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("ABC011CE-8669-4d5e-AD85-33125B058402")]
    [ComVisible(true)]
    [Description("A Datum Cone Simulator")]
    [CLSCompliant(true)]
    public class DatumConeSimulator : DatumSimulator
    {
        private GeoCone m_pDatumCone = null;

        internal DatumConeSimulator(MidaVex.Geometry.GeoCone cone)
        {
			Boolean dispose = false;
			try
			{
				m_pDatumCone = cone;
				dispose = true;
			}
            finally
            {
                if (dispose == false)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The datum cone.
        /// </summary>
        [Description("The datum cone.")]
        public GeoCone DatumCone
        {
            get { return m_pDatumCone; }
        }

		private void managedResources() { unmanagedResources(); }

		private void unmanagedResources() { m_pDatumCone = null; }

		/// <summary>
		/// Execute SMA resource release.
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; False to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					managedResources();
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
					unmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

    /// <summary>
    /// A Datum Sphere Simulator.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("047329AB-39E4-4d36-9116-5DAECCCFA903")]
    [ComVisible(true)]
    [Description("A Datum Sphere Simulator")]
    [CLSCompliant(true)]
    public class DatumSphereSimulator : DatumSimulator
    {
        private GeoSphere m_pDatumSphere = null;

        internal DatumSphereSimulator(MidaVex.Geometry.GeoSphere sphere)
        {
			Boolean dispose = false;
			try
			{
				m_pDatumSphere = sphere;
				dispose = true;
			}
            finally
            {
                if (dispose == false)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The datum sphere.
        /// </summary>
        [Description("The datum sphere.")]
        public GeoSphere DatumSphere
        {
            get { return m_pDatumSphere; }
        }

		private void managedResources() { unmanagedResources(); }

		private void unmanagedResources() { m_pDatumSphere = null; }

		/// <summary>
		/// Execute SMA resource release.
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; False to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					managedResources();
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
					unmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

    /// <summary>
    /// A Datum Open Slot Simulator.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("DB605033-7230-43e4-A1DB-1B74607DBB66")]
    [ComVisible(true)]
    [Description("A Datum Open Slot Simulator")]
    [CLSCompliant(true)]
    public class DatumOpenSlotSimulator : DatumSimulator
    {
        private GeoOpenSlot m_pDatumOpenSlot = null;

        internal DatumOpenSlotSimulator(MidaVex.Geometry.GeoOpenSlot openslot)
        {
			Boolean dispose = false;
			try
			{
				m_pDatumOpenSlot = openslot;
				dispose = true;
			}
            finally
            {
                if (dispose == false)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The datum open slot.
        /// </summary>
        [Description("The datum open slot.")]
        public GeoOpenSlot DatumOpenSlot
        {
            get { return m_pDatumOpenSlot; }
        }

		private void managedResources() { unmanagedResources(); }

		private void unmanagedResources() { m_pDatumOpenSlot = null; }

		/// <summary>
		/// Execute SMA resource release.
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; False to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					managedResources();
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
					unmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

    /// <summary>
    /// A Datum Closed Slot Simulator.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("469E137A-5A06-4876-9866-DCD08FEB5C55")]
    [ComVisible(true)]
    [Description("A Datum Closed Slot Simulator")]
    [CLSCompliant(true)]
    public class DatumClosedSlotSimulator : DatumSimulator
    {
        private GeoClosedSlot m_pDatumClosedSlot = null;

        internal DatumClosedSlotSimulator(MidaVex.Geometry.GeoClosedSlot closedslot)
        {
			Boolean dispose = false;
			try
			{
				m_pDatumClosedSlot = closedslot;
				dispose = true;
			}
            finally
            {
                if (dispose == false)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The datum closed slot.
        /// </summary>
        [Description("The datum closed slot.")]
        public GeoClosedSlot DatumClosedSlot
        {
            get { return m_pDatumClosedSlot; }
        }

		private void managedResources() { unmanagedResources(); }

		private void unmanagedResources() { m_pDatumClosedSlot = null; }

		/// <summary>
		/// Execute SMA resource release.
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; False to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					managedResources();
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
					unmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

    /// <summary>
    /// A Datum Hexagon Simulator.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("99DDA5A7-6461-4395-BA6F-F7C51AE72733")]
    [ComVisible(true)]
    [Description("A Datum Hexagon Simulator")]
    [CLSCompliant(true)]
    public class DatumHexagonSimulator : DatumSimulator
    {
        private GeoHexagon m_pDatumHexagon = null;

        internal DatumHexagonSimulator(MidaVex.Geometry.GeoHexagon hexagon)
        {
			Boolean dispose = false;
			try
			{
				m_pDatumHexagon = hexagon;
				dispose = true;
			}
            finally
            {
                if (dispose == false)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The datum hexagon.
        /// </summary>
        [Description("The datum hexagon.")]
        public GeoHexagon DatumHexagon
        {
            get { return m_pDatumHexagon; }
        }

		private void managedResources() { unmanagedResources(); }

		private void unmanagedResources() { m_pDatumHexagon = null; }

		/// <summary>
		/// Execute SMA resource release.
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; False to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					managedResources();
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
					unmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

    /// <summary>
    /// A Datum Simulator Collection.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("5D3E9911-39C9-4de1-AEA7-2F1CDD150551")]
    [ComVisible(true)]
    [Description("A Datum Simulator Collection")]
    [CLSCompliant(true)]
    public class DatumSimulatorCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Returns an item at a given index.
        /// </summary>
        [Description("Returns an item at a given index.")]
        public virtual DatumSimulator this[int index]
        {
            // The cast throws InvalidCastException if the list holds an item that is not a
            // DatumSimulator. Through this typed surface, only DatumSimulator or null can be
            // stored.
            get { return (DatumSimulator)InnerList[index]; }
            // Writes straight to InnerList, so CollectionBase's OnSet and OnValidate hooks do not
            // run. The same applies to Add, Insert and Remove below.
            set { InnerList[index] = value; }
        }

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        [Description("Adds an item to the collection.")]
        public int Add(DatumSimulator simulator)
        {
            // Returns the zero-based index of the new item. Null is accepted, and the same
            // simulator may be added more than once.
            return InnerList.Add(simulator);
        }

        /// <summary>
        /// Copies a DatumSimulator collection.
        /// </summary>
        [Description("Copies a DatumSimulator to the specified index.")]
        public void CopyTo(DatumSimulatorCollection dats, int index)
        {
            // Builds the combined result in a scratch array because the target is cleared and
            // refilled, not written in place.
            var datumS = Array.CreateInstance(typeof(DatumSimulator),
                Math.Max(dats.Count, Count + index));

            // Seeds the new array with the target collection's current items, so they keep their
            // positions ahead of the copied range. The array holds Count + index slots, or
            // dats.Count when that is larger.
            for (int i = 0; i < dats.Count; i++) datumS.SetValue(dats[i], i);

            // Writes this collection's items starting at slot index. Any target items stored at or
            // past index are overwritten, and slots between dats.Count and index stay null.
            // Example: with Count = 3, index = 2 and a target holding 2 items, the array has 5
            // slots: target items at 0 and 1, then this collection's items at 2, 3 and 4.
            List.CopyTo(datumS, index);
            // The target is emptied only after the array is filled. A throw before this point
            // leaves the target unchanged.
            dats.Clear();

            // Re-adds every slot, including null gaps, so afterwards dats.Count equals the array
            // length.
            for (int i = 0; i < datumS.Length; i++)
                dats.Add((DatumSimulator)datumS.GetValue(i));
        }

        /// <summary>
        /// Inserts a DatumSimulator at the specified index.
        /// </summary>
        [Description("Inserts a DatumSimulator at the specified index.")]
        public void Insert(int index, DatumSimulator value)
        {
            // Index must be from 0 to Count inclusive, or ArgumentOutOfRangeException is thrown.
            InnerList.Insert(index, value);
        }

        /// <summary>
        /// Returns the index of a DatumSimulator.
        /// </summary>
        [Description("Returns the index of a DatumSimulator.")]
        public int IndexOf(DatumSimulator value)
        {
            // Returns -1 when the item is absent. When the item appears more than once, the first
            // index is returned.
            return InnerList.IndexOf(value);
        }

        /// <summary>
        /// True if DatumSimulator is contained in collection.
        /// </summary>
        [Description("True if DatumSimulator is contained in collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Contains(DatumSimulator value)
        {
            // Returned as a VARIANT_BOOL so COM clients see -1 for true rather than 1.
            return InnerList.Contains(value);
        }

        /// <summary>
        /// Removes a DatumSimulator from the collection.
        /// </summary>
        [Description("Removes a DatumSimulator from the collection.")]
        public void Remove(DatumSimulator value)
        {
            // Only the first matching entry is removed. Removing an absent item does nothing.
            InnerList.Remove(value);
        }
    }

    /// <summary>
    /// A Datum Common Datum Simulator
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("56610C7E-5FD5-4b71-A6CF-31EEFEA7C5AA")]
    [ComVisible(true)]
    [Description("A Datum Common Datum Simulator")]
    [CLSCompliant(true)]
    public class DatumCommonDatumSimulator : DatumSimulator
    {
        private DatumSimulatorCollection m_pDatumCommonDatum = null;

        internal DatumCommonDatumSimulator()
        {
			Boolean dispose = false;
			try
			{
				// The collection is created here, so it is owned by this simulator and emptied on
				// disposal.
				m_pDatumCommonDatum = new DatumSimulatorCollection();
				dispose = true;
			}
            finally
            {
                if (dispose == false)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The datum simulators.
        /// </summary>
        [Description("The datum simulators.")]
        public DatumSimulatorCollection DatumCommonDatum
        {
            // Returns null after Dispose.
            get { return m_pDatumCommonDatum; }
        }

		private void managedResources() { unmanagedResources(); }

		/// <summary>
		/// Clear empties the shared collection object. A caller still holding it through
		/// DatumCommonDatum sees it empty, but the simulators it contained are not disposed. The
		/// null check allows disposal to run twice or after a failed construction.
		/// </summary>
		private void unmanagedResources() { if (m_pDatumCommonDatum != null) m_pDatumCommonDatum.Clear(); m_pDatumCommonDatum = null; }

		/// <summary>
		/// Execute SMA resource release.
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; False to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					managedResources();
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
					unmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

    /// <summary>
    /// A Datum Surface Plane Simulator
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("E148B124-70FF-4899-96EC-146CBB6FE3BB")]
    [ComVisible(true)]
    [Description("A Datum Surface Plane Simulator")]
    [CLSCompliant(true)]
    public class DatumSurfacePlaneSimulator : DatumSimulator
    {
        private GeoPlane m_pDatumPlane = null;
        private GeoPointCollection m_pSolvedPoints = null;

        internal DatumSurfacePlaneSimulator(MidaVex.Geometry.GeoPlane plane)
        {
			Boolean dispose = false;
			try
			{
				m_pDatumPlane = plane;
				// Each instance starts with its own empty point collection, so SolvedPoints never
				// returns null before disposal.
				m_pSolvedPoints = new GeoPointCollection();
				dispose = true;
			}
            finally
            {
                if (dispose == false)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The datum plane.
        /// </summary>
        [Description("The datum plane.")]
        public GeoPlane DatumPlane
        {
            get { return m_pDatumPlane; }
        }

        /// <summary>
        /// The datum solve points.
        /// </summary>
        [Description("The datum solve points.")]
        public GeoPointCollection SolvedPoints
        {
            // Returns null after Dispose.
            get { return m_pSolvedPoints; }
        }

		private void managedResources() { unmanagedResources(); }

		private void unmanagedResources()
        {
            // The null check keeps a repeat Dispose, or one after a failed construction, from
            // throwing.
            if (m_pSolvedPoints != null)
                m_pSolvedPoints.Clear();
            // Nulled after clearing so that later getters return null instead of an emptied
            // collection.
            m_pSolvedPoints = null;
            m_pDatumPlane = null;
        }

		/// <summary>
		/// Execute SMA resource release.
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; False to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					managedResources();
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
					unmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

    /// <summary>
    /// A Datum Surface Line Simulator
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("39F6C34C-4B6E-4026-8567-C1B7F9AC54C1")]
    [ComVisible(true)]
    [Description("A Datum Surface Line Simulator")]
    [CLSCompliant(true)]
    public class DatumSurfaceLineSimulator : DatumSimulator
    {
        private GeoLine m_pDatumLine = null;
        private GeoPointCollection m_pSolvedPoints = null;

        internal DatumSurfaceLineSimulator(MidaVex.Geometry.GeoLine line)
        {
			Boolean dispose = false;
			try
			{
				m_pDatumLine = line;
				// Each instance starts with its own empty point collection, so SolvedPoints never
				// returns null before disposal.
				m_pSolvedPoints = new GeoPointCollection();
				dispose = true;
			}
            finally
            {
                if (dispose == false)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The datum line.
        /// </summary>
        [Description("The datum line.")]
        public GeoLine DatumLine
        {
            get { return m_pDatumLine; }
        }

        /// <summary>
        /// The datum solve points.
        /// </summary>
        [Description("The datum solve points.")]
        public GeoPointCollection SolvedPoints
        {
            // Returns null after Dispose.
            get { return m_pSolvedPoints; }
        }

		private void managedResources() { unmanagedResources(); }

		private void unmanagedResources()
        {
            // The null check keeps a repeat Dispose, or one after a failed construction, from
            // throwing.
            if (m_pSolvedPoints != null)
                m_pSolvedPoints.Clear();
            // Nulled after clearing so that later getters return null instead of an emptied
            // collection.
            m_pSolvedPoints = null;
            m_pDatumLine = null;
        }

		/// <summary>
		/// Execute SMA resource release.
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; False to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					managedResources();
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
					unmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}
}

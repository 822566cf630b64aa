/*
 * Wraps a 136-byte native probe point holding a nominal and an actual point, a nominal and an
 * actual normal, and a probe radius. Each constructor allocates and constructs the native object,
 * and the second then fills it through the setters. Getters copy values out into new GeoPoint and
 * GeoVector objects, and setters copy coordinates in. Every accessor checks the native pointer
 * first, so once it is null getters return freshly constructed defaults or 0 and setters do
 * nothing. Clone gives the copy its own native object built from this one, and Dispose frees the
 * native object.
 */
namespace MidaVex.GdtAnalysis {
    using MidaVex.Geometry;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    
    
    [Guid("7BBE130E-A45F-492E-AE7E-2AB3D93037DD")]
    [Description("An object containing the definition of a probe point.")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [CLSCompliant(true)]
    public partial class ProbePoint : ICloneable, IDisposable {
        
        /// <summary>
        /// The owned native object, freed with size 136 by ReleaseUnmanaged; it is null after
        /// disposal or if allocation returned null.
        /// </summary>
        private unsafe global::GDTAnalysis.CProbePoint* m_pCProbePoint;
        
        public unsafe ProbePoint() {
            global::GDTAnalysis.CProbePoint* ptr;
            global::GDTAnalysis.CProbePoint* ptr2 = ((global::GDTAnalysis.CProbePoint*)(Module1.@new(136ul)));
            bool flag = false;
            try {
                // If native construction throws, flag stays false and the finally frees the raw
                // block before the exception leaves; a null allocation leaves the point detached.
                if ((ptr2 != null)) {
                    ptr = Module1.ConstructProbePoint(ptr2);
                }
                else {
                    ptr = null;
                }
                flag = true;
            }
            finally {
                if (!flag) {
                    Module1.delete(ptr2, 136ul);
                }
            }
            this.m_pCProbePoint = ptr;
        }
        
        public unsafe ProbePoint(GeoPoint actpt, GeoVector actvec, GeoPoint nompt, GeoVector nomvec, double proberadius) {
            global::GDTAnalysis.CProbePoint* ptr;
            global::GDTAnalysis.CProbePoint* ptr2 = ((global::GDTAnalysis.CProbePoint*)(Module1.@new(136ul)));
            bool flag = false;
            try {
                if ((ptr2 != null)) {
                    ptr = Module1.ConstructProbePoint(ptr2);
                }
                else {
                    ptr = null;
                }
                flag = true;
            }
            finally {
                if (!flag) {
                    Module1.delete(ptr2, 136ul);
                }
            }
            this.m_pCProbePoint = ptr;
            // Values go through the public setters, so a null point or vector leaves that native
            // member as the native constructor set it.
            this.SetActPoint(actpt);
            this.SetActNormal(actvec);
            this.SetNomPoint(nompt);
            this.SetNomNormal(nomvec);
            this.ProbeRadius = proberadius;
        }
        
        public unsafe double ProbeRadius {
            get {
                global::GDTAnalysis.CProbePoint* ptr;
                // A detached point reports a radius of 0.
                double result = 0;
                ptr = this.m_pCProbePoint;
                if ((ptr != null)) {
                    result = Module1.GetProbeRadius(ptr);
                }
                return result;
            }
            set {
                global::GDTAnalysis.CProbePoint* ptr = this.m_pCProbePoint;
                if ((ptr != null)) {
                    Module1.SetProbeRadius(ptr, value);
                }
            }
        }
        
        [Description("Returns the nominal point.")]
        public unsafe GeoPoint GetNomPoint() {
            global::GDTAnalysis.CProbePoint* ptr;
            GeoPoint result = new GeoPoint();
            ptr = this.m_pCProbePoint;
            if ((ptr != null)) {
                // Each coordinate fetches the nominal point again from the native object; the
                // reads run z, y, x, but result.XYZ receives them in x, y, z order.
                double z = *Module1.PointZ(Module1.GetNomPoint(ptr));
                double y = *Module1.PointY(Module1.GetNomPoint(this.m_pCProbePoint));
                double* x = Module1.PointX(Module1.GetNomPoint(this.m_pCProbePoint));
                result.XYZ(*x, y, z);
            }
            return result;
        }
        
        [Description("Returns the actual point.")]
        public unsafe GeoPoint GetActPoint() {
            global::GDTAnalysis.CProbePoint* ptr;
            GeoPoint result = new GeoPoint();
            ptr = this.m_pCProbePoint;
            if ((ptr != null)) {
                double z = *Module1.PointZ(Module1.GetActPoint(ptr));
                double y = *Module1.PointY(Module1.GetActPoint(this.m_pCProbePoint));
                double* x = Module1.PointX(Module1.GetActPoint(this.m_pCProbePoint));
                result.XYZ(*x, y, z);
            }
            return result;
        }
        
        [Description("Returns the nominal point normal.")]
        public unsafe GeoVector GetNomNormal() {
            global::GDTAnalysis.CProbePoint* ptr;
            GeoVector result = new GeoVector();
            ptr = this.m_pCProbePoint;
            if ((ptr != null)) {
                double z = *Module1.VectorK(Module1.GetNomNormal(ptr));
                double y = *Module1.VectorJ(Module1.GetNomNormal(this.m_pCProbePoint));
                double* x = Module1.VectorI(Module1.GetNomNormal(this.m_pCProbePoint));
                result.IJK(*x, y, z);
            }
            return result;
        }
        
        [Description("Returns the actual point normal.")]
        public unsafe GeoVector GetActNormal() {
            global::GDTAnalysis.CProbePoint* ptr;
            GeoVector result = new GeoVector();
            ptr = this.m_pCProbePoint;
            if ((ptr != null)) {
                double z = *Module1.VectorK(Module1.GetActNormal(ptr));
                double y = *Module1.VectorJ(Module1.GetActNormal(this.m_pCProbePoint));
                double* x = Module1.VectorI(Module1.GetActNormal(this.m_pCProbePoint));
                result.IJK(*x, y, z);
            }
            return result;
        }
        
        [Description("Sets the nominal point.")]
        public unsafe void SetNomPoint(GeoPoint pt) {
            global::GDTAnalysis.CProbePoint* ptr = this.m_pCProbePoint;
            // A null point is ignored rather than clearing the stored value; the other three
            // setters follow the same rule.
            if ((ptr != null) && (pt != null)) {
                Module1.SetPoint(Module1.GetNomPoint(ptr), pt.X, pt.Y, pt.Z);
            }
        }
        
        [Description("Sets the actual point.")]
        public unsafe void SetActPoint(GeoPoint pt) {
            global::GDTAnalysis.CProbePoint* ptr = this.m_pCProbePoint;
            if ((ptr != null) && (pt != null)) {
                Module1.SetPoint(Module1.GetActPoint(ptr), pt.X, pt.Y, pt.Z);
            }
        }
        
        [Description("Sets the nominal point normal.")]
        public unsafe void SetNomNormal(GeoVector vec) {
            global::GDTAnalysis.CProbePoint* ptr = this.m_pCProbePoint;
            if ((ptr != null) && (vec != null)) {
                Module1.SetVector(Module1.GetNomNormal(ptr), vec.I, vec.J, vec.K);
            }
        }
        
        [Description("Sets the actual point normal.")]
        public unsafe void SetActNormal(GeoVector vec) {
            global::GDTAnalysis.CProbePoint* ptr = this.m_pCProbePoint;
            if ((ptr != null) && (vec != null)) {
                Module1.SetVector(Module1.GetActNormal(ptr), vec.I, vec.J, vec.K);
            }
        }
        
        /// <summary>
        /// The native probe point, for the features that copy it.
        /// </summary>
        internal unsafe global::GDTAnalysis.CProbePoint* GetInternalObject() {
            // Ownership stays with this object, and the returned pointer becomes invalid once this
            // object is disposed.
            return this.m_pCProbePoint;
        }
        
        [Description("Method to clone the object.")]
        public virtual unsafe object Clone() {
            ProbePoint copy = new ProbePoint();
            // The copy's default native object is freed first, so that only the native object
            // built from this one remains attached to the copy.
            Module1.delete(copy.m_pCProbePoint, 136ul);
            global::GDTAnalysis.CProbePoint* ptr;
            global::GDTAnalysis.CProbePoint* ptr2 = ((global::GDTAnalysis.CProbePoint*)(Module1.@new(136ul)));
            bool flag = false;
            try {
                if ((ptr2 != null)) {
                    // The native object is constructed from this one's native object, so the copy
                    // has its own storage rather than sharing the pointer.
                    ptr = Module1.ConstructProbePoint(ptr2, this.m_pCProbePoint);
                }
                else {
                    ptr = null;
                }
                flag = true;
            }
            finally {
                if (!flag) {
                    Module1.delete(ptr2, 136ul);
                }
            }
            copy.m_pCProbePoint = ptr;
            return copy;
        }
        
        private void ReleaseManaged() {
            this.ReleaseUnmanaged();
        }
        
        private unsafe void ReleaseUnmanaged() {
            // Deletes and then nulls the field, so accessors called afterwards see a detached
            // object.
            Module1.delete(this.m_pCProbePoint, 136ul);
            this.m_pCProbePoint = null;
        }
        
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Both branches free the native object, since the native pointer is the only resource
            // this class holds.
            if (disposing) {
                this.ReleaseManaged();
            }
            else {
                this.ReleaseUnmanaged();
            }
        }
        
        public void Dispose() {
            this.Dispose(true);
            // Tells the runtime to skip finalization for this object, because the native object
            // has already been freed.
            System.GC.SuppressFinalize(this);
        }
    }
}

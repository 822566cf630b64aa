// C# replacement of the native core (namespace GDTAnalysis): the geometry records (CPoint, CVector,
// CUnitVector, CLine, CPlane, CCircle, CCylinder, CCone, CSphere, CTorus, CEllipse, COpenSlot,
// CClosedSlot, CHexagon, CNotch, CWedge, CTransform), the fit statistics (CStatistics, CLeastSquares),
// the cubic spline (CCubicSpline3D) and the string stand-in (CMyString).
//
// A geometry record keeps its numbers inside its unmanaged block, at the size the managed code
// allocates (CPoint 32 bytes: an 8-byte header, then x, y, z). The header stands for the C++ vtable:
// it holds a GeometryKind tag, so a CGeometry* can be told apart. A record that holds a point or a
// vector embeds the whole record, header included, as the C++ classes did, so the accessors return
// pointers into the block (`*Module1.PointX(p)`, `p->Location->X`). Vectors held as CUnitVector are
// normalised when set; angles are in radians.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace GDTAnalysis
{
    /// <summary>The kind tag in the header of every geometry record.</summary>
    public enum GeometryKind : long
    {
        None = 0,
        Point,
        Vector,
        UnitVector,
        Line,
        Plane,
        Circle,
        Cylinder,
        Cone,
        Sphere,
        Torus,
        Ellipse,
        OpenSlot,
        ClosedSlot,
        Hexagon,
        Notch,
        Wedge,
        Transform
    }

    /// <summary>The header every geometry record starts with (the C++ base class).</summary>
    public struct CGeometry
    {
        public GeometryKind Kind;
    }

    /// <summary>A point: header, then x, y, z (32 bytes).</summary>
    public struct CPoint
    {
        public CGeometry Header;
        public double X;
        public double Y;
        public double Z;
    }

    /// <summary>A vector: header, then i, j, k (32 bytes). CUnitVector starts with the same layout.</summary>
    public unsafe struct CVector
    {
        public CGeometry Header;
        public double I;
        public double J;
        public double K;

        /// <summary>Allocates and constructs a vector (0, 0, 0).</summary>
        public static CVector* Create()
        {
            CVector* p = (CVector*)Module1.@new((ulong)sizeof(CVector));
            if (p != null)
            {
                p->Header.Kind = GeometryKind.Vector;
            }
            return p;
        }

        /// <summary>Frees a vector made by Create.</summary>
        public static void Destroy(CVector* p)
        {
            Module1.delete(p, (ulong)sizeof(CVector));
        }

        public double Length()
        {
            return Math.Sqrt(I * I + J * J + K * K);
        }

        /// <summary>Copies the components of src.</summary>
        public void Copy(CVector* src)
        {
            if (src != null)
            {
                I = src->I;
                J = src->J;
                K = src->K;
            }
        }
    }

    /// <summary>A unit vector (40 bytes): the CVector layout, normalised when set.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    public struct CUnitVector
    {
        public CGeometry Header;
        public double I;
        public double J;
        public double K;
    }

    /// <summary>A line (80 bytes): start point and unit direction.</summary>
    public struct CLine
    {
        public CGeometry Header;
        public CPoint Start;
        public CUnitVector Direction;
    }

    /// <summary>A plane (80 bytes): point and unit normal.</summary>
    public struct CPlane
    {
        public CGeometry Header;
        public CPoint Point;
        public CUnitVector Normal;
    }

    /// <summary>A circle (96 bytes): centre, unit normal and radius.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 96)]
    public struct CCircle
    {
        public CGeometry Header;
        public CPoint Centre;
        public CUnitVector Normal;
        public double Radius;
    }

    /// <summary>A cylinder (96 bytes): axis point, unit axis and radius.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 96)]
    public struct CCylinder
    {
        public CGeometry Header;
        public CPoint Point;
        public CUnitVector Axis;
        public double Radius;
    }

    /// <summary>The axis of a CCone.</summary>
    public struct CConeVector
    {
        public double mi;
        public double mj;
        public double mz;
    }

    /// <summary>A cone: vertex or axis point, axis vector and full angle, read as fields.</summary>
    public unsafe struct CCone
    {
        public CGeometry Header;
        public double mX;
        public double mY;
        public double mZ;
        public CConeVector mVector;
        public double mFullAngle;

        public CCone()
        {
            Header.Kind = GeometryKind.Cone;
        }

        public bool IsValid()
        {
            return Module1.IsNonZero(mVector.mi, mVector.mj, mVector.mz) && mFullAngle > 0.0 && mFullAngle < Math.PI;
        }

        /// <summary>Copies src into this cone.</summary>
        public void Clone(CCone* src)
        {
            if (src != null)
            {
                this = *src;
            }
        }
    }

    /// <summary>A sphere (56 bytes): centre and radius.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    public unsafe struct CSphere
    {
        public CGeometry Header;
        public CPoint m_location;
        public double R;

        public CPoint* Location
        {
            get
            {
                fixed (CPoint* p = &m_location)
                {
                    return p;
                }
            }
        }

        public bool IsValid()
        {
            return R > 0.0;
        }

        public static CSphere* Construct(CSphere* p)
        {
            if (p != null)
            {
                *p = new CSphere();
                p->Header.Kind = GeometryKind.Sphere;
                p->m_location.Header.Kind = GeometryKind.Point;
            }
            return p;
        }

        public static CSphere* Assign(CSphere* dst, CSphere* src)
        {
            if (dst != null && src != null)
            {
                *dst = *src;
            }
            return dst;
        }
    }

    /// <summary>A torus (104 bytes): centre, unit axis, major and minor radius.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 104)]
    public unsafe struct CTorus
    {
        public CGeometry Header;
        public CPoint m_location;
        public CUnitVector m_direction;
        public double MajorR;
        public double MinorR;

        public CPoint* Location
        {
            get
            {
                fixed (CPoint* p = &m_location)
                {
                    return p;
                }
            }
        }

        public CUnitVector* Direction
        {
            get
            {
                fixed (CUnitVector* p = &m_direction)
                {
                    return p;
                }
            }
        }

        public bool IsValid()
        {
            return Module1.IsNonZero(m_direction.I, m_direction.J, m_direction.K) && MajorR > 0.0 && MinorR > 0.0;
        }

        public static CTorus* Construct(CTorus* p)
        {
            if (p != null)
            {
                *p = new CTorus();
                p->Header.Kind = GeometryKind.Torus;
                p->m_location.Header.Kind = GeometryKind.Point;
                p->m_direction.Header.Kind = GeometryKind.UnitVector;
            }
            return p;
        }

        public static CTorus* Assign(CTorus* dst, CTorus* src)
        {
            if (dst != null && src != null)
            {
                *dst = *src;
            }
            return dst;
        }
    }

    /// <summary>The longitudinal vector of a CEllipse.</summary>
    public struct CEllipseVector
    {
        public double m_dI;
        public double m_dJ;
        public double m_dK;
    }

    /// <summary>An ellipse (256 bytes): centre, normal, longitudinal (major axis) vector, length and
    /// width (the full major and minor axes), read as fields.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 256)]
    public struct CEllipse
    {
        public CGeometry Header;
        public double m_dX;
        public double m_dY;
        public double m_dZ;
        public double m_dI;
        public double m_dJ;
        public double m_dK;
        public CEllipseVector m_vecLongitude;
        public double m_dLength;
        public double m_dWidth;

        public CEllipse()
        {
            Header.Kind = GeometryKind.Ellipse;
        }

        public bool IsValid()
        {
            return Module1.IsNonZero(m_dI, m_dJ, m_dK)
                && Module1.IsNonZero(m_vecLongitude.m_dI, m_vecLongitude.m_dJ, m_vecLongitude.m_dK)
                && m_dLength > 0.0 && m_dWidth > 0.0;
        }
    }

    /// <summary>An open slot: origin, unit vector and width.</summary>
    public unsafe struct COpenSlot
    {
        public CGeometry Header;
        public CPoint Origin;
        public CUnitVector Vector;
        public double m_width;

        public COpenSlot()
        {
            Header.Kind = GeometryKind.OpenSlot;
            Origin.Header.Kind = GeometryKind.Point;
            Vector.Header.Kind = GeometryKind.UnitVector;
        }

        public double X() { return Origin.X; }

        public double Y() { return Origin.Y; }

        public double Z() { return Origin.Z; }

        public double I() { return Vector.I; }

        public double J() { return Vector.J; }

        public double K() { return Vector.K; }

        public double Width() { return m_width; }

        public bool IsValid()
        {
            return Module1.IsNonZero(Vector.I, Vector.J, Vector.K) && m_width > 0.0;
        }

        /// <summary>Copies src into this slot.</summary>
        public void CopyFrom(COpenSlot* src)
        {
            if (src != null)
            {
                this = *src;
            }
        }
    }

    /// <summary>The origin of a CClosedSlot.</summary>
    public struct Point3d
    {
        public double x;
        public double y;
        public double z;
    }

    /// <summary>A vector of a CClosedSlot.</summary>
    public struct Vector3d
    {
        public double i;
        public double j;
        public double k;
    }

    /// <summary>A closed slot: end type (0 round, 1 square), origin, vector, long axis, length and
    /// width, read as fields.</summary>
    public unsafe struct CClosedSlot
    {
        public CGeometry Header;
        public int type;
        public Point3d origin;
        public Vector3d vector;
        public Vector3d longaxis;
        public double length;
        public double width;

        public CClosedSlot()
        {
            Header.Kind = GeometryKind.ClosedSlot;
        }

        public bool is_valid()
        {
            return Module1.IsNonZero(vector.i, vector.j, vector.k) && Module1.IsNonZero(longaxis.i, longaxis.j, longaxis.k)
                && length > 0.0 && width > 0.0;
        }

        /// <summary>Copies src into this slot.</summary>
        public void _copy(CClosedSlot* src)
        {
            if (src != null)
            {
                this = *src;
            }
        }
    }

    /// <summary>A hexagon (576 bytes): centre, unit normal, unit longitudinal vector and length.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 576)]
    public struct CHexagon
    {
        public CGeometry Header;
        public CPoint Centre;
        public CUnitVector Normal;
        public CUnitVector Longitude;
        public double Length;
    }

    /// <summary>A notch (152 bytes): end type (0 round, 1 square), location, unit normal, unit
    /// longitudinal vector, length and width.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 152)]
    public struct CNotch
    {
        public CGeometry Header;
        public int m_type;
        public CPoint Location;
        public CUnitVector Normal;
        public CUnitVector Longitude;
        public double Length;
        public double Width;
    }

    /// <summary>A wedge (136 bytes): vertex point, vector i, j, k (as given), unit mid vector and
    /// angle.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 136)]
    public struct CWedge
    {
        public CGeometry Header;
        public CPoint Vertex;
        public double I;
        public double J;
        public double K;
        public CUnitVector MidVector;
        public double Angle;
    }

    /// <summary>A rigid transform (104 bytes): 3x3 rotation, row by row, then the offset x, y, z.</summary>
    public unsafe struct CTransform
    {
        public CGeometry Header;
        public fixed double Matrix[9];
        public fixed double Offset[3];
    }

    /// <summary>Statistics of the deviations of a fit (80 bytes). CLeastSquares starts with it.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 80)]
    public unsafe struct CStatistics
    {
        public long Header;
        public int NbPts;
        public double Mean;
        public double Stddev;
        public double Variance;
        public double Skewness;
        public double Kurtosis;
        public double MinDev;
        public double MaxDev;
        public double Form;

        public static int getNbPts(CStatistics* p) { return p->NbPts; }

        public static double getMean(CStatistics* p) { return p->Mean; }

        public static double getStddev(CStatistics* p) { return p->Stddev; }

        public static double getVariance(CStatistics* p) { return p->Variance; }

        public static double getSkewness(CStatistics* p) { return p->Skewness; }

        public static double getKurtosis(CStatistics* p) { return p->Kurtosis; }

        public static double getMinDev(CStatistics* p) { return p->MinDev; }

        public static double getMaxDev(CStatistics* p) { return p->MaxDev; }

        public static double getForm(CStatistics* p) { return p->Form; }
    }

    /// <summary>The least squares fitter (80 bytes): the statistics of its last fit. A zero-filled
    /// block is an object that has not fitted yet.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 80)]
    public struct CLeastSquares
    {
        public CStatistics Statistics;
    }

    /// <summary>A cubic spline through 3D points (224 bytes). Its data block holds, per knot, the
    /// parameter, x, y, z and the second derivatives of x, y, z (KnotDoubles doubles).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 224)]
    public unsafe struct CCubicSpline3D
    {
        internal const int KnotDoubles = 7;

        public long Header;
        public int NbKnots;
        public double* Data;
    }
}

internal partial class Module1
{
    private const double GeometryTiny = 1e-12;

    /// <summary>True when (i, j, k) is not the zero vector.</summary>
    internal static bool IsNonZero(double i, double j, double k)
    {
        return Math.Sqrt(i * i + j * j + k * k) > GeometryTiny;
    }

    // ---- CPoint -------------------------------------------------------------------------------

    /// <summary>CPoint constructor: (0, 0, 0).</summary>
    internal static unsafe CPoint* ConstructCPoint(CPoint* p)
    {
        if (p != null)
        {
            *p = new CPoint();
            p->Header.Kind = GeometryKind.Point;
        }
        return p;
    }

    /// <summary>CPoint assignment: dst = src.</summary>
    internal static unsafe CPoint* CopyPoint(CPoint* dst, CPoint* src)
    {
        if (dst != null && src != null)
        {
            *dst = *src;
        }
        return dst;
    }

    internal static unsafe double* PointX(CPoint* p)
    {
        return &p->X;
    }

    internal static unsafe double* PointY(CPoint* p)
    {
        return &p->Y;
    }

    internal static unsafe double* PointZ(CPoint* p)
    {
        return &p->Z;
    }

    internal static unsafe void SetPoint(CPoint* p, double x, double y, double z)
    {
        if (p != null)
        {
            p->Header.Kind = GeometryKind.Point;
            p->X = x;
            p->Y = y;
            p->Z = z;
        }
    }

    /// <summary>Square of the distance between two points.</summary>
    internal static unsafe double PointDistanceSquared(CPoint* a, CPoint* b)
    {
        double dx = a->X - b->X, dy = a->Y - b->Y, dz = a->Z - b->Z;
        return dx * dx + dy * dy + dz * dz;
    }

    /// <summary>Distance between two points.</summary>
    internal static unsafe double PointDistance(CPoint* a, CPoint* b)
    {
        return Math.Sqrt(PointDistanceSquared(a, b));
    }

    // ---- CVector, CUnitVector -----------------------------------------------------------------

    internal static unsafe double* VectorI(CVector* p)
    {
        return &p->I;
    }

    internal static unsafe double* VectorJ(CVector* p)
    {
        return &p->J;
    }

    internal static unsafe double* VectorK(CVector* p)
    {
        return &p->K;
    }

    internal static unsafe double CVectorDot(CVector* a, CVector* b)
    {
        return a->I * b->I + a->J * b->J + a->K * b->K;
    }

    /// <summary>Sets a vector to (i, j, k) as given.</summary>
    internal static unsafe void SetVector(CVector* p, double i, double j, double k)
    {
        if (p != null)
        {
            p->I = i;
            p->J = j;
            p->K = k;
        }
    }

    /// <summary>CUnitVector constructor: the zero vector, which is not valid until set.</summary>
    internal static unsafe CUnitVector* CUnitVectorConstruct(CUnitVector* p)
    {
        if (p != null)
        {
            *p = new CUnitVector();
            p->Header.Kind = GeometryKind.UnitVector;
        }
        return p;
    }

    internal static unsafe CUnitVector* CUnitVectorAssign(CUnitVector* dst, CUnitVector* src)
    {
        if (dst != null && src != null)
        {
            *dst = *src;
        }
        return dst;
    }

    internal static unsafe bool CUnitVectorIsValid(CUnitVector* p)
    {
        return p != null && IsNonZero(p->I, p->J, p->K);
    }

    /// <summary>Sets a unit vector to (i, j, k) normalised; the zero vector stays zero (not valid).</summary>
    internal static unsafe void SetUnitVector(CUnitVector* p, double i, double j, double k)
    {
        if (p != null)
        {
            double length = Math.Sqrt(i * i + j * j + k * k);
            if (length > GeometryTiny)
            {
                i /= length;
                j /= length;
                k /= length;
            }
            else
            {
                i = j = k = 0.0;
            }
            p->Header.Kind = GeometryKind.UnitVector;
            p->I = i;
            p->J = j;
            p->K = k;
        }
    }

    // ---- CLine --------------------------------------------------------------------------------

    internal static unsafe CLine* ConstructLine(CLine* p)
    {
        if (p != null)
        {
            *p = new CLine();
            p->Header.Kind = GeometryKind.Line;
            ConstructCPoint(&p->Start);
            CUnitVectorConstruct(&p->Direction);
        }
        return p;
    }

    internal static unsafe CLine* LineCopy(CLine* dst, CLine* src)
    {
        if (dst != null && src != null)
        {
            *dst = *src;
        }
        return dst;
    }

    internal static unsafe CPoint* LineStart(CLine* p)
    {
        return &p->Start;
    }

    internal static unsafe CUnitVector* LineDirection(CLine* p)
    {
        return &p->Direction;
    }

    internal static unsafe bool LineIsValid(CLine* p)
    {
        return CUnitVectorIsValid(&p->Direction);
    }

    // ---- CPlane -------------------------------------------------------------------------------

    internal static unsafe CPlane* ConstructCPlane(CPlane* p)
    {
        if (p != null)
        {
            *p = new CPlane();
            p->Header.Kind = GeometryKind.Plane;
            ConstructCPoint(&p->Point);
            CUnitVectorConstruct(&p->Normal);
        }
        return p;
    }

    internal static unsafe CPlane* CopyPlane(CPlane* dst, CPlane* src)
    {
        if (dst != null && src != null)
        {
            *dst = *src;
        }
        return dst;
    }

    internal static unsafe CPoint* GetPlanePoint(CPlane* p)
    {
        return &p->Point;
    }

    internal static unsafe CUnitVector* GetPlaneVector(CPlane* p)
    {
        return &p->Normal;
    }

    internal static unsafe bool IsValidPlane(CPlane* p)
    {
        return CUnitVectorIsValid(&p->Normal);
    }

    // ---- CCircle ------------------------------------------------------------------------------

    /// <summary>CCircle constructor.</summary>
    internal static unsafe CCircle* ConstructCCircle(CCircle* p)
    {
        if (p != null)
        {
            *p = new CCircle();
            p->Header.Kind = GeometryKind.Circle;
            ConstructCPoint(&p->Centre);
            CUnitVectorConstruct(&p->Normal);
        }
        return p;
    }

    /// <summary>Centre of a circle.</summary>
    internal static unsafe CPoint* GetCircleCentre(CCircle* p)
    {
        return &p->Centre;
    }

    /// <summary>Normal of a circle.</summary>
    internal static unsafe CUnitVector* GetCircleNormal(CCircle* p)
    {
        return &p->Normal;
    }

    /// <summary>Radius of a circle.</summary>
    internal static unsafe double* GetCircleRadius(CCircle* p)
    {
        return &p->Radius;
    }

    /// <summary>True if the circle has a normal and a positive radius.</summary>
    internal static unsafe bool IsCircleValid(CCircle* p)
    {
        return CUnitVectorIsValid(&p->Normal) && p->Radius > 0.0;
    }

    /// <summary>CCircle assignment: dst = src.</summary>
    internal static unsafe CCircle* CopyCircle(CCircle* dst, CCircle* src)
    {
        if (dst != null && src != null)
        {
            *dst = *src;
        }
        return dst;
    }

    // ---- CCylinder ----------------------------------------------------------------------------

    internal static unsafe CCylinder* ConstructCylinder(CCylinder* p)
    {
        if (p != null)
        {
            *p = new CCylinder();
            p->Header.Kind = GeometryKind.Cylinder;
            ConstructCPoint(&p->Point);
            CUnitVectorConstruct(&p->Axis);
        }
        return p;
    }

    internal static unsafe CCylinder* CopyCylinder(CCylinder* dst, CCylinder* src)
    {
        if (dst != null && src != null)
        {
            *dst = *src;
        }
        return dst;
    }

    internal static unsafe CPoint* GetCylinderPoint(CCylinder* p)
    {
        return &p->Point;
    }

    internal static unsafe CUnitVector* GetCylinderVector(CCylinder* p)
    {
        return &p->Axis;
    }

    internal static unsafe double* GetCylinderRadius(CCylinder* p)
    {
        return &p->Radius;
    }

    internal static unsafe bool IsCylinderValid(CCylinder* p)
    {
        return CUnitVectorIsValid(&p->Axis) && p->Radius > 0.0;
    }

    // ---- CHexagon -----------------------------------------------------------------------------

    /// <summary>CHexagon constructor.</summary>
    internal static unsafe CHexagon* ConstructCHexagon(CHexagon* p)
    {
        if (p != null)
        {
            *p = new CHexagon();
            p->Header.Kind = GeometryKind.Hexagon;
            ConstructCPoint(&p->Centre);
            CUnitVectorConstruct(&p->Normal);
            CUnitVectorConstruct(&p->Longitude);
        }
        return p;
    }

    /// <summary>Centre of a hexagon.</summary>
    internal static unsafe CPoint* GetHexagonCentre(CHexagon* p)
    {
        return &p->Centre;
    }

    /// <summary>Normal of a hexagon.</summary>
    internal static unsafe CUnitVector* GetHexagonNormal(CHexagon* p)
    {
        return &p->Normal;
    }

    /// <summary>Longitudinal vector of a hexagon.</summary>
    internal static unsafe CUnitVector* GetHexagonLongitude(CHexagon* p)
    {
        return &p->Longitude;
    }

    /// <summary>Length of a hexagon.</summary>
    internal static unsafe double* GetHexagonLength(CHexagon* p)
    {
        return &p->Length;
    }

    /// <summary>True if the hexagon has both vectors and a positive length.</summary>
    internal static unsafe bool IsHexagonValid(CHexagon* p)
    {
        return CUnitVectorIsValid(&p->Normal) && CUnitVectorIsValid(&p->Longitude) && p->Length > 0.0;
    }

    /// <summary>CHexagon assignment: dst = src.</summary>
    internal static unsafe CHexagon* CopyHexagon(CHexagon* dst, CHexagon* src)
    {
        if (dst != null && src != null)
        {
            *dst = *src;
        }
        return dst;
    }

    // ---- CNotch -------------------------------------------------------------------------------

    /// <summary>CNotch constructor.</summary>
    internal static unsafe CNotch* ConstructCNotch(CNotch* p)
    {
        if (p != null)
        {
            *p = new CNotch();
            p->Header.Kind = GeometryKind.Notch;
            ConstructCPoint(&p->Location);
            CUnitVectorConstruct(&p->Normal);
            CUnitVectorConstruct(&p->Longitude);
        }
        return p;
    }

    /// <summary>End type of a notch (0 round, 1 square).</summary>
    internal static unsafe int GetNotchType(CNotch* p)
    {
        return p->m_type;
    }

    /// <summary>Location of a notch.</summary>
    internal static unsafe CPoint* GetNotchLocation(CNotch* p)
    {
        return &p->Location;
    }

    /// <summary>Normal of a notch.</summary>
    internal static unsafe CUnitVector* GetNotchNormal(CNotch* p)
    {
        return &p->Normal;
    }

    /// <summary>Longitudinal vector of a notch.</summary>
    internal static unsafe CUnitVector* GetNotchLongitude(CNotch* p)
    {
        return &p->Longitude;
    }

    /// <summary>Length of a notch.</summary>
    internal static unsafe double* GetNotchLength(CNotch* p)
    {
        return &p->Length;
    }

    /// <summary>Width of a notch.</summary>
    internal static unsafe double* GetNotchWidth(CNotch* p)
    {
        return &p->Width;
    }

    /// <summary>True if the notch has both vectors, a positive length and width.</summary>
    internal static unsafe bool IsNotchValid(CNotch* p)
    {
        return CUnitVectorIsValid(&p->Normal) && CUnitVectorIsValid(&p->Longitude) && p->Length > 0.0 && p->Width > 0.0;
    }

    /// <summary>CNotch assignment: dst = src.</summary>
    internal static unsafe CNotch* CopyNotch(CNotch* dst, CNotch* src)
    {
        if (dst != null && src != null)
        {
            *dst = *src;
        }
        return dst;
    }

    // ---- CWedge -------------------------------------------------------------------------------

    internal static unsafe CWedge* ConstructWedge(CWedge* p)
    {
        if (p != null)
        {
            *p = new CWedge();
            p->Header.Kind = GeometryKind.Wedge;
            ConstructCPoint(&p->Vertex);
            CUnitVectorConstruct(&p->MidVector);
        }
        return p;
    }

    internal static unsafe CWedge* CopyWedge(CWedge* dst, CWedge* src)
    {
        if (dst != null && src != null)
        {
            *dst = *src;
        }
        return dst;
    }

    internal static unsafe double* WedgeX(CWedge* p)
    {
        return &p->Vertex.X;
    }

    internal static unsafe double* WedgeY(CWedge* p)
    {
        return &p->Vertex.Y;
    }

    internal static unsafe double* WedgeZ(CWedge* p)
    {
        return &p->Vertex.Z;
    }

    internal static unsafe double* WedgeI(CWedge* p)
    {
        return &p->I;
    }

    internal static unsafe double* WedgeJ(CWedge* p)
    {
        return &p->J;
    }

    internal static unsafe double* WedgeK(CWedge* p)
    {
        return &p->K;
    }

    internal static unsafe CUnitVector* WedgeMidVector(CWedge* p)
    {
        return &p->MidVector;
    }

    internal static unsafe double* WedgeAngle(CWedge* p)
    {
        return &p->Angle;
    }

    internal static unsafe bool WedgeIsValid(CWedge* p)
    {
        return IsNonZero(p->I, p->J, p->K) && CUnitVectorIsValid(&p->MidVector) && p->Angle > 0.0 && p->Angle < Math.PI;
    }

    // ---- CTransform ---------------------------------------------------------------------------

    /// <summary>CTransform constructor: the identity.</summary>
    internal static unsafe CTransform* ConstructTransform(CTransform* p)
    {
        if (p != null)
        {
            *p = new CTransform();
            p->Header.Kind = GeometryKind.Transform;
            p->Matrix[0] = 1.0;
            p->Matrix[4] = 1.0;
            p->Matrix[8] = 1.0;
        }
        return p;
    }

    internal static unsafe CTransform* CopyTransform(CTransform* dst, CTransform* src)
    {
        if (dst != null && src != null)
        {
            *dst = *src;
        }
        return dst;
    }

    /// <summary>The nine rotation elements, row by row (R1C1, R1C2, ... R3C3).</summary>
    internal static unsafe double* GetTransformMatrix(CTransform* p)
    {
        return p->Matrix;
    }

    /// <summary>The offset x, y, z.</summary>
    internal static unsafe double* GetTransformOffset(CTransform* p)
    {
        return p->Offset;
    }

    // ---- CStatistics, CLeastSquares -----------------------------------------------------------

    /// <summary>
    /// Fills the statistics from the deviations: mean, standard deviation and variance (population
    /// form, divided by n), skewness and kurtosis (third and fourth standardised moments), the
    /// smallest and largest deviation and the form (largest minus smallest).
    /// </summary>
    internal static unsafe void ComputeStatistics(CStatistics* s, double[] deviations)
    {
        if (s == null)
        {
            return;
        }
        int n = deviations == null ? 0 : deviations.Length;
        s->NbPts = n;
        s->Mean = s->Stddev = s->Variance = s->Skewness = s->Kurtosis = s->MinDev = s->MaxDev = s->Form = 0.0;
        if (n == 0)
        {
            return;
        }
        double sum = 0.0, min = deviations[0], max = deviations[0];
        foreach (double d in deviations)
        {
            sum += d;
            min = Math.Min(min, d);
            max = Math.Max(max, d);
        }
        double mean = sum / n, m2 = 0.0, m3 = 0.0, m4 = 0.0;
        foreach (double d in deviations)
        {
            double e = d - mean;
            m2 += e * e;
            m3 += e * e * e;
            m4 += e * e * e * e;
        }
        m2 /= n;
        m3 /= n;
        m4 /= n;
        s->Mean = mean;
        s->Variance = m2;
        s->Stddev = Math.Sqrt(m2);
        if (m2 > 0.0)
        {
            s->Skewness = m3 / Math.Pow(m2, 1.5);
            s->Kurtosis = m4 / (m2 * m2);
        }
        s->MinDev = min;
        s->MaxDev = max;
        s->Form = max - min;
    }

    /// <summary>
    /// Least squares plane through the points (the shared fitting kernel): sets the plane, fills the
    /// statistics of the signed distances of the points from it, and sets error to (smallest
    /// deviation, largest deviation, standard deviation). False, with the plane unchanged, when there
    /// are fewer than three points or they lie on one line.
    /// </summary>
    internal static unsafe bool FitLeastSquaresPlane(CLeastSquares* self, CPoint*[] points, CPlane* plane, CVector* error)
    {
        if (self == null || points == null || plane == null)
        {
            return false;
        }
        List<Vec3> pts = new List<Vec3>(points.Length);
        foreach (CPoint* p in points)
        {
            if (p == null)
            {
                return false;
            }
            pts.Add(new Vec3(p->X, p->Y, p->Z));
        }
        Vec3 origin, normal;
        if (!FittingKernel.FitPlane(pts, out origin, out normal))
        {
            return false;
        }
        CStatistics* stats = (CStatistics*)self;
        ComputeStatistics(stats, FittingKernel.PlaneDistances(pts, origin, normal));
        SetPoint(GetPlanePoint(plane), origin.X, origin.Y, origin.Z);
        SetUnitVector(GetPlaneVector(plane), normal.X, normal.Y, normal.Z);
        SetVector(error, stats->MinDev, stats->MaxDev, stats->Stddev);
        return true;
    }

    // ---- CCubicSpline3D -----------------------------------------------------------------------

    /// <summary>Allocates and constructs an empty spline (no knots, not valid).</summary>
    internal static unsafe CCubicSpline3D* CreateCubicSpline3D()
    {
        CCubicSpline3D* p = (CCubicSpline3D*)@new(224ul);
        if (p != null)
        {
            p->Header = 1;
        }
        return p;
    }

    /// <summary>Allocates a spline and copies src into it (its own copy of the knot data).</summary>
    internal static unsafe CCubicSpline3D* CreateCubicSpline3D(CCubicSpline3D* src)
    {
        CCubicSpline3D* p = CreateCubicSpline3D();
        if (p != null && src != null && src->Data != null && src->NbKnots > 0)
        {
            ulong count = (ulong)src->NbKnots * CCubicSpline3D.KnotDoubles;
            p->Data = (double*)@new(count * sizeof(double));
            for (ulong i = 0; i < count; i++)
            {
                p->Data[i] = src->Data[i];
            }
            p->NbKnots = src->NbKnots;
        }
        return p;
    }

    /// <summary>CCubicSpline3D destructor: frees the knot data (the block itself stays).</summary>
    internal static unsafe void DestroyCubicSpline3D(CCubicSpline3D* p)
    {
        if (p != null && p->Data != null)
        {
            delete(p->Data, (ulong)p->NbKnots * CCubicSpline3D.KnotDoubles * sizeof(double));
            p->Data = null;
            p->NbKnots = 0;
        }
    }

    /// <summary>True if the spline has at least two knots.</summary>
    internal static unsafe bool IsCubicSplineValid(CCubicSpline3D* p)
    {
        return p != null && p->Data != null && p->NbKnots >= 2;
    }

    // ---- CMyString ----------------------------------------------------------------------------

    /// <summary>
    /// CMyString assignment. A CMyString holds in its first 8 bytes the GCHandle of its managed text
    /// (zero when empty), so the destructor (DestroyNativeString) frees that handle; target drops its
    /// own text and gets a handle to the text of source.
    /// </summary>
    internal static unsafe void CopyNativeString(CMyString* target, CMyString* source)
    {
        if (target == null || target == source)
        {
            return;
        }
        IntPtr* t = (IntPtr*)target;
        if (*t != IntPtr.Zero)
        {
            GCHandle.FromIntPtr(*t).Free();
            *t = IntPtr.Zero;
        }
        if (source != null && *(IntPtr*)source != IntPtr.Zero)
        {
            object text = GCHandle.FromIntPtr(*(IntPtr*)source).Target;
            *t = GCHandle.ToIntPtr(GCHandle.Alloc(text));
        }
    }
}

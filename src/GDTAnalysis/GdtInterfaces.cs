/*
 * Declares the public contract of the GDT analysis library: enums, interfaces and one delegate,
 * with no implementation code. Measurement data moves through these contracts as plain doubles
 * passed by index, either from an in-memory point collection or from an external source that keeps
 * probe and compensated points outside the measured features. Other contracts let a caller watch
 * or stop a long analysis, project nominals during profile evaluation, split an object into typed
 * pair collections for saving and loading, and receive nominal-change notifications. COM
 * visibility is set per type and per member, so the raw double-based accessors stay hidden from
 * COM while the collection-based ones stay exposed.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using MidaVex.Geometry;
using GDTAnalysis;
using MidaVex.GdtAnalysis;

[assembly: AssemblyVersion("15.26.0.0")]

namespace MidaVex.GdtAnalysis
{
using System;

/// <summary>
/// Determines whether the feature is based on the nominal or actual.
/// </summary>	
	[Description("Determines whether the feature is based on the nominal or actual.")]
	[Guid("4D3E7601-5190-4FED-BDBE-203CE1517A01")]
	[ComVisible(true)]
	public enum GdtActualNominal
	{
		/// <summary>
		/// Nominal is the first member and so has the value 0, which makes it the default of any
		/// uninitialised GdtActualNominal field; Actual is 1.
		/// </summary>
		Nominal, 
		Actual, 
	}
}

namespace MidaVex.GdtAnalysis
{
using System;

/// <summary>
/// The material condition modifier.
/// </summary>	
	[GuidAttribute("031EF7BC-D503-45D8-A816-A534BCE8E671")]
	[CLSCompliant(true)]
	[Description("The material condition modifier.")]
	[ComVisible(true)]
	public enum GdtMCM
	{
		/// <summary>
		/// NoMCM is 0 and so is the default, which is distinct from RFS even though both mean no
		/// size-dependent bonus applies.
		/// </summary>
		NoMCM, 
		MMC, 
		LMC, 
		RFS, 
	}
}

namespace MidaVex.GdtAnalysis
{
using System;

/// <summary>
/// An interface to allow transfer of comp points without intermediate objects
/// </summary>	
	[CLSCompliant(true)]
	[ComVisible(false)]
	[Description("An interface to allow transfer of comp points without intermediate objects")]
	public interface ICompPointAccess
	{
/// <summary>
/// Gives the upper bound for the index passed to GetCompPoint and for startIndex plus count in
/// GetCompPoints.
/// </summary>
[ComVisible(false)]
int GetNbCompPoints();
/// <summary>
/// The twelve ref parameters are filled nominal first, then actual. The bulk GetCompPoints below
/// uses the reverse order, actual before nominal, so code that switches between the two calls must
/// reorder.
/// </summary>
[ComVisible(false)]
void GetCompPoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ
	, ref double nomNormalK, ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ
	, ref double actNormalK);
/// <summary>
/// Example: flags ActualPointFlag | NominalNormalFlag (0x9) has two bits set, so count 5 returns 3
/// * 2 * 5 = 30 doubles. Each point contributes x,y,z of its actual point, then i,j,k of its
/// nominal normal.
/// </summary>
[Description("Returns an array of doubles representing the requested data.  The data will always be in the order Actual Point, Actual Normal, Nominal Point, Nominal Normal.  If data is not requested, it will not be returned.  The returned array will be 3 * numFlagsPresent * count.")]
[ComVisible(false)]
double[] GetCompPoints(int startIndex, int count, CompPtFlags flags);
	
	}
}

namespace MidaVex.GdtAnalysis
{
using System;
using MidaVex.Geometry;

/// <summary>
/// An interface for features which can be used in a construction.
/// </summary>	
	[GuidAttribute("C0EF4060-193D-4201-B82D-CA56B9DC2057")]
	[ComVisible(true)]
	[CLSCompliant(true)]
	[Description("An interface for features which can be used in a construction.")]
	public interface IConstructPoints
	{
/// <summary>
/// The caller supplies the collection to fill, and the bool result reports success. MarshalAs U1
/// sends the bool as one byte rather than the default four-byte Win32 BOOL.
/// </summary>
[Description("Returns the collection of points that would be used in a construction.")]
[return: MarshalAsAttribute(UnmanagedType.U1)]
bool GetConstructPoints(GdtActualNominal which, GeoPointCollection pts);
	
	}
}

namespace MidaVex.GdtAnalysis
{
using System;

/// <summary>
/// An interface to allow the stopping of multiple analysis
/// </summary>	
	[CLSCompliant(true)]
	[ComVisible(false)]
	[Description("An interface to allow the stopping of multiple analysis")]
	public interface IGdtMultipleAnalysisUpdate
	{
/// <summary>
/// stop is passed by reference so the callee can set it to true. currentAnalysis is reported
/// against numberOfAnalysis, the total for the tolerance.
/// </summary>
[Description("Provide an update on the analysis instance that is occuring on a multiple analysis tolerance")]
void CurrentState(int numberOfAnalysis, int currentAnalysis, ref bool stop);
	
	}
}

namespace MidaVex.GdtAnalysis
{
using System;

/// <summary>
/// A GDT persistance object.
/// </summary>	
	[CLSCompliant(true)]
	[Description("A GDT persistance object.")]
	[ComVisible(true)]
	public interface IGdtPersistance
	{
/// <summary>
/// The version returned here is what LoadObject later receives as its first argument, so a loader
/// can branch on older layouts.
/// </summary>
[ComVisible(false)]
int GetVersion();
[ComVisible(false)]
GdtPersistancePairCollection GetStrings();
/// <summary>
/// Each getter returns one typed category. LoadObject takes the same categories back, but in the
/// order integers, doubles, strings rather than the getter order strings, integers, doubles.
/// </summary>
[ComVisible(false)]
GdtPersistancePairCollection GetIntegers();
[ComVisible(false)]
GdtPersistancePairCollection GetDoubles();
[ComVisible(false)]
GdtPersistancePairCollection GetFeatures();
[ComVisible(false)]
GdtPersistancePairCollection GetAnnotations();
[ComVisible(false)]
GdtPersistancePairCollection GetRelatedObjects();
/// <summary>
/// Takes the collection gathered so far and returns a collection, letting an object add the
/// features it depends on to a running set.
/// </summary>
[ComVisible(false)]
GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current);
[ComVisible(false)]
GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current);
/// <summary>
/// Receives every category in one call, so an implementation can rebuild cross-references only
/// after all values are present. The bool result, sent as one byte, reports whether loading
/// succeeded.
/// </summary>
[ComVisible(false)]
[return: MarshalAsAttribute(UnmanagedType.U1)]
bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects);
	
	}
}

namespace MidaVex.GdtAnalysis
{
using System;

/// <summary>
/// An interface to allow probe point and comp points to be contained in memory outside the measured features
/// </summary>	
	[CLSCompliant(true)]
	[ComVisible(false)]
	[Description("An interface to allow probe point and comp points to be contained in memory outside the measured features")]
	public interface IGdtProbeAndCompPointExternalSource
	{
/// <summary>
/// Indices passed to all the get_ and put_ members below are expected to lie in 0 to Count() - 1.
/// </summary>
[Description("Requests the number of probe/comp points in the source.")]
int Count();
[Description("Requests the actual coordinates of the probe/comp point.")]
[ComVisible(false)]
void get_ActPoint(int index, ref double x, ref double y, ref double z);
/// <summary>
/// The get_/put_ pairs let the analysis read raw actuals and write back compensated ones into the
/// same external storage.
/// </summary>
[Description("Informs the source the update actual position of the point.  Occurs when probe compenation is performed.")]
[ComVisible(false)]
void put_ActPoint(int index, ref double x, ref double y, ref double z);
[Description("Requests the actual normal vector of the probe/comp point.")]
[ComVisible(false)]
void get_ActNormal(int index, ref double i, ref double j, ref double k);
[ComVisible(false)]
[Description("Informs the source the update actual normal vector of the point.  Occurs when probe compenation is performed.")]
void put_ActNormal(int index, ref double i, ref double j, ref double k);
/// <summary>
/// A false return tells the caller to derive nominals itself from nominal geometry, which only
/// works for prismatic features.
/// </summary>
[ComVisible(false)]
[Description("Requests the nominal point and vector of the probe/comp point. Return true if the values are known (surfaces and curves must return the correct values) else false for the nominals to be computed from nominal geometry for prismatic features")]
[return: MarshalAsAttribute(UnmanagedType.U1)]
bool get_NomPointVector(int index, ref double x, ref double y, ref double z, ref double i, ref double j, ref double k);
/// <summary>
/// Actual values come first and nominal values second. hasNominals plays the same role as the bool
/// result of get_NomPointVector.
/// </summary>
[Description("Requests the comp point doubles to use.")]
[ComVisible(false)]
void get_CompPointDoubles(int index, ref double actX, ref double actY, ref double actZ, ref double actI, ref double actJ
	, ref double actK, ref double nomX, ref double nomY, ref double nomZ, ref double nomI, ref double nomJ
	, ref double nomK, ref bool hasNominals);
[Description("Requests the ruby radii for the probe point")]
[ComVisible(false)]
double get_RubyRadius(int index);
/// <summary>
/// Read together with put_IsCompensated so compensation is not applied twice to data that is
/// already compensated.
/// </summary>
[ComVisible(false)]
[Description("Requests whether or not the data has been compensated")]
[return: MarshalAsAttribute(UnmanagedType.U1)]
bool get_IsCompensated();
[ComVisible(false)]
[Description("Informs the source the compenation of the points has been completed.")]
void put_IsCompensated([MarshalAsAttribute(UnmanagedType.U1)] bool isComped);
	
	}
}

namespace MidaVex.GdtAnalysis
{
using System;

/// <summary>
/// A GDT sub-features object that contains a collection of applied features.
/// </summary>	
	[GuidAttribute("AEFE02D3-735B-4C6D-81F1-4D55BD73FCA7")]
	[CLSCompliant(true)]
	[Description("A GDT sub-features object that contains a collection of applied features.")]
	[ComVisible(true)]
	public interface IGdtSubFeatures
	{
/// <summary>
/// The getter returns a collection, and the setter takes one to replace the sub-features.
/// </summary>
[Description("Returns the collection of sub-features.")]
GdtAppliedFeatureCollection GetSubFeatures();
[Description("Method to set the sub-features.")]
void SetSubFeatures(GdtAppliedFeatureCollection feats);
	
	}
}

namespace MidaVex.GdtAnalysis
{
using System;

/// <summary>
/// An object containing probe and compensated points.
/// </summary>	
	[GuidAttribute("B9414882-C070-4946-B088-FDEF29C97C3E")]
	[CLSCompliant(true)]
	[Description("An object containing probe and compensated points.")]
	[ComVisible(true)]
	public interface IMeasurePoints : IProbePointAccess, ICompPointAccess
	{
/// <summary>
/// Inherits the raw double accessors of IProbePointAccess and ICompPointAccess, so one object
/// serves both collection-based and index-based reads.
/// </summary>
[Description("Returns the probe point collection.")]
ProbePointCollection GetProbePoints();
/// <summary>
/// This overload pulls points through the raw accessor interface and is hidden from COM. The
/// collection overload below is the one COM clients can call.
/// </summary>
[ComVisible(false)]
void SetProbePoints(IProbePointAccess source);
[Description("Method to set the probe point collection.")]
void SetProbePoints(ProbePointCollection pts);
[Description("Returns the compensated points collection.")]
CompPtCollection GetCompPts();
/// <summary>
/// Same pairing as SetProbePoints: the interface source is hidden from COM and the collection is
/// exposed.
/// </summary>
[ComVisible(false)]
void SetCompPts(ICompPointAccess source);
[Description("Method to set the compensated points collection.")]
void SetCompPts(CompPtCollection pts);
/// <summary>
/// Takes a raw pointer to a native interface in the global GDTAnalysis namespace, so callers need
/// an unsafe context and must keep the native object alive while it is in use.
/// </summary>
[ComVisible(false)]
[Description("Method to set an external source for the probe point or compensated points using the native C++ interface. Won't work for managed objects but does allow direct C++ access to probe/measure points if the underlying MidaVex data structures is understood.")]
unsafe void SetExternalSource(global::GDTAnalysis.IProbeAndCompPointExternalSource* probeAndCompPoints);
/// <summary>
/// Managed counterpart of the pointer overload, for sources written in .NET.
/// </summary>
[ComVisible(false)]
[Description("Method to set an external source for the probe point or compensated points. Here the measurement data is held external to the measured features.")]
void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints);

	}
}

namespace MidaVex.GdtAnalysis
{
using System;

/// <summary>
/// An interface to allow transfer of probe points without intermediate objects
/// </summary>	
	[CLSCompliant(true)]
	[Description("An interface to allow transfer of probe points without intermediate objects")]
	[ComVisible(false)]
	public interface IPointAccessor
	{
/// <summary>
/// Gives the point count ahead of time. AddPoint then addresses each point by explicit index rather
/// than appending.
/// </summary>
[ComVisible(false)]
void SetNbPoints(int count);
[ComVisible(false)]
void AddPoint(int index, double x, double y, double z);
	
	}
}

namespace MidaVex.GdtAnalysis
{
using System;

/// <summary>
/// An interface to allow transfer of probe points without intermediate objects
/// </summary>	
	[CLSCompliant(true)]
	[ComVisible(false)]
	[Description("An interface to allow transfer of probe points without intermediate objects")]
	public interface IProbePointAccess
	{
[ComVisible(false)]
int GetNbProbePoints();
/// <summary>
/// Same ordering as GetCompPoint, nominal point and normal before actual, with the stylus ruby
/// radius appended as the last output.
/// </summary>
[ComVisible(false)]
void GetProbePoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ
	, ref double nomNormalK, ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ
	, ref double actNormalK, ref double rubyRadius);
	
	}
}

namespace MidaVex.GdtAnalysis
{
using System;
using System.Runtime.InteropServices;
using MidaVex.Geometry;

/// <summary>
/// An interface to allow determination of nominal data to CAD to occur during profile evaluation
/// </summary>	
	[CLSCompliant(true)]
	[ComVisible(false)]
	[Description("An interface to allow determination of nominal data to CAD to occur during profile evaluation")]
	public interface IProfileCadProject
	{
/// <summary>
/// The method returns void and passes reference-type geometry objects, so results come back only by
/// changing nominalLocation and nominalNormal in place.
/// </summary>
[Description("Returns the probe point collection. The nom, act and fitfromact are inputs, the expectation is the reproject will have the nom point and nom vector modified by the called routine")]
void ProjectPoint(GdtFeature feature, GeoPoint trfActPoint, GeoPoint nominalLocation, GeoUnitVector nominalNormal);
	
	}
}

namespace MidaVex.GdtAnalysis
{
using System;

/// <summary>
/// An interface to allow reprojection to occur during profile evaluation
/// </summary>	
	[CLSCompliant(true)]
	[ComVisible(false)]
	[Description("An interface to allow reprojection to occur during profile evaluation")]
	public interface IProfileExtProject
	{
/// <summary>
/// stop is passed by reference so the projector can end profile evaluation early. reProject is the
/// collection the callee updates with projected nominals.
/// </summary>
[Description("Returns the probe point collection. The nom, act and fitfromact are inputs, the expectation is the reproject will have the nom point and nom vector modified by the called routine")]
void Project(GdtFeature feature, GeoTransform nom, GeoTransform act, GeoTransform fitFromActual, double currentMeasuredDeviation, ref bool stop, CompPtCollection reProject);
	
	}
}

namespace MidaVex.GdtAnalysis
{
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

	/// <summary>
	/// Flags designating desired compensated point information returned.
	/// </summary>
	[GuidAttribute("D47D4B49-FCE0-48fe-BFBE-C9D69C318B9F")]
	[ComVisible(true)]
	[Description("Flags designating desired compensated point information returned.")]
	public enum CompPtFlags
	{
		/// <summary>
		/// The values are distinct single bits, so they are combined with bitwise OR and tested
		/// with AND. NoCompPtFlags (0) requests nothing.
		/// </summary>
		NoCompPtFlags = 0x0, 
		ActualPointFlag = 0x1, 
		ActualNormalFlag = 0x2, 
		NominalPointFlag = 0x4, 
		NominalNormalFlag = 0x8, 
		/// <summary>
		/// 0xF is 0x1 | 0x2 | 0x4 | 0x8, every field at once.
		/// </summary>
		AllCompPtFlags = 0xF, 
	}
}

namespace MidaVex.GdtAnalysis
{
using System;
using MidaVex.Geometry;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;

/// <summary>
/// The delegate to handle nominal modified events.
/// </summary>	

public delegate void NominalModifiedDelegate(GdtObject sender, NominalModifiedEventArgs e);
}

namespace MidaVex.GdtAnalysis
{
using System;
using MidaVex.Geometry;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

	/// <summary>
	/// Defines the modifications that occurred.
	/// </summary>
	[ComVisible(true)]
	[Description("Defines the modifications that occurred.")]
	[GuidAttribute("D0C1305B-70D8-45D8-AFEF-3DE8273F9C3E")]
	public enum NominalModifiedAction
	{
		/// <summary>
		/// The values run in sequence from 0 to 6 and are not bits. For example, 3 is
		/// AnnotationParameter and not FeatureGeometric combined with FeatureBoundary, so compare
		/// them with equality.
		/// </summary>
		NameChange = 0x0, 
		FeatureGeometric = 0x1, 
		FeatureBoundary = 0x2, 
		AnnotationParameter = 0x3, 
		AnnotationDatum = 0x4, 
		AnnotationOrigin = 0x5, 
		OtherChange = 0x6, 
	}
}

namespace MidaVex.GdtAnalysis
{
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

/// <summary>
/// An interface to capture nominal change events.
/// </summary>	

[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
[ComVisible(true)]
[CLSCompliant(true)]
public interface INominalModifiedEvents
{
/// <summary>
/// Its signature matches NominalModifiedDelegate. InterfaceIsIDispatch makes COM clients bind to it
/// late through IDispatch, as COM event sinks usually do.
/// </summary>
void OnNominalModified(GdtObject sender, NominalModifiedEventArgs e);
	
	}
}

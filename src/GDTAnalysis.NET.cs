/*
 * Supplies helpers that set up, tear down and free native memory layouts for the analysis code,
 * along with the plumbing for module load and unload. Most Init, Destroy and Release methods take
 * raw pointers and reach shared initializers through pointer casts, so each type's layout must
 * start with the layout its helper expects. Release methods free the block through delete only
 * when bit 0 of their flags is set. ComputeStatistics turns a residual buffer into moments, and
 * CollectReferencedObjects walks applied datums to gather the objects their features reference.
 * For load and unload, LoadModuleSafely counts the module in ModulesToExit, OnUnloadEvent lets one
 * caller run the exit callbacks, a GC handle slot carries the failure message, and a cookie with a
 * nesting depth gates allocation of the exit tables.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using System.Runtime.ConstrainedExecution;
using ModuleSupport;
using GDTAnalysis;
using MidaVex.GdtAnalysis;

internal partial class Module1
{
    /// <summary>
    /// Set to 1 by the first OnUnloadEvent that passes its gate. While it stays 1, later unload
    /// events do nothing; ResetExitFlag puts it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int ExitFlag;

    /// <summary>
    /// This is the Windows EncodePointer call. The exit table pointers below are stored in this
    /// encoded form and have to be decoded with DecodePointer before they are followed.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    internal static unsafe void DestroyNativeString(GDTAnalysis.CMyString* p0)
    {
        // The text sits behind a handle in the first 8 bytes; freeing it leaves an empty string.
        DestroyState(p0);
    }

    /// <summary>
    /// Returns a block to the unmanaged heap with FreeHGlobal, and a null pointer is skipped. The
    /// size p1 is not read, so the byte counts the Release methods pass only document the layout
    /// size; the block must come from the matching allocator, AllocHGlobal.
    /// </summary>
    internal static unsafe void delete(void* p0, ulong p1)
    {
        if (p0 != null)
        {
            System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)p0);
        }
    }

    internal static unsafe void DestroyErrorString(GDTAnalysis.errorstring* p0)
    {
        DestroyState(p0);
    }

    /// <summary>
    /// The block is treated as a NativeBuffer, so NativeBlock33 must begin with that layout;
    /// DestroyNativeBlock14 relies on the same rule.
    /// </summary>
    internal static unsafe void DestroyNativeBlock33(NativeLayouts.NativeBlock33* p0)
    {
        FreeBuffer((NativeLayouts.NativeBuffer*)p0);
    }

    /// <summary>
    /// Gives the map a fresh ObjectMapState through AttachState. DestroyAnnotationStdMap later
    /// passes the same address to DestroyState through DestroyAnnotationMapTree, so init and
    /// destroy must use one pointer.
    /// </summary>
    internal static unsafe NativeLayouts.AnnotationStdMap* InitAnnotationStdMap(NativeLayouts.AnnotationStdMap* p0)
    {
        return AttachState(p0, new GDTAnalysis.ObjectMapState());
    }

    internal static unsafe void DestroyAnnotationMapTree(NativeLayouts.AnnotationMapTree* p0)
    {
        DestroyState(p0);
    }

    internal static unsafe NativeLayouts.AnnotationMapIteratorBase* InitAnnotationMapIteratorBase(NativeLayouts.AnnotationMapIteratorBase* p0, NativeLayouts.AnnotationMapNode* p1, NativeLayouts.IteratedAnnotationMap* p2)
    {
        // An iterator of the map p2 standing on the node p1.
        p0->_Ptr = p1;
        return p0;
    }

    internal static unsafe void DestroyNativeCursorPair(NativeLayouts.NativeCursorPair* p0)
    {
        // The two cursors own nothing; they are only cleared.
        p0->First = null;
        p0->Second = null;
    }

    /// <summary>
    /// Same as InitAnnotationStdMap for the feature map; DestroyFeatureStdMap releases the state
    /// through the same address.
    /// </summary>
    internal static unsafe NativeLayouts.FeatureStdMap* InitFeatureStdMap(NativeLayouts.FeatureStdMap* p0)
    {
        return AttachState(p0, new GDTAnalysis.ObjectMapState());
    }

    internal static unsafe void DestroyFeatureMapTree(NativeLayouts.FeatureMapTree* p0)
    {
        DestroyState(p0);
    }

    internal static unsafe NativeLayouts.FeatureMapIteratorBase* InitFeatureMapIteratorBase(NativeLayouts.FeatureMapIteratorBase* p0, NativeLayouts.FeatureMapNode* p1, NativeLayouts.IteratedFeatureMap* p2)
    {
        // An iterator of the map p2 standing on the node p1.
        p0->_Ptr = p1;
        return p0;
    }

    internal static unsafe void DestroyNativeLinkPair(NativeLayouts.NativeLinkPair* p0)
    {
        // The two links own nothing; they are only cleared.
        p0->First = null;
        p0->Second = null;
    }

    /// <summary>
    /// Same NativeBuffer cast as DestroyNativeBlock33, so this layout must also start with a
    /// NativeBuffer.
    /// </summary>
    internal static unsafe void DestroyNativeBlock14(NativeLayouts.NativeBlock14* p0)
    {
        FreeBuffer((NativeLayouts.NativeBuffer*)p0);
    }

    internal static unsafe GDTAnalysis.CStatistics* InitNativeStatistics(GDTAnalysis.CStatistics* p0)
    {
        // Statistics that have not been computed yet: every figure 0.
        *p0 = default(GDTAnalysis.CStatistics);
        return p0;
    }

    internal static unsafe void ComputeStatistics(GDTAnalysis.CStatistics* p0, NativeLayouts.NativeBlock35* p1, int p2, [MarshalAs(UnmanagedType.U1)] bool p3)
    {
        // p1 holds the residuals, p2 is the highest moment kept (2 variance, 3 skewness, 4
        // kurtosis); p3 first removes the mean from the residuals, in place.
        double[] residuals = BufferValues(p1);
        // Mean removal is skipped for an empty buffer, where Average would throw. Example:
        // residuals 1, 2, 3 have mean 2 and become -1, 0, 1.
        if (p3 && residuals.Length > 0)
        {
            double mean = System.Linq.Enumerable.Average(residuals);
            for (int i = 0; i < residuals.Length; i++)
            {
                residuals[i] -= mean;
                // Each centred value is also written back to the native buffer, so after the call
                // the caller's residuals no longer contain the mean.
                p1->_Myfirst[i] = residuals[i];
            }
        }
        // The overload taking the array fills the figures; the checks below then zero the moments
        // above order p2. Example: p2 = 2 keeps variance and standard deviation and zeroes
        // skewness and kurtosis, while p2 = 1 zeroes all four.
        ComputeStatistics(p0, residuals);
        if (p2 < 2)
        {
            p0->Variance = 0.0;
            p0->Stddev = 0.0;
        }
        if (p2 < 3)
        {
            p0->Skewness = 0.0;
        }
        if (p2 < 4)
        {
            p0->Kurtosis = 0.0;
        }
    }

    internal static unsafe NativeLayouts.UintArrayIteratorBase* InitUintArrayIteratorBase(NativeLayouts.UintArrayIteratorBase* p0, uint* p1, NativeLayouts._Container_base0* p2)
    {
        // An iterator of the container p2 standing on the element p1.
        p0->_Container = p2;
        p0->_Ptr = p1;
        return p0;
    }

    internal static unsafe void DestroyObjectiveFunction(GDTAnalysis.CObjectiveFunction* p0)
    {
        DestroyState(p0);
    }

    /// <summary>
    /// The C runtime's exit processing: the C# replacement keeps no native streams of its own, so
    /// it flushes the console streams.
    /// </summary>
    internal static void _cexit()
    {
        Console.Out.Flush();
        Console.Error.Flush();
    }

    /// <summary>
    /// Runs the native teardown, then frees the 40-byte block only when bit 0 of flags is set. With
    /// flags = 0 the memory stays with the caller, as for an embedded or stack object. The same
    /// pointer is always returned, freed or not.
    /// </summary>
    internal static unsafe void* ReleaseErrorString(GDTAnalysis.errorstring* e, uint flags)
    {
        DestroyErrorString(e);
        if ((flags & 1) != 0)
        {
            delete((void*)e, 40);
        }
        return e;
    }

    /// <summary>
    /// Same pattern as ReleaseErrorString for a 24-byte block: flags 1 or 3 free it, and flags 0 or
    /// 2 leave it with the caller.
    /// </summary>
    internal static unsafe void* ReleaseNativeBlock33(NativeLayouts.NativeBlock33* e, uint flags)
    {
        DestroyNativeBlock33(e);
        if ((flags & 1) != 0)
        {
            delete((void*)e, 24);
        }
        return e;
    }

    /// <summary>
    /// Teardown goes through the CMyString destructor on the same address, so the string must sit
    /// at offset 0 of CDatumTarget. Bit 0 of flags then frees the whole 120-byte object, not just the
    /// string.
    /// </summary>
    internal static unsafe void* ReleaseDatumTarget(GDTAnalysis.CDatumTarget* e, uint flags)
    {
        DestroyNativeString((GDTAnalysis.CMyString*)e);
        if ((flags & 1) != 0)
        {
            delete((void*)e, 120);
        }
        return e;
    }

    /// <summary>
    /// Same teardown as ReleaseDatumTarget without freeing, for a target whose memory is owned
    /// elsewhere; the string must still sit at offset 0.
    /// </summary>
    internal static unsafe void DestroyDatumTarget(GDTAnalysis.CDatumTarget* e)
    {
        DestroyNativeString((GDTAnalysis.CMyString*)e);
    }

    /// <summary>
    /// The map is initialized through a cast of the same pointer, so CAnnotationMapUnmanaged must
    /// start with the AnnotationStdMap layout.
    /// </summary>
    internal static unsafe CAnnotationMapUnmanaged* InitAnnotationMap(CAnnotationMapUnmanaged* e)
    {
        InitAnnotationStdMap((NativeLayouts.AnnotationStdMap*)e);
        return e;
    }

    internal static unsafe void DestroyAnnotationStdMap(NativeLayouts.AnnotationStdMap* e)
    {
        DestroyAnnotationMapTree((NativeLayouts.AnnotationMapTree*)e);
    }

    /// <summary>
    /// Destroy, then free the 16 bytes only if bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* ReleaseAnnotationMap(CAnnotationMapUnmanaged* e, uint flags)
    {
        DestroyAnnotationMapTree((NativeLayouts.AnnotationMapTree*)e);
        if ((flags & 1) != 0)
        {
            delete((void*)e, 16);
        }
        return e;
    }

    internal static unsafe void DestroyAnnotationMap(CAnnotationMapUnmanaged* e)
    {
        DestroyAnnotationMapTree((NativeLayouts.AnnotationMapTree*)e);
    }

    /// <summary>
    /// These three constructors share one base initializer through pointer casts, so each type must
    /// begin with the AnnotationMapIteratorBase layout.
    /// </summary>
    internal static unsafe NativeLayouts.AnnotationMapIterator* InitAnnotationMapIterator(NativeLayouts.AnnotationMapIterator* e, NativeLayouts.AnnotationMapNode* node, NativeLayouts.IteratedAnnotationMap* map)
    {
        InitAnnotationMapIteratorBase((NativeLayouts.AnnotationMapIteratorBase*)e, node, map);
        return e;
    }

    internal static unsafe NativeLayouts.AnnotationMapConstIterator* InitAnnotationMapConstIterator(NativeLayouts.AnnotationMapConstIterator* e, NativeLayouts.AnnotationMapNode* node, NativeLayouts.IteratedAnnotationMap* map)
    {
        InitAnnotationMapIteratorBase((NativeLayouts.AnnotationMapIteratorBase*)e, node, map);
        return e;
    }

    internal static unsafe NativeLayouts.AnnotationMapUncheckedIterator* InitAnnotationMapUncheckedIterator(NativeLayouts.AnnotationMapUncheckedIterator* e, NativeLayouts.AnnotationMapNode* node, NativeLayouts.IteratedAnnotationMap* map)
    {
        InitAnnotationMapIteratorBase((NativeLayouts.AnnotationMapIteratorBase*)e, node, map);
        return e;
    }

    /// <summary>
    /// The range is cleared as a pair of cursors, so AnnotationMapRange must begin with the
    /// NativeCursorPair layout; nothing the cursors point at is freed.
    /// </summary>
    internal static unsafe void DestroyAnnotationMapRange(NativeLayouts.AnnotationMapRange* e)
    {
        DestroyNativeCursorPair((NativeLayouts.NativeCursorPair*)e);
    }

    /// <summary>
    /// The same cast rule applies here: CFeatureMapUnmanaged must start with the FeatureStdMap
    /// layout.
    /// </summary>
    internal static unsafe CFeatureMapUnmanaged* InitFeatureMap(CFeatureMapUnmanaged* e)
    {
        InitFeatureStdMap((NativeLayouts.FeatureStdMap*)e);
        return e;
    }

    internal static unsafe void DestroyFeatureStdMap(NativeLayouts.FeatureStdMap* e)
    {
        DestroyFeatureMapTree((NativeLayouts.FeatureMapTree*)e);
    }

    /// <summary>
    /// Destroy, then free the 16 bytes only if bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* ReleaseFeatureMap(CFeatureMapUnmanaged* e, uint flags)
    {
        DestroyFeatureMapTree((NativeLayouts.FeatureMapTree*)e);
        if ((flags & 1) != 0)
        {
            delete((void*)e, 16);
        }
        return e;
    }

    internal static unsafe void DestroyFeatureMap(CFeatureMapUnmanaged* e)
    {
        DestroyFeatureMapTree((NativeLayouts.FeatureMapTree*)e);
    }

    /// <summary>
    /// These three constructors share InitFeatureMapIteratorBase through casts, so each type must begin with the
    /// FeatureMapIteratorBase layout.
    /// </summary>
    internal static unsafe NativeLayouts.FeatureMapIterator* InitFeatureMapIterator(NativeLayouts.FeatureMapIterator* e, NativeLayouts.FeatureMapNode* node, NativeLayouts.IteratedFeatureMap* map)
    {
        InitFeatureMapIteratorBase((NativeLayouts.FeatureMapIteratorBase*)e, node, map);
        return e;
    }

    internal static unsafe NativeLayouts.FeatureMapConstIterator* InitFeatureMapConstIterator(NativeLayouts.FeatureMapConstIterator* e, NativeLayouts.FeatureMapNode* node, NativeLayouts.IteratedFeatureMap* map)
    {
        InitFeatureMapIteratorBase((NativeLayouts.FeatureMapIteratorBase*)e, node, map);
        return e;
    }

    internal static unsafe NativeLayouts.FeatureMapUncheckedIterator* InitFeatureMapUncheckedIterator(NativeLayouts.FeatureMapUncheckedIterator* e, NativeLayouts.FeatureMapNode* node, NativeLayouts.IteratedFeatureMap* map)
    {
        InitFeatureMapIteratorBase((NativeLayouts.FeatureMapIteratorBase*)e, node, map);
        return e;
    }

    /// <summary>
    /// FeatureMapRange must begin with the NativeLinkPair layout, and only its two links are
    /// cleared.
    /// </summary>
    internal static unsafe void DestroyFeatureMapRange(NativeLayouts.FeatureMapRange* e)
    {
        DestroyNativeLinkPair((NativeLayouts.NativeLinkPair*)e);
    }

    /// <summary>
    /// Teardown first, then free the 224-byte block only if bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* ReleaseCubicSpline3D(GDTAnalysis.CCubicSpline3D* e, uint flags)
    {
        DestroyCubicSpline3D(e);
        if ((flags & 1) != 0)
        {
            delete((void*)e, 224);
        }
        return e;
    }

    /// <summary>
    /// Forwards through a cast, so CStatisticsInternal must begin with the CStatistics layout;
    /// InitStatisticsInternal relies on the same rule.
    /// </summary>
    internal static unsafe void ComputeInternalStatistics(GDTAnalysis.CStatisticsInternal* e, NativeLayouts.NativeBlock35* dists, int order, [MarshalAs(UnmanagedType.U1)] bool removeMeanFromResiduals)
    {
        ComputeStatistics((GDTAnalysis.CStatistics*)e, dists, order, removeMeanFromResiduals);
    }

    internal static unsafe GDTAnalysis.CStatisticsInternal* InitStatisticsInternal(GDTAnalysis.CStatisticsInternal* e)
    {
        InitNativeStatistics((GDTAnalysis.CStatistics*)e);
        return e;
    }

    /// <summary>
    /// Adds to ret each object a datum's feature references, except objects found in that feature's
    /// GetNotRequiredReferenceFeatures collection. It walks the datums held directly in dats and,
    /// when IsUsingCommonDatumGroup is set, every datum of every common datum group. Null datums,
    /// missing Datum and missing Feature are skipped, and a null dats adds nothing. Nothing checks
    /// ret before adding, so an object reached from two features is added twice.
    /// </summary>
    internal static void CollectReferencedObjects(GdtAppliedDatumCollection dats, GdtObjectCollection ret)
    {
        if (dats != null)
        {
            GdtPersistancePairCollection namedObjects;
            GdtPersistancePairCollection referencedNamedObjects;
            GdtFeature f;
            GdtFeature f2;
            int j, k;

            // Each do-while under an if is an ordinary counted loop: with zero datums the body
            // never runs.
            int z = 0;
            if (z < dats.Count)
            {
                do
                {
                    GdtAppliedDatum ad = dats[z];
                    if (ad != null)
                    {
                        GdtDatum d = ad.Datum;
                        if (d != null)
                        {
                            f = d.Feature;
                            if (f != null)
                            {
                                // The feature itself seeds the named-object list, keyed by its COM
                                // IUnknown pointer written as a decimal number. ReferencedFeatures
                                // takes that list and returns the referenced objects as named
                                // pairs.
                                namedObjects = new GdtPersistancePairCollection();
                                IntPtr pFeature = Marshal.GetIUnknownForObject(f);
                                namedObjects.Add(new GdtPersistancePair(pFeature.ToString(), f));
                                // GetIUnknownForObject adds a COM reference, which is released
                                // once the key string is made; only the numeric value is kept.
                                Marshal.Release(pFeature);
                                referencedNamedObjects = f.ReferencedFeatures(namedObjects);
                                GdtObjectCollection requiredObjects = f.GetNotRequiredReferenceFeatures();

                                j = 0;
                                if (j < referencedNamedObjects.Count)
                                {
                                    do
                                    {
                                        GdtPersistancePair namedObject = referencedNamedObjects[j];
                                        // NamedObject is cast to GdtObject, so a pair holding any
                                        // other kind of object throws InvalidCastException here.
                                        if (!requiredObjects.Contains((GdtObject)namedObject.NamedObject))
                                        {
                                            ret.Add((GdtObject)namedObject.NamedObject);
                                        }
                                        j++;
                                    } while (j < referencedNamedObjects.Count);
                                }
                            }
                        }
                    }
                    z++;
                } while (z < dats.Count);
            }
            // The second pass repeats the first for datums reached through common datum groups,
            // where each group is indexed like a list of applied datums.
            if (dats.IsUsingCommonDatumGroup)
            {
                int icg = 0;
                if (icg < dats.CommonDatumGroup.Count)
                {
                    do
                    {
                        GdtCommonDatumGroup kt = dats.CommonDatumGroup[icg];
                        int idat = 0;
                        if (idat < kt.Count)
                        {
                            do
                            {
                                GdtAppliedDatum dat = kt[idat];
                                if (dat != null)
                                {
                                    GdtDatum datm = dat.Datum;
                                    if (datm != null)
                                    {
                                        f2 = datm.Feature;
                                        if (f2 != null)
                                        {
                                            // Here the seed list and the result share one
                                            // variable, which ends up holding the collection that
                                            // ReferencedFeatures returns.
                                            referencedNamedObjects = new GdtPersistancePairCollection();
                                            IntPtr pfeature = Marshal.GetIUnknownForObject(f2);
                                            referencedNamedObjects.Add(new GdtPersistancePair(pfeature.ToString(), f2));
                                            Marshal.Release(pfeature);
                                            referencedNamedObjects = f2.ReferencedFeatures(referencedNamedObjects);
                                            GdtObjectCollection requiredObject = f2.GetNotRequiredReferenceFeatures();
                                            k = 0;
                                            if (k < referencedNamedObjects.Count)
                                            {
                                                do
                                                {
                                                    GdtPersistancePair refObj = referencedNamedObjects[k];
                                                    if (!requiredObject.Contains((GdtObject)refObj.NamedObject))
                                                    {
                                                        ret.Add((GdtObject)refObj.NamedObject);
                                                    }
                                                    k++;
                                                } while (k < referencedNamedObjects.Count);
                                            }
                                        }
                                    }
                                }
                                idat++;
                            } while (idat < kt.Count);
                        }
                        icg++;
                    } while (icg < dats.CommonDatumGroup.Count);
                }
            }
        }
    }

    /// <summary>
    /// The cast requires CCommonDatumObjectiveFunction to begin with the CObjectiveFunction layout.
    /// </summary>
    internal static unsafe void DestroyCommonDatumObjective(GDTAnalysis.CCommonDatumObjectiveFunction* e)
    {
        DestroyObjectiveFunction((GDTAnalysis.CObjectiveFunction*)e);
    }

    internal static unsafe NativeLayouts.UintArrayIterator* InitUintArrayIterator(NativeLayouts.UintArrayIterator* e, uint* element, NativeLayouts._Container_base0* container)
    {
        InitUintArrayIteratorBase((NativeLayouts.UintArrayIteratorBase*)e, element, container);
        return e;
    }

    /// <summary>
    /// Teardown first, then free the 224-byte block only if bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* ReleaseCommonDatumGroup(GDTAnalysis.CCommonDatumGroup* e, uint flags)
    {
        DestroyCommonDatumGroup(e);
        if ((flags & 1) != 0)
        {
            delete((void*)e, 224);
        }
        return e;
    }

    /// <summary>
    /// Destroy, then free the 24 bytes only if bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* ReleaseNativeBlock14(NativeLayouts.NativeBlock14* e, uint flags)
    {
        DestroyNativeBlock14(e);
        if ((flags & 1) != 0)
        {
            delete((void*)e, 24);
        }
        return e;
    }

    /// <summary>
    /// A new ResourceManager over this assembly's GDTAnalysis.NET.GdtAnalysis resources is built on
    /// every call. The lookup uses a culture made from the current UI culture's name, and GetString
    /// returns null when no fallback culture holds the identifier.
    /// </summary>
    internal static string ResourceString(string identifier)
    {
        ResourceManager rm = new ResourceManager("GDTAnalysis.NET.GdtAnalysis", System.Reflection.Assembly.GetExecutingAssembly());
        CultureInfo ci = new CultureInfo(CultureInfo.CurrentUICulture.Name);
        return rm.GetString(identifier, ci);
    }

    /// <summary>
    /// This always throws, carrying both the exception that stopped loading and the one raised
    /// while cleaning up after it.
    /// </summary>
    internal static void ThrowHandlerException(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", 
            innerException, nestedException);
    }

    internal static void ThrowModuleLoadError(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadError(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Handlers added here are run by ModuleUninitializer; RegisterUnloadEvents passes
    /// OnUnloadEvent.
    /// </summary>
    internal static void RegisterUninitializeHandler(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        return __scrt_native_dllmain_reason > 1;
    }

    [FixedAddressValueType]
    internal static Progress PendingProgress;

    /// <summary>
    /// The cookie argument is not read, and the result is always 0.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe int KeepAliveCookie(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [FixedAddressValueType]
    internal static Progress CompletedProgress;

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this is true in two cases. The first is that
    /// per-process initializers exist and have not run. The second is that native initializers
    /// exist, were not run from the type constructor, and native startup is still in its
    /// not-initialized state. Example: no per-process initializers, native initializers present,
    /// NativeInitializedFromTypeConstructor false and state not initialized gives true.
    /// </summary>
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldRunNativeExit()
    {
        bool result;

        if (HasPerProcessInitializers() && !PerProcessInitialized
            || HasNativeInitializers() && !NativeInitializedFromTypeConstructor && __scrt_current_native_startup_state == __scrt_native_startup_state.__scrt_native_startup_not_initialized)
        {
            result = true;
        }
        else
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// While this is 0, OnUnloadEvent ignores every unload event.
    /// </summary>
    [FixedAddressValueType]
    internal static int HandlerCount;

    [FixedAddressValueType]
    internal static bool IsShuttingDown;

    [FixedAddressValueType]
    internal static Progress LastProgress;

    [FixedAddressValueType]
    internal static Progress CurrentProgress;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeStartupComplete()
    {
        return ModuleStartupDone;
    }

    internal static void ResetHandlerCount()
    {
        HandlerCount = 0;
    }

    internal static void ResetExitFlag()
    {
        ExitFlag = 0;
    }

    internal static void ResetShuttingDown()
    {
        IsShuttingDown = false;
    }

    internal static void ResetLastProgress()
    {
        LastProgress = 0;
    }

    internal static void ResetPendingProgress()
    {
        PendingProgress = 0;
    }

    internal static void ResetCurrentProgress()
    {
        CurrentProgress = 0;
    }

    internal static void ResetCompletedProgress()
    {
        CompletedProgress = 0;
    }

    /// <summary>
    /// The message is written before InitializeDefaultDomain runs. If that call throws into
    /// LoadModuleSafely's catch, GetHandleMessage then reads the text for this step rather than the
    /// generic load message.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe void SetDefaultAppDomainError(LanguageSupport* e)
    {
        SetHandleMessage((GcHandleSlot*)e, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomain();
    }

    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void RegisterUnloadEvents(LanguageSupport* e)
    {
        // Same ordering as SetDefaultAppDomainError: the message names this step first, then
        // OnUnloadEvent is added as an uninitialize handler.
        SetHandleMessage((GcHandleSlot*)e, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUninitializeHandler(OnUnloadEvent);
    }

    [System.Security.SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Clears the state flags after the exit callback runs. _cexit runs only when NativeInitialized is set, and
    /// NativeInitialized is cleared afterwards, so native exit processing happens at most once. The startup state
    /// is reset to 0 at the same time.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int OnExitCallback(void* cookie)
    {
        _exit_callback();

        PerProcessInitialized = false;
        if (NativeInitialized)
        {
            _cexit();
            __scrt_current_native_startup_state = 0;
            NativeInitialized = false;
        }
        NativeInitializedFromTypeConstructor = false;

        return 0;
    }

    /// <summary>
    /// HandlerCount must be nonzero. Exchanging ExitFlag to 1 lets only the first caller through,
    /// even when unload events race. Decrementing ModulesToExit tells whether this module was the last
    /// registered one, and only then does RunDefaultDomainExit run.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [PrePrepareMethod]
    internal static void OnUnloadEvent(object sender, EventArgs args)
    {
        if (HandlerCount != 0 && System.Threading.Interlocked.Exchange(ref ExitFlag, 1) == 0)
        {
            bool flag = System.Threading.Interlocked.Decrement(ref ModulesToExit) == 0;
            RunAppExitCallback();
            if (flag)
            {
                RunDefaultDomainExit();
            }
        }
    }

    /// <summary>
    /// When set, this holds the IntPtr of a GCHandle, which GetCookieValue turns back into the
    /// handle.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* StartupCookie;

    /// <summary>
    /// Runs the same exit steps as OnUnloadEvent but without the HandlerCount and ExitFlag checks,
    /// undoing the ModulesToExit increment made during loading. If a cleanup step throws, both
    /// exceptions go out together through ThrowHandlerException. Otherwise the method returns and
    /// the caller raises its own load error.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void HandleUnloadFailure(LanguageSupport* e, Exception innerException)
    {
        try
        {
            bool flag = System.Threading.Interlocked.Decrement(ref ModulesToExit) == 0;
            RunAppExitCallback();
            if (flag)
            {
                RunDefaultDomainExit();
            }
        }
        catch (Exception nestedException)
        {
            ThrowHandlerException(innerException, nestedException);
        }
    }

    /// <summary>
    /// Pairs with FreeLanguageHandle. The slot must be allocated before SetHandleMessage or
    /// GetHandleMessage use it, since both read its 8 bytes as a GCHandle.
    /// </summary>
    [SecurityCritical]
    internal static unsafe LanguageSupport* AllocateLanguageHandle(LanguageSupport* e)
    {
        AllocGcHandle((GcHandleSlot*)e);
        return e;
    }

    [SecurityCritical]
    internal static unsafe void FreeLanguageHandle(LanguageSupport* e)
    {
        FreeGcHandle((GcHandleSlot*)e);
    }

    /// <summary>
    /// The increment sits in the finally of an empty try, so a thread abort cannot split it from
    /// setting isRegistered. The failure path decrements ModulesToExit only when it was actually incremented.
    /// The message is set first so that a failure reports text even when it happens early.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void LoadModuleSafely(LanguageSupport* e)
    {
        bool isRegistered = false;

        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetHandleMessage((GcHandleSlot*)e, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref ModulesToExit);
                isRegistered = true;
            }
            // An exception from StartModule reaches the catch with isRegistered true, so the
            // failure path decrements ModulesToExit again.
            StartModule(e);
        }
        catch (Exception innerException)
        {
            if (isRegistered)
            {
                HandleUnloadFailure(e, innerException);
            }
            // The error text is whatever the slot holds when the exception hit: the generic load
            // message, or a more specific text if a later step replaced it.
            ThrowModuleLoadError(GetHandleMessage((GcHandleSlot*)e), innerException);
        }
    }

    [SecuritySafeCritical]
    internal static unsafe string GetHandleMessage(GcHandleSlot* e)
    {
        System.Runtime.InteropServices.GCHandle gch = *(System.Runtime.InteropServices.GCHandle*)e;
        return (string)gch.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe GcHandleSlot* SetHandleMessage(GcHandleSlot* e, string t)
    {
        // The slot's 8 bytes are read as a GCHandle value. Setting Target on this copy changes the
        // handle table entry it names, so the slot itself is not written back.
        System.Runtime.InteropServices.GCHandle gch = *(System.Runtime.InteropServices.GCHandle*)e;
        gch.Target = t;
        return e;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeGcHandle(GcHandleSlot* e)
    {
        // The slot is zeroed after Free, so it no longer holds the freed handle's value.
        System.Runtime.InteropServices.GCHandle gch = *(System.Runtime.InteropServices.GCHandle*)e;
        gch.Free();
        *(long*)e = 0L;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe GcHandleSlot* AllocGcHandle(GcHandleSlot* e)
    {
        // A normal handle with a null target is allocated and its IntPtr stored in the 8-byte
        // slot; SetHandleMessage fills in the target later.
        IntPtr intPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *(long*)e = intPtr.ToInt64();
        return e;
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void __ehvec_dtor(void* ptr, ulong size, int count, delegate*<void*, void> destructor)
    {
        __ehvec_dtor(ptr, size, (ulong)count, destructor);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ValueType GetCookieValue()
    {
        // When StartupCookie is null there is no handle, so null is returned instead of a boxed
        // GCHandle.
        if (StartupCookie != null)
        {
            IntPtr ptr = new IntPtr(StartupCookie);
            return (ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(ptr);
        }

        return null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void SetCookieValue(object value)
    {
        // StartupCookie is cleared before StoreCookie keeps the new value.
        StartupCookie = null;
        StoreCookie(value);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasCookieValue()
    {
        return GetCookie() != null;
    }

    /// <summary>
    /// Counts open lock scopes; IncrementLockDepth and DecrementLockDepth keep it.
    /// </summary>
    [FixedAddressValueType]
    internal static int NativeStartupDepth;

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void IncrementLockDepth()
    {
        // With no cookie, a new cookie object is stored and the depth restarts at 0, so the first
        // call leaves it at 1. Example: two nested BeginLockScope calls leave depth 2, and the
        // cookie is freed only when the second EndLockScope brings it back to 0.
        if (!HasCookieValue())
        {
            SetCookieValue(new object());
            NativeStartupDepth = 0;
        }
        NativeStartupDepth = NativeStartupDepth + 1;
    }

    /// <summary>
    /// Must pair with IncrementLockDepth. FreeCookie runs only when the outermost scope ends and the depth
    /// reaches 0.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void DecrementLockDepth()
    {
        NativeStartupDepth = NativeStartupDepth - 1;
        if (NativeStartupDepth == 0)
        {
            FreeCookie();
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void EnterCookieLock()
    {
        // Monitor.Enter throws ArgumentNullException on a null object; TryEnterCookieLock checks
        // HasCookieValue first, so that path never tries to lock without a cookie.
        System.Threading.Monitor.Enter(GetCookie());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ExitCookieLock()
    {
        // Must follow EnterCookieLock on the same thread, since Monitor.Exit throws
        // SynchronizationLockException when the thread does not own the lock.
        System.Threading.Monitor.Exit(GetCookie());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterCookieLock()
    {
        bool result = false;

        if (HasCookieValue())
        {
            EnterCookieLock();
            result = true;
        }

        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitCookieLock()
    {
        bool result = false;

        if (HasCookieValue())
        {
            ExitCookieLock();
            result = true;
        }

        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool BeginLockScope()
    {
        // Tells the caller whether a cookie exists after the depth was raised; both exit-table
        // initializers allocate only when this is true.
        IncrementLockDepth();
        return HasCookieValue();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EndLockScope()
    {
        DecrementLockDepth();
    }

    /// <summary>
    /// End pointer of the app-domain exit table, set equal to the begin pointer while the table has
    /// no entries.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        bool should_initialize;
        int result = 0;
        should_initialize = BeginLockScope();

        if (should_initialize)
        {
            // The 256 bytes hold 32 slots of 8 bytes, which is the count written to ExitTableSize.
            // Begin and end both get the encoded start, meaning the table has no entries yet.
            IntPtr onexitTable = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
            ExitTableBegin = (delegate*<void>*)EncodePointer(onexitTable.ToPointer());
            ExitTableEnd = ExitTableBegin;
            ExitTableSize = 32;
            // Only this branch returns 1; without a cookie the table is not allocated and the
            // method returns 0.
            result = 1;
        }

        return result;
    }

    /// <summary>
    /// Slot count of the app-domain exit table, which is 32 once _initatexit_app_domain allocates
    /// it.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        bool should_initialize;
        should_initialize = BeginLockScope();

        if (should_initialize)
        {
            IntPtr onexitTable = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(onexitTable.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32;
        }

        // Unlike _initatexit_m, this returns 1 whether or not the table was allocated.
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        // This is the module that holds ThisModule, and ResolveMethodPointer looks up method
        // tokens against it.
        return typeof(ThisModule).Module.ModuleHandle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        IntPtr fp;

        ModuleHandle modHandle = GetThisModuleHandle();
        // The pointer argument carries a metadata method token in its low 32 bits, which the int
        // cast keeps. The resolved method's entry point is returned as a function pointer.
        System.RuntimeMethodHandle methHandle = modHandle.ResolveMethodHandle((int)(nint)methodToken);
        fp = methHandle.GetFunctionPointer();

        return (delegate*<void*>)fp.ToPointer();
    }
}

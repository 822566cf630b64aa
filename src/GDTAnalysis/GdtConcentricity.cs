/*
 * Wraps a native concentricity tolerance object for .NET and COM callers. The constructor
 * allocates and builds the native object and hands it to the datum-bearing base class. Each
 * property then reads or writes that native object directly, and falls back to a fixed default
 * when no native object exists. Four of the five setters raise a nominal-modified event
 * afterwards. Persistence uses named integer and double pairs: the Get methods append this class's
 * values to the base class's collections, and LoadObject applies the base values first and then
 * matches pairs by name. Disposal frees the native object at most once and always continues into
 * the base class's disposal.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [CLSCompliant(true)]
    [Description ("A concentricity tolerance object.")]
	[GuidAttribute("A947A718-B026-4BF1-B468-64D3DC3DD4FF")]
    public partial class GdtConcentricity:GdtWithDatums, ICloneable, IGdtPersistance
    {
        // Concentricity object in the GDT cpp family
        private unsafe CGDTConcentricity* m_pCGDTConcentricity;

        /// <summary>
        /// Persistence format version. GetVersion reports it, and LoadObject refuses any other
        /// version by returning false before it applies anything.
        /// </summary>
        private static int m_version = 1;

		// Constructor for the instance
        public unsafe GdtConcentricity()
        {
            // Stays false until the native object is attached, so the outer finally can tell a
            // failed construction from a finished one.
            bool constructed = false;
            try
            {
                // initialize the unmanaged cpp object
                CGDTConcentricity* pMemory = (CGDTConcentricity*)Module1.@new(1496UL);
                CGDTConcentricity* pObject = null;
                // Set only after construction returns normally. If ConstructConcentricity throws,
                // this stays false and the inner finally frees the raw block instead of leaking
                // it.
                bool initialized = false;
                try
                {
                    // When the allocation yields null, construction is skipped and the wrapper
                    // keeps a null pointer, so every property below returns its default instead of
                    // touching native memory.
                    if (pMemory != null)
                    {
                        pObject = Module1.ConstructConcentricity(pMemory);
                    }
                    initialized = true;
                }
                finally
                {
                    if (!initialized)
                    {
                        // The size must match the 1496 bytes passed to @new.
                        Module1.delete(pMemory, 1496UL);
                    }
                }
                m_pCGDTConcentricity = pObject;

                // set the with datums object pointer
                SetWithDatums((IGDTWithDatums*)m_pCGDTConcentricity);
                // Reached only after SetWithDatums has returned, which marks construction as
                // complete.
                constructed = true;
            }
            finally
            {
                // If any step above threw, the base class disposes itself here while the exception
                // carries on to the caller.
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }


        #region properties

        /// <summary>
        /// The getter gives false when there is no native object. The setter writes through the
        /// with-datums interface and then raises an AnnotationParameter modification event, which
        /// is raised even when no native object exists.
        /// </summary>
        [Description("The concentricity projected zone enabled.")]
        public unsafe bool ProjectedZoneEnabled
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get { return m_pCGDTConcentricity == null ? false : m_pCGDTConcentricity->GetProjectedZoneEnabled();}
            set { if (m_pCGDTConcentricity != null) ((IGDTWithDatums*)m_pCGDTConcentricity)->SetProjectedZoneEnabled(value); raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter)); }
        }

        /// <summary>
        /// Defaults to true when there is no native object. The setter follows the same
        /// write-then-notify pattern as ProjectedZoneEnabled.
        /// </summary>
        [Description("True if the projected tolerance zone extends from the top of the feature.")]
        public unsafe bool ProjectedZoneFromTop
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get { return m_pCGDTConcentricity == null ? true : m_pCGDTConcentricity->GetProjectedZoneFromTop(); }
            set { if (m_pCGDTConcentricity != null) ((IGDTWithDatums*)m_pCGDTConcentricity)->SetProjectedZoneFromTop(value); raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter)); }
        }

		/// <summary>
		/// Read-only. It reports a flag held by the native object, or false when there is none.
		/// </summary>
		[Description("An invalid cross secton found.")]
        public unsafe bool InvalidCrossSectionFound
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get { return m_pCGDTConcentricity == null ? false : m_pCGDTConcentricity->GetInvalidCrossSectionFound(); }
        }

        /// <summary>
        /// Defaults to true without a native object. It is persisted as 1 or 0 under the name
        /// IsMaxTolerance.
        /// </summary>
        [Description("True if MAX tolerance is set.")]
        public unsafe bool IsMaxTolerance
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get { return m_pCGDTConcentricity == null ? true : m_pCGDTConcentricity->GetIsMaxTolerance(); }
            set { if (m_pCGDTConcentricity != null) ((IGDTWithDatums*)m_pCGDTConcentricity)->SetIsMaxTolerance(value); raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter)); }
        }

        /// <summary>
        /// The concentricity evaluation technique for axes.
        /// </summary>
        [Description("The concentricity zone type.")]
        public unsafe GdtConcentricityZoneType ZoneType
        {
            // The native field holds a plain int, and the cast maps 0 to CylindricalConcentricity
            // and 1 to SphericalConcentricity.
            get { return m_pCGDTConcentricity == null ? GdtConcentricityZoneType.CylindricalConcentricity : (GdtConcentricityZoneType)m_pCGDTConcentricity->ZoneType; }
            set { if (m_pCGDTConcentricity != null) m_pCGDTConcentricity->ZoneType = (int)value; raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter)); }
        }

        [Description("The concentricity evaluation technique for axes.")]
        public unsafe GdtConcentricityAxisEvalTech DesiredAxisEvalTech
        {
            get { return m_pCGDTConcentricity == null ? GdtConcentricityAxisEvalTech.MeasurePointsConcentricity : (GdtConcentricityAxisEvalTech)m_pCGDTConcentricity->DesiredAxisEvalTech; }
            // The value is stored, but unlike the four setters above, no modification event is
            // raised here.
            set { if (m_pCGDTConcentricity != null) m_pCGDTConcentricity->DesiredAxisEvalTech = (int)value; }
        }

        [Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtConcentricityResultCollection GetResults()
        {
            // A new collection is built on each call, so it comes back empty when ResultCount is
            // zero.
            GdtConcentricityResultCollection results = new GdtConcentricityResultCollection();
            for (int i = 0; i < ResultCount; i++)
            {
                // Each result holds the measured deviation, the distance out of tolerance and the
                // tolerance zone size, in that order.
                results.Add(new GdtConcentricityResult(GetResultFeature(i), GetResultValue(i, 0), GetResultValue(i, 1), GetResultValue(i, 2), GetResultPoints(i)));
            }
            return results;
        }

        [Guid("12E6A2D1-5965-429a-886E-E89D79323E10")]
        [ComVisible(true)]
        [Description("The concentricity evaluation technique for axes.")]
        public enum GdtConcentricityAxisEvalTech
        {
            /// <summary>
            /// These numbers are what the native field holds and what GetIntegers saves under
            /// DesiredAxisEvalTech. LoadObject casts them back, so renumbering changes the meaning
            /// of persisted data.
            /// </summary>
            MeasurePointsConcentricity = 0,
            ActualAxisConcentricity = 1,
            DerivedMedian = 2,
            OpposedPoints = 3
        };

        /// <summary>
        /// The concentricity zone type.
        /// </summary>
        [Guid("FB8E02F9-9FCF-4bfe-9A47-CC0798A69985")]
        [ComVisible(true)]
        [Description("The concentricity zone type.")]
        public enum GdtConcentricityZoneType
        {
            /// <summary>
            /// The numbers are persisted under ZoneType and cast back on load, so they must stay
            /// stable.
            /// </summary>
            CylindricalConcentricity = 0,
            SphericalConcentricity = 1
        };

        #endregion

        #region serialize methods

        #region serialize methods for aggregating properties

        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            // This class adds no string values; the base collection is returned unchanged.
            return base.GetStrings();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            // Starts from the base integers and appends seven named entries, with booleans written
            // as 1 or 0. The names must match exactly those LoadObject compares against.
            GdtPersistancePairCollection ints = base.GetIntegers();
            int n_modifier = (int)Modifier;
            ints.Add(new GdtPersistancePair("Modifier", n_modifier));
            int n_istol = IsMaxTolerance ? 1 : 0;
            ints.Add(new GdtPersistancePair("IsMaxTolerance", n_istol));
            int n_zonetype = (int)ZoneType;
            ints.Add(new GdtPersistancePair("ZoneType", n_zonetype));
            int n_datum_method = (int)DesiredAxisEvalTech;
            ints.Add(new GdtPersistancePair("DesiredAxisEvalTech", n_datum_method));

            int n_projected = ProjectedZoneEnabled ? 1 : 0;
            ints.Add(new GdtPersistancePair("ProjectedZoneEnabled", n_projected));
            int n_topprojected = ProjectedZoneFromTop ? 1 : 0;
            ints.Add(new GdtPersistancePair("ProjectedZoneFromTop", n_topprojected));
            int n_nearSideProjected = NearSideProjectedZoneEnabled ? 1 : 0;
            ints.Add(new GdtPersistancePair("NearSideProjectedZoneEnabled", n_nearSideProjected));
            return ints;
        }


        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            // Appends five named doubles after the base values; LoadObject expects exactly these
            // names.
            GdtPersistancePairCollection doubles = base.GetDoubles();

            double d_tol = Tolerance;
            doubles.Add(new GdtPersistancePair("Tolerance", d_tol));
            double d_criteria = CrossSectionCriteria;
            doubles.Add(new GdtPersistancePair("CrossSectionCriteria", d_criteria));
            double d_maxtol = MaxTolerance;
            doubles.Add(new GdtPersistancePair("MaxTolerance", d_maxtol));
            double d_projectedvalue = ProjectedZoneValue;
            doubles.Add(new GdtPersistancePair("ProjectedZoneValue", d_projectedvalue));
            double d_nearSideProjectedvalue = NearSideProjectedZoneValue;
            doubles.Add(new GdtPersistancePair("NearSideProjectedZoneValue", d_nearSideProjectedvalue));
            return doubles;
        }


        /// <inheritdoc/>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            // This class references no extra features, annotations or related objects, so these
            // overrides return the base results as they are.
            return base.GetFeatures();
        }

        /// <inheritdoc/>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }

        /// <inheritdoc/>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            return base.GetRelatedObjects();
        }

        /// <inheritdoc/>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            return base.ReferencedFeatures(current);
        }

        /// <inheritdoc/>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return base.ReferencedAnnotations(current);
        }

        #endregion

        #region load persisted object
        /// <inheritdoc/>
        [ComVisible(false)]
        public override bool LoadObject(int version,
                            GdtPersistancePairCollection integers,
                            GdtPersistancePairCollection doubles,
                            GdtPersistancePairCollection strings,
                            GdtPersistancePairCollection features,
                            GdtPersistancePairCollection annotations,
                            GdtPersistancePairCollection relatedobjects
                            )
        {
            // Rejecting a mismatched version first means no property, base or own, is changed for
            // data written in another format.
            if (version != m_version)
            {
                return false;
            }

            // Base values are applied first. A base failure returns false and leaves this class's
            // properties untouched.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            // Tallies matched integer entries so the scan can stop once all seven names written by
            // GetIntegers have been seen.
            int count = 0;
            //read properties of this object
            if (integers != null)
            {
                for (int i = 0; i < integers.Count; i++)
                {
                    GdtPersistancePair ip = integers[i];
                    // Entries are matched by name, so their order in the collection does not
                    // matter and unrecognised names are skipped.
                    if (ip.Name.CompareTo("Modifier") == 0)
                    {
                        count++;
                        // Assigning through properties writes the native object and raises the
                        // same modification events a caller's assignment would.
                        Modifier = (GdtMCM)ip.NamedObject;
                    }
                    else if (ip.Name.CompareTo("IsMaxTolerance") == 0)
                    {
                        count++;
                        int n_istol = (int)ip.NamedObject;
                        // Any nonzero value reads as true; for example, 1 or 2 both give true, and
                        // only 0 gives false.
                        bool b_istol = n_istol == 0 ? false : true;
                        IsMaxTolerance = b_istol;
                    }
                    else if (ip.Name.CompareTo("ZoneType") == 0)
                    {
                        count++;
                        ZoneType = (GdtConcentricityZoneType)ip.NamedObject;
                    }
                    else if (ip.Name.CompareTo("DesiredAxisEvalTech") == 0)
                    {
                        count++;
                        DesiredAxisEvalTech = (GdtConcentricityAxisEvalTech)ip.NamedObject;
                    }
                    else if (ip.Name.CompareTo("ProjectedZoneEnabled") == 0)
                    {
                        count++;
                        int n_enabled = (int)ip.NamedObject;
                        bool b_enabled = n_enabled == 0 ? false : true;
                        ProjectedZoneEnabled = b_enabled;
                    }
                    else if (ip.Name.CompareTo("ProjectedZoneFromTop") == 0)
                    {
                        count++;
                        int n_enabled = (int)ip.NamedObject;
                        bool b_enabled = n_enabled == 0 ? false : true;
                        ProjectedZoneFromTop = b_enabled;
                    }
                    else if (ip.Name.CompareTo("NearSideProjectedZoneEnabled") == 0)
                    {
                        count++;
                        int n_enabled = (int)ip.NamedObject;
                        bool b_nearSideEnabled = n_enabled == 0 ? false : true;
                        NearSideProjectedZoneEnabled = b_nearSideEnabled;
                    }
                    // The tally counts matched entries, not distinct names. Once it reaches seven,
                    // the remaining entries are not examined.
                    if (count >= 7) break;
                }
            }

            // Reset because the double section keeps its own tally, which tops out at five names.
            count = 0;
            if (doubles != null)
            {
                for (int i = 0; i < doubles.Count; i++)
                {
                    GdtPersistancePair dp = doubles[i];
                    if (dp.Name.CompareTo("Tolerance") == 0)
                    {
                        count++;
                        Tolerance = (double)dp.NamedObject;
                    }
                    else if (dp.Name.CompareTo("CrossSectionCriteria") == 0)
                    {
                        count++;
                        CrossSectionCriteria = (double)dp.NamedObject;
                    }
                    else if (dp.Name.CompareTo("MaxTolerance") == 0)
                    {
                        count++;
                        MaxTolerance = (double)dp.NamedObject;
                    }
                    else if (dp.Name.CompareTo("ProjectedZoneValue") == 0)
                    {
                        count++;
                        ProjectedZoneValue = (double)dp.NamedObject;
                    }
                    else if (dp.Name.CompareTo("NearSideProjectedZoneValue") == 0)
                    {
                        count++;
                        NearSideProjectedZoneValue = (double)dp.NamedObject;
                    }
                    // Stops after five matches, the number of doubles GetDoubles writes.
                    if (count >= 5) break;
                }
            }
			// Returns true even when some names were absent; those properties keep the values they
			// already had.
			return true;
        }
        #endregion

        #endregion


        #region override of System.Object methods

        /// <inheritdoc/>
        [Description("A string describing the object type")]
        public override string ToString()
        {
            // The text comes from a resource string looked up by key, so it follows the localized
            // resources.
            return Module1.ResourceString("IDS_CONCENTRICITY");
        }

        #endregion

		#region dispose clean resources

		/// <summary>
		/// The attribute lets corrupted-state exceptions raised by native code during release be
		/// handled within this method.
		/// </summary>
		[HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(bool disposing)
		{
			// Both branches release the native object and then call the base Dispose with the same
			// flag in a finally, so base cleanup runs even if the release throws.
			if (disposing)
			{
				try
				{
					this.InternalDispose();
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
					this.ReleaseNativeObject();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		/// <summary>
		/// Explicit-dispose path. It only releases the native object; the base class handles the
		/// rest.
		/// </summary>
		private void InternalDispose()
		{
			ReleaseNativeObject();
		}

		/// <summary>
		/// Releases the native concentricity with the size it was allocated with.
		/// </summary>
		private unsafe void ReleaseNativeObject()
		{
			// The field is read into a local and cleared before the release. A repeated Dispose,
			// or a finalizer run after an explicit dispose, then finds null and does nothing, and
			// the properties fall back to their defaults.
			CGDTConcentricity* pObject = m_pCGDTConcentricity;
			if (pObject != null)
			{
				m_pCGDTConcentricity = null;
				// Uses the same 1496-byte size as the allocation in the constructor.
				Module1.ReleaseObject(pObject, 1496UL);
			}
		}

		#endregion

	}
}

/*
 * Exercises the GD&T analysis library through its public API: comp point cloning, the global and
 * per-command threshold configuration, error messages from checks, save-and-reload round trips,
 * cloning, nominal-change events, controlling features and validity. The round trips go through
 * Persist.Reload, which rebuilds an object from its saved values and recursively rebuilds the
 * related objects it owns. Tests that change the shared global configuration restore it through
 * ResetThresholdsToDefault or FreeGlobalMemory. Several tests assume each global value starts at
 * its default.
 */
using System;
using System.Linq;
using MidaVex.GdtAnalysis;
using MidaVex.Geometry;
using Xunit;
using Api = MidaVex.GdtAnalysis.GDTAnalysis;

// Some tests change the global configuration, which every evaluation reads: the tests run one at a
// time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GdtAnalysis.Tests
{
    /// <summary>
    /// Saves an object through IGdtPersistance and loads what was saved into a new object of the
    /// same class, as a caller's serializer does: the related objects it owns (targets, datums,
    /// nominal geometry...) are saved and loaded the same way, references to features and
    /// annotations are kept.
    /// </summary>
    internal static class Persist
    {
        /// <summary>
        /// The cast back to T holds because Copy always creates an instance of the source's runtime
        /// type, which is T or a subclass of it.
        /// </summary>
        internal static T Reload<T>(T source) where T : IGdtPersistance
        {
            return (T)Copy(source);
        }

        private static IGdtPersistance Copy(IGdtPersistance source)
        {
            // Uses the runtime type, not the static one, so a subclass reloads as itself; the
            // class needs a public parameterless constructor or Activator throws.
            IGdtPersistance copy = (IGdtPersistance)Activator.CreateInstance(source.GetType());
            GdtPersistancePairCollection related = new GdtPersistancePairCollection();
            // Named objects that implement IGdtPersistance, such as owned datums or target
            // collections, are rebuilt by recursion. Any other named object is passed through by
            // reference.
            foreach (GdtPersistancePair pair in source.GetRelatedObjects())
            {
                IGdtPersistance owned = pair.NamedObject as IGdtPersistance;
                related.Add(new GdtPersistancePair(pair.Name, owned != null ? Copy(owned) : pair.NamedObject));
            }
            // The same version number and value arrays the source produced are handed to the new
            // object. Asserting on the result makes a refused load fail the test at this point
            // instead of returning a half-loaded object.
            Assert.True(copy.LoadObject(source.GetVersion(), source.GetIntegers(), source.GetDoubles(), source.GetStrings(),
                source.GetFeatures(), source.GetAnnotations(), related));
            return copy;
        }
    }

    public class PointInputTests
    {
        [Fact]
        public void CompPointsAndTheirCopiesStayApart()
        {
            // The test reads the third argument back as the nominal point and expects the actual
            // normal built from (0,0,2) to report K as 1, that is, at unit length.
            CompPt pt = new CompPt(new GeoPoint(1, 0, 0), new GeoUnitVector(0, 0, 2), new GeoPoint(1, 0, 0.1), new GeoUnitVector(0, 0, 1));
            CompPt copy = (CompPt)pt.Clone();
            // Changing the original after cloning must leave the copy's actual point at X 1, so
            // the clone cannot share the point with the original.
            pt.SetActPoint(new GeoPoint(9, 9, 9));
            Assert.Equal(1.0, copy.GetActPoint().X);
            Assert.Equal(1.0, copy.GetActNormal().ComponentK, 12);

            CompPtCollection comps = new CompPtCollection();
            comps.Add(copy);
            GdtPlane plane = new GdtPlane();
            // The plane receives a collection holding the clone, so its one nominal point still
            // has Z 0.1.
            plane.SetCompPts(comps);
            Assert.Equal(1, plane.GetNbCompPoints());
            Assert.Equal(0.1, plane.GetCompPts()[0].GetNomPoint().Z, 12);
        }
    }

    public class ConfigurationTests
    {
        [Fact]
        public void GlobalThresholdsReadBackAndReset()
        {
            // These values are captured before any change. The final asserts compare against them,
            // which is only valid if they were the defaults when the test began.
            double parallel = Api.CheckPerStandardParallel;
            int iterations = Api.MaxTorusLsqIterations;
            try
            {
                Api.CheckPerStandardParallel = parallel * 2;
                Api.MinimumSeparationPlaneTolerance = 0.125;
                Api.MaxTorusLsqIterations = iterations + 7;
                // The toggled flag is not read back; it is set only so that the reset below has to
                // restore it as well.
                Api.UseISOCommonDatums = !Api.UseISOCommonDatums;
                Assert.Equal(parallel * 2, Api.CheckPerStandardParallel, 9);
                Assert.Equal(0.125, Api.MinimumSeparationPlaneTolerance, 12);
                Assert.Equal(iterations + 7, Api.MaxTorusLsqIterations);
            }
            finally
            {
                // Resetting in finally keeps a failed assert from leaving changed thresholds
                // behind for the tests that run after this one.
                Api.ResetThresholdsToDefault();
            }
            Assert.Equal(parallel, Api.CheckPerStandardParallel, 9);
            Assert.Equal(iterations, Api.MaxTorusLsqIterations);
        }

        [Fact]
        public void CommandConfigurationCopiesTheGlobalOneAndStaysSeparate()
        {
            try
            {
                Api.SpacingMinimumForLineFeature = 0.25;
                // The command configuration takes the global value at creation (0.25). Changing it
                // to 0.5 afterwards leaves the global value at 0.25, so it is a separate copy.
                CommandConfiguration config = Api.CreateCommandConfiguration();
                Assert.Equal(0.25, config.SpacingMinimumForLineFeature, 12);
                config.SpacingMinimumForLineFeature = 0.5;
                Assert.Equal(0.25, Api.SpacingMinimumForLineFeature, 12);

                GdtFlatness flatness = new GdtFlatness();
                // Once assigned to the flatness, the configuration's 0.5 is what the flatness
                // reports, not the global 0.25.
                flatness.Configuration = config;
                Assert.Equal(0.5, flatness.Configuration.SpacingMinimumForLineFeature, 12);
                config.ResetThresholdsToDefault();
                // Only checks that the reset moved the value away from 0.5; it does not pin the
                // value it moved to.
                Assert.NotEqual(0.5, config.SpacingMinimumForLineFeature);
            }
            finally
            {
                // Restores the global 0.25 set at the start of this test.
                Api.ResetThresholdsToDefault();
            }
        }

        [Fact]
        public void FreeGlobalMemoryStartsAFreshGlobalConfiguration()
        {
            double defaultValue = Api.DatumEvaluatorNotCoincident;
            Api.DatumEvaluatorNotCoincident = defaultValue + 1;
            // Discards the global configuration, so the next read comes from a fresh one holding
            // the default value captured above.
            Api.FreeGlobalMemory();
            Assert.Equal(defaultValue, Api.DatumEvaluatorNotCoincident, 12);
        }
    }

    public class ErrorMessageTests
    {
        [Fact]
        public void ACheckThatFailsFillsTheCollection()
        {
            CommandErrorMessageCollection msgs = new CommandErrorMessageCollection();
            GdtFlatness flatness = new GdtFlatness();
            // A flatness with no feature fails its check and adds exactly one message of
            // SevereError severity.
            Assert.False(flatness.CheckWithMsgs(msgs));
            Assert.Equal(1, msgs.Count);
            Assert.True(msgs.Contains(msgs[0]));
            Assert.Equal(ErrorMessage.Severity.SevereError, msgs[0].ErrorSeverity);

            flatness.Feature = new GdtCircle();
            // A circle is not a valid flatness feature (see ControllingFeaturesAndValidity), so
            // the check fails again. The count reaching 2 shows that messages are appended to the
            // collection, not cleared between calls.
            Assert.False(flatness.CheckWithMsgs(msgs));
            Assert.Equal(2, msgs.Count);
        }
    }

    public class PersistenceTests
    {
        [Fact]
        public void FeatureWithNominalsReloads()
        {
            GdtCircle circle = new GdtCircle();
            GeoCircle nominal = new GeoCircle();
            // Sets centre (1,2,3), axis (0,0,1) and radius 4.5, which the assert below reads back
            // as X, Y, Z and R.
            nominal.XYZIJKR(1, 2, 3, 0, 0, 1, 4.5);
            circle.SetNomCircle(nominal);
            circle.Name = "Hole 1";
            circle.UserAttribute = 42;
            circle.DesiredComputationTechnique = GdtCircle.GdtCircleEvalTech.MinimumCircumscribe;

            GdtCircle back = Persist.Reload(circle);
            GeoCircle nom = back.GetNomCircle();
            Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.5 }, new[] { nom.X, nom.Y, nom.Z, nom.R });
            Assert.Equal("Hole 1", back.Name);
            Assert.Equal(42, back.UserAttribute);
            Assert.Equal(GdtCircle.GdtCircleEvalTech.MinimumCircumscribe, back.DesiredComputationTechnique);
        }

        [Fact]
        public void ToleranceWithDatumsReloads()
        {
            GdtPlane datumPlane = new GdtPlane();
            GdtDatum datum = new GdtDatum();
            datum.Feature = datumPlane;
            datum.DatumIdentifier = "A";
            GdtAppliedDatumCollection primary = new GdtAppliedDatumCollection();
            primary.Add(new GdtAppliedDatum(datum));

            GdtPosition position = new GdtPosition();
            position.Feature = new GdtCircle();
            position.Tolerance = 0.2;
            position.Modifier = GdtMCM.MMC;
            position.SetPrimaryDatums(primary);

            GdtPosition back = Persist.Reload(position);
            Assert.Equal(0.2, back.Tolerance);
            Assert.Equal(GdtMCM.MMC, back.Modifier);
            // The controlled feature is passed through by reference, so the reloaded tolerance
            // points at the very same circle.
            Assert.Same(position.Feature, back.Feature);
            GdtAppliedDatumCollection datums = back.GetPrimaryDatums();
            Assert.Equal(1, datums.Count);
            Assert.Equal("A", datums[0].Datum.DatumIdentifier);
            // The datum is rebuilt as an owned object, but the plane it references is still the
            // original instance.
            Assert.Same(datumPlane, datums[0].Datum.Feature);
        }

        [Fact]
        public void DatumWithTargetsReloads()
        {
            GdtDatumTarget target = new GdtDatumTarget();
            target.TargetIdentifier = "A1";
            target.AreaType = GdtDatumTarget.GdtDatumTargetAreaType.CircularArea;
            target.CircularAreaDiameter = 6;
            target.IsMovable = true;
            GdtDatumTargetCollection targets = new GdtDatumTargetCollection();
            targets.Add(target);
            GdtDatum datum = new GdtDatum();
            datum.DatumIdentifier = "A";
            datum.SetDatumTargets(targets);

            GdtDatum back = Persist.Reload(datum);
            // The targets are found through the related object named "DatumTargets". NotSame shows
            // that Copy built a new collection instead of reusing the original.
            GdtDatumTargetCollection backTargets = (GdtDatumTargetCollection)back.GetRelatedObjects().Cast<GdtPersistancePair>()
                .Single(p => p.Name == "DatumTargets").NamedObject;
            Assert.NotSame(targets, backTargets);
            GdtDatumTarget t = backTargets[0];
            Assert.Equal("A1", t.TargetIdentifier);
            Assert.Equal(GdtDatumTarget.GdtDatumTargetAreaType.CircularArea, t.AreaType);
            Assert.Equal(6.0, t.CircularAreaDiameter);
            Assert.True(t.IsMovable);
        }

        [Fact]
        public void CloneCopiesEachFamily()
        {
            // Covers one class from each family: a feature, a best-fit construction, a form
            // tolerance and a size dimension.
            GdtCylinder cylinder = new GdtCylinder();
            GeoCylinder nominal = new GeoCylinder();
            nominal.XYZIJKR(0, 0, 0, 0, 0, 1, 3);
            cylinder.SetNomCylinder(nominal);
            GdtCylinder c2 = (GdtCylinder)cylinder.Clone();
            Assert.NotSame(cylinder, c2);
            Assert.Equal(3.0, c2.GetNomCylinder().Radius);

            GdtBestfitPlane bestfit = new GdtBestfitPlane();
            bestfit.DesiredComputationTechnique = GdtBestfitPlane.GdtBestfitPlaneEvalTech.MinimumSeparation;
            Assert.Equal(bestfit.DesiredComputationTechnique, ((GdtBestfitPlane)bestfit.Clone()).DesiredComputationTechnique);

            GdtFlatness flatness = new GdtFlatness();
            flatness.Tolerance = 0.05;
            Assert.Equal(0.05, ((GdtFlatness)flatness.Clone()).Tolerance);

            GdtDiameter diameter = new GdtDiameter();
            diameter.Nominal = 10;
            diameter.PlusTolerance = 0.1;
            GdtDiameter d2 = (GdtDiameter)diameter.Clone();
            Assert.Equal(new[] { 10.0, 0.1 }, new[] { d2.Nominal, d2.PlusTolerance });
        }
    }

    public class ObjectTests
    {
        [Fact]
        public void SuppressionAttributeAndTagFollowTheObject()
        {
            GdtLine line = new GdtLine();
            Assert.False(line.IsSuppressed);
            // Suppression and the user attribute must both survive the save and reload.
            line.IsSuppressed = true;
            line.UserAttribute = 7;
            line.Tag = "probe run 3";
            GdtLine back = Persist.Reload(line);
            Assert.True(back.IsSuppressed);
            Assert.Equal(7, back.UserAttribute);
            Assert.Equal("probe run 3", line.Tag);
        }

        [Fact]
        public void NominalChangesAreReported()
        {
            GdtCircle circle = new GdtCircle();
            // Nullable, so that if no event is raised the value stays null and the assert fails.
            NominalModifiedAction? seen = null;
            circle.OnNominalModified += (obj, args) => seen = args.Action;
            GeoCircle nominal = new GeoCircle();
            nominal.XYZIJKR(0, 0, 0, 0, 0, 1, 1);
            // Setting the nominal geometry is reported as FeatureGeometric; the rename below is
            // then reported as NameChange, overwriting the earlier value.
            circle.SetNomCircle(nominal);
            Assert.Equal(NominalModifiedAction.FeatureGeometric, seen);
            circle.Name = "C2";
            Assert.Equal(NominalModifiedAction.NameChange, seen);
        }

        [Fact]
        public void EachKindOfNominalChangeIsReported()
        {
            GdtLine line = new GdtLine();
            GdtCircle circle = new GdtCircle();
            GdtDistanceBetween distance = new GdtDistanceBetween();
            GdtPosition position = new GdtPosition();
            GdtDatum datum = new GdtDatum();
            datum.Feature = line;
            GdtAppliedDatumCollection primary = new GdtAppliedDatumCollection();
            primary.Add(new GdtAppliedDatum(datum));
            System.Collections.Generic.List<NominalModifiedAction> seen = new System.Collections.Generic.List<NominalModifiedAction>();
            // One handler is shared by all four objects, so the list records every reported change
            // in the order it happened.
            NominalModifiedDelegate record = (obj, args) => seen.Add(args.Action);
            line.OnNominalModified += record;
            circle.OnNominalModified += record;
            distance.OnNominalModified += record;
            position.OnNominalModified += record;

            line.SetNomNormal(new GeoUnitVector(0, 1, 0));
            GeoPlane projection = new GeoPlane();
            projection.XYZIJK(0, 0, 5, 0, 0, 1);
            circle.SetNomProjectionPlane(projection);
            distance.Nominal = 25.0;
            position.SetPrimaryDatums(primary);
            distance.OriginFeature = circle;
            // Six changes are made but the expected string has five entries, so changing the
            // computation technique raises no event.
            circle.DesiredComputationTechnique = GdtCircle.GdtCircleEvalTech.MinimumCircumscribe;

            // Traced in order: line normal gives FeatureGeometric, projection plane gives
            // FeatureBoundary, distance nominal gives AnnotationParameter, primary datums give
            // AnnotationDatum, and origin feature gives AnnotationOrigin.
            Assert.Equal("FeatureGeometric FeatureBoundary AnnotationParameter AnnotationDatum AnnotationOrigin",
                string.Join(" ", seen));
            Assert.Equal(5.0, circle.GetNomProjectionPlane().Z, 9);
            Assert.Equal(25.0, distance.Nominal, 9);
        }

        [Fact]
        public void ControllingFeaturesAndValidity()
        {
            GdtPlane datumPlane = new GdtPlane();
            GdtDatum datum = new GdtDatum();
            datum.Feature = datumPlane;
            GdtAppliedDatumCollection primary = new GdtAppliedDatumCollection();
            primary.Add(new GdtAppliedDatum(datum));
            GdtCircle hole = new GdtCircle();
            GdtPosition position = new GdtPosition();
            position.Feature = hole;
            position.SetPrimaryDatums(primary);

            // The controlling features of the position include the plane behind its primary datum,
            // reached through the applied datum and then the datum.
            GdtObjectCollection controlling = position.GetControllingFeatures();
            Assert.True(controlling.Contains(datumPlane));

            // Validity depends on the tolerance type: a plane suits flatness but not diameter, and
            // a circle suits diameter but not flatness.
            Assert.True(datumPlane.IsValidFor(typeof(GdtFlatness)));
            Assert.False(datumPlane.IsValidFor(typeof(GdtDiameter)));
            Assert.True(hole.IsValidFor(typeof(GdtDiameter)));
            Assert.False(hole.IsValidFor(typeof(GdtFlatness)));
            // A type that is not a tolerance at all returns false instead of throwing.
            Assert.False(hole.IsValidFor(typeof(string)));
        }
    }
}

/*
 * Wraps a native tangent-circle object that the constructor allocates as a 488-byte block and
 * registers with GdtSimpleCircle through SetSimpleCircle. The circle is defined by two applied
 * features and a ThruPoint flag. The features are kept as managed references and also passed to
 * the native object; the flag lives only in the native object. Compute passes the native object,
 * an optional error queue and the command configuration to Module1.ComputeTangentCircle. For
 * persistence, ThruPoint is written as an integer 0 or 1 and the two features as related objects,
 * and LoadObject restores them only after the base class has loaded.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	[GuidAttribute("63948B51-816E-4A95-8954-98A6C7AFE31D"),
	ComVisible(true),
	System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual),
	CLSCompliant(true),
	Description("A constructed tangent circle feature object.")]
	public partial class GdtTangentCircle : GdtSimpleCircle, IConstructPoints, ICloneable, IGdtPersistance
	{
		#region Constructor Destructor
		/// <summary>
		/// Version returned by GetVersion and the only one LoadObject accepts.
		/// </summary>
		static int m_version = 1;

		/// <summary>
		/// Allocates 488 bytes, constructs the circle in place, and registers it with the base
		/// class. If any step throws, the object is disposed and the exception is rethrown.
		/// </summary>
		public GdtTangentCircle()
		{
			try
			{				
				// create the CGDTTangentCircle object
				unsafe
				{
					// create the CGDTTangentCircle object
					m_pCGDTTangentCircle = (CGDTTangentCircle*)Module1.@new(488);
					// Module1.ConstructTangentCircle is applied only to a non-null allocation.
					if (m_pCGDTTangentCircle != null)
						m_pCGDTTangentCircle = Module1.ConstructTangentCircle(m_pCGDTTangentCircle);
					else
						m_pCGDTTangentCircle = null;

					// tell the parent class (GdtSimpleCircle) about the simple circle object
					SetSimpleCircle((IGDTSimpleCircle*)(m_pCGDTTangentCircle));

				}
			}
			catch
			{
				Dispose();
				throw;
			}
		}
		#endregion // Constructor Destructor

		#region Dispose

		/// <summary>
		/// Both branches release the native circle and then run the base dispose in a finally.
		/// DisposeManaged only forwards, so both paths free the same memory.
		/// </summary>
		protected override void Dispose(bool bDisposing)
		{
			if (bDisposing == true)
			{
				// dispose of managed resources
				try
				{
					DisposeManaged();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				// dispose of unmanaged resources
				try
				{
					DisposeUnmanaged();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		/// <summary>
		/// Releases the native tangent circle with the 488 bytes it was allocated with.
		/// </summary>
		private unsafe void DisposeUnmanaged()
		{
			// The size must match the 488 bytes allocated in the constructor. Clearing the pointer
			// makes ThruPoint and the feature setters skip the native object afterwards.
			Module1.ReleaseObject(m_pCGDTTangentCircle, 488);
			m_pCGDTTangentCircle = null;
		}

		private void DisposeManaged()
		{
			// dispose unmanaged
			DisposeUnmanaged();
		}

		#endregion // Dispose

		#region GdtObj
		private unsafe CGDTTangentCircle* m_pCGDTTangentCircle;
		/// <summary>
		/// Managed copies of the two tangent features. GetFeature1 and GetFeature2 return these
		/// fields, not values read back from the native object.
		/// </summary>
		private GdtAppliedFeature m_pGdtAppliedFeature1;
		private GdtAppliedFeature m_pGdtAppliedFeature2;
		#endregion // GdtObj

		[Description("True if the tangent circle is thru the point.")]
		public unsafe Boolean ThruPoint
		{
			// Reads false when there is no native object. The setter goes through SetThruPoint,
			// which does nothing in that case.
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				CGDTTangentCircle* pGDTTangentCircle = m_pCGDTTangentCircle;
				Boolean thruPt = false;
				if (pGDTTangentCircle != null)
					thruPt = Module1.TangentCircleThruPoint((IGDTTangentCircle*)(pGDTTangentCircle));
				return thruPt;
			}
			set
			{
				SetThruPoint(value);
			}
		}

		
		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe Boolean Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{

			// A null msgs gives a null queue, so errors are not collected.
			CCommandErrorQueue* q = (msgs != null) ? msgs.m_pCCommandErrorQueue : null;

			// get the configuration
			CommandConfiguration commandConfiguration = m_commandConfiguration;
			CCommandConfiguration* pCommandConfiguration;

			if (commandConfiguration != null)
				pCommandConfiguration = commandConfiguration.m_pCCommandConfiguration;
			else
				pCommandConfiguration = null;

			// The configuration pointer comes from the inherited m_commandConfiguration, or is
			// null when none is set.
			Boolean fStat = Module1.ComputeTangentCircle((IGDTTangentCircle*)(m_pCGDTTangentCircle), (GDTActualNominal)(which), q, pCommandConfiguration);

			// Update runs after the native call so the managed collection reflects what the
			// computation put into the queue.
			if (msgs != null)
				msgs.Update();

			return fStat;
		}


		#region Compute GdtCmdMgr Interface Member Functions

		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe Boolean Compute(GdtActualNominal which)
		{
			// get the configuration
			CommandConfiguration commandConfiguration = m_commandConfiguration;
			CCommandConfiguration* pCommandConfiguration;

			if (commandConfiguration != null)
				pCommandConfiguration = commandConfiguration.m_pCCommandConfiguration;
			else
				pCommandConfiguration = null;

			// This overload passes no error queue, so messages from the computation are not
			// reported back.
			CCommandErrorQueue* q = null;

			return Module1.ComputeTangentCircle((IGDTTangentCircle*)(m_pCGDTTangentCircle),
					(GDTActualNominal)(which), q, pCommandConfiguration);
		}
		#endregion // Compute GdtCmdMgr Interface Member Functions

		#region Referenced Features
		/// <summary>
		/// Sets whether the tangent circle passes through the point.
		/// </summary>
		private unsafe void SetThruPoint(Boolean value)
		{
			CGDTTangentCircle* pGDTTangentCircle = m_pCGDTTangentCircle;
			if (pGDTTangentCircle != null)
				Module1.SetTangentCircleThruPoint((IGDTTangentCircle*)(pGDTTangentCircle), value);
		}

		/// <summary>
		/// Sets the first feature the circle is tangent to.
		/// </summary>
		[Description("Method to set the first feature the circle is tangent to.")]
		public unsafe void SetFeature1(GdtAppliedFeature feature)
		{
			// The managed reference is stored before the null check, so GetFeature1 returns it
			// even when there is no native object to receive it.
			m_pGdtAppliedFeature1 = feature;
			if (m_pCGDTTangentCircle != null)
				Module1.SetTangentCircleFeature1((IGDTTangentCircle*)(m_pCGDTTangentCircle), Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}

		/// <summary>
		/// Returns the first feature the circle is tangent to.
		/// </summary>
		[Description("Method to return the first feature the circle is tangent to.")]
		public GdtAppliedFeature GetFeature1()
		{
			return m_pGdtAppliedFeature1;
		}

		/// <summary>
		/// Sets the second feature the circle is tangent to.
		/// </summary>
		[Description("Method to set the second feature the circle is tangent to.")]
		public unsafe void SetFeature2(GdtAppliedFeature feature)
		{
			// Mirrors SetFeature1 for the second feature, with the same ordering of the store and
			// the native call.
			m_pGdtAppliedFeature2 = feature;
			if (m_pCGDTTangentCircle != null)
				Module1.SetTangentCircleFeature2((IGDTTangentCircle*)(m_pCGDTTangentCircle), Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}

		/// <summary>
		/// Returns the second feature the circle is tangent to.
		/// </summary>
		[Description("Method to return the second feature the circle is tangent to.")]
		public GdtAppliedFeature GetFeature2()
		{
			return m_pGdtAppliedFeature2;
		}

		#endregion // Referenced Features

		#region interface IGdtFeatureReferences
		[Description("Method to release features referenced by this object.")]
		[ComVisible(false)]
		public override void ReleaseFeatureReferences()
		{
			// Clearing through the setters also clears the features held in the native object, not
			// just the managed fields.
			SetFeature1(null);
			SetFeature2(null);
			base.ReleaseFeatureReferences();
		}
		#endregion		// interface IGdtFeatureReferences


		#region interface IGdtPersistance

		[ComVisible(false)]
		public override int GetVersion()
		{
			return m_version;
		}

		#region GetStrings GetIntegers GetDoubles GetFeatures GetAnnotations GetRelatedObjects
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			return base.GetStrings();
		}
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection current = base.GetIntegers();

			// The flag is written as a boxed 0 or 1. LoadObject reads it back with an int unboxing
			// cast.
			ValueType obj = ThruPoint == false ? 0 : 1;

			current.Add(new GdtPersistancePair("ThruPoint", obj));
			return current;
		}
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			return base.GetDoubles();
		}
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			return base.GetFeatures();
		}
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return base.GetAnnotations();
		}
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection current = base.GetRelatedObjects();

			// Either entry can hold null when that feature was never set.
			current.Add(new GdtPersistancePair("Feature1", GetFeature1()));   // GdtAppliedFeature
			current.Add(new GdtPersistancePair("Feature2", GetFeature2()));   // GdtAppliedFeature

			return current;
		}
		#endregion // GetStrings GetIntegers GetDoubles GetFeatures GetAnnotations GetRelatedObjects

		#region ReferencedFeatures ReferencedAnnotations LoadObject
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Base references come first. Each non-null feature then adds its own, and the
			// returned collection is passed on each time so the entries build up.
			current = base.ReferencedFeatures(current);

			GdtAppliedFeature gdtAppliedFeature1 = m_pGdtAppliedFeature1;

			if (gdtAppliedFeature1 != null)
			{
				current = gdtAppliedFeature1.ReferencedFeatures(current);
			}

			GdtAppliedFeature gdtAppliedFeature2 = m_pGdtAppliedFeature2;

			if (gdtAppliedFeature2 != null)
			{
				current = gdtAppliedFeature2.ReferencedFeatures(current);
			}

			return current;
		}
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			// Follows the same chaining as ReferencedFeatures, for annotations.
			current = base.ReferencedAnnotations( current );

			// referenced objects
			if (GetFeature1() != null)
			{
				current = GetFeature1().ReferencedAnnotations( current );
			}
			if (GetFeature2() != null)
			{
				current = GetFeature2().ReferencedAnnotations(current);
			}
			return current;
		}

		/// <summary>
		/// Returns false on a version mismatch or a failed base load. Missing or null collections
		/// leave the flag and features unchanged and still return true.
		/// </summary>
		[ComVisible(false)]
		public override Boolean LoadObject(
			int version,
			GdtPersistancePairCollection integers,
			GdtPersistancePairCollection doubles,
			GdtPersistancePairCollection strings,
			GdtPersistancePairCollection features,
			GdtPersistancePairCollection annotations,
			GdtPersistancePairCollection relatedobjects)
		{
			// only accept our version	
			if (version != m_version)
				return false;


			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				return false;

			int nFound = 0;

			for (int i = 0; integers != null && (i < integers.Count); i++)
			{
				GdtPersistancePair ppC = integers[i];
				if (ppC.Name.CompareTo("ThruPoint") == 0)
				{
					nFound++;
					// The unboxing cast requires the entry to hold an int, and any nonzero value
					// loads as true.
					ThruPoint = ((int)ppC.NamedObject == 0) ? false : true;
				}
				if (nFound >= 1)
					break;
			}
			// The counter is reset so the feature scan counts its own matches.
			nFound = 0;

			for (int i = 0; relatedobjects != null && (i < relatedobjects.Count); i++)
			{
				GdtPersistancePair pp = relatedobjects[i];
				if (pp.Name.CompareTo("Feature1") == 0)
				{
					nFound++;
					// A value that is not a GdtAppliedFeature becomes null through the as cast and
					// clears that feature.
					SetFeature1(pp.NamedObject as GdtAppliedFeature);
				}
				else
					if (pp.Name.CompareTo("Feature2") == 0)
					{
						nFound++;
						SetFeature2(pp.NamedObject as GdtAppliedFeature);
					}
				// The counter counts every matching entry, so the scan ends after any two matches.
				if (nFound >= 2)
					break;
			}
			return true;
		}
		#endregion // ReferencedFeatures ReferencedAnnotations LoadObject

		#endregion		// interface IGdtPersistance

		[Description("A string describing the object type")]
		public override String ToString()
		{
			// Returns a localized display name from the resource table, not the feature data.
			return Module1.ResourceString("IDS_TANGENTCIRCLE");
		}
	}
} // namespace MidaVex.GdtAnalysis

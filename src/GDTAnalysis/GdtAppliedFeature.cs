/*
 * Pairs one GdtFeature reference with an actual-or-nominal flag, and saves and restores that pair
 * through the IGdtPersistance methods. GetIntegers writes the flag as an integer named
 * ActualNominal, and GetFeatures writes the feature keyed by the text of its COM IUnknown pointer.
 * LoadObject reads both back and applies them together only when the flag entry is present.
 * ReferencedFeatures lets a caller gather the features reachable from this object into one shared
 * collection. Disposal only drops the feature reference and does not dispose the feature.
 */
using System;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// An applied feature object consisting of a feature
    /// and actual nominal property.
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true), System.ComponentModel.Description("An applied feature object consisting of a feature and actual nominal property."), Guid("0B7D6817-B965-40CF-86F7-59CD738823AA"), CLSCompliant(true), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class GdtAppliedFeature : IGdtPersistance, System.IDisposable
	{
		// Constructor
		public GdtAppliedFeature()
		{
			// Default state is no feature and the flag Actual, until SetAppliedFeature or
			// LoadObject fills it in.
			m_pGdtFeature = null;
			m_GdtActualNominal = GdtActualNominal.Actual;
		}

		// Constructor
		public GdtAppliedFeature(GdtFeature feature, GdtActualNominal actnom)
		{
			m_pGdtFeature = feature;
			m_GdtActualNominal = actnom;
		}

		// Property to return the feature.
		[System.ComponentModel.Description("Returns the feature.")]public GdtFeature Feature{get{return m_pGdtFeature;}}

		// Enum property to return the actual nominal property.
		[System.ComponentModel.Description("The ActualNominal property")]public GdtActualNominal ActualNominal{get{return m_GdtActualNominal;}}

		// Method to set the applied feature.
		[System.ComponentModel.Description("Method to set the applied feature.")]
		public void SetAppliedFeature(GdtFeature feature, GdtActualNominal actnom)
		{
			m_pGdtFeature = feature;
			m_GdtActualNominal = actnom;
		}


		[System.Runtime.InteropServices.ComVisible(false)]
		public virtual int GetVersion()
		{
			return m_version;
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public virtual GdtPersistancePairCollection GetStrings()
		{
			GdtPersistancePairCollection pPersistancePairCollection = new GdtPersistancePairCollection();

			return pPersistancePairCollection;
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public virtual GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection pPersistancePairCollection = new GdtPersistancePairCollection();

			// The enum is boxed as its int value so it sits with the other integer pairs;
			// LoadObject casts it back when it finds the same name.
			ValueType actnom = (int)ActualNominal;
			pPersistancePairCollection.Add(new GdtPersistancePair("ActualNominal", actnom));

			return pPersistancePairCollection;
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public virtual GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection pPersistancePairCollection = new GdtPersistancePairCollection();

			return pPersistancePairCollection;
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public virtual GdtPersistancePairCollection GetFeatures()
		{
			GdtPersistancePairCollection pPersistancePairCollection = new GdtPersistancePairCollection();

			if(Feature!=null)
			{
				// GetIUnknownForObject adds a COM reference, so Release right after the key is
				// built keeps the count balanced; only the pointer's text is kept, as the pair's
				// name.
				IntPtr ip = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(Feature);
				pPersistancePairCollection.Add(new GdtPersistancePair(ip.ToString(), Feature));
				System.Runtime.InteropServices.Marshal.Release(ip);
			}
			
			return pPersistancePairCollection;
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public virtual GdtPersistancePairCollection GetAnnotations()
		{
			GdtPersistancePairCollection pPersistancePairCollection = new GdtPersistancePairCollection();

			return pPersistancePairCollection;
		}


		[System.Runtime.InteropServices.ComVisible(false)]
		public virtual GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection pPersistancePairCollection = new GdtPersistancePairCollection();

			return pPersistancePairCollection;
		}


		[System.Runtime.InteropServices.ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			if(m_pGdtFeature != null)
			{
				// Looks for this feature in the collection using Equals on each pair's object, and
				// stops at the first match.
				bool bfound = false;
				for (int i=0;i<current.Count;i++)
				{
					if(current[i].NamedObject.Equals(m_pGdtFeature))
						bfound = true;

					if(bfound)
						break;
				}

				if(m_pGdtFeature != null)
				{
					// Appended with the same IUnknown-text key and reference balancing as
					// GetFeatures.
					IntPtr ip = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(m_pGdtFeature);
					current.Add(new GdtPersistancePair(ip.ToString(), m_pGdtFeature));
					System.Runtime.InteropServices.Marshal.Release(ip);
				}
				// The feature's own references are walked only when it was not already listed, so
				// a feature reached twice is not walked a second time.
				if(!bfound)
					current = m_pGdtFeature.ReferencedFeatures(current);
			}
			return current;
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return current;
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool LoadObject(int version, GdtPersistancePairCollection integers,GdtPersistancePairCollection doubles,GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{

			// Only version 1 data is accepted; any other version returns false and leaves the
			// fields unchanged.
			if(version != m_version)
				return false;

			int num = 0;
			int i=0;
			int nummatch;
			GdtPersistancePair pPair;
			
			// Stays Actual unless an ActualNominal entry is found; the loop takes the first such
			// entry and then stops.
			GdtActualNominal actnom = GdtActualNominal.Actual;
			for (i=0;integers != null && i<integers.Count;i++)
			{
				pPair = integers[i];

				if(pPair.Name.CompareTo("ActualNominal")==0)
				{
					num++;
					actnom = (GdtActualNominal)pPair.NamedObject;
				}
				if(num >= 1) break;
			}

			nummatch = 0;
			// Only the first feature pair is examined. It is applied only when the flag was found
			// (num is 1) and its object is non-null, and an object that is not a GdtFeature
			// becomes a null feature through the as cast. Example: integers with no ActualNominal
			// entry leave both fields as they were, yet the method still returns true.
			for (i=0;features != null && i<features.Count;i++)
			{
				pPair = features[i];
				nummatch++;
				if(num==1 && pPair.NamedObject!=null)
					SetData(pPair.NamedObject as GdtFeature, actnom);
				if(nummatch >= 1) break;
			}
			return true;
		}


		/////////////////////////////////////
		//private

		private static int m_version = 1;
		private GdtFeature m_pGdtFeature;
		private GdtActualNominal m_GdtActualNominal;

		private void Cleanup() 
		{
			ReleaseFeature();
		}
	
		/// <summary>
		/// Clears the reference only; the feature object itself is not disposed here.
		/// </summary>
		private void ReleaseFeature() 
		{
			
			m_pGdtFeature = null;
			
		}
	
		private void SetData(GdtFeature feat, GdtActualNominal actnom)
		{
			m_pGdtFeature = feat;
			m_GdtActualNominal = actnom;
		}
		

		#region IDisposable Members
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches end in ReleaseFeature, because this class holds no native resource of
			// its own.
			if(disposing)
			{
				Cleanup();
			}
			else
			{
				ReleaseFeature();
			}
		}
		
		public void Dispose()
		{
			Dispose(true);
			// Calling SuppressFinalize after an explicit Dispose stops any finalizer from running
			// for this object.
			System.GC.SuppressFinalize(this);
		}

		#endregion

	}
}

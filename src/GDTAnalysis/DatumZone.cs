using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;


namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A collection of DatumZone objects.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[CLSCompliant(true)]
	[Guid("0B7FA7A4-0BFD-47C3-9ED4-ED3777BF880A")]
	[Description("A collection of DatumZone objects.")]
    public class DatumZoneCollection : CollectionBase
    {
        /// <summary>
        /// Returns an item at a given index.
        /// </summary>
        /// <param name="index">0-based index.</param>
        /// <returns>A datum zone.</returns>
		[Description("Returns an item at a given index.")]
        public virtual DatumZone this[int index]
        {
            // Index must lie between 0 and Count - 1, or ArgumentOutOfRangeException is thrown.
            // Going through InnerList bypasses the CollectionBase On* hooks.
            get { return (DatumZone)InnerList[index]; }
            set { InnerList[index] = value; }
        }

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        /// <param name="dat">An item to add.</param>
        /// <returns>The 0-based index of the added item.</returns>
		[Description("Adds an item to the collection.")]
        public int Add(DatumZone dat)
        {
            // Returns the new item's position. Null and duplicate items are accepted.
            return InnerList.Add(dat);
        }

        /// <summary>
        /// Copies a DatumZone to the specified index.
        /// </summary>
        /// <param name="dats">A collection of datum zone.</param>
        /// <param name="index">0-based index to copy to.</param>
		[Description("Copies a DatumZone to the specified index.")]
        public void CopyTo(DatumZoneCollection dats, int index)
        {
            
            Array myArr = Array.CreateInstance(typeof(DatumZone), Math.Max(dats.Count, this.Count + index));

            for (int i = 0; i < dats.Count; i++)
            {
                myArr.SetValue(dats[i], i);
            }

            this.List.CopyTo(myArr, index);
            dats.Clear();

            for (int j = 0; j < myArr.Length; j++)
            {
                dats.Add((DatumZone)myArr.GetValue(j));
            }
        }

        /// <summary>
        /// Inserts a DatumZone at the specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
		[Description("Inserts a DatumZone at the specified index.")]
        public void Insert(int index, DatumZone value)
        {
            // Index may equal Count, which appends the item. Any larger index throws
            // ArgumentOutOfRangeException.
            InnerList.Insert(index, value);
        }

        /// <summary>
        /// Returns the index of a DatumZone.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
		[Description("Returns the index of a DatumZone.")]
        public int IndexOf(DatumZone value)
        {
            // Returns -1 when the item is absent. Items are matched with Equals.
            return InnerList.IndexOf(value);
        }

        /// <summary>
        /// True if DatumZone is contained in collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
		[Description("True if DatumZone is contained in collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Contains(DatumZone value)
        {
            return InnerList.Contains(value);
        }

        /// <summary>
        /// Removes a DatumZone from the collection.
        /// </summary>
        /// <param name="value"></param>
		[Description("Removes a DatumZone from the collection.")]
        public void Remove(DatumZone value)
        {
            // Removes only the first match. Does nothing if the item is absent.
            InnerList.Remove(value);
        }
    }


    /// <summary>
    /// A Datum Zone
    /// </summary>
    [Guid("04A8D316-3BB8-49A0-8AD0-F9E5B9B04A4D")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [CLSCompliant(true)]
    [Description("A Datum Zone")]
    public class DatumZone : IDisposable
    {
        /// <summary>
        /// Holds the feature and its deviation. Both are fixed at construction, and only Dispose
        /// clears the feature.
        /// </summary>
        private GdtFeature	m_pGdtFeature = null;
        private double		m_dZoneDeviation;

        /// <summary>
        /// The feature may be null, and the deviation is stored unchanged.
        /// </summary>
        public DatumZone(GdtFeature feature, double ZoneDeviation)
        {
            m_pGdtFeature = feature;
            m_dZoneDeviation = ZoneDeviation;
        }

        /// <summary>
        /// The feature corresponding to the datum zone deviation.
        /// </summary>
        [Description("The feature corresponding to the datum zone deviation.")]
        public GdtFeature Feature
        {
            get
            {
                return m_pGdtFeature;
            }
        }

        /// <summary>
        /// The zone deviation for the datum.  Negative if within the zone, positive if zone is violated.
        /// </summary>
        [Description("The zone deviation for the datum.  Negative if within the zone, positive if zone is violated.")]
        public double ZoneDeviation
        {
            get
            {
                return m_dZoneDeviation;
            }
        }


        #region SafeDispose
        private void SafeDispose()
        {
            SafeFinalize();
        }

        /// <summary>
        /// Only drops the feature reference. The feature object itself is not disposed here.
        /// </summary>
        private void SafeFinalize()
        {
            m_pGdtFeature = null;
        }
        #endregion 

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both paths do the same thing, because the only state here is one managed reference.
            if (disposing)
                SafeDispose();
            else
            {
                SafeFinalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared in this class, so the call matters only for a derived class
            // that declares one.
            GC.SuppressFinalize(this);
        }


    }
}

using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A collection of <see cref="CompositeSurfaceProfileSubsequentTier"/> objects returned from a <see cref="GdtCompositeSurfaceProfile"/>.
	/// </summary>
	[Guid("3AF32FB5-079B-4d5f-8E03-7F86B447F1A4")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("A collection of CompositeSurfaceProfileSubsequentTier objects returned from a GdtCompositeSurfaceProfile.")]
	[CLSCompliant(true)]
	public class CompositeSurfaceProfileSubsequentTierCollection : System.Collections.CollectionBase, IGdtPersistance
	{
		/// <summary>
		/// Version written by GetVersion and required by LoadObject; a stored record with any other
		/// version is rejected.
		/// </summary>
		private static int m_version = 1;

		/// <summary>
		/// The <see cref="CompositeSurfaceProfileSubsequentTier"/> object at the specified index in the collection.
		/// </summary>
		public virtual CompositeSurfaceProfileSubsequentTier this[int index] { get { return (CompositeSurfaceProfileSubsequentTier)this.InnerList[index]; } set { this.InnerList[index] = value; } }

		/// <summary>
		/// Adds a composite position tier to the collection.
		/// </summary>
		[Description("Adds a composite position tier to the collection.")]
		public int Add( CompositeSurfaceProfileSubsequentTier tier )
		{
			return InnerList.Add( tier );
		}

		/// <summary>
		/// Copies a composite position tier to the specified index.
		/// </summary>
		[Description("Copies a composite position tier to the specified index.")]
		public void CopyTo( CompositeSurfaceProfileSubsequentTierCollection tiers, int index )
		{
			// The temporary array is sized to the larger of Count + index and the target's count,
			// so the target's own items always fit. For example, with 3 items here and index 2, the array
			// holds 5: target items at 0 and 1, this collection's items at 2 to 4.
			var arr = System.Array.CreateInstance( typeof( CompositeSurfaceProfileSubsequentTier ), Math.Max( Count + index, tiers.Count ) );
			int i;
			
			// Keeps the target's existing items in front of the copied range. Items at or beyond
			// index are overwritten by the copy below.
			for ( i = 0; i < tiers.Count; i++ )
				arr.SetValue( tiers[i], i );

			// This collection's items are placed starting at index, after the target's items were
			// laid down.
			List.CopyTo( arr, index );

			// The target is emptied and then rebuilt from the array, so it ends with exactly
			// arr.Length entries. Slots the target never filled are added as null.
			tiers.Clear();

			for ( i = 0; i < arr.Length; i++ )
				tiers.Add((CompositeSurfaceProfileSubsequentTier)arr.GetValue( i ));
		}

		/// <summary>
		/// Returns the index for a composite position tier index.
		/// </summary>
		[Description("Returns the index for a composite position tier index.")]
		public int IndexOf ( CompositeSurfaceProfileSubsequentTier value )
		{
			return( InnerList.IndexOf( value ) );
		}

		/// <summary>
		/// Inserts a composite position tier at the specified index.
		/// </summary>
		[Description("Inserts a composite position tier at the specified index.")]
		public void Insert ( int index, CompositeSurfaceProfileSubsequentTier value )
		{
			InnerList.Insert( index, value );
		}

		/// <summary>
		/// True if the composite position tier index is contained in the collection.
		/// </summary>
		[Description("True if the composite position tier index is contained in the collection.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Contains ( CompositeSurfaceProfileSubsequentTier value )
		{
			return( InnerList.Contains( value ) );
		}

		/// <summary>
		/// Removes a composite position tier from the collection.
		/// </summary>
		[Description("Removes a composite position tier from the collection.")]
		public void Remove( CompositeSurfaceProfileSubsequentTier value )
		{
			InnerList.Remove( value );
		}

		#region IGdtPersistance

		/// <summary>
		/// Get the current version of the object so it can be saved to a database.
		/// </summary>
		[ComVisible(false)]
		public virtual int GetVersion()
		{
			return( m_version );
		}

		/// <summary>
		/// Get the strings contained in the object that needs to be saved to a database.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetStrings()
		{
			// The collection stores none of its own values. Its tiers are restored through
			// relatedobjects in LoadObject.
			return( new GdtPersistancePairCollection() );
		}

		/// <summary>
		/// Get the integers contained in the object that needs to be saved to a database.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetIntegers()
		{
			return( new GdtPersistancePairCollection() );
		}

		/// <summary>
		/// Get the doubles contained in the object that needs to be saved to a database.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetDoubles()
		{
			return( new GdtPersistancePairCollection() );
		}

		/// <summary>
		/// Get the features contained in the object that needs to be saved to a database.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetFeatures()
		{
			return (new GdtPersistancePairCollection());
		}

		/// <summary>
		/// Get the annotations contained in the object that needs to be saved to a database.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetAnnotations()
		{
			return( new GdtPersistancePairCollection() );
		}

		/// <summary>
		/// Get the tiers, saved as related objects in list order, which is where LoadObject reads
		/// them.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection pairs = new GdtPersistancePairCollection();
			for ( int i = 0; i < this.Count; i++ )
				pairs.Add( new GdtPersistancePair( "SubsequentTier", this[i] ) );
			return( pairs );
		}

		/// <summary>
		/// Get the features contained in the object defined by other objects.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedFeatures( GdtPersistancePairCollection current )
		{
			return( current );
		}

		/// <summary>
		/// Get the annotations contained in the object defined by other objects.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedAnnotations( GdtPersistancePairCollection current )
		{
			return( current );
		}

		/// <summary>
		/// Assign persisted data obtained from a database load to the existing instance.
		/// </summary>
		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool LoadObject( int version, MidaVex.GdtAnalysis.GdtPersistancePairCollection integers, MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles,
		                                MidaVex.GdtAnalysis.GdtPersistancePairCollection strings, MidaVex.GdtAnalysis.GdtPersistancePairCollection features,
				                        MidaVex.GdtAnalysis.GdtPersistancePairCollection annotations, MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedobjects )
		{
			// Only the current version is accepted. Returning false leaves the collection
			// untouched.
			if ( version != m_version )
				return( false );

			// A null relatedobjects is treated as empty, and the load still succeeds.
			for ( int i = 0; relatedobjects != null && i < relatedobjects.Count; ++i )
			{
				GdtPersistancePair pair = relatedobjects[i];

				// Pairs without an object are skipped. The pair name is never checked, so every
				// non-null object is taken as a tier.
				if ( pair.NamedObject != null )
				{
					// This direct cast throws if the object is of any other type, so the null
					// check on the next line only guards the cast's result.
					CompositeSurfaceProfileSubsequentTier tier = (CompositeSurfaceProfileSubsequentTier)pair.NamedObject;
					if ( tier != null ) this.Add( tier );
				}
			}

			return( true );
		}

		#endregion
	}
}

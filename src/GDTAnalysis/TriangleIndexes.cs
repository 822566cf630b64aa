using System;
using System.Runtime.InteropServices;
using MidaVex.Geometry;
using System.ComponentModel;

using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// An object containing the indexes defining a triangle.
	/// </summary>
	[Description("An object containing the indexes defining a triangle.")]
	[System.Runtime.InteropServices.ClassInterface( System.Runtime.InteropServices.ClassInterfaceType.AutoDual )]
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("E055F7F7-E3C1-4528-B6C9-A59533C66097")]
	[CLSCompliant(true)]
	public partial class TriangleIndexes : IDisposable
	{
		/// <summary>
		/// This points to the native triangle created in each constructor. NonSerialized keeps the
		/// raw pointer out of serialized state.
		/// </summary>
		[NonSerialized]
		unsafe private CTriangleIndexes * m_pCTriangleIndexes;

		unsafe public TriangleIndexes()
		{
			m_pCTriangleIndexes = CTriangleIndexes.@new();
		}

		unsafe public TriangleIndexes( Int32 index1, Int32 index2, Int32 index3  )
		{
			m_pCTriangleIndexes = CTriangleIndexes.@new();
			// The indexes are set only after the native object exists, because SetIndexes works on
			// it.
			this.SetIndexes( index1, index2, index3 );
		}

		[Description("Sets the three indexes of the triangle.")]
		unsafe public void SetIndexes( Int32 index1, Int32 index2, Int32 index3 )
		{
			if ( m_pCTriangleIndexes != null ) {
				m_pCTriangleIndexes->SetIndexes( index1, index2, index3 );
			}
		}

		#region CleanUp Methods

		private void CleanUpManaged()
		{
			CleanUpUnmanaged();
		}

		unsafe private void CleanUpUnmanaged()
		{
			Module1.delete( m_pCTriangleIndexes, (ulong)sizeof( CTriangleIndexes ) );
			m_pCTriangleIndexes = null;
		}
 
		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="TriangleIndexes"/>
		/// and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources;
		/// <see langword="false"/> to release only unmanaged resources.</param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose(bool disposing)
		{
			// Managed cleanup goes on to release unmanaged cleanup too. The finalizer path calls
			// only the unmanaged part.
			if ( disposing ) {
				CleanUpManaged();
			}
			else {
				CleanUpUnmanaged();
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="TriangleIndexes"/>
		/// and optionally releases the managed resources.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		#endregion
	}
}

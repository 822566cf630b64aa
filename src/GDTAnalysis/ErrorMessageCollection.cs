/*
 * Exposes a snapshot of the native unqueued-error queue as a list of ErrorMessage objects. The
 * constructor fills it through Update, and Update can be called again to refresh it. The list has
 * no public way to add, set or insert items, and Dispose has no native resource to release.
 */
using System;
using System.Collections;

namespace MidaVex.GdtAnalysis {
   /// <summary>
   /// ErrorMessage collection.
   /// </summary>
   [System.ComponentModel.Description("A collection of ErrorMessage objects.")]
   [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
   [System.Runtime.InteropServices.Guid("90BDF802-266E-4514-BC80-31B233FC91D8")]
   [System.CLSCompliant(true)]
   [System.Runtime.InteropServices.ComVisible(true)]
   public partial class ErrorMessageCollection : CollectionBase, IDisposable {
      public ErrorMessageCollection(){
         Update();
      }
      public virtual ErrorMessage this[int index] { 
         // Getter only, so entries cannot be replaced by index; an index out of range throws
         // ArgumentOutOfRangeException.
         get{ return (ErrorMessage)InnerList[index];} 
      }
      [System.ComponentModel.Description("Returns the index for an error message.")]
      public int IndexOf(ErrorMessage value) { return InnerList.IndexOf(value); }
      [System.ComponentModel.Description("True if error is contained in the collection.")]
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      public bool Contains(ErrorMessage value) { return InnerList.Contains(value); }

      /// <summary>
      /// Refills the list from the process-wide queue of the messages that commands reported
      /// without a queue of their own, oldest first.
      /// </summary>
      internal unsafe void Update()
      {
         // Clearing first stops repeated Update calls from adding duplicate entries.
         InnerList.Clear();
         global::GDTAnalysis.CCommandErrorQueue* queue = Module1.UnqueuedErrors();
         // The count is read once, so messages queued while the loop runs are not picked up until
         // the next Update.
         int count = queue->GetCount();
         for (int i = 0; i < count; i++)
         {
            ErrorMessage message = new ErrorMessage();
            // Each queue entry is copied into its own new ErrorMessage.
            message.SetErrorMessage(queue->GetAt(i), false);
            InnerList.Add(message);
         }
      }

      private void ReleaseManaged()
      {
         ReleaseNative();
         return;
      }

      /// <summary>
      /// The collection holds no native pointer, so both Dispose paths have nothing to free.
      /// </summary>
      private void ReleaseNative()
      {
            return;
      }

      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
      {
         if (disposing)
            {
            ReleaseManaged();
            }
         else
            {
            ReleaseNative();
            }

      }

      public void Dispose(){
         Dispose(true);
         System.GC.SuppressFinalize(this);
      }
   }
}

/*
 * Event data that carries one item of type T, read-only to outside callers. Code in the same
 * assembly can fill in or replace the item after construction through SetItem.
 */
using System;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// MedicalViewerCollectionEventArgs event.
   /// </summary>
   [Serializable]
   public class MedicalViewerCollectionEventArgs<T> : EventArgs
   {
      [System.Reflection.Obfuscation(Exclude = true)]
      private T _item;

      #region Public Properties

      /// <summary>
      /// Gets the item.
      /// </summary>
      public T Item
      {
         get { return _item; }
      }
      #endregion

      #region Internal Methods

      /// <summary>
      /// After the parameterless constructor, Item stays default(T), which is null for reference
      /// types, until this is called.
      /// </summary>
      internal void SetItem(T item)
      {
         _item = item;
      }
      #endregion

      #region Constructor

      /// <summary>
      /// Constructor.
      /// </summary>
      public MedicalViewerCollectionEventArgs()
      {
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      public MedicalViewerCollectionEventArgs(T item)
      {
         _item = item;
      }
      #endregion
   }
}

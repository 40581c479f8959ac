namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents the collection of provider/receiver pairs
   /// </summary>
   public class MedicalViewerSynchronization
   {
      private MedicalViewerBaseCell _parent;
      internal MedicalViewerSynchronizationObjectCollection<MedicalViewerSynchronizationObject> _objects;

      /// <summary>
      /// Internal constructor that binds the collection to a cell. InitActionsCollection needs
      /// _parent to be set.
      /// </summary>
      internal MedicalViewerSynchronization(MedicalViewerBaseCell parent)
      {
         this._parent = parent;
      }

      /// <summary>
      /// Constructs a new collection of provider/receiver pairs
      /// </summary>
      public MedicalViewerSynchronization()
      {

      }

      /// <summary>
      /// Must run after the parent is set: the handlers are taken from _parent, and a null parent
      /// throws.
      /// </summary>
      internal void InitActionsCollection()
      {
         this._objects = new MedicalViewerSynchronizationObjectCollection<MedicalViewerSynchronizationObject>();
         this._objects.SetCollectionParent(_parent);
         _objects.ItemAdded += _parent.SynchronizationObjectAdded;
         _objects.ItemRemoved += _parent.SynchronizationObjectRemoved;
      }

      /// <summary>
      /// Gets the collection of the provider/receiver pairs
      /// </summary>
      public MedicalViewerSynchronizationObjectCollection<MedicalViewerSynchronizationObject> Objects
      {
         get
         {
            return this._objects;
         }
      }
   }
}

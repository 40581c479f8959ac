using System;
using Leadtools.Annotations.Automation;
using Leadtools.Annotations.Designers;
using Leadtools.MedicalViewer;
using Leadtools.Annotations.Engine;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents the information used by the medical viewer for custom annotation interaction.
   /// </summary>
   internal class MedicalViewerCustomAnnotationData
   {
      public AnnEditDesigner EditDesigner;
      public AnnDrawDesigner DrawDesigner;
      public AnnObject AnnObject;
      public MedicalViewerActionType ActionType;

      #region Public member functions

      /// <summary>
      /// The designers and object are left null and filled in later.
      /// </summary>
      public MedicalViewerCustomAnnotationData(MedicalViewerActionType actionType)
      {
         ActionType = actionType;
      }
      #endregion
   }

   /// <summary>
   /// Represents the parameters used when a MedicalViewerCustomAnnotationRequested event is raised which represents a creation, modification, selection, or deletion of a custom annotation.
   /// </summary>
   public class MedicalViewerCustomAnnotationArgs: EventArgs
   {
      private MedicalViewerActionType _action;
      private AnnDrawDesigner _drawDesigner;
      private AnnEditDesigner _editDesigner;
      private AnnObject _annObject;
      private MedicalViewerCustomAnnotationRequestedObject _requestedObject;

      /// <summary>
      /// Constructor for the MedicalViewerCustomAnnotationArgs class.
      /// </summary>
      /// <param name="action">The type of action that raised the event.</param>
      /// <param name="requestedObject">The custom annotation object that was created, deleted, or selected.</param>
      public MedicalViewerCustomAnnotationArgs(MedicalViewerActionType action, MedicalViewerCustomAnnotationRequestedObject requestedObject)
      {
         // The action and requested object are fixed when the event is built; the designers and
         // annotation object are filled in by the handler.
         _action = action;
         _requestedObject = requestedObject;
      }

      /// <summary>
      /// Gets or sets the draw designer that when set, the medical viewer uses to interact with that custom annotation.
      /// </summary>
      public AnnDrawDesigner DrawDesigner
      {
         get { return _drawDesigner; }
         set { _drawDesigner = value; }
      }

      /// <summary>
      /// Gets or sets the edit designer that, when set, the medical viewer uses to interact with that custom annotation.
      /// </summary>
      public AnnEditDesigner EditDesigner
      {
         get { return _editDesigner; }
         set { _editDesigner = value; }
      }

      /// <summary>
      /// Gets or sets the annotation object for the designers the user creates.
      /// </summary>
      public AnnObject AnnotationObject
      {
         get { return _annObject; }
         set { _annObject = value; }
      }

      /// <summary>
      /// Gets the action that triggered the event.
      /// </summary>
      public MedicalViewerActionType AnnotationAction
      {
         get { return _action; }
      }

      /// <summary>
      /// Gets the custom annotation that was created, deleted, or selected, and which triggered the event.
      /// </summary>
      public MedicalViewerCustomAnnotationRequestedObject RequestedObject
      {
         get { return _requestedObject; }
      }
   }
}

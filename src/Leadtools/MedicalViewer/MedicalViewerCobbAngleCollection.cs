using System.Collections.Generic;
using System.Reflection;
using Leadtools.Annotations.Engine;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents a strongly typed collection of MedicalViewerCobbAngle for the subcell. This class provides additional functionality for adding, removing and inserting MedicalViewerCobbAngle objects to the subcell.
   /// </summary>
   [System.Reflection.DefaultMember("Item")]
   public class MedicalViewerCobbAngleCollection<T> : MedicalViewerCollection<MedicalViewerCobbAngle>
      where T : MedicalViewerCobbAngle
   {
      internal MedicalViewerSubCell _parent;

      /// <summary>
      /// Gets the MedicalViewerSubCell that the object belongs to.
      /// </summary>
      public MedicalViewerSubCell Parent
      {
         get
         {
            return _parent;
         }
         internal set
         {
            _parent = value;
         }
      }

      /// <summary>
      /// Removes a line from a Cobb angle.
      /// </summary>
      /// <param name="line">The line to be removed.</param>
      internal void RemoveLineIfAssigned(AnnPolylineObject line)
      {
         // A detached collection keeps lines shared between angles, because nothing is removed.
         if (_parent != null)
         {
            MedicalViewerCobbAngle removeAngle = null;
            bool needToRemove = false;

            // At most one angle is removed per call, the first that uses the line; the removal
            // waits until the loop is over so the collection is not changed while it is being
            // enumerated.
            foreach (MedicalViewerCobbAngle angle in this)
            {
               if (angle.Line1 == line || angle.Line2 == line)
               {
                  needToRemove = true;
                  removeAngle = angle;
                  break;
               }
            }

            if (needToRemove)
            {
               this.Remove(removeAngle);
            }
         }
      }

      /// <summary>
      /// Adds a Cobb angle to the collection. If either of the lines to be used is already assigned to another Cobb angle, it is removed from the first angle to be assigned to the new angle.
      /// </summary>
      /// <param name="item">The item being added to the collection.</param>
      public override void Add(MedicalViewerCobbAngle item)
      {
         // Both lines are cleared from older angles before the item is added, so a line normally
         // belongs to only one angle in this collection.
         RemoveLineIfAssigned(item.Line1);
         RemoveLineIfAssigned(item.Line2);

         base.Add(item);
         // Calculate runs after base.Add, because the ItemAdded handler is what sets Parent, and
         // Calculate does nothing while Parent is null.
         if (item.NeedsRecalculation)
         {
            item.Calculate();
         }
      }

      /// <summary>
      /// Inserts a Cobb angle into the collection. If either of the lines to be used is already assigned to another Cobb angle, it is removed from the first angle to be assigned to the new angle.
      /// </summary>
      /// <param name="index">The index at which the angle needs to be inserted.</param>
      /// <param name="item">The item being inserted.</param>
      public override void Insert(int index, MedicalViewerCobbAngle item)
      {
         RemoveLineIfAssigned(item.Line1);
         RemoveLineIfAssigned(item.Line2);

         // As in Add, the angle is calculated once the ItemAdded handler has set Parent.
         base.Insert(index, item);
         item.Recalculate();
      }

      /// <summary>
      /// Adds an array of MedicalViewerCobbAngles to the collection.
      /// </summary>
      /// <param name="cobbAngleArray">An array of MedicalViewerCobbAngles to be added.</param>
      public override void AddRange(ICollection<MedicalViewerCobbAngle> cobbAngleArray)
      {
         // Each element goes through Add, so the rules on shared lines and recalculation apply to
         // every element in turn.
         foreach (var angle in cobbAngleArray)
         {
            this.Add(angle);
         }
      }
   }
}

using Leadtools.Annotations.Engine;

namespace Leadtools.Annotations.Designers
{
   /// <summary>
   /// Edits an object in its container with the left button: dragging a thumb (one of the
   /// object's points) moves that point, dragging the rotate gripper or dragging with the rotate
   /// modifier key turns the object about its centre, and dragging the object moves it. Each drag
   /// is one undo step of the control's automation.
   /// </summary>
   public class AnnEditDesigner : AnnDesigner
   {
      // Distance of the rotate gripper above the object, in control pixels.
      private const double RotateGripperDistance = 20;
      private const int NoDrag = -3, MoveDrag = -2, RotateDrag = -1;

      private int _drag = NoDrag;
      private LeadPointD _lastPoint;

      public AnnEditDesigner(IAnnAutomationControl automationControl, AnnContainer container, AnnObject annObject)
         : base(automationControl, container, annObject)
      {
         ShowThumbs = true;
         UseRotateThumbs = true;
         ThumbsHitTestBuffer = 3;
      }

      /// <summary>
      /// When false the thumbs are hidden and cannot be dragged; the object can still be moved.
      /// </summary>
      public bool ShowThumbs { get; set; }

      public bool UseRotateThumbs { get; set; }

      /// <summary>
      /// Resizing a rectangle keeps its width to height ratio.
      /// </summary>
      public bool MaintainAspectRatio { get; set; }

      public AnnKeys RotateModifierKey { get; set; }

      /// <summary>
      /// How near (in control pixels) the pointer must be to a thumb to grab it.
      /// </summary>
      public int ThumbsHitTestBuffer { get; set; }

      /// <summary>
      /// The rotate gripper in container coordinates: centred above the object's bounds.
      /// </summary>
      public LeadPointD GetRotateGripper()
      {
         LeadRectD bounds = TargetObject.Bounds;
         return LeadPointD.Create(bounds.X + bounds.Width / 2, bounds.Y - ToContainer(RotateGripperDistance));
      }

      public override void Cancel()
      {
         _drag = NoDrag;
         End();
      }

      public override bool OnPointerDown(AnnContainer sender, AnnPointerEventArgs e)
      {
         if (e.Button != AnnMouseButton.Left || TargetObject == null)
            return false;
         LeadPointD point = Container.Mapper.PointToContainerCoordinates(e.Location);
         double buffer = ToContainer(ThumbsHitTestBuffer);
         _drag = NoDrag;
         if ((UseRotateThumbs && IsNear(point, GetRotateGripper(), buffer)) || (RotateModifierKey != AnnKeys.None && ((int)System.Windows.Forms.Control.ModifierKeys & (int)RotateModifierKey) == (int)RotateModifierKey))
            _drag = RotateDrag;
         for (int i = 0; ShowThumbs && _drag == NoDrag && i < TargetObject.Points.Count; i++)
         {
            if (IsNear(point, TargetObject.Points[i], buffer))
               _drag = i;
         }
         if (_drag == NoDrag && TargetObject.HitTestPoint(point, buffer))
            _drag = MoveDrag;
         if (_drag == NoDrag)
            return false;

         base.OnPointerDown(sender, e);
         if (Automation != null)
            Automation.SaveUndo(Container);
         _lastPoint = point;
         return true;
      }

      public override bool OnPointerMove(AnnContainer sender, AnnPointerEventArgs e)
      {
         if (_drag == NoDrag)
            return false;
         LeadPointD point = SnapPointToGrid(e.Location, true);
         if (_drag == MoveDrag)
         {
            TargetObject.Translate(point.X - _lastPoint.X, point.Y - _lastPoint.Y);
         }
         else if (_drag == RotateDrag)
         {
            LeadPointD center = TargetObject.RotateCenter;
            double angle = System.Math.Atan2(point.Y - center.Y, point.X - center.X) - System.Math.Atan2(_lastPoint.Y - center.Y, _lastPoint.X - center.X);
            TargetObject.Rotate(angle * 180 / System.Math.PI, center);
         }
         else
         {
            MoveThumb(_drag, point);
         }
         _lastPoint = point;
         Invalidate(TargetObject.Bounds);
         return true;
      }

      public override bool OnPointerUp(AnnContainer sender, AnnPointerEventArgs e)
      {
         if (_drag == NoDrag || e.Button != AnnMouseButton.Left)
            return false;
         base.OnPointerUp(sender, e);
         _drag = NoDrag;
         return true;
      }

      /// <summary>
      /// Moves one point; a rectangle's corner resizes it against the opposite corner.
      /// </summary>
      private void MoveThumb(int index, LeadPointD point)
      {
         AnnRectangleObject rectangle = TargetObject as AnnRectangleObject;
         if (rectangle == null || TargetObject.Points.Count != 4)
         {
            TargetObject.Points[index] = point;
            return;
         }

         LeadPointD opposite = TargetObject.Points[(index + 2) % 4];
         double width = point.X - opposite.X, height = point.Y - opposite.Y;
         LeadRectD old = rectangle.Rect;
         if (MaintainAspectRatio && old.Width > 0 && old.Height > 0)
         {
            double scale = System.Math.Max(System.Math.Abs(width) / old.Width, System.Math.Abs(height) / old.Height);
            width = System.Math.Sign(width) * old.Width * scale;
            height = System.Math.Sign(height) * old.Height * scale;
         }
         rectangle.Rect = LeadRectD.Create(System.Math.Min(opposite.X, opposite.X + width), System.Math.Min(opposite.Y, opposite.Y + height), System.Math.Abs(width), System.Math.Abs(height));
         // Keep dragging the same corner of the rebuilt rectangle.
         _drag = (width < 0 ? (height < 0 ? 0 : 3) : (height < 0 ? 1 : 2));
      }

      private static bool IsNear(LeadPointD a, LeadPointD b, double buffer)
      {
         return System.Math.Abs(a.X - b.X) <= buffer && System.Math.Abs(a.Y - b.Y) <= buffer;
      }

      private double ToContainer(double pixels)
      {
         return Container.Mapper.SizeToContainerCoordinates(LeadSizeD.Create(pixels, pixels)).Height;
      }
   }
}

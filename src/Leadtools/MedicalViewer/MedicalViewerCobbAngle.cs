using System;
using Leadtools.Annotations.Designers;
using Leadtools.Annotations.Automation;
using Leadtools.Annotations.Engine;

using System.Drawing;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents two lines that produce a Cobb angle, which is an angle drawn between two lines in the spine and is used to measure the total deformity of the spine. This angle is used to diagnosis and to track scoliosis, which is a side to side curvature of the spine that rotates the vertebra and ribs causing humps on the back and chest. The patient is then grouped according to the angle:
   /// Mild Scoliosis is 23 degrees or less
   /// Moderate Scoliosis is 23 to 35 degrees
   /// Severe Scoliosis is 35 degrees or more
   /// </summary>
   public class MedicalViewerCobbAngle
   {
      internal AnnPolylineObject _line1;
      internal AnnPolylineObject _line2;
      internal MedicalViewerSubCell _parent;
      internal bool _needsRecalculation;
      internal Color _backgroundColor;
      internal Color _borderColor;
      internal double _resultAngle;
      internal LeadPointD _startPoint1;
      internal LeadPointD _endPoint1;
      internal LeadPointD _startPoint2;
      internal LeadPointD _endPoint2;
      internal double _angle2;
      internal float _factor1;
      internal float _factor2;
      internal LeadPointD _intersectionPoint;
      internal LeadPointD _point1;
      internal LeadPointD _point2;

      /// <summary>
      /// Constructor for MedicalViewerCobbAngle class. Creates a Cobb angle using two lines. The lines' end points are used to create the intersection point used to draw the angle.
      /// </summary>
      public MedicalViewerCobbAngle(AnnPolylineObject line1, AnnPolylineObject line2)
      {
         _line1 = line1;
         _line2 = line2;
         _backgroundColor = Color.FromArgb(255, 255, 255, 255);
         _borderColor = Color.FromArgb(255, 0, 0, 0);
      }

      /// <summary>
      /// Gets the subcell to which the Cobb angle is attached.
      /// </summary>
      public MedicalViewerSubCell Parent
      {
         get { return _parent; }
         internal set { _parent = value; }
      }

      /// <summary>
      /// Gets or sets the first line to form the Cobb angle. If a line is being used in another Cobb angle, it is first removed from that angle, and then used for this one.
      /// </summary>
      public AnnPolylineObject Line1
      {
         get { return _line1; }
         set
         {
            // The new line is stored before the removal below; if the removal drops this same
            // angle from the collection, it keeps the new line but is no longer listed.
            _line1 = value;
            MedicalViewerSubCell subCell = Parent;
            if (subCell != null && subCell.CobbAngles != null)
            {
               subCell.CobbAngles.RemoveLineIfAssigned(value);
            }
            Calculate();
         }
      }

      /// <summary>
      /// Gets the calculated Cobb angle. Will return zero if the lines do not share a point.
      /// </summary>
      public double Angle
      {
         get { return _resultAngle; }
      }

      /// <summary>
      /// Gets or sets the background color used to paint the Cobb angle.
      /// </summary>
      public Color BackgroundColor
      {
         get { return _backgroundColor; }
         set
         {
            _backgroundColor = value;
            MedicalViewerSubCell subCell = Parent;
            // A repaint is only asked for when the subcell is attached to a cell; otherwise only
            // the colour is stored.
            if (subCell != null && subCell._parent != null)
            {
               subCell._parent.RefreshAnnotation();
            }
         }
      }

      /// <summary>
      /// Gets or sets the border color of the rectangle behind the Cobb angle, and the color of the two lines that form the angle.
      /// </summary>
      public Color BorderColor
      {
         get { return _borderColor; }
         set
         {
            _borderColor = value;
            MedicalViewerSubCell subCell = Parent;
            if (subCell != null && subCell._parent != null)
            {
               subCell._parent.RefreshAnnotation();
            }
         }
      }

      /// <summary>
      /// Gets or sets the second line to form the Cobb angle. If the line assigned is a part of another Cobb angle, it is first removed from that angle, and then used for this one.
      /// </summary>
      public AnnPolylineObject Line2
      {
         get { return _line2; }
         set
         {
            // The same order as Line1: the line is stored first, then any angle holding it is
            // removed from the subcell's collection, then the angle is recalculated.
            _line2 = value;
            MedicalViewerSubCell subCell = Parent;
            if (subCell != null && subCell.CobbAngles != null)
            {
               subCell.CobbAngles.RemoveLineIfAssigned(value);
            }
            Calculate();
         }
      }

      /// <summary>
      /// Gets or sets whether the angle needs to be recalculated when the lines are first assigned.
      /// </summary>
      internal bool NeedsRecalculation
      {
         // Reading this property sets the flag and always returns true, so each Add runs
         // Calculate.
         get { _needsRecalculation = true; return true; }
         set { _needsRecalculation = value; }
      }

      /// <summary>
      /// Gets the point where one of the line's extends passes the point where the two lines intersect.
      /// </summary>
      /// <param name="point1">The point to be extended to the intersection point.</param>
      /// <param name="angle">The angle used for the extension.</param>
      /// <param name="distance">The distance from the intersection point.</param>
      /// <param name="factor">The direction to extend the point.</param>
      internal LeadPointD GetPointExtension(LeadPointD point1, double angle, float distance, float factor)
      {
         // For example, a distance of 40 with factor -1 moves the point 40 units against the
         // line's direction.
         double distanceToUse = (double)distance * (double)factor;
         double cosAngle = Math.Cos(angle);
         double x = cosAngle * distanceToUse;
         double sinAngle = Math.Sin(angle);
         double y = sinAngle * distanceToUse;
         // The coordinates are narrowed to float before they are stored, so a little precision is
         // lost on large values.
         return new LeadPointD((float)(point1.X + x), (float)(point1.Y + y));
      }

      /// <summary>
      /// Paints the angle on the cell: both lines are extended towards each other, and the angle
      /// is written in a framed box at the end of the first extension.
      /// </summary>
      internal unsafe void Draw(tagDISPCONTAINERCELLINFO* pCellInfo, MedicalViewerBaseCell cell)
      {
         LeadPointD extension2 = GetPointExtension(_point2, PrivateUtilities.GetLineAngle(_startPoint2, _endPoint2), 40, _factor2);
         string text = string.Format("{0:0.0}\u00B0", _resultAngle);
         using (Graphics graphics = Graphics.FromHdc(new IntPtr(pCellInfo->hDC)))
         using (Pen pen = new Pen(_borderColor))
         using (SolidBrush background = new SolidBrush(_backgroundColor))
         using (SolidBrush foreground = new SolidBrush(_borderColor))
         {
            graphics.SetClip(Tools.ConvertRect(&pCellInfo->rcCell));
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            graphics.DrawLine(pen, (float)_point1.X, (float)_point1.Y, (float)_intersectionPoint.X, (float)_intersectionPoint.Y);
            graphics.DrawLine(pen, (float)_point2.X, (float)_point2.Y, (float)extension2.X, (float)extension2.Y);
            SizeF size = graphics.MeasureString(text, cell.Font);
            RectangleF box = new RectangleF((float)_intersectionPoint.X + 4, (float)_intersectionPoint.Y + 4, size.Width, size.Height);
            graphics.FillRectangle(background, box);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            graphics.DrawRectangle(pen, box.X, box.Y, box.Width, box.Height);
            graphics.DrawString(text, cell.Font, foreground, box.Location);
         }
      }

      /// <summary>
      /// Calculates the resulting Cobb angle.
      /// </summary>
      /// <returns>0 if the Cobb angle is not attached to a subcell, otherwise 1.</returns>
      internal int Calculate()
      {
         // A Cobb angle that is not attached has no container to map its points through, so Angle
         // keeps its earlier value.
         if (_parent == null)
         {
            return 0;
         }

         int quadrant;

         AnnContainer container = this.Parent._container;
         // Only the first two points of each polyline are read, so a line with fewer than two
         // points throws here; any further points are ignored.
         LeadPointD point1 = _line1.Points[0];
         // Points are mapped out of container coordinates so that distances and angles are
         // measured in display space, not annotation space.
         _startPoint1 = container.Mapper.PointFromContainerCoordinates(point1, AnnFixedStateOperations.None);

         LeadPointD point2 = _line1.Points[1];
         _endPoint1 = container.Mapper.PointFromContainerCoordinates(point2, AnnFixedStateOperations.None);

         LeadPointD point3 = _line2.Points[0];
         _startPoint2 = container.Mapper.PointFromContainerCoordinates(point3, AnnFixedStateOperations.None);

         LeadPointD point4 = _line2.Points[1];
         _endPoint2 = container.Mapper.PointFromContainerCoordinates(point4, AnnFixedStateOperations.None);

         double angle1 = PrivateUtilities.GetLineAngle(_startPoint1, _endPoint1);
         _angle2 = PrivateUtilities.GetLineAngle(_startPoint2, _endPoint2);

         LeadPointD pointToUse1 = new LeadPointD();
         LeadPointD pointToUse2 = new LeadPointD();

         // These are the four distances between one end of line 1 and one end of line 2; the
         // shortest pair picks which two endpoints face each other.
         float distance1 = PrivateUtilities.Distance(_startPoint1.X, _startPoint1.Y, _startPoint2.X, _startPoint2.Y);
         float distance2 = PrivateUtilities.Distance(_startPoint1.X, _startPoint1.Y, _endPoint2.X, _endPoint2.Y);
         float distance3 = PrivateUtilities.Distance(_endPoint1.X, _endPoint1.Y, _startPoint2.X, _startPoint2.Y);
         float distance4 = PrivateUtilities.Distance(_endPoint1.X, _endPoint1.Y, _endPoint2.X, _endPoint2.Y);

         bool firstIsSmaller = false;

         // On a tie the comparison is false, so the end point of line 2 wins over its start point.
         if (distance1 < distance2)
         {
            firstIsSmaller = true;
         }

         // Quadrant 0 pairs the two start points, 1 pairs start of line 1 with end of line 2, 2
         // pairs end of line 1 with start of line 2, and 3 pairs the two end points.
         if (distance3 < distance4)
         {
            if (firstIsSmaller)
            {
               if (distance1 < distance3)
               {
                  quadrant = 0;
               }

               else
               {
                  quadrant = 2;
               }
            }

            else
            {
               if (distance2 < distance3)
               {
                  quadrant = 1;
               }

               else
               {
                  quadrant = 2;
               }
            }
         }

         else
         {
            if (firstIsSmaller)
            {
               if (distance1 < distance4)
               {
                  quadrant = 0;
               }

               else
               {
                  quadrant = 3;
               }
            }

            else
            {
               if (distance2 < distance4)
               {
                  quadrant = 1;
               }

               else
               {
                  quadrant = 3;
               }
            }
         }

         // A factor of -1 extends backwards past the start point, so the extension always points
         // away from the line's own body towards the other line.
         _factor1 = 1.0f;
         _factor2 = 1.0f;

         switch (quadrant)
         {
            case 0:
               _factor1 = -1;
               _factor2 = -1;
               _point1 = _startPoint1;
               _point2 = _startPoint2;
               break;

            case 1:
               _factor1 = -1;
               _point1 = _startPoint1;
               _point2 = _endPoint2;
               break;

            case 2:
               _factor2 = -1;
               _point1 = _endPoint1;
               _point2 = _startPoint2;
               break;

            case 3:
               _point1 = _endPoint1;
               _point2 = _endPoint2;
               break;
         }

         // The extension is a fixed 40 units along line 1 from its chosen end; it marks where the
         // angle is drawn and does not take part in the angle value.
         _intersectionPoint = GetPointExtension(_point1, (float)angle1, 40, _factor1);

         // Line angles are folded into [0, pi) so that a line and the same line drawn in reverse
         // give the same direction.
         if (angle1 < 0)
         {
            angle1 += 3.1415926535;
         }

         if (_angle2 < 0)
         {
            _angle2 += 3.1415926535;
         }
         // For example, line angles of 1.0 and 0.5 radians give (1.0 - 0.5) * 180 / pi, which is
         // about 28.6 degrees.
         double difference = (angle1 - _angle2) * 180 / 3.1415926535;
         _resultAngle = difference;

         // A negative difference is moved into [0, 180) before it is folded below.
         if (difference < 0)
         {
            _resultAngle = difference + 180;
         }

         // The acute angle is kept, so 150 becomes 30; the result always lies between 0 and 90
         // degrees.
         if (_resultAngle > 90)
         {
            _resultAngle = 180 - _resultAngle;
         }

         return 1;
      }

      /// <summary>
      /// Calculates the angle again from the current points of its lines.
      /// </summary>
      internal void Recalculate()
      {
         Calculate();
      }

      /// <summary>
      /// Removes a line from a Cobb angle if it was assigned to any other Cobb angle.
      /// </summary>
      /// <param name="line">The line being checked.</param>
      private void RemoveLineIfAssigned(AnnPolylineObject line)
      {
         MedicalViewerSubCell subCell = Parent;
         if (subCell != null && subCell.CobbAngles != null)
         {
            subCell.CobbAngles.RemoveLineIfAssigned(line);
         }
      }
   }
}

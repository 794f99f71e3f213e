/*
 * Static geometry and painting helpers for the colour picker: integer/float rectangle and point
 * conversion, a rectangle centre, a frame with optional rounded corners, and gradient bars with
 * two or three colour stops. They keep no state, and each drawing method creates and disposes its
 * own pens, brushes and paths before returning.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SelvoNor.Controls.ColorPicker
{
    class Util
    {
        public Util() { }

        /// <summary>
        /// The casts truncate toward zero rather than rounding, so 3.9 becomes 3 and -1.5 becomes
        /// -1.
        /// </summary>
        public static Rectangle Rect(RectangleF rf)
        {
            Rectangle r = new Rectangle();
            r.X = (int)rf.X;
            r.Y = (int)rf.Y;
            r.Width = (int)rf.Width;
            r.Height = (int)rf.Height;
            return r;
        }

        public static RectangleF Rect(Rectangle r)
        {
            RectangleF rf = new RectangleF();
            rf.X = r.X;
            rf.Y = r.Y;
            rf.Width = r.Width;
            rf.Height = r.Height;
            return rf;
        }

        public static Point Point(PointF pf)
        {
            return new Point((int)pf.X, (int)pf.Y);
        }

        public static PointF Center(RectangleF r)
        {
            PointF p = r.Location;
            p.X += r.Width / 2.0f;
            p.Y += r.Height / 2.0f;
            return p;
        }

        /// <summary>
        /// Draws a frame with a specified corner radius
        /// </summary>
        public static void DrawFrame(Graphics dc, RectangleF r, float cornerRadius, Color color)
        {
            Pen pen = new Pen(color);

            // A zero or negative radius draws a square-cornered rectangle at the coordinates
            // truncated by Rect.
            if (cornerRadius <= 0)
                dc.DrawRectangle(pen, Util.Rect(r));
            else
            {
                // The radius is clamped to two less than the floored width and height: a 10.7 by
                // 30 rectangle with radius 20 gives min(20, 8) = 8, then min(8, 28) = 8.
                cornerRadius = Math.Min(cornerRadius, (float)Math.Floor(r.Width) - 2f);
                cornerRadius = Math.Min(cornerRadius, (float)Math.Floor(r.Height) - 2f);

                GraphicsPath path = new GraphicsPath();
                // The radius is used as each arc's bounding-box size, and the arcs run clockwise
                // from the top-left corner so that CloseAllFigures joins them with straight sides.
                path.AddArc(r.X, r.Y, cornerRadius, cornerRadius, 180.0f, 90.0f);
                path.AddArc(r.Right - cornerRadius, r.Y, cornerRadius, cornerRadius, 270.0f, 90.0f);
                path.AddArc(r.Right - cornerRadius, r.Bottom - cornerRadius, cornerRadius, cornerRadius, 0.0f, 90.0f);
                path.AddArc(r.X, r.Bottom - cornerRadius, cornerRadius, cornerRadius, 90.0f, 90.0f);
                path.CloseAllFigures();

                dc.DrawPath(pen, path);
                path.Dispose();
            }
            pen.Dispose();
        }

        public static void Draw2ColorBar(Graphics dc, RectangleF r, Orientation orientation, Color c1, Color c2)
        {
            RectangleF r1 = r;
            float angle = 0.0f;

            // At 270 degrees the gradient runs upward, with c1 at the bottom and c2 at the top; at
            // 0 degrees c1 is at the left.
            if (orientation == Orientation.Vertical)
                angle = 270.0f;
            if (orientation == Orientation.Horizontal)
                angle = 0.0f;

            // Rectangles with no area are skipped, since a LinearGradientBrush cannot be built
            // from them.
            if (r1.Height > 0 && r1.Width > 0)
            {
                LinearGradientBrush linear = new LinearGradientBrush(r1, c1, c2, angle, false);
                dc.FillRectangle(linear, r1);
                linear.Dispose();
            }
        }

        public static void Draw3ColorBar(Graphics dc, RectangleF r, Orientation orientation, Color c1, Color c2, Color c3)
        {
            RectangleF r1 = r;
            RectangleF r2 = r;
            float angle = 0.0f;

            if (orientation == Orientation.Vertical)
            {
                angle = 270.0f;
                // Vertically, r1 is the top half and r2 the bottom, so a height of 100 gives two
                // halves of 50 with r2 starting 50 below r.Y; c1 ends up at the bottom, c2 in the
                // middle and c3 at the top.
                r1.Height = r1.Height / 2;
                r2.Height = r.Height - r1.Height;
                r2.Y += r1.Height;
            }
            if (orientation == Orientation.Horizontal)
            {
                angle = 0.0f;
                // Horizontally, r2 keeps the left half and r1 moves to start at r2's right edge,
                // giving c1, c2 and c3 from left to right.
                r1.Width = r1.Width / 2;
                r2.Width = r.Width - r1.Width;
                r1.X = r2.Right;
            }

            if (r1.Height > 0 && r1.Width > 0)
            {
                LinearGradientBrush linear = new LinearGradientBrush(r2, c1, c2, angle, false);
                LinearGradientBrush linear2 = new LinearGradientBrush(r1, c2, c3, angle, false);

                dc.FillRectangle(linear2, r1);
                dc.FillRectangle(linear, r2);

                linear2.Dispose();
                linear.Dispose();
            }

            // One-pixel lines in the stop colours are drawn over ends of the bar and the seam
            // between the halves, so those rows or columns show the exact stop colour instead of a
            // blended gradient edge.
            if (orientation == Orientation.Vertical)
            {
                Pen pen2 = new Pen(c2, 1.0f);
                Pen pen3 = new Pen(c3, 1.0f);

                dc.DrawLine(pen3, r1.Left, r1.Top, r1.Right - 1f, r1.Top);
                dc.DrawLine(pen2, r2.Left, r2.Top, r2.Right - 1f, r2.Top);

                pen2.Dispose();
                pen3.Dispose();
            }
            if (orientation == Orientation.Horizontal)
            {
                Pen pen1 = new Pen(c1, 1.0f);
                Pen pen2 = new Pen(c2, 1.0f);
                Pen pen3 = new Pen(c3, 1.0f);

                dc.DrawLine(pen1, r2.Left, r2.Top, r2.Left, r2.Bottom - 1f);
                dc.DrawLine(pen2, r2.Right, r2.Top, r2.Right, r2.Bottom - 1f);
                dc.DrawLine(pen3, r1.Right, r1.Top, r1.Right, r1.Bottom - 1f);

                pen1.Dispose();
                pen2.Dispose();
                pen3.Dispose();
            }
        }
    }
}

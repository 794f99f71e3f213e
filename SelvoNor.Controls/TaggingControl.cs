/*
 * Lays out a list of text tags as fixed-height boxes that flow left to right and wrap into rows
 * inside the control, then paints them. Layout is recomputed on every paint: CalculatePositions
 * writes each tag's bounds, and OnPaint draws the tags whose bounds are non-empty, followed by an
 * overflow label that counts the hidden ones. When not every tag fits, layout retries with one
 * fewer tag until the overflow label also has room. Tags are added through AddTag, which only
 * requests a repaint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SelvoNor.Controls
{
    /// <summary>
    /// The TaggingControl class is a control for displaying and handling tags bounded by a the bounds of the control.
    /// </summary>
    public class TaggingControl : UserControl
    {
        /// <summary>
        /// Represents a single tag.
        /// </summary>
        public class TagItem
        {
            /// <summary>
            /// Label shown in the box; layout and painting read this field directly rather than
            /// going through Text.
            /// </summary>
            internal string text;
            /// <summary>
            /// Rewritten by CalculatePositions on each paint; RectangleF.Empty marks a tag that is
            /// not shown.
            /// </summary>
            internal RectangleF bounds; 
            internal Image icon;

            public TagItem(string text, Image icon)
            {
                this.icon = icon;

                Text = text;
                bounds = RectangleF.Empty;
            }

            public string Text
            {
                get { return text; }
                set { text = value; }
            }
        }

        private List<TagItem> tags;
        private TagItem moreTags;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Creates a new TaggingControl.
        /// </summary>
        public TaggingControl()
        {
            // One reusable item for the overflow label; its text and bounds are rewritten on every
            // layout pass, and it is never stored in tags.
            moreTags = new TagItem(string.Empty, null);
            moreTags.bounds = RectangleF.Empty;
            tags = new List<TagItem>();

            InitializeComponent();
            
            DoubleBuffered = true;
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }
        /// <summary>
        /// Layout waits for the next paint; the new tag goes at the end, so it is among the first
        /// to be hidden when space runs out.
        /// </summary>
        public void AddTag(TagItem tag)
        {
            tags.Add(tag);
            Invalidate();
        }

        /// <summary>
        /// Recursively figures out the positions of the tags in the tags list.
        /// </summary>
        private void CalculatePositions(Graphics g, int count)
        {
            // Every tag box is 20 px tall, rows start at (2,2) and are 24 px apart, and a box is
            // its text width plus 43 px whether or not it has an icon. With the default 57 px
            // height, rows start at y 2 and 26; a third row at y 50 would end at 70, past 56, so
            // layout stops.
            int rectX = 2;
            int rectY = 2;

            int positionedTags = 0;

            TagItem tag;
            bool breakout = false;

            // Only the first count tags are considered; each recursive call lowers count so the
            // last tags give way to the overflow label.
            for (int i = 0; i < count; i++)
            {
                tag = tags[i];

                SizeF textSize = g.MeasureString(tag.text, Font);
                if (rectX + textSize.Width + 25 + 18 > Width - 1)
                {
                    rectX = 2;
                    rectY += 24;
                    if (rectY + 20 > Height - 1)
                    {
                        break;
                    }
                }
                tag.bounds = new RectangleF(rectX, rectY, textSize.Width + 25 + 18, 20);
                positionedTags++;
                rectX += (int)tag.bounds.Width + 4; // Include a padding.
            }

            // Unplaced tags get empty bounds, so the positioned tags always form a prefix of the
            // list, which OnPaint relies on.
            for (int i = positionedTags; i < tags.Count; i++)
            {
                tags[i].bounds = RectangleF.Empty;
            }

            if (positionedTags < tags.Count)
            {
                // The overflow text is formatted from a resource string with the number of hidden
                // tags.
                moreTags.Text = string.Format(Properties.Resources.AndXMoreItems, tags.Count - positionedTags);

                SizeF textSize = g.MeasureString(moreTags.text, Font);
                // The overflow box is 18 px narrower than a tag box; when it wraps, it moves 22 px
                // down and needs only 18 px of height. Example: from row y 26 in the default 57 px
                // control it moves to 48, and 48 + 18 = 66 exceeds 56, so the label gets no room.
                if (rectX + textSize.Width + 25 > Width - 1)
                {
                    rectX = 2;
                    rectY += 24 - 2;
                    if (rectY + 18 > Height - 1)
                    {
                        breakout = true;
                    }
                }
                moreTags.bounds = breakout ? RectangleF.Empty : new RectangleF(rectX, rectY, textSize.Width + 25, 20);
            }
            else
            {
                moreTags.bounds = RectangleF.Empty;
            }

            // Retries with one fewer tag while some counted tags did not fit or the overflow label
            // had no room; count reaching 0 ends the recursion, leaving at worst only the overflow
            // label or nothing.
            if ((positionedTags < count || breakout) && count > 0)
            {
                CalculatePositions(g, count - 1);
            }
        }

        /// <summary>
        /// Handles the drawing of the control.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Layout runs on every paint, so a resize (ResizeRedraw) or a new tag reflows without
            // any separate call.
            CalculatePositions(g, tags.Count);

            Color tagBackColor = Utilities.ColorPalette.ColorPalette.ListViewGrayLight;
            Color tagFrameColor = Utilities.ColorPalette.ColorPalette.GrayDark;

            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Trimming = StringTrimming.None;

            using (var pen = new Pen(tagFrameColor))
            {
                using (var brush = new SolidBrush(tagBackColor))
                {
                    foreach (TagItem item in tags)
                    {
                        // Stops at the first unplaced tag, because placed tags always form a
                        // prefix of the list.
                        if (item.bounds == RectangleF.Empty)
                        {
                            break;
                        }

                        GraphicsPath path = new GraphicsPath();
                        path.AddRectangle(item.bounds);

                        RectangleF textBounds;
                        if (item.icon != null)
                        {
                            // The icon is drawn unscaled 3 px in and 2 px down, and the text
                            // starts 19 px in to clear it.
                            g.DrawImage(item.icon, new Point((int)item.bounds.X + 3, (int)item.bounds.Y + 2));
                            textBounds = new RectangleF(item.bounds.X + 19, item.bounds.Y, item.bounds.Width - 20, item.bounds.Height);
                        }
                        else
                        {
                            textBounds = new RectangleF(item.bounds.X + 1, item.bounds.Y, item.bounds.Width - 2, item.bounds.Height);
                        }

                        g.DrawString(item.text, Font, SystemBrushes.ControlText, textBounds, sf);

                        g.DrawPath(pen, path);
                        path.Dispose();
                    }                
                    // The overflow label is filled and outlined in its own colors so it stands
                    // apart from ordinary tags.
                    if (moreTags.bounds != RectangleF.Empty)
                    {
                        using (var overflowPen = new Pen(Utilities.ColorPalette.ColorPalette.MustardDark))
                        {
                            using (var overflowBrush = new SolidBrush(Utilities.ColorPalette.ColorPalette.MustardLight))
                            {
                                GraphicsPath path = new GraphicsPath();
                                path.AddRectangle(moreTags.bounds);
                                g.FillPath(overflowBrush, path);
                                RectangleF textBounds;
                                if (moreTags.icon != null)
                                {
                                    g.DrawImage(moreTags.icon, new Point((int)moreTags.bounds.X + 3, (int)moreTags.bounds.Y + 2));
                                    textBounds = new RectangleF(moreTags.bounds.X + 19, moreTags.bounds.Y, moreTags.bounds.Width - 20, moreTags.bounds.Height);
                                }
                                else
                                {
                                    textBounds = new RectangleF(moreTags.bounds.X + 1, moreTags.bounds.Y, moreTags.bounds.Width - 2, moreTags.bounds.Height);
                                }

                                g.DrawString(moreTags.text, Font, SystemBrushes.ControlText, textBounds, sf);

                                g.DrawPath(overflowPen, path);
                                path.Dispose();
                            }
                        }
                    }
                }
            }
            sf.Dispose();
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Size = new Size(150, 57);
            ResumeLayout(false);
        }
    }
}

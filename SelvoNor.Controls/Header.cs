using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using SelvoNor.DataLayer.BusinessObjects.CustomerOrders;
using SelvoNor.Controls.Columns;
using ControlPaint = System.Windows.Forms.ControlPaint;

namespace SelvoNor.Controls
{
	/// <summary>
	/// The column header class serves the visualization and handling of the column headers on the
	/// listview.
	/// </summary>
	internal class Header
	{
		#region Header member variables
		
		/// <summary>
		/// Holds the last mouse X during a resize, so each move applies only the change since the
		/// previous move.
		/// </summary>
		private int clickX;
		private bool resizing;
		private Column hoveringHeader;
		private Column mouseDownHeader;
		private Column resizeHeader;
	    /// <summary>
	    /// The owner is held weakly so the header does not keep the list view alive. Most members
	    /// cast Target directly and expect it to be alive.
	    /// </summary>
	    private readonly WeakReference owner;
		#endregion

		#region ColumnHeader Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Header" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="parentSize">Size of the parent.</param>
		public Header(ListView owner, Size parentSize)
		{
			mouseDownHeader = null;
			resizing = false;
		    this.owner = new WeakReference(owner);
            // Height must be set before SetParentSize, because the bounds use it.
            Height = 20;
		    SetParentSize(parentSize);
		}
        #endregion

        #region ColumnHeader Properties
        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        internal short Height { get; set; }

        /// <summary>
        /// Gets the bounds.
        /// </summary>
        /// <value>The bounds.</value>
        internal Rectangle Bounds { get; set; }

        #endregion

        #region ColumnHeader Methods



        /// <summary>
        /// Sets the size of the parent.
        /// </summary>
        /// <param name="parentSize">Size of the parent.</param>
        internal void SetParentSize(Size parentSize)
		{
			// The header starts at (1,1) and is 3 pixels narrower than the parent. A 400-wide
			// parent gives a 397 x 20 header.
			Bounds = new Rectangle(1, 1, parentSize.Width - 3, Height);
		}

	    /// <summary>
	    /// Draws the specified g.
	    /// </summary>
	    /// <param name="g">The g.</param>
	    /// <param name="hasVisualStyles">if set to <c>true</c> [has visual styles].</param>
	    /// <param name="columns">The columns.</param>
	    /// <param name="firstColumn">The first column.</param>
	    /// <returns>System.Int32.</returns>
	    public int Draw(Graphics g, bool hasVisualStyles, ColumnCollection columns, int firstColumn)
		{
			// Counts columns from firstColumn that fit fully. A column crossing the content edge
			// is drawn but not counted, unless it is the first one, which counts as 1. Widths 100,
			// 150, 200 on a 300-wide area give 2.
			var numberOfColumnsOnScreen = 0;

			// Limit the effective drawing area
			Region oldClip = g.Clip;
			// Drawing is clipped to the header bounds, and the old clip is restored before
			// returning.
			g.SetClip(Bounds, CombineMode.Intersect);

			int x = 0;
			for (int i = firstColumn; i < columns.Count; i++)
			{

				Column column = columns[i];

				// Begin by drawing the header rectangle for the column
				DrawHeader(g, hasVisualStyles, column, x + 1);
				x += column.Width;
				if (x >= ((ListView)owner.Target).ContentAreaSize.Width)
				{
					if (numberOfColumnsOnScreen >= 1)
						break;
					numberOfColumnsOnScreen = 1;
					break;
				}

				numberOfColumnsOnScreen++;
			}

			#region make sure last column stretches to fill empty grid area
            // When the columns end before the header does, the rest is painted as a normal header
            // so no blank gap shows.
            if (x < Bounds.Width)
			{
				if (hasVisualStyles)
				{
                    var columnRenderer = new VisualStyleRenderer(VisualStyleElement.Header.Item.Normal);
                    columnRenderer.DrawBackground(g, new Rectangle(x + 1, 1, Bounds.Width - x, Height));
				}
				else
				{
                    var rectangle = new Rectangle(x + 1, 1, Bounds.Width - x, Height);
                    using (var backBrush = new SolidBrush(ColorTranslator.FromHtml(DataLayer.BusinessObjects.CustomerOrders.SettingProperty.HTMLColor_ListView_NormalState)))
                    {
					    g.FillRectangle(backBrush, rectangle);
					    ControlPaint.DrawBorder(g, rectangle, Color.Gray, 0, ButtonBorderStyle.None, Color.Gray, 0, ButtonBorderStyle.None, Color.Gray, 0, ButtonBorderStyle.None, Color.Gray, 2, ButtonBorderStyle.Solid);
                    }
				}
			}
			#endregion

			g.Clip = oldClip;
			oldClip.Dispose();
			return numberOfColumnsOnScreen;
		}

        /// <summary>
        /// Uses the same counting rule as Draw without painting. Falls back to the header width
        /// when the owner is gone.
        /// </summary>
        internal int CalculateNumberOfColumnsOnScreen(ColumnCollection columns, int firstColumn)
        {
            int numberOfColumnsOnScreen = 0;
            // Calculate how many columns will fit on the screen so that we can scroll correctly
            int x = 0;
            for (int i = firstColumn; i < columns.Count; i++)
            {
                Column column = columns[i];
                x += column.Width;
                int containerWidth = owner != null && owner.IsAlive
                                         ? ((ListView) owner.Target).ContentAreaSize.Width
                                         : Bounds.Width;
                if (x >= containerWidth)
                {
                    if (numberOfColumnsOnScreen >= 1)
                        break;
                    numberOfColumnsOnScreen = 1;
                    break;
                }

                numberOfColumnsOnScreen++;
            }
            return numberOfColumnsOnScreen;
        }

	    /// <summary>
		/// Paints the specified g.
		/// </summary>
		/// <param name="g">The g.</param>
		/// <param name="hasVisualStyles">if set to <c>true</c> [has visual styles].</param>
		/// <param name="column">The column.</param>
		/// <param name="leftOffset">The ledt offset.</param>
		private void DrawHeader(Graphics g, bool hasVisualStyles, Column column, int leftOffset)
		{
			var r = new Rectangle(leftOffset, 1, column.Width, Height);

			if (hasVisualStyles)
			{
				// Pressed shows only while the pointer is still over the header it went down on.
				// Dragging off shows hot or normal instead.
				var columnRenderer = new VisualStyleRenderer(mouseDownHeader == column && hoveringHeader == mouseDownHeader
													 ? VisualStyleElement.Header.Item.Pressed
					: hoveringHeader == column
                     ? VisualStyleElement.Header.Item.Hot
					     : VisualStyleElement.Header.Item.Normal);

                columnRenderer.DrawBackground(g, r);
            }
            else
			{
				SolidBrush backBrush;
                if (mouseDownHeader == column && hoveringHeader == mouseDownHeader)
                {
                    backBrush = new SolidBrush(ColorTranslator.FromHtml(DataLayer.BusinessObjects.CustomerOrders.SettingProperty.HTMLColor_ListView_DownState));
                    g.FillRectangle(backBrush, r);
                    ControlPaint.DrawBorder(g, r, Color.Gray, 0, ButtonBorderStyle.None, Color.Gray, 0,
                                            ButtonBorderStyle.None, Color.Gray, 1, ButtonBorderStyle.Solid,
                                            Color.Gray, 2, ButtonBorderStyle.Solid);
                }
                else if (hoveringHeader == column)
                {
                    backBrush = new SolidBrush(ColorTranslator.FromHtml(DataLayer.BusinessObjects.CustomerOrders.SettingProperty.HTMLColor_ListView_EnterState));
                    g.FillRectangle(backBrush, r);
                    ControlPaint.DrawBorder(g, r, Color.Gray, 0, ButtonBorderStyle.None, Color.Gray, 0,
                                            ButtonBorderStyle.None, Color.Gray, 1, ButtonBorderStyle.Solid,
                                            Color.Gray, 2, ButtonBorderStyle.Solid);
                }
                else
                {
                    backBrush = new SolidBrush(ColorTranslator.FromHtml(DataLayer.BusinessObjects.CustomerOrders.SettingProperty.HTMLColor_ListView_NormalState));
                    g.FillRectangle(backBrush, r);
                    ControlPaint.DrawBorder(g, r, Color.Gray, 0, ButtonBorderStyle.None, Color.Gray, 0, ButtonBorderStyle.None, Color.Gray, 1, ButtonBorderStyle.Solid, Color.Gray, 2, ButtonBorderStyle.Solid);
                }
                // The brush is created in every branch and released once here.
                backBrush.Dispose();
			}

			// Tell the Header Cell to draw
			Region oldClip = g.Clip;
			// Clipping to the column rectangle keeps the header cell's drawing out of its
			// neighbours.
			g.IntersectClip(r);
			column.Header.Draw(g, column, ((ListView)owner.Target).DefaultHeaderStyle, r, Color.Black, hasVisualStyles, false);
			g.Clip = oldClip;
			oldClip.Dispose();
		}

        /// <summary>
        /// Called when [mouse down].
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        /// <returns><c>true</c> if a header was pressed, <c>false</c> otherwise.</returns>
        public bool OnMouseDown(MouseEventArgs e)
		{
			// A press on a resize edge starts resizing and wins over a click. It returns false
			// because no header counts as pressed.
			if (resizeHeader != null)
			{
				resizing = true;
				clickX = e.X;
				return false;
			}
			if (hoveringHeader != null)
			{
				// Mouse capture makes the release arrive even when it happens outside the control.
				mouseDownHeader = hoveringHeader;
                ((ListView)owner.Target).Capture = true;
                return true;
			}
			return false;
		}

        /// <summary>
        /// Called when [mouse up].
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="firstColumn">The first column.</param>
        /// <returns><c>true</c> if a pressed header was released, <c>false</c> otherwise.</returns>
        public bool OnMouseUp(MouseEventArgs e, ColumnCollection columns, int firstColumn)
		{
			if (resizeHeader != null)
			{
				((ListView)owner.Target).OnHeaderResized(resizeHeader);
				resizeHeader = null;
				resizing = false;
				((ListView)owner.Target).Cursor = Cursors.Default;
                // Re-running the hit test brings hover and cursor back in line with the pointer
                // after the resize.
                OnMouseMove(e, columns, firstColumn);
			}

            resizing = false; // Just in case it gets stuck.

			if (mouseDownHeader != null)
			{
				((ListView)owner.Target).Capture = false;
				// A click is raised only when the release happens over the same header that was
				// pressed.
				if (mouseDownHeader == hoveringHeader)
					((ListView)owner.Target).OnHeaderClicked(mouseDownHeader);
				mouseDownHeader = null;
                return true;
			}
            return false;
		}


        /// <summary>
        /// Called when [mouse leave].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        /// <returns><c>true</c> if a hovered header was cleared, <c>false</c> otherwise.</returns>
        public bool OnMouseLeave(EventArgs e)
		{
			if (resizeHeader != null)
			{
				((ListView)owner.Target).Cursor = Cursors.Default;
				resizeHeader = null;
			}

			if (hoveringHeader != null)
			{
				hoveringHeader = null;
				return true;
			}
		    return false;
		}

        /// <summary>
        /// Called when [mouse move].
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="firstColumn">The first column.</param>
        /// <returns>System.Int32.</returns>
        public int OnMouseMove(MouseEventArgs e, ColumnCollection columns, int firstColumn)
		{
			// Returns 0 when nothing changed, 1 when the hovered header changed, and 2 when a
			// column width changed.
			int i;
			Column column;

			int leftX = 0;

			#region column resizing
			if (resizing)
			{
				if (e.X != clickX)
				{
					// Pressing at X 200 and moving to 215 widens the column by 15. The next move
					// is then measured from 215.
					resizeHeader.Width += (short)(e.X - clickX);
					clickX = e.X;
					return 2;
				}
                return 0;
            }
			#endregion

		    bool onColumnFlag = false;
			bool onResizeEdgeFlag = false;

		    int returnValue = 0;

			#region column hovering
			// Hover and edge detection apply only between Y 1 and Height + 1.
			if (e.Y >= 1 && e.Y <= Height + 1)
			{
				for (i = firstColumn; i < columns.Count; i++)
				{
					column = columns[i];

					#region resize header checking
					// The resize edge spans 3 pixels each side of a sizable column's right edge.
					// An edge at 150 matches X 147 to 153.
					if (column.Sizable && e.X >= ((leftX + column.Width) - 3) && e.X <= ((leftX + column.Width) + 3))
					{
						if (resizeHeader != column)
						{
							((ListView)owner.Target).Cursor = Cursors.VSplit;
							resizeHeader = column;
						}
						onResizeEdgeFlag = true;
					}
					#endregion

					// The first column whose right edge is at or past X is the one under the
					// pointer.
					if (e.X <= (leftX + column.Width))
					{
						// we found the current column
                        onColumnFlag = true;
						if (column != hoveringHeader && column.Clickable)
						{
						    hoveringHeader = column;
						    returnValue = 1;
						    break;
						}

					    if (column == hoveringHeader || column.Clickable == true)
						{
						    break;
						}

					    // column is not clickable, color main header white
					    hoveringHeader = null;
						    returnValue = 1;
						    break;
					}

					leftX += column.Width;
				}
			}
			#endregion

			// Moving off every resize edge restores the default cursor.
			if (!onResizeEdgeFlag && resizeHeader != null)
			{
				((ListView)owner.Target).Cursor = Cursors.Default;
				resizeHeader = null;
			}

			// A pointer past the last column or outside the header rows clears the hover.
			if (!onColumnFlag && hoveringHeader != null)
			{
				hoveringHeader = null;
				return 1;
			}
            return returnValue;
		}
		#endregion
	}
}

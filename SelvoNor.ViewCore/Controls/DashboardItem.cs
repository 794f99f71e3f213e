/*
 * Models one dashboard tile and paints it with GDI+. The tile has a header, information text, a
 * pass/error/info state and up to three action buttons, each with a label, a click handler and a
 * context record ID. Draw lays out the buttons along the bottom strip, shrinking them to fit, and
 * saves their widths in buttonWidth1..3. MouseMove reads those saved widths to work out which part
 * is under the cursor, so hit-testing follows the most recent Draw. The owning Dashboard sets the
 * hover state through MouseMove, then calls PartMouseUp, ActionKey and the focus helpers to run
 * button handlers or remove the tile. Dirty tracks staleness against RefreshIntervalMinutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.Utilities.GUI;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Properties;

namespace SelvoNor.ViewCore.Controls
{
	public class DashboardItem
	{
		public enum ItemStateEnum
		{
			Error,
			Passed,
			Info
		}

		/// <summary>
		/// Identifies which part of the tile is under the cursor. It is stored in hoverPart and
		/// compared by MouseMove, PartMouseUp, DrawButton and DrawCloseButton.
		/// </summary>
		internal enum HoverPartEnum
		{
			None,
			Button1,
			Button2,
			Button3,
			CloseButton
		}

        /// <summary>
        /// Pairs a 1-based button number with its width, so the widths can be sorted by size while
        /// shrinking and then put back in button order.
        /// </summary>
        private struct ButtonStruct
        {
            public int ButtonIndex;
            public int Width;
        }
		/// <summary>
		/// Sorts ButtonStruct values into button order 1, 2, 3 after shrinking. Each argument is a
		/// boxed ButtonStruct passed in by Array.Sort.
		/// </summary>
		private class ButtonStructIndexComparer : System.Collections.IComparer
		{
			public ButtonStructIndexComparer()
			{
			}

			public int Compare(Object x, Object y)
			{
				int xx = ((ButtonStruct) x).ButtonIndex;
				int yy = ((ButtonStruct) y).ButtonIndex;

				return xx.CompareTo(yy);

			}
		}

		/// <summary>
		/// Sorts ButtonStruct values from narrowest to widest, so the shrinking loop in Draw always
		/// finds the widest button at index 2.
		/// </summary>
		private class ButtonStructWidthComparer : System.Collections.IComparer
		{
			public ButtonStructWidthComparer()
			{
			}

			public int Compare(Object x, Object y)
			{
				int xx = ((ButtonStruct) x).Width;
				int yy = ((ButtonStruct) y).Width;

				return xx.CompareTo(yy);
			}
		}


		private Guid id;
		/// <summary>
		/// The three arrays are indexed 0..2, one slot per button. A button counts as present only
		/// when its event handler is non-null, whatever its text.
		/// </summary>
		private string[] buttonText = new string[3];
		private EventHandler[] buttonEventHandler = new EventHandler[3];
		private RecordIdentifier[] buttonContextID = new RecordIdentifier[3];
		private bool dirty;
		private DateTime lastRefresh;

		/// <summary>
		/// Internal, so the owning control can set it directly; nothing in this class reads it.
		/// </summary>
		internal Point TopLeft;
		internal HoverPartEnum hoverPart;
		/// <summary>
		/// Read by DrawCloseButton to draw the close cross in its pressed look.
		/// </summary>
		internal bool mouseIsDown;

		/// <summary>
		/// Set by Draw to each button's drawn width plus a 6 pixel gap, and read by MouseMove for
		/// hit rectangles. They stay 0 until the first Draw that has button 1, so until then no
		/// button can be hit.
		/// </summary>
		private short buttonWidth1;
		private short buttonWidth2;
		private short buttonWidth3;

		public DashboardItem(Guid id, string headerText, bool defaultShown, int refreshIntervalMinutes)
		{
			this.id = id;
			// A new tile starts dirty, so the first Draw with refreshState shows the refresh
			// indicator until the owner sets Dirty to false.
			dirty = true;
			HeaderText = headerText;
			RefreshIntervalMinutes = refreshIntervalMinutes;
			State = ItemStateEnum.Passed;
			hoverPart = HoverPartEnum.None;
			mouseIsDown = false;
			DefaultShown = defaultShown;
			buttonText[0] = string.Empty;
			buttonText[1] = string.Empty;
			buttonText[2] = string.Empty;
			lastRefresh = DateTime.Now;
		}

		public bool DefaultShown { get; set; }
		public string HeaderText { get; set; }
		public string InformationText { get; set; }
		public ItemStateEnum State { get; set; }
		public int RefreshIntervalMinutes { get; set; }

		/// <summary>
		/// A button exists only if it has a handler; any index outside 0..2 gives false instead of
		/// throwing.
		/// </summary>
		public bool HasButton(int index)
		{
			return index >=0 && index < 3 && buttonEventHandler[index] != null;
		}

        /// <summary>
        /// Leaves any earlier context ID for this slot unchanged. An out-of-range index is silently
        /// ignored, as in every setter here.
        /// </summary>
        public void SetButton(int index, string text, EventHandler eventHandler)
        {
            if (index >= 0 && index < 3)
            {
                buttonText[index] = text;
                buttonEventHandler[index] = eventHandler;
            }
        }

		public void SetButton(int index, string text, EventHandler eventHandler, RecordIdentifier contextID)
		{
			if (index >= 0 && index < 3)
			{
				buttonText[index] = text;
				buttonEventHandler[index] = eventHandler;
				buttonContextID[index] = contextID;
			}
		}

		public void SetButtonText(int index, string value)
		{
			if (index >= 0 && index < 3)
			{
				buttonText[index] = value;
			}
		}

		/// <summary>
		/// Returns RecordIdentifier.Empty for an out-of-range index. An in-range slot that was
		/// never set returns whatever the array holds by default.
		/// </summary>
		public RecordIdentifier GetButtonContextID(int index)
		{
			if (index >= 0 && index < 3)
			{
				return buttonContextID[index];
			}
			return RecordIdentifier.Empty;
		}

		public string GetButtonText(int index)
		{
			if (index >= 0 && index < 3)
			{
				return buttonText[index];
			}
			return string.Empty;
		}

		public void SetButtonEventHandler(int index, EventHandler value)
		{
			if (index >= 0 && index < 3)
			{
				buttonEventHandler[index] = value;
			}
		}

		public EventHandler GetButtonEventHandler(int index)
		{
			if (index >= 0 && index < 3)
			{
				return buttonEventHandler[index];
			}
			return null;
		}

		public Guid ID
		{
			get
			{
				return id;
			}
		}

		/// <summary>
		/// Reports true when dirty was set, or when RefreshIntervalMinutes is positive and that
		/// many minutes have passed since the last refresh. For example, with an interval of 5,
		/// reading it 5 minutes after Dirty was set to false returns true. That read also latches
		/// the private field, which Draw reads directly. An interval of 0 or less turns off
		/// automatic expiry.
		/// </summary>
		public bool Dirty
		{
			get
			{
				if (dirty)
				{
					return true;
				}
				else
				{
					if(RefreshIntervalMinutes > 0)
					{
						if (DateTime.Now.Subtract(lastRefresh).TotalMinutes >= RefreshIntervalMinutes)
						{
							dirty = true;
							return true;
						}
					}

					return false;

				}
			}
			set
			{
				// Clearing the flag counts as a completed refresh, so the interval is measured
				// from this moment; setting it true leaves the timestamp alone.
				if (!value)
				{
					lastRefresh = DateTime.Now;
				}
				dirty = value;
			}
		}

		/// <summary>
		/// Acts on the part hoverPart recorded on the last MouseMove, not on e's location. The
		/// close button removes the tile, asks the owner to lay the tiles out again, and replays
		/// the mouse move so hover updates on whatever now sits under the cursor.
		/// </summary>
		internal void PartMouseUp(Dashboard owner, MouseEventArgs e)
		{
			if (hoverPart == HoverPartEnum.CloseButton)
			{
				owner.RemoveItem(this);
				owner.RecalculateLayout();
				owner.FireMouseMove(e);
			}
			else if (hoverPart == HoverPartEnum.Button1)
			{ 
				if (buttonEventHandler[0] != null)
				{
					// Each handler receives this tile as the sender and the button's context ID
					// wrapped in ContextEventArguments.
					buttonEventHandler[0](this, new ContextEventArguments(buttonContextID[0]));
				}
			}
			else if (hoverPart == HoverPartEnum.Button2)
			{
				if (buttonEventHandler[1] != null)
				{
					buttonEventHandler[1](this, new ContextEventArguments(buttonContextID[1]));
				}
			}
			else if (hoverPart == HoverPartEnum.Button3)
			{
				if (buttonEventHandler[2] != null)
				{
					buttonEventHandler[2](this, new ContextEventArguments(buttonContextID[2]));
				}
			}
		}

		/// <summary>
		/// Focus parts are numbered 0 for no button and 1..3 for the buttons. From 0 focus goes
		/// back to the highest button that exists, for example 2 when only buttons 1 and 2 have
		/// handlers. From 1, or from a part whose predecessor has no handler, it returns false with
		/// prevPartIs 0.
		/// </summary>
		internal bool CanFocusPrevPart(int currentPart, out int prevPartIs)
		{
			if (currentPart == 3 && buttonEventHandler[1] != null)
			{
				prevPartIs = 2;
				return true;
			}
			else if (currentPart == 2 && buttonEventHandler[0] != null)
			{
				prevPartIs = 1;
				return true;
			}
			else if (currentPart == 0)
			{
				if (buttonEventHandler[2] != null || buttonEventHandler[1] != null || buttonEventHandler[0] != null)
				{
					if (buttonEventHandler[2] != null)
					{
						prevPartIs = 3;
					}
					else if (buttonEventHandler[1] != null)
					{
						prevPartIs = 2;
					}
					else
					{
						prevPartIs = 1;
					}
					return true;
				}
			}

			prevPartIs = 0;
			return false;
		}

		/// <summary>
		/// Only reports whether button currentPart+1 has a handler; the caller moves the focus
		/// index itself. From 3 it always returns false.
		/// </summary>
		internal bool CanFocusNextPart(int currentPart)
		{
			if (currentPart == 0 && buttonEventHandler[0] != null)
			{
				return true;
			}
			else if (currentPart == 1 && buttonEventHandler[1] != null)
			{
				return true;
			}
			else if (currentPart == 2 && buttonEventHandler[2] != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Virtual so a subclass can move the close button's hit area. By default it is an 18x18
		/// square, 21 pixels in from the right edge and 4 down; height is ignored.
		/// </summary>
		protected virtual bool CloseButtonContains(Point location, int width, int height)
		{
			Rectangle closeBtnRect = new Rectangle(width - 21, 4, 18, 18);
			return closeBtnRect.Contains(location);
		}

		/// <summary>
		/// The close button is tested first, so it wins where it overlaps a button. Buttons sit
		/// side by side from x 80 in a strip 28 high ending 1 pixel above the bottom. Button 2 is
		/// tested only if button 1 exists, and button 3 is reached only when button 2 exists too.
		/// For example, if buttonWidth1 is 60, button 1 covers x 77..136 and button 2 starts at
		/// 136.
		/// </summary>
		internal bool MouseMove(Point location, int width, int height)
		{
			HoverPartEnum hitPart = HoverPartEnum.None;
			if (CloseButtonContains(location, width, height))
			{
				hitPart = HoverPartEnum.CloseButton;
			}
			else
			{
				if(buttonEventHandler[0] != null)
				{
					int x1 = 80;
					Rectangle b1 = new Rectangle(x1 - 3, height - 29, buttonWidth1, 28);
					if (b1.Contains(location))
					{
						hitPart = HoverPartEnum.Button1;
					}
					else if (buttonEventHandler[1] != null)
					{
						x1 += buttonWidth1;
						b1 = new Rectangle(x1 - 4, height - 29, buttonWidth2, 28);
						if(b1.Contains(location))
						{
							hitPart = HoverPartEnum.Button2;
						}
						else
						{
							x1 += buttonWidth2;
							b1 = new Rectangle(x1 - 4, height - 29, buttonWidth3, 28);
							if(b1.Contains(location))
							{
								hitPart = HoverPartEnum.Button3;
							}
						}
					}
				}
			}

			// Returns true only when the hovered part changes, so the caller can skip repainting
			// while the cursor stays on the same part.
			if (hitPart != hoverPart)
			{
				hoverPart = hitPart;
				return true;
			}

			return false;
		}

	    /// <summary>
	    /// Shared by all tiles; the faded cross is built once, on first draw, at 40% opacity.
	    /// </summary>
	    private static Image grayedCrossImage;

		protected virtual void DrawCloseButton(Graphics g, int width, int height)
		{
			if (grayedCrossImage == null)
			{
				grayedCrossImage = BitmapHelper.AdjustAlpha(Resources.close_16, 0.4f);
			}

			// The pressed look builds a new brightened bitmap on each draw. The full cross is used
			// on hover and the faded one otherwise; each is drawn at 12x12.
			if (hoverPart == HoverPartEnum.CloseButton && mouseIsDown)
			{
				g.DrawImage(BitmapHelper.AdjustBrightnessContrast(Resources.close_16, 1.4f, 1.0f, 1.6f), width - 20, 10, 12, 12);
			}
			else
			{
				g.DrawImage(hoverPart == HoverPartEnum.CloseButton ? Resources.close_16 : grayedCrossImage, width - 20, 10, 12, 12);
			}
		}

		/// <summary>
		/// Keyboard activation of focus part 1..3, which maps to button slot 0..2; part 0 or a
		/// button without a handler does nothing.
		/// </summary>
		internal void ActionKey(int focusPart)
		{
			if (focusPart == 1 && buttonEventHandler[0] != null)
			{
				buttonEventHandler[0](this, new ContextEventArguments(buttonContextID[0]));
			}
			else if (focusPart == 2 && buttonEventHandler[1] != null)
			{
				buttonEventHandler[1](this, new ContextEventArguments(buttonContextID[1]));
			}
			if (focusPart == 3 && buttonEventHandler[2] != null)
			{
				buttonEventHandler[2](this, new ContextEventArguments(buttonContextID[2]));
			}
		}

		/// <summary>
		/// Paints the whole tile at origin 0,0, so the caller must translate g to the tile's
		/// position first. With refreshState and the private dirty flag both set, a refresh
		/// indicator replaces the coloured side bar, state icon and grey footer.
		/// </summary>
		internal void Draw(Graphics g, Font baseFont, int width, int height, int focusPart, bool refreshState)
		{
			ButtonStruct[] sortedArray;
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
			format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			format.LineAlignment = StringAlignment.Near;
			format.Trimming = StringTrimming.EllipsisWord;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			g.FillRectangle(Brushes.White, 0, 0, width, height);
			int buttonLeft;
            int totalWidth;
			if (refreshState && dirty)
			{
				g.DrawImage(Resources.RefreshIndicator24, 5, 7);
			}
			else
			{
				Brush bullet = Brushes.White;
				Image icon = null;
				if (State == ItemStateEnum.Passed)
				{
					bullet = new SolidBrush(ColorTranslator.FromHtml("#19A30E"));
					icon = Resources.check_32;
				}
				else if (State == ItemStateEnum.Error)
				{
					bullet = new SolidBrush(ColorTranslator.FromHtml("#FFA800"));
					icon = Resources.notification_32;
				}
				else
				{
					bullet = new SolidBrush(ColorTranslator.FromHtml("#2774C0"));
					icon = Resources.info_32;
				}

				using (Brush footerBrush = new SolidBrush(ColorTranslator.FromHtml("#F9F9F9")))
				{
					g.FillRectangle(footerBrush, 70, 75, width - 70, height - 75);
				}
				using (Pen borderPen = new Pen(ColorTranslator.FromHtml("#C3C0C0")))
				{
					g.DrawLine(borderPen, new Point(70, 75), new Point(width, 75));
				}
				
				g.FillRectangle(bullet, 0, 0, 70, height);
				g.DrawImage(icon, 20, 15);
				bullet.Dispose();
				icon.Dispose();
			}
			
			using (Font headerTextFont = new Font(baseFont.FontFamily, 12.25f))
			{
				using (Font normalTextFont = new Font(baseFont.FontFamily, 9.25f))
				{
					g.DrawString(HeaderText, headerTextFont, Brushes.Black, 80, 15);
					if (string.IsNullOrEmpty(InformationText) == false)
					{
						using (Brush infoTextBrush = new SolidBrush(Color.FromArgb(70, 70, 70)))
						{
							g.DrawString(InformationText, normalTextFont, infoTextBrush, new RectangleF(80, 40, width - 80, height - 65), format);
						}
					}
				}
			}
			// The rest of format is for button labels: one line, centred vertically, cut with an
			// ellipsis at any character.
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = StringTrimming.EllipsisCharacter;
			format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;

			if (buttonEventHandler[0] != null)
			{
                using (Font buttonFont = new Font(baseFont.FontFamily, 9.25f, FontStyle.Bold))
                {
                    // buttonLeft is not a position but the width available to all buttons
                    // together: from x 80 to 43 pixels short of the right edge, which is width
                    // minus 123.
                    buttonLeft = width - 43 - 80;
                    totalWidth = 80;
                    // Requested width is the text width plus 10 padding plus a 6 pixel gap. An
                    // absent button 2 or 3 requests 0, so it takes no room in the fit below.
                    buttonWidth1 = (short)(GetButtonRequestedWidth(g, buttonText[0], buttonFont, format) + 6);
                    buttonWidth2 = buttonEventHandler[1] != null
                        ? (short) (GetButtonRequestedWidth(g, buttonText[1], buttonFont, format) + 6)
                        : (short) 0;
                    buttonWidth3 = buttonEventHandler[2] != null
                        ? (short) (GetButtonRequestedWidth(g, buttonText[2], buttonFont, format) + 6)
                        : (short) 0;

                    // The buttons start at x 80 and may reach 43 short of the tile's right edge,
                    // which leaves room for the close button and the right margin.
                    if (buttonWidth1 + buttonWidth2 + buttonWidth3 > buttonLeft)
                    {
                        // Shrinks the widths until their sum fits, always trimming the widest
                        // first. For example, widths 100, 60 and 40 with 150 of room give an
                        // excess of 50. The 100 is trimmed to 60 and the loop continues with an
                        // excess of 10. The two 60s are each cut by 5 to 55, giving 40 + 55 + 55 =
                        // 150.
                        sortedArray = new ButtonStruct[3];
                        sortedArray[0].ButtonIndex = 1;
                        sortedArray[1].ButtonIndex = 2;
                        sortedArray[2].ButtonIndex = 3;
                        sortedArray[0].Width = buttonWidth1;
                        sortedArray[1].Width = buttonWidth2;
                        sortedArray[2].Width = buttonWidth3;
                        while (sortedArray[0].Width + sortedArray[1].Width + sortedArray[2].Width - buttonLeft > 0)
                        {
                            int leftToDeduct = (sortedArray[0].Width + sortedArray[1].Width + sortedArray[2].Width) - buttonLeft;
                            Array.Sort(sortedArray, new ButtonStructWidthComparer());
                            int diff;
                            if (sortedArray[2].Width > sortedArray[1].Width)
                            {
                                diff = sortedArray[2].Width - sortedArray[1].Width;
                                if (leftToDeduct > diff)
                                {
                                    sortedArray[2].Width -= diff;
                                    continue;
                                }
                                sortedArray[2].Width -= leftToDeduct;
                                break;

                            }
                            else if (sortedArray[1].Width > sortedArray[0].Width)
                            {
                                diff = sortedArray[1].Width - sortedArray[0].Width;
                                if (leftToDeduct > diff)
                                {
                                    // The two widest are equal here. Cutting each by half of diff
                                    // lowers both to the narrowest width, and any odd pixel is
                                    // taken from the first of the two.
                                    sortedArray[2].Width -= diff - diff / 2;
                                    sortedArray[1].Width -= diff / 2;
                                    continue;
                                }
                                else
                                {
                                    sortedArray[2].Width -= leftToDeduct / 2;
                                    sortedArray[1].Width -= leftToDeduct / 2;
                                    break;
                                }
                            }
                            else
                            {
                                // All three widths are equal, so the excess is split evenly among
                                // them.
                                sortedArray[2].Width -= leftToDeduct / 3;
                                sortedArray[1].Width -= leftToDeduct / 3;
                                sortedArray[0].Width -= leftToDeduct / 3;
                                break;
                            }
                        }

                        // Restores button order so the adjusted widths go back to the right
                        // fields.
                        Array.Sort(sortedArray, new ButtonStructIndexComparer());
                        buttonWidth1 = (short)sortedArray[0].Width;
                        buttonWidth2 = (short)sortedArray[1].Width;
                        buttonWidth3 = (short)sortedArray[2].Width;

                    }

                    // The width saved after drawing is the drawn width plus the 6 pixel gap.
                    // MouseMove uses it, and the next button's offset is advanced by it. Button 3
                    // is drawn only when button 2 exists.
                    buttonWidth1 = (short)(DrawButton(g, buttonText[0], buttonFont, format, totalWidth, height, HoverPartEnum.Button1,
                                         focusPart == 1, buttonWidth1) + 6);

                    totalWidth += buttonWidth1;
                    if (buttonEventHandler[1] != null)
                    {
                        buttonWidth2 = (short)(DrawButton(g, buttonText[1], buttonFont, format, totalWidth, height, HoverPartEnum.Button2,
                                               (focusPart == 2), buttonWidth2) + 6);

                        totalWidth += buttonWidth2;

                        if (buttonEventHandler[2] != null)
                        {
                            buttonWidth3 = (short)(DrawButton(g, buttonText[2], buttonFont, format, totalWidth, height, HoverPartEnum.Button3,
                                                   (focusPart == 3), buttonWidth3) + 6);

                            totalWidth += buttonWidth3;
                        }
                    }
                }
			}

			DrawCloseButton(g, width, height);

			Color borderColor = ColorTranslator.FromHtml("#C3C0C0");
			ControlPaint.DrawBorder(g, new Rectangle(0, 0, width , height), borderColor, ButtonBorderStyle.Solid);
		}

		/// <summary>
		/// Measures with the font only, ignoring format, and adds 10 pixels of padding.
		/// </summary>
		private int GetButtonRequestedWidth(Graphics g, string buttonText, Font font, StringFormat format)
		{
			return (int)g.MeasureString(buttonText, font).Width + 10;
		}

		/// <summary>
		/// Draw a button.
		/// </summary>
		/// <param name="g">Reference to the Graphic object to draw on.</param>
		/// <param name="buttonText">The buttons text. </param>
		/// <param name="font">Font to be used.</param>
		/// <param name="format">The StringFormat to use when drawing the text.</param>
		/// <param name="offset">The x coordinate to draw at.</param>
		/// <param name="buttonHeight">The height of the component.</param>
		/// <param name="partCode">The button to draw</param>
		/// <param name="focused">If the button is focused</param>
		/// <param name="allowedSize">The maximum width of the button.</param>
		/// <returns>The drawn width</returns>
		private int DrawButton(Graphics g, string buttonText, Font font, StringFormat format, int offset, int buttonHeight, HoverPartEnum partCode, bool focused, short allowedSize)
		{
			// Draws at most allowedSize wide. Hover takes precedence over focus: a hovered button
			// gets a light blue fill starting 6 pixels left of the text and no focus rectangle. A
			// focused button that is not hovered gets a dotted rectangle starting 3 pixels left of
			// the text. The returned width excludes the gap that the caller adds.
			using (Brush textBrush = new SolidBrush(Color.FromArgb(0, 0, 0)))
			{
				SizeF textSize = g.MeasureString(buttonText, font);
				textSize.Width += 10;
				if (textSize.Width > allowedSize)
				{
					textSize.Width = allowedSize;
				}

				if (partCode == hoverPart)
				{
					using (SolidBrush hoverBrush = new SolidBrush(Color.FromArgb(230, 242, 250)))
					{
						g.FillRectangle(hoverBrush, new Rectangle(offset - 6, buttonHeight - 27, (int) textSize.Width, 24));
					}

				}
				else if (focused)
				{
					ControlPaint.DrawFocusRectangle(g, new Rectangle(offset - 3, buttonHeight - 27, (int)textSize.Width, 24));
				}

				g.DrawString(buttonText, font, textBrush, new RectangleF(offset, buttonHeight - 29, textSize.Width, 28), format);

				return (int)textSize.Width;
			}
		}
	}
}

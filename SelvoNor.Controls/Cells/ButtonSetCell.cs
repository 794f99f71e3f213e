/*
 * Draws a row of push buttons inside a list cell, tracks which button the pointer is over and
 * which one is pressed, and reports a completed click as an action index. Buttons are added with
 * AddButton. Draw lays them out left to right, starting 3 pixels in, with 2-pixel gaps, each 22
 * pixels high and centred vertically, and stores each computed width on its button.
 * ButtonIndexFromPoint replays that layout from the stored widths, so hit-testing relies on an
 * earlier Draw or MeasureWidth. MouseDown records the pressed button, MouseMove and MouseHover
 * adjust the hover index, and MouseUp turns a release over the pressed button into triggerAction
 * and actionIndex.
 */
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.Collections.Generic;

namespace SelvoNor.Controls.Cells
{
   public class ButtonSetCell : Cell
   {
      /// <summary>
      /// Per-button state; Width starts at -1 to mark it unmeasured, and Draw overwrites it or
      /// MeasureWidth fills it in.
      /// </summary>
      private class Button
      {
         public string Text;
         public object Tag;
         public bool Enabled;
         public int MinWidth;
         public int Width;
      }

      /// <summary>
      /// Both indexes start at -1, meaning no button is pressed or hovered; allowActionKey is read
      /// only by WantsActionKey.
      /// </summary>
      public ButtonSetCell(bool allowActionKey)
      {
         this.allowActionKey = allowActionKey;
         mouseDownButton = -1;
         hoverButton = -1;
         buttons = new List<Button>();
      }

      public void AddButton(string text, int minWidth, object tag)
      {
         // New buttons start enabled; Width -1 makes MeasureWidth measure them on first use.
         buttons.Add(new Button() { Text = text, Tag = tag, Enabled = true, MinWidth = minWidth, Width = -1});
      }

      [System.ComponentModel.Browsable(false)]
      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public override void Draw(Graphics g, Columns.Column column, Style defaultStyle, Rectangle cellBounds, Color overrideTextColor, bool hasVisualStyles, bool rowIsSelected)
      {
         // Horizontal offset from cellBounds.Left: a 3-pixel margin, then each button's width plus
         // a 2-pixel gap.
         int nextCoord = 3;

         // The clip is saved and narrowed to the cell so buttons wider than the cell are cut at
         // its edge; it is restored after drawing.
         Region oldclip = g.Clip;
         g.IntersectClip(cellBounds);

         // Draw background color.
         Style usedStyle = style ?? column.DefaultStyle ?? defaultStyle;
         // In a selected row the style's back colour is skipped so the selection background stays
         // visible.
         if (usedStyle.BackColor != Color.Empty && !rowIsSelected)
         {
            using (SolidBrush b = new SolidBrush(usedStyle.BackColor))
               g.FillRectangle(b, cellBounds);            
         }

         Font font = new Font("Tahoma", 8.25f);

         int buttonIndex = 0;

         if (hasVisualStyles)
         {
            foreach (Button button in buttons)
            {
               VisualStyleElement buttonStyle;
               // Disabled wins over everything; a pressed button draws Pressed only while the
               // pointer is still over it and Hot once it has left, so the user can see that
               // releasing there would cancel.
               if (!button.Enabled)
                  buttonStyle = VisualStyleElement.Button.PushButton.Disabled;
               else if (mouseDownButton == buttonIndex)
               {
                  if (hoverButton == buttonIndex)
                     buttonStyle = VisualStyleElement.Button.PushButton.Pressed;                  
                  else
                     buttonStyle = VisualStyleElement.Button.PushButton.Hot;
               }
               else if (hoverButton == buttonIndex)
                  buttonStyle = VisualStyleElement.Button.PushButton.Hot;
               else
                  buttonStyle = VisualStyleElement.Button.PushButton.Normal;

               VisualStyleRenderer vsr = new VisualStyleRenderer(buttonStyle);

               // Width is at least MinWidth, otherwise the text width plus 6; e.g. MinWidth 60 and
               // text measuring 71.4 gives 71 + 6 = 77.
               button.Width = System.Math.Max(button.MinWidth, (int)g.MeasureString(button.Text, font).Width + 6);
               // Centres a 22-pixel button: with Top 40 and Height 30 the top edge is 40 + 15 - 11
               // = 44, so it spans 44 to 66.
               Rectangle buttonBounds = new Rectangle(cellBounds.Left + nextCoord, cellBounds.Height / 2 - 11 + cellBounds.Top, button.Width, 22);
               nextCoord += button.Width + 2;

               vsr.DrawBackground(g, buttonBounds);

               StringFormat stringFormat = new StringFormat();
               stringFormat.Alignment = StringAlignment.Center;
               stringFormat.LineAlignment = StringAlignment.Center;
               stringFormat.Trimming = StringTrimming.EllipsisCharacter;

               // Text is inset 2 pixels on every side, centred, and cut with an ellipsis when it
               // is longer than the button.
               RectangleF drawRectangle = new RectangleF(buttonBounds.X + 2, buttonBounds.Y + 2, buttonBounds.Width - 4, buttonBounds.Height - 4);

               g.DrawString(button.Text, font, button.Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, drawRectangle, stringFormat);
               stringFormat.Dispose();
               buttonIndex++;
            }
         }
         else // No visual styles, we do the drawing ourselves
         {
            foreach (Button button in buttons)
            {
               // Without visual styles there is no hot look: hovering draws Normal, and so does a
               // pressed button that the pointer has left.
               ButtonState buttonState;
               if (!button.Enabled)
                  buttonState = ButtonState.Inactive;
               else if (mouseDownButton == buttonIndex)
               {
                  if (hoverButton == buttonIndex)
                     buttonState = ButtonState.Pushed;
                  else
                     buttonState = ButtonState.Normal;                  
               }
               else
                  buttonState = ButtonState.Normal;

               // Padding here is 4, as in MeasureWidth, while the styled path adds 6, so widths
               // differ by 2 pixels when the text decides the width.
               button.Width = System.Math.Max(button.MinWidth, (int)g.MeasureString(button.Text, font).Width + 4);
               Rectangle buttonBounds = new Rectangle(cellBounds.Left + nextCoord, cellBounds.Height / 2 - 11 + cellBounds.Top, button.Width, 22);
               nextCoord += button.Width + 2;

               ControlPaint.DrawButton(g, buttonBounds, buttonState);

               StringFormat stringFormat = new StringFormat();
               stringFormat.Alignment = StringAlignment.Center;
               stringFormat.LineAlignment = StringAlignment.Center;
               stringFormat.Trimming = StringTrimming.EllipsisCharacter;

               RectangleF drawRectangle = new RectangleF(buttonBounds.X + 2, buttonBounds.Y + 2, buttonBounds.Width - 4, buttonBounds.Height - 4);

               g.DrawString(button.Text, font, button.Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, drawRectangle, stringFormat);
               stringFormat.Dispose();
               buttonIndex++;
            }
         }

         font.Dispose();

         g.Clip = oldclip;
         oldclip.Dispose();
      }
      

      /// <summary>
      /// Returns 3 + the sum of (width + 2) + 3; e.g. buttons 50 and 70 wide give 3 + 52 + 72 + 3 =
      /// 130, and an empty set gives 6. Only buttons whose Width is still -1 are measured; widths
      /// set by an earlier Draw are reused.
      /// </summary>
      protected internal override int MeasureWidth(Graphics g, Columns.Column column, Style defaultStyle)
      {
         int nextCoord = 3;
         Font font = new Font("Tahoma", 8.25f);
         foreach (Button button in buttons)
         {
            if (button.Width == -1)
               button.Width = System.Math.Max(button.MinWidth, (int)g.MeasureString(button.Text, font).Width + 4);
            nextCoord += button.Width + 2;
         }
         font.Dispose();
         nextCoord += 3;
         return nextCoord;
      }

      /// <summary>
      /// Walks the same layout as Draw and returns the first button whose rectangle holds the
      /// point, or -1 for margins, gaps or points outside the 22-pixel band. Disabled buttons still
      /// get an index, so callers check Enabled.
      /// </summary>
      private int ButtonIndexFromPoint(Rectangle cellBounds, Point location)
      {
         int nextCoord = 3;
         // X and Width are set for each button in the loop; only the vertical band set here stays
         // fixed.
         Rectangle buttonBounds = new Rectangle(0, cellBounds.Height / 2 - 11 + cellBounds.Top, 100, 22);

         for (int i = 0; i < buttons.Count; i++)
         {
            buttonBounds.X = cellBounds.Left + nextCoord;
            buttonBounds.Width = buttons[i].Width;
            
            if (buttonBounds.Contains(location))            
               return i;               

            nextCoord += buttonBounds.Width + 2;
         }
         return -1;
      }


      /// <summary>
      /// Adjusts hover while the pointer moves: over the pressed button with no hover, hover is set
      /// to it; off it while hover equals the pressed index, hover is cleared. Returns true after
      /// either assignment, false otherwise.
      /// </summary>
      protected internal override bool MouseMove(Rectangle cellBounds, Point location)
      {
         int newButton = ButtonIndexFromPoint(cellBounds, location);
         if (newButton == mouseDownButton && hoverButton == -1)
         {
            hoverButton = newButton;
            return true;
         }
         else if (newButton != mouseDownButton && hoverButton == mouseDownButton)
         {
            hoverButton = -1;
            return true;
         }
         return false;
      }

      protected internal override void MouseUp(ListView ownerListView, int rowNumber, Rectangle cellBounds, Point location, ref bool triggerAction, ref int actionIndex)
      {
         int releasedButton = ButtonIndexFromPoint(cellBounds, location);
         // A release counts as a click only on the enabled button that was pressed; releasing
         // over any other button or a gap cancels the click.
         if (releasedButton != -1 && releasedButton == mouseDownButton && buttons[releasedButton].Enabled)
         {               
            triggerAction = true;
            actionIndex = releasedButton;
         }
         // The pressed index is cleared on every release, whether or not a click was reported.
         mouseDownButton = -1;
      }

      [System.ComponentModel.Browsable(false)]
      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public override bool WantsActionKey
      {
         // True only when the action key is allowed and at least one button is enabled; an empty
         // set gives false.
         get
         {
            if (!allowActionKey)
               return false;

            foreach (Button button in buttons)
            {
               if (button.Enabled)
                  return true;
            }
            return false;
         }
      }

      /// <summary>
      /// An enabled button under the pointer becomes the hover button, and hoverPartChanged is true
      /// only when the index changed; over a gap or a disabled button, hover is cleared and false
      /// is returned.
      /// </summary>
      protected internal override bool MouseHover(ListView ownerListView, Rectangle cellBounds, Point location, out bool hoverPartChanged, int rowNumber)
      {
         int newButton = ButtonIndexFromPoint(cellBounds, location);
         if (newButton != -1 && buttons[newButton].Enabled)
         {
            if (hoverButton == newButton)
               hoverPartChanged = false;
            else
            {
               hoverButton = newButton;
               hoverPartChanged = true;
            }
            return true;
         }
         else
         {
            hoverButton = -1;
            hoverPartChanged = false;
            return false;
         }
      }

      /// <summary>
      /// Only an enabled button can be pressed; setting hover too makes the next Draw show it
      /// pressed, and captureMouse asks the caller for mouse capture.
      /// </summary>
      protected internal override bool MouseDown(ListView ownerListView, Rectangle cellBounds, Point location, ref bool captureMouse, int columnNumber, int rowNumber, ref bool cancelEventAction)
      {
         int newButton = ButtonIndexFromPoint(cellBounds, location);
         if (newButton != -1 && buttons[newButton].Enabled)
         {
            mouseDownButton = newButton;            
            hoverButton = newButton;
            captureMouse = true;
            return true;
         }
         return false;
      }

      protected internal override void ClearHover(ListView ownerListView)
      {
         // Only hover is reset; a pressed button stays pressed until MouseUp.
         hoverButton = -1;
      }

      /// <summary>
      /// Index of the button pressed and not yet released, or -1.
      /// </summary>
      private int mouseDownButton;
      /// <summary>
      /// Index of the button under the pointer, or -1.
      /// </summary>
      private int hoverButton;
      /// <summary>
      /// List order is both the left-to-right drawing order and the index reported as actionIndex.
      /// </summary>
      private List<Button> buttons;

      bool allowActionKey;
   }
}

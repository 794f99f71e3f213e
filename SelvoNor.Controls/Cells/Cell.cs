/*
 * Base list cell that holds text, an optional style, indents and alignment, and supplies virtual
 * hooks for drawing, measuring, mouse, key and action handling; the defaults do nothing or return
 * false, so derived cells override only what they need. Draw resolves the style from the cell's
 * own style, then the column's default, then the list default, fills the background unless the row
 * is selected, and passes on to DrawTextPart for text and borders. The alignment enums hold
 * TextFormatFlags bits directly so they can be OR'ed into a format, with InheritFromColumn
 * deferring to the column. CompareTo orders cells by SortRank first and then by text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace SelvoNor.Controls.Cells
{
   public class Cell : IComparable
   {
      /// <summary>
      /// Members hold TextFormatFlags values so DrawTextPart can cast them straight into a format;
      /// Top is 0 because top alignment needs no flag. InheritFromColumn is swapped for the
      /// column's default before use.
      /// </summary>
      public enum VerticalAlignmentEnum
      {
         Top = 0,
         Center = (int)TextFormatFlags.VerticalCenter,
         Bottom = (int)TextFormatFlags.Bottom,
         InheritFromColumn = 20
      }
      public enum HorizontalAlignmentEnum
      {
         Left = (int)TextFormatFlags.Left,
         Center = (int)TextFormatFlags.HorizontalCenter,
         Right = (int)TextFormatFlags.Right,
         /// <summary>
         /// LeftWrap carries the WordBreak bit, and DrawTextPart also uses it to pick wrapping over
         /// an end ellipsis.
         /// </summary>
         LeftWrap = (int)TextFormatFlags.WordBreak,         
         InheritFromColumn = 20
      }      
      public Cell(string text)
         : this()
         {
            this.text = text;
         }

      public Cell(string text, Style style)
         : this()
         {
            this.text = text;
            this.style = style;
         }

      /// <summary>
      /// A null style means the style is resolved through the column and list defaults; text starts
      /// 1 pixel in, and both alignments defer to the column.
      /// </summary>
      public Cell()
      {
         style = null;
         text = string.Empty;
         leftIndent = 1;
         topIndent = 0;
         VerticalAlignment = VerticalAlignmentEnum.InheritFromColumn;
         HorizontalAlignment = HorizontalAlignmentEnum.InheritFromColumn;
      }

      [System.ComponentModel.Browsable(true)]
      public string Text
      {
         get { return text; }
         set { text = value; }
      }

      [System.ComponentModel.Browsable(false)]
      public short LeftIndent
      {
         get { return leftIndent; }
         set { leftIndent = value; }
      }

      [System.ComponentModel.Browsable(false)]
      public short TopIndent
      {
         get { return topIndent; }
         set { topIndent = value; }
      }

      [System.ComponentModel.Browsable(false)]
      public VerticalAlignmentEnum VerticalAlignment
      {
         get { return verticalAlignment; }
         set { verticalAlignment = value; }
      }

      [System.ComponentModel.Browsable(false)]
      public HorizontalAlignmentEnum HorizontalAlignment
      {
         get { return horizontalAlignment; }
         set { horizontalAlignment = value; }
      }

      /// <summary>
      /// Passing null removes the override so drawing falls back to the column's default style.
      /// </summary>
      public void SetStyle(Style style)
      {
         this.style = style;
      }

      [System.ComponentModel.Browsable(false)]
      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      virtual public bool WantsActionKey
      {
         get { return false; }
      }

      [System.ComponentModel.Browsable(false)]
      virtual protected internal bool WantsNextAction
      {
         get { return false; }
      }

      public Style GetStyle()
      {
         // Returns only the cell's own override, which may be null, not the style actually used
         // for drawing.
         return style;
      }

      [System.ComponentModel.Browsable(false)]
      virtual protected internal bool LateActionEvent
      {
         get { return false; }
      }


      [System.ComponentModel.Browsable(false)]
      virtual protected internal bool ActionSupressesSelection
      {
         get { return true; }
      }

      virtual protected internal void CellAction(ListView ownerListView, Columns.ColumnCollection columns, int rowNumber, int columnNumber)
      {         
      }

      virtual protected internal void CleanUpBuddyControl(ListView ownerListView)
      {         
      }

      /// <summary>
      /// The default mouse hooks ignore input and return false; ButtonSetCell overrides them to
      /// track hover and press state.
      /// </summary>
      virtual protected internal bool MouseMove(Rectangle cellBounds, Point location)
      {
         return false;
      }

      virtual protected internal bool MouseHover(ListView ownerListView, Rectangle cellBounds, Point location, out bool hoverPartChanged, int rowNumber)
      {
         hoverPartChanged = false;
         return false;
      }

      virtual protected internal void ClearHover(ListView ownerListView)
      {
         
      }
            
      virtual protected internal bool MouseDown(ListView ownerListView, Rectangle cellBounds, Point location, ref bool captureMouse, int columnNumber, int rowNumber, ref bool cancelEventAction)
      {         
         return false;
      }

      virtual protected internal void MouseUp(ListView ownerListView, int rowNumber, Rectangle cellBounds, Point location, ref bool triggerAction, ref int actionIndex)
      {
      }
      
      /// <summary>
      /// Resolves each alignment, taking the column's default where the cell says
      /// InheritFromColumn, and ORs the two flag values into one format.
      /// </summary>
      virtual protected internal void DrawTextPart(Graphics g, Style usedStyle, Columns.Column column, Rectangle cellBounds, Color overrideTextColor, bool hasVisualStyles)
      {
         // Draw text.         
         TextFormatFlags textFormat = (TextFormatFlags)
            ((int)(verticalAlignment == VerticalAlignmentEnum.InheritFromColumn ? column.DefaultVerticalAlignment : verticalAlignment) | 
            (int)(horizontalAlignment == HorizontalAlignmentEnum.InheritFromColumn ? column.DefaultHorizontalAlignment : horizontalAlignment));
         // Wrapping or end ellipsis is chosen from the cell's own horizontalAlignment; an
         // inherited LeftWrap still adds WordBreak through the line above.
         // PreserveGraphicsClipping keeps text inside the caller's clip, and NoPrefix shows '&'
         // literally.
         textFormat = textFormat | (horizontalAlignment == HorizontalAlignmentEnum.LeftWrap ? TextFormatFlags.WordBreak : TextFormatFlags.EndEllipsis) | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPrefix;
         // Text sits leftIndent + 1 pixels in and topIndent pixels down, 3 pixels narrower than
         // the cell; a non-empty overrideTextColor replaces the style's text colour.
         TextRenderer.DrawText(g, text, usedStyle.Font, new Rectangle(cellBounds.Left + leftIndent+1, cellBounds.Top + topIndent, cellBounds.Width-3, cellBounds.Height), overrideTextColor != Color.Empty ? overrideTextColor : usedStyle.TextColor, textFormat);
                  

         // Draw border lines for cell
         if (usedStyle.Borders != Style.BorderEnum.None)
         {
            using (Pen p = new Pen(usedStyle.BorderColor, usedStyle.BorderWith))
            {

               // Each border flag is tested on its own, so combined flags draw several lines; the
               // bottom line is drawn at Bottom - 1 so it stays inside the cell.
               if ((usedStyle.Borders & Style.BorderEnum.Right) == Style.BorderEnum.Right)
                  g.DrawLine(p, cellBounds.Right, cellBounds.Top, cellBounds.Right, cellBounds.Bottom);
               if ((usedStyle.Borders & Style.BorderEnum.Left) == Style.BorderEnum.Left)
                  g.DrawLine(p, cellBounds.Left, cellBounds.Top, cellBounds.Left, cellBounds.Bottom);
               if ((usedStyle.Borders & Style.BorderEnum.Top) == Style.BorderEnum.Top)
                  g.DrawLine(p, cellBounds.Left, cellBounds.Top, cellBounds.Right, cellBounds.Top);
               if ((usedStyle.Borders & Style.BorderEnum.Bottom) == Style.BorderEnum.Bottom)
                  g.DrawLine(p, cellBounds.Left, cellBounds.Bottom - 1, cellBounds.Right, cellBounds.Bottom - 1);
            }
         }
      }

      [System.ComponentModel.Browsable(false)]
      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      virtual public void Draw(Graphics g, Columns.Column column, Style defaultStyle, Rectangle cellBounds, Color overrideTextColor, bool hasVisualStyles, bool rowIsSelected)
      {
         // Draw background color.
         Style usedStyle = style ?? column.DefaultStyle ?? defaultStyle;
         // In a selected row the back colour is skipped so the selection background stays visible.
         if (usedStyle.BackColor != Color.Empty && !rowIsSelected)
         {
            using (SolidBrush b = new SolidBrush(usedStyle.BackColor))
               g.FillRectangle(b, cellBounds);
         }                  
         DrawTextPart(g, usedStyle, column, cellBounds, overrideTextColor, hasVisualStyles);
      }

      virtual protected internal int MeasureWidth(Graphics g, Columns.Column column, Style defaultStyle)
      {
         Style usedStyle = style ?? column.DefaultStyle ?? defaultStyle;
         // Text width in the resolved font plus 15 pixels of padding.
         return TextRenderer.MeasureText(text, usedStyle.Font).Width + 15;
      }

      virtual protected internal bool WantsKey(char key)
      {
         return false;
      }

      virtual protected internal void KeyPress(ListView ownerListView, char key, int columnNumber, int rowNumber)
      {
      }
      
      [System.ComponentModel.Browsable(false)]
      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      virtual public void DrawFocusRectangle(ListView ownerListView, Graphics g, Rectangle cellBounds)
      {
         // Shrinks the rectangle 2 pixels on each side, e.g. 100 by 20 becomes 96 by 16, so the
         // focus outline sits inside the cell.
         cellBounds.Inflate(-2, -2);
         ControlPaint.DrawFocusRectangle(g, cellBounds);
      }

      /// <summary>
      /// A higher SortRank sorts after a lower one, e.g. rank 10 against 5 returns 1; equal ranks
      /// compare text with string.CompareTo, and any object that is not a Cell makes this cell sort
      /// after it.
      /// </summary>
      virtual public int CompareTo(object obj)
      {
         if (obj is Cell)
         {
            if (SortRank == ((Cell)obj).SortRank)
               return text.CompareTo(((Cell)obj).text);

            if (SortRank > ((Cell)obj).SortRank)
               return 1;
            else
               return -1;
         }
         return 1;
      }

      virtual public int SortRank
      {
         get
         {
            // Base rank for plain cells; derived cells can return another value to sort as a group
            // before or after them.
            return 10;
         }
      }

      virtual public bool DontSuppressDoubleClick
      {
         get
         {
            return false;
         }
      }

      #region Class data
      
      protected internal string text; // Visual text for the cell.
      /// <summary>
      /// Null means the column's default style is used, then the list default.
      /// </summary>
      protected Style style; // Style to be overridden.
      protected short leftIndent;   // Left indent of text.
      protected short topIndent;    // Top indent of text.
      protected VerticalAlignmentEnum verticalAlignment;
      protected HorizontalAlignmentEnum horizontalAlignment;

      #endregion



   }
}

/*
 * Draws touch buttons in a row or a grid on a double-buffered user control, lays them out at paint
 * time, and adds start and end arrow keys to scroll them when they do not fit. All buttons live in
 * one list, and its order fixes both their place and the index reported on click. Undocked buttons
 * scroll, while docked ones are pinned to the right edge in horizontal mode or to the bottom in
 * vertical mode. Most setters and every AddButton overload mark the layout dirty and invalidate.
 * OnPaint then runs the horizontal or vertical pass, which gives each key its bounds, with
 * Rectangle.Empty meaning hidden. OnMouseDown hit-tests those bounds, applies the toggle mode,
 * moves the scroll offset on arrow hits and raises Click, while a short timer flashes momentary
 * presses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.Utilities.ColorPalette;
using Timer = System.Windows.Forms.Timer;
using SelvoNor.Utilities.GUI;
using SelvoNor.Controls.SupportClasses;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Overview Panel control for Retail
    /// </summary>
    public class TouchScrollButtonPanel : UserControl
    {
        /// <summary>
        /// Decides what a click on an undocked button does: None presses it only briefly, Single
        /// keeps at most one undocked button pressed through clicks, and Multiple flips each one
        /// independently. Docked buttons are always pressed only briefly.
        /// </summary>
        public enum ToggleStateEnum
        {
            None, Single, Multiple
        }
        #region EventHandlers

        /// <summary>
        /// The click event handler
        /// </summary>
        public event ScrollButtonEventHandler Click;
        #endregion        

        #region Private variables
        /// <summary>
        /// Docked and undocked buttons in the order added; this order sets layout order and is the
        /// index passed in click events and used by the index-based setters.
        /// </summary>
        List<TouchKey> buttons;
        /// <summary>
        /// Set whenever size, spacing or the button set changes; OnPaint recomputes bounds only
        /// while it is set.
        /// </summary>
        bool layoutDirty;
        /// <summary>
        /// Timer and key of the one momentary press in progress; FlashKey and flashTimer_Tick
        /// create and release them, and flashTimer is null when no flash runs.
        /// </summary>
        Timer flashTimer;
        TouchKey flashKey;
        /// <summary>
        /// Scroll arrow keys, created once; a layout pass gives them real bounds only when buttons
        /// overflow, and Rectangle.Empty bounds keep them undrawn and unhittable.
        /// </summary>
        TouchKey startArrow;
        TouchKey endArrow;
        /// <summary>
        /// Scroll offset: in horizontal mode the number of undocked buttons skipped from the start,
        /// in vertical mode the number of rows skipped. Arrow clicks change it by one, and a layout
        /// pass resets it to 0 when everything fits.
        /// </summary>
        int firstButtonOnScreen;
        int keySpacing;
        int borderSpacing;
        /// <summary>
        /// Columns of the vertical grid, kept between 1 and 10 by ColumnCount; the horizontal
        /// layout ignores it.
        /// </summary>
        int columnCount;
        IStyle style;
        ToggleStateEnum toggleState;
        bool isHorizontal;
        /// <summary>
        /// Clamp range for each horizontal button width; the vertical layout does not use these
        /// two.
        /// </summary>
        int horizontalMinButtonWidth;
        int horizontalMaxButtonWidth;
        /// <summary>
        /// Height of every button in both orientations; in horizontal mode the control height
        /// follows it plus twice the border spacing.
        /// </summary>
        int buttonHeight;
        bool smallButtons;
        private IContainer components;
        #endregion

        /// <summary>
        /// Create a scroll button panel.
        /// </summary>
        public TouchScrollButtonPanel()
        {
            buttons = new List<TouchKey>();
            // Min and max start equal, so every horizontal button is 100 wide until they are
            // changed.
            horizontalMinButtonWidth = 100;
            horizontalMaxButtonWidth = 100;
            buttonHeight = 47;
            smallButtons = false;
            isHorizontal = false;
            columnCount = 1;
            keySpacing = 4;
            borderSpacing = 8;
            toggleState = ToggleStateEnum.None;
            // The arrows get no bounds until a layout pass finds overflow.
            startArrow = new TouchKey(SpecialKeyEnum.StartArrow);
            endArrow = new TouchKey(SpecialKeyEnum.EndArrow);
            firstButtonOnScreen = 0;
            layoutDirty = true;

            // Runs after the defaults are set because it assigns Size, which can raise OnResize,
            // and OnResize reads isHorizontal, buttonHeight and borderSpacing.
            InitializeComponent();

            DoubleBuffered = true;            

            // Layout depends on the control size, so the whole surface is repainted on resize
            // rather than only the newly exposed part.
            SetStyle(ControlStyles.ResizeRedraw, true);
            // Panel-wide fallback style built on the control's font; any key whose style is null
            // is drawn with it.
            IStyle newStyle = new DefaultStyle(this.Font.FontFamily);
            newStyle.BackColor = ColorPalette.GrayLight;
            newStyle.BackColor2 = ColorPalette.GrayLight;
            style = newStyle;

            this.BackColor = ColorPalette.BackgroundColor;
        }

        [DefaultValue(ToggleStateEnum.None)]
        public ToggleStateEnum ToggleState
        {
            set
            {
                // Pressed states from the old mode are cleared, so several buttons left pressed in
                // Multiple mode do not carry into Single mode; bounds are unchanged, so only a
                // repaint is requested.
                if (value != toggleState)
                {
                    ClearToggling();
                    toggleState = value;
                    Invalidate();
                }
            }
            get
            {
                return toggleState;
            }
        }

        [DefaultValue(false)]
        public bool SmallButtons
        {
            get { return smallButtons; }
            set 
            {
                if (value != smallButtons)
                {
                    smallButtons = value;
                    // Button height becomes 30 or 47 and the control height is set to the same
                    // value. The layout is not marked dirty here; it is recomputed through
                    // OnResize when the height change raises a resize, and in horizontal mode
                    // OnResize then adds twice the border spacing.
                    if (smallButtons)
                    {
                        buttonHeight = 30;
                        Size = new Size(Width, 30);
                    }
                    else
                    {
                        buttonHeight = 47;
                        Size = new Size(Width, 47);
                    }

                    Invalidate();
                }
            }
        }

        [DefaultValue(4)]
        public int KeySpacing
        {
            set
            {
                if (value != keySpacing)
                {
                    keySpacing = value;
                    layoutDirty = true;
                    Invalidate();
                }
            }
            get { return keySpacing; }
        }

        [DefaultValue(1)]
        public int ColumnCount
        {
            set
            {
                // Out-of-range values are clamped rather than rejected: 0 becomes 1 and 12 becomes
                // 10.
                if (value < 1) value = 1;
                if (value > 10) value = 10;

                if (value != columnCount)
                {
                    columnCount = value;
                    layoutDirty = true;
                    Invalidate();
                }
            } 
            get { return columnCount;  }
        }

        [DefaultValue(8)]
        public int BorderSpacing
        {
            set 
            { 
                if (value != borderSpacing)
                {
                    borderSpacing = value;
                    layoutDirty = true;

                    // In horizontal mode the control height includes the border above and below
                    // the buttons: with button height 47 and border spacing 8 the control is 63
                    // high.
                    if (IsHorizontal)
                        Size = new Size(Size.Width, buttonHeight + 2 * borderSpacing);
                    Invalidate();
                } 
            }
            get { return borderSpacing; }
        }

        [DefaultValue(100)]
        public int HorizontalMinButtonWidth
        {
            set 
            {
                // Clamped to the current maximum so min never exceeds max; to widen the range,
                // raise the maximum first. The layout is marked dirty even when the value is
                // unchanged.
                if (value > horizontalMaxButtonWidth) value = horizontalMaxButtonWidth;
                horizontalMinButtonWidth = value;
                layoutDirty = true;
                Invalidate();
            }
            get { return horizontalMinButtonWidth; }
        }

        [DefaultValue(100)]
        public int HorizontalMaxButtonWidth
        {
            set 
            {
                // Clamped up to the current minimum, so setting 80 while the minimum is 100 stores
                // 100.
                if (value < horizontalMinButtonWidth) value = horizontalMinButtonWidth;
                horizontalMaxButtonWidth = value;
                layoutDirty = true;
                Invalidate();    
            }
            get { return horizontalMaxButtonWidth; }
        }

        [Browsable(false)]
        public int ButtonHeight
        {
            set 
            { 
                // Throws while horizontal, where the control height is derived from buttonHeight;
                // SmallButtons changes both together.
                if (isHorizontal)
                    throw new InvalidOperationException();
                buttonHeight = value;
                layoutDirty = true;
                Invalidate();
            }
            get { return buttonHeight; }
        }

        [Browsable(false)]
        public int ButtonCount
        {
            // Counts docked and undocked buttons alike, so it bounds the index-based setters.
            get { return buttons.Count; }
        }

        /// <summary>
        /// Create and add a new button to the panel
        /// </summary>
        /// <param name="caption">CAption of the button</param>
        /// <param name="tag">Tag of the button. This object will be returned in the click event</param>
        /// <param name="image">Image to be shown alongside the button</param>
        /// <param name="imageAlignment">Where to put the image on the button</param>
        /// 
        public void AddButton(String caption, object tag, Image image = null, ImageAlignment imageAlignment = ImageAlignment.Center)
        {
            // Appended as an undocked button, so it is laid out after the existing undocked ones
            // in either orientation.
            TouchKey key = new TouchKey(caption, tag);
            key.image = image;
            key.imageAlignment = imageAlignment;
            
            buttons.Add(key);          

            layoutDirty = true;
            Invalidate();
        }

        public void AddButton(String caption, object tag, string key, Image image = null, ImageAlignment imageAlignment = ImageAlignment.Center)
        {
            // Stores key so SetButtonPressed, SetButtonEnabled and SetButtonCaption can find the
            // button; if several buttons share a key, those setters reach only the first one
            // added.
            TouchKey touchKey = new TouchKey(caption, tag);
            touchKey.image = image;
            touchKey.imageAlignment = imageAlignment;
            touchKey.key = key;

            buttons.Add(touchKey);

            layoutDirty = true;
            Invalidate();
        }

        /// <summary>
        /// Create and add a new button to the panel
        /// </summary>
        /// <param name="caption">CAption of the button</param>
        /// <param name="tag">Tag of the button. This object will be returned in the click event</param>
        /// <param name="image">Image to be shown alongside the button</param>
        /// <param name="dock">Where to put the button</param>
        /// <param name="imageAlignment">Where to put the image on the button</param>
        /// 
        public void AddButton(string caption, object tag, DockEnum dock, Image image = null, ImageAlignment imageAlignment = ImageAlignment.Center)
        {
            // Any dock value other than DockEnum.DockNone pins the button to the right end
            // (horizontal) or the bottom (vertical) and keeps it out of scrolling and toggling.
            TouchKey key = new TouchKey(caption, tag, dock);
            key.image = image;
            key.imageAlignment = imageAlignment;

            buttons.Add(key);
            layoutDirty = true;            
            Invalidate();
        }

        public void AddButton(string caption, object tag, string key, DockEnum dock, Image image = null, ImageAlignment imageAlignment = ImageAlignment.Center)
        {
            TouchKey touchKey = new TouchKey(caption, tag, dock);
            touchKey.image = image;
            touchKey.imageAlignment = imageAlignment;
            touchKey.key = key;

            buttons.Add(touchKey);
            layoutDirty = true;
            Invalidate();
        }

        /// <summary>
        /// Create and add a new button to the panel
        /// </summary>
        /// <param name="caption">The text on the button</param>
        /// <param name="tag">Tag of the button. This object will be returned in the click event</param>
        /// <param name="style">Style to use on the button</param>
        /// <param name="image">Image to be shown alongside the button</param>
        /// <param name="dock">Where to put the button</param>
        /// <param name="imageAlignment">Where to put the image on the button</param>
        /// 
        public void AddButton(string caption, object tag, DockEnum dock, IStyle style, Image image = null, ImageAlignment imageAlignment = ImageAlignment.Center)
        {
            // The given style is kept on the key and is used instead of the panel style when this
            // button is drawn.
            TouchKey key = new TouchKey(caption, tag, dock);
            key.image = image;
            key.imageAlignment = imageAlignment;
            key.style = style;

            buttons.Add(key);
            layoutDirty = true;
            Invalidate();
        }

        public void AddButton(string caption, object tag, DockEnum dock, string key, IStyle style, Image image = null, ImageAlignment imageAlignment = ImageAlignment.Center)
        {
            TouchKey touchKey = new TouchKey(caption, tag, dock);
            touchKey.image = image;
            touchKey.imageAlignment = imageAlignment;
            touchKey.key = key;
            touchKey.style = style;

            buttons.Add(touchKey);
            layoutDirty = true;
            Invalidate();
        }

        /// <summary>
        /// Create and add a new button to the panel
        /// </summary>
        /// <param name="caption">CAption of the button</param>
        /// <param name="tag">Tag of the button. This object will be returned in the click event</param>
        /// <param name="foreColor">Forecolor for the button</param>
        /// <param name="backColor">Color that will be the first gradient color</param>
        /// <param name="backColor2">Color that will be the second gradient color</param>
        /// <param name="image">Image to be shown alongside the button</param>
        /// <param name="dock">Where to put the button</param>
        /// <param name="imageAlignment">Where to put the image on the button</param>
        /// 
        public void AddButton(string caption, object tag, DockEnum dock, Color foreColor, Color backColor, Color backColor2, Image image = null, ImageAlignment imageAlignment = ImageAlignment.Center)
        {
            // Delegates with an empty key.
            AddButton(caption, tag, string.Empty, dock, foreColor, backColor, backColor2, image, imageAlignment);
        }

        public void AddButton(string caption, object tag, string key, DockEnum dock, Color foreColor, Color backColor, Color backColor2, Image image = null, ImageAlignment imageAlignment = ImageAlignment.Center)
        {
            // The new style takes the panel style's font as it is now; assigning Style later does
            // not change buttons built here.
            IStyle newStyle = new DefaultStyle(style.Font);
            newStyle.BackColor = backColor;
            newStyle.BackColor2 = backColor2;
            newStyle.ForeColor = foreColor;

            TouchKey touchKey = new TouchKey(caption, tag, dock);
            touchKey.image = image;
            touchKey.imageAlignment = imageAlignment;
            touchKey.key = key;
            touchKey.style = newStyle;

            buttons.Add(touchKey);
            layoutDirty = true;
            Invalidate();
        }

        /// <summary>
        /// Set the pressed state on all the buttons in the panel
        /// </summary>
        /// <param name="pressed">The pressed state the buttons should have</param>
        public void SetAllButtonsPressed(bool pressed)
        {
            // Repaints only if at least one button actually changed, so repeated calls with the
            // same value cause no redraw. Docked buttons are included.
            bool doUpdate = false;
            foreach (TouchKey key in buttons)
            {
                if (key.pressed != pressed)
                {                 
                    key.pressed = pressed;
                    doUpdate = true;
                }
            }

            if (doUpdate)
                Invalidate();
        }

        /// <summary>
        /// Set the enabled state on all the buttons in the panel
        /// </summary>
        /// <param name="enabled"></param>
        public void SetAllButtonsEnabled(bool enabled)
        {
            // Disabled buttons are still drawn, but OnMouseDown skips them when hit testing.
            bool doUpdate = false;
            foreach (TouchKey key in buttons)
            {
                if (key.enabled != enabled)
                {
                    key.enabled = enabled;
                    doUpdate = true;
                }
            }

            if (doUpdate)
                Invalidate();
        } 

        public void SetButtonPressed(string key, bool pressed)
        {
            foreach (TouchKey touchKey in buttons)
            {
                // Compares with string equality and stops at the first match; an unknown key does
                // nothing.
                if (touchKey.key == key)
                {
                    if (touchKey.pressed != pressed)
                    {
                        touchKey.pressed = pressed;
                        Invalidate();
                    }
                    return;
                }
            }
        }
        public void SetButtonPressed(int index, bool value)
        {
            // Out-of-range indexes are ignored; the index counts every button in add order, docked
            // ones included.
            if (index < 0 || index > buttons.Count - 1)
                return;
            if (buttons[index].pressed != value)
            {
                buttons[index].pressed = value;
                this.Invalidate();
            }
        }

        public void SetButtonEnabled(string key, bool enabled)
        {
            foreach (TouchKey touchKey in buttons)
            {
                if (touchKey.key == key)
                {
                    if (touchKey.enabled != enabled)
                    {
                        touchKey.enabled = enabled;
                        Invalidate();
                    }
                    return;
                }
            }
        }

        public void SetButtonCaption(string key, string caption)
        {
            foreach (TouchKey touchKey in buttons)
            {
                if (touchKey.key == key)
                {
                    // Only the text changes. In vertical mode widths do not depend on captions,
                    // and in horizontal mode the layout is recomputed on every paint (see
                    // OnPaint), so a repaint is enough.
                    touchKey.text = caption;
                    Invalidate();
                    return;
                }
            }
        }

        /// <summary>
        /// Style to be used as default for the control
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IStyle Style
        {
            get
            {
                return style;
            }
            set
            {
                // Null is replaced by a default style on the control's font, so style is never
                // null and the drawing code and AddButton overloads use it without checks. No
                // repaint is requested.
                if (value == null)
                {
                    style = new DefaultStyle(Font.FontFamily);
                }
                else
                {
                    style = value;
                }
            }
        }
        
    

        /// <summary>
        /// Clear the panel. Remove all buttons
        /// </summary>
        public void Clear()
        {
            // The scroll offset is reset so a new button set starts at its first button.
            firstButtonOnScreen = 0;
            buttons.Clear();
            layoutDirty = true;
            Invalidate();
        }

        /// <summary>
        /// Gets/sets the background color for the control 
        /// </summary>
        [DefaultValue(typeof(Color), "0xE5E5E5")]
        public override System.Drawing.Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        #region Private methods

        /// <summary>
        /// Clear toggle state on all buttons
        /// </summary>
        private void ClearToggling()
        {
            // Unpresses every button, docked ones included, without repainting; callers invalidate
            // afterwards.
            foreach (TouchKey key in buttons)
            {
                key.pressed = false;
            }
        }
        #endregion


        #region PAINT METHODS

        protected override void OnResize(EventArgs e)
        {
            // Any size change invalidates the bounds. In horizontal mode the height is forced back
            // to buttonHeight plus twice the border spacing, so only the width really changes;
            // setting Size here raises a further resize only if the height differed.
            layoutDirty = true;
            if(IsHorizontal)
                Size = new Size(Size.Width, buttonHeight + 2 * borderSpacing);
            base.OnResize(e);
        }

        [DefaultValue(false)]
        public bool IsHorizontal
        {
            get { return isHorizontal; }
            set 
            {
                // The height is set this way in both directions, so after switching to vertical
                // the height has to be set again for more than one row to show.
                isHorizontal = value;
                layoutDirty = true;
                Size = new Size(Size.Width, buttonHeight + 2 * borderSpacing);
                Invalidate();
            }
        }
        /// <summary>
        /// The paint method
        /// </summary>
        /// <param name="e">The arguments</param>
        /// 

        protected override void OnPaint(PaintEventArgs e)
        {
            // Layout is done here rather than in the setters because measuring captions needs a
            // Graphics. The vertical pass clears layoutDirty itself and the horizontal pass does
            // not, so in horizontal mode bounds are recomputed on every paint.
            if (layoutDirty)
            {
                if (isHorizontal)
                    RecalculateHorizontalLayout(e.Graphics);
                else
                    RecalculateVerticalLayout(e.Graphics);
            }

            // Keys with empty bounds are hidden or scrolled out and are skipped. The start arrow,
            // the buttons and the end arrow are drawn in that order, and a null key style falls
            // back to the panel style.
            if (startArrow.bounds != Rectangle.Empty)
            {
                startArrow.Draw(e.Graphics, startArrow.enabled, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis, startArrow.style == null ? style : startArrow.style, isHorizontal);
            }
            foreach (TouchKey key in buttons)
            {
                if (key.bounds != Rectangle.Empty)
                {
                    key.Draw(e.Graphics, key.enabled, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis, key.style == null ? style : key.style, isHorizontal);
                }
            }
            if (endArrow.bounds != Rectangle.Empty)
            {
                endArrow.Draw(e.Graphics, endArrow.enabled, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis, endArrow.style == null ? style : endArrow.style, isHorizontal);
            }
        }

        /// <summary>
        /// Like the other index-based setters, ignores bad indexes and does not repaint. A button
        /// that is not clickable still absorbs a hit in OnMouseDown, but it never changes state or
        /// raises Click.
        /// </summary>
        public void SetButtonClickable(int index, bool value)
        {
            if (index < 0 || index >= buttons.Count)
                return;
            buttons[index].clickable = value;
        }

        public void SetButtonStyle(int index, IStyle value)
        {
            if (index < 0 || index >= buttons.Count)
                return;
            buttons[index].style = value;
        }

        public void SetButtonPressedStyle(int index, IStyle value)
        {
            if (index < 0 || index >= buttons.Count)
                return;
            buttons[index].pressedStyle = value;
        }

        /// <summary>
        /// Builds a style on the panel's current font for SetButtonStyle or the style-taking
        /// AddButton overloads; nothing is stored on the panel.
        /// </summary>
        public IStyle CreateButtonStyle(Color foreColor, Color backColor, Color backColor2)
        {
            return new DefaultStyle(style.Font) { BackColor = backColor, BackColor2 = backColor2, ForeColor = foreColor };
        }

        public void SetButtonStyle(int index, Color foreColor, Color backColor, Color backColor2)
        {
            if (index < 0 || index >= buttons.Count)
                return;
            // Each call makes a separate style object for this button; no repaint is requested, so
            // the change shows at the next paint.
            DefaultStyle newStyle = new DefaultStyle(style.Font);
            newStyle.BackColor = backColor;
            newStyle.BackColor2 = backColor2;
            newStyle.ForeColor = foreColor;
            buttons[index].style = newStyle;
        }

        /// <summary>
        /// Raise the click event
        /// </summary>
        /// <param name="e">Not in use</param>
        protected void OnClick(ScrollButtonEventArguments e)
        {
            if (Click != null)
            {
                Click(this, e);
            }
        }

        /// <summary>
        /// Event handler for mouse down events
        /// </summary>
        /// <param name="e">The arguments</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only left presses are handled here. Other buttons go to the base class, while left
            // presses do not call base.OnMouseDown.
            if (e.Button != MouseButtons.Left)
            {
                base.OnMouseDown(e);
                return;
            }

            // Start arrow: moves the offset back by one (one undocked button in horizontal mode,
            // one row in vertical mode), and the next paint lays out again. It is enabled only
            // while the offset is not 0.
            if (startArrow.bounds != Rectangle.Empty && startArrow.enabled && startArrow.HitTest(e.Location))
            {
                startArrow.pressed = true;
                FlashKey(startArrow);
                firstButtonOnScreen--;
                layoutDirty = true;

                Invalidate();
            }
            else
            {
                // index counts every button in list order, hidden and docked ones included, so it
                // matches the index used by SetButtonPressed(int, bool).
                int index = 0;

                foreach (TouchKey key in buttons)
                {
                    // The first visible, enabled button under the point wins, and a hit ends the
                    // method, so the end arrow is checked only when no button was hit.
                    if (key.bounds != Rectangle.Empty && key.enabled && key.HitTest(e.Location))
                    {
                        if (key.clickable)
                        {
                            if (key.dock == DockEnum.DockNone && toggleState == ToggleStateEnum.Single)
                            {
                                // Single mode: a second click on the pressed button releases it;
                                // otherwise every button is released and this one pressed, so only
                                // one stays down.
                                if (key.pressed)
                                {
                                    key.pressed = false;
                                }
                                else
                                {
                                    ClearToggling();
                                    key.pressed = true;
                                }
                                Invalidate();
                            }
                            else if (key.dock == DockEnum.DockNone && toggleState == ToggleStateEnum.Multiple)
                            {
                                // Multiple mode: each undocked button flips on its own.
                                key.pressed = !key.pressed;
                                Invalidate();
                            }
                            else
                            {
                                // Mode None, or a docked button: shown pressed for one flash
                                // interval and released by the timer.
                                key.pressed = true;
                                FlashKey(key);
                            }

                            // The third argument is true only for an undocked button in a toggle
                            // mode that is pressed after this click; releasing the selected button
                            // in Single mode reports false, and any click in None mode reports
                            // false.
                            OnClick(new ScrollButtonEventArguments(key.text, key.tag, ((toggleState != ToggleStateEnum.None && key.dock == DockEnum.DockNone) && key.pressed), index, key.key));
                        }
                        return;
                    }
                    index++;
                }

                // see if we clicked an arrow
                if (endArrow.bounds != Rectangle.Empty && endArrow.enabled && endArrow.HitTest(e.Location))
                {
                    // End arrow: moves the offset forward by one; the layout pass disables it once
                    // nothing past the end is hidden.
                    endArrow.pressed = true;
                    FlashKey(endArrow);
                    firstButtonOnScreen++;
                    layoutDirty = true;

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Lays out one row: undocked buttons from the left, docked buttons from the right edge,
        /// and scroll arrows when the undocked buttons do not fit left of the docked ones. Each
        /// width is the measured caption width plus 4, clamped to the min and max widths.
        /// </summary>
        private void RecalculateHorizontalLayout(Graphics g)
        {
            int dockedRight;
            int screenX;
            int screenWidth;
            int tmpWidth;
            int rightX;
            List<TouchKey> undockedKeys = new List<TouchKey>();
            Stack<TouchKey> rightDocked = new Stack<TouchKey>();
            TouchKey touchKey;
            // First pass: screenX adds up the undocked widths from the left border, and
            // screenWidth subtracts the docked widths from the full width, each width counted with
            // one key spacing.
            screenX = borderSpacing;
            rightX = Width - borderSpacing;
            screenWidth = Width;

            bool keysHidden = false;

            endArrow.bounds = Rectangle.Empty;
            startArrow.bounds = Rectangle.Empty;
            foreach (TouchKey key in buttons)
            {
                if (key.dock == DockEnum.DockNone)
                {
                    undockedKeys.Add(key);
                    key.CalculateOptimalWidth(g, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter, key.style == null ? style : key.style);
                    // With min 100 and max 150, a measured width of 70 gives 74, which is raised
                    // to 100; a measured 200 gives 204, which is cut to 150.
                    tmpWidth = key.calculatedOptimalWidth + 4 > horizontalMinButtonWidth ? key.calculatedOptimalWidth + 4 : horizontalMinButtonWidth;
                    tmpWidth = Math.Min(horizontalMaxButtonWidth, tmpWidth);
                    screenX += (tmpWidth + keySpacing);
                }
                else
                {
                    rightDocked.Push(key);
                    key.CalculateOptimalWidth(g, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter, key.style == null ? style : key.style);
                    tmpWidth = key.calculatedOptimalWidth + 4 > horizontalMinButtonWidth ? key.calculatedOptimalWidth + 4 : horizontalMinButtonWidth;
                    tmpWidth = Math.Min(horizontalMaxButtonWidth, tmpWidth);
                    screenWidth -= (tmpWidth + keySpacing);
                }
            }

            // One extra spacing separates the undocked area from the docked group.
            if (rightDocked.Count > 0)
                screenWidth -= keySpacing;

            if (undockedKeys.Count > 0)
            {
                // Turns the sum into the right edge the undocked buttons need by dropping the
                // spacing after the last one and adding the right border. Example, width 500,
                // border 8, spacing 4, all widths 100, three undocked and one docked: screenX = 8
                // + 3*104 - 4 + 8 = 324 and screenWidth = 500 - 104 - 4 = 392, so everything fits.
                screenX -= keySpacing;
                screenX += borderSpacing;
            }

            if (screenX > screenWidth)
            {
                // Overflow: a 37-pixel start arrow takes the left end, and rightX stops the
                // buttons one spacing plus a 37-pixel end arrow short of the docked area. With
                // five undocked buttons in the example, screenX is 532 > 392, buttons start at 49
                // and must end by 343, so two fit.
                keysHidden = true;
                startArrow.bounds = new Rectangle(borderSpacing, borderSpacing, 37, buttonHeight);
                screenX = borderSpacing + 37 + keySpacing;
                rightX = screenWidth - borderSpacing - keySpacing - 37;                
                // The start arrow can scroll back only when the offset is above 0. The end arrow
                // starts enabled and is disabled below once the last undocked button is placed.
                startArrow.enabled = (firstButtonOnScreen != 0);                
                endArrow.enabled = true;
            }
            else
            {
                // Everything fits, so the offset is reset and the first buttons show again.
                firstButtonOnScreen = 0;
                screenX = borderSpacing;
            }

            // Once one button does not fit, all later ones are hidden even if narrower, so the
            // visible buttons stay one unbroken run starting at firstButtonOnScreen.
            bool spaceFull = false;
            for (int index = 0; index < undockedKeys.Count; index++)
            {
                touchKey = undockedKeys[index];
                if (index >= firstButtonOnScreen)
                {
                    tmpWidth = touchKey.calculatedOptimalWidth + 4 > horizontalMinButtonWidth ? touchKey.calculatedOptimalWidth + 4 : horizontalMinButtonWidth;
                    tmpWidth = Math.Min(horizontalMaxButtonWidth, tmpWidth);
                    
                    if (screenX + tmpWidth <= rightX && !spaceFull)
                    {
                        touchKey.bounds = new Rectangle(screenX, borderSpacing, tmpWidth, buttonHeight);
                        screenX += (tmpWidth + keySpacing);
                        if (index == undockedKeys.Count - 1)
                            endArrow.enabled = false;
                    }
                    else
                    {
                        spaceFull = true;
                        touchKey.bounds = Rectangle.Empty;
                    }
                }
                else
                {
                    // Buttons before the offset are scrolled out to the left.
                    touchKey.bounds = Rectangle.Empty;
                }
            }

            if (keysHidden)
            {
                // The end arrow sits just left of the docked area, at x = 392 - 8 - 37 = 347 in
                // the example.
                endArrow.bounds = new Rectangle(screenWidth - borderSpacing - 37, borderSpacing, 37, buttonHeight);
            }

            // Docked buttons pop last-added first, so the last one added lands rightmost and the
            // group keeps its add order from left to right. Each is placed one spacing left of
            // dockedRight: with width 500, the rightmost 100-wide button spans 388 to 488.
            dockedRight = Width - borderSpacing;
            while (rightDocked.Count > 0)
            {
                touchKey = rightDocked.Pop();

                tmpWidth = touchKey.calculatedOptimalWidth + 4 > horizontalMinButtonWidth ? touchKey.calculatedOptimalWidth + 4 : horizontalMinButtonWidth;
                tmpWidth = Math.Min(horizontalMaxButtonWidth, tmpWidth);
                touchKey.bounds = new Rectangle(dockedRight - tmpWidth - keySpacing, borderSpacing, tmpWidth, buttonHeight);
                dockedRight -= (tmpWidth + keySpacing);
            }
        }

        /// <summary>
        /// Lays out a grid of columnCount columns: docked buttons fill rows from the bottom,
        /// undocked ones fill rows from the top, and 33-pixel full-width arrows go above and below
        /// the undocked rows when not all rows fit.
        /// </summary>
        private void RecalculateVerticalLayout(Graphics g)
        {
            int xId = 0;
            int counter;
            int verticalPosition;
            int screenHeight;
            Stack<TouchKey> bottomDocked = new Stack<TouchKey>();
            List<TouchKey> undockedKeys = new List<TouchKey>();
            screenHeight = Height;
            verticalPosition = 0;
            int bottomSpace = borderSpacing;
            int endArrowSpace;
            int scrollArrowSpacerPos = borderSpacing;

            bool showArrows = false;

            // With one column a button spans the inner width; otherwise the inner width minus the
            // gaps is split evenly, rounding down: width 150, border 8, spacing 4 and two columns
            // give (150 - 16 - 4) / 2 = 65.
            int columnWidth = columnCount == 1 ? this.Width - (borderSpacing * 2) : (Width - (borderSpacing * 2) - keySpacing * (columnCount - 1)) / columnCount;

            // Cleared at the start, so later paints reuse these bounds until something marks the
            // layout dirty again.
            layoutDirty = false;
            

            foreach (TouchKey key in buttons)
            {
                if (key.dock != DockEnum.DockNone)
                {
                    bottomDocked.Push(key);
                }
                else
                {
                    undockedKeys.Add(key);
                }
            }

            // When everything fits, the offset is reset and both arrows are hidden. Undocked and
            // docked buttons fill rows of their own, each row followed by one key spacing.
            int rows = (undockedKeys.Count + ColumnCount - 1) / ColumnCount + (bottomDocked.Count + ColumnCount - 1) / ColumnCount;
            // Example, height 294, button height 47, spacing 4, border 8, one column, three
            // undocked and one docked: rows = 4 and 4*47 + (4*4 - 1) + 16 = 219 < 294, so it fits.
            // Six undocked and none docked give 282 + 23 + 16 = 321, so arrows are needed.
            if (rows * buttonHeight + (keySpacing * rows - 1) + borderSpacing * 2 < Height)
            {
                firstButtonOnScreen = 0;
                startArrow.bounds = Rectangle.Empty;
                endArrow.bounds = Rectangle.Empty;
            }
            else
            {
                // Arrows are shown only when there are undocked buttons to scroll; the start arrow
                // takes the top band and undocked rows begin one spacing below it.
                if (undockedKeys.Count > 0)
                {
                    startArrow.bounds = new Rectangle(borderSpacing, borderSpacing, this.Width - borderSpacing * 2, 33);
                    showArrows = true;
                    verticalPosition = borderSpacing + 33;
                    scrollArrowSpacerPos = keySpacing;
                    startArrow.enabled = (firstButtonOnScreen != 0);                    
                }
            }
            
            xId = 0;
            // Docked rows are built from the bottom up. Each round pops up to columnCount buttons,
            // last-added first, and reverses them through currentRow, so the bottom row holds the
            // last ones in add order and any short row ends up on top. Three docked buttons in two
            // columns put 2 and 3 at the bottom and 1 alone at the left above them.
            while (bottomDocked.Count > 0)
            {
                int num;
                Stack<TouchKey> currentRow = new Stack<TouchKey>();
                for (num = Math.Min(bottomDocked.Count, columnCount); num > 0; num--)
                {
                    currentRow.Push(bottomDocked.Pop());
                }

                while (currentRow.Count > 0)
                {
                    currentRow.Pop().bounds = new Rectangle(borderSpacing + xId * (columnWidth + keySpacing), screenHeight - bottomSpace - buttonHeight, columnWidth, buttonHeight);
                    // A row ends at the last column or at the last key of a short row.
                    // screenHeight then moves up to that row's top, the first row keeping the
                    // border from the bottom edge and later rows one spacing from the row below.
                    if (xId == ColumnCount - 1 || currentRow.Count == 0)
                    {
                        screenHeight -= (bottomSpace + buttonHeight);
                        bottomSpace = keySpacing;                        
                    }
                    xId++;
                    if (xId == columnCount)
                        xId = 0;
                }
            }

            // Re-enabled below only if some undocked button after the offset is hidden;
            // endArrowSpace keeps room for that arrow and its spacing under the last row.
            endArrow.enabled = false;
            
            endArrowSpace = 0;
            if (showArrows)
            {
                endArrowSpace = 33 + keySpacing;
            }
            xId = 0;

            for (counter = 0; counter < undockedKeys.Count; counter++)
            {
                TouchKey touchKey = undockedKeys[counter];

                // The offset counts rows here, so with two columns and firstButtonOnScreen 1 the
                // first two undocked buttons are hidden.
                if (counter >= firstButtonOnScreen * columnCount)
                {
                    // A button is placed only if it fits above the docked area with two spacings
                    // and the end arrow band to spare. In the six-button example the rows start at
                    // 45, 96, 147 and 198; the fifth button has 294 - 245 - 8 - 37 = 4 pixels, so
                    // it and the sixth are hidden.
                    if (screenHeight - verticalPosition - keySpacing * 2 - endArrowSpace >= buttonHeight)
                    {
                        touchKey.bounds = new Rectangle(borderSpacing + xId * (columnWidth + keySpacing), verticalPosition + scrollArrowSpacerPos, columnWidth, buttonHeight);
                        // verticalPosition advances only when a row completes, so every column of
                        // a row shares one top. scrollArrowSpacerPos is the gap before the first
                        // row, either the border or a spacing, and is one key spacing after that.
                        if(xId == ColumnCount - 1 || counter == undockedKeys.Count - 1)
                        {
                            verticalPosition += (scrollArrowSpacerPos + buttonHeight);
                            scrollArrowSpacerPos = keySpacing;
                        }                     
                    }
                    else
                    {
                        touchKey.bounds = Rectangle.Empty;
                        // Hidden buttons still advance xId, so later buttons keep their columns;
                        // once a row is out of room, the later ones cannot fit either, since
                        // verticalPosition stops growing.
                        endArrow.enabled = true;
                    }
                    xId++;
                    if (xId == columnCount)
                        xId = 0;
                }
                else
                {
                    touchKey.bounds = Rectangle.Empty;
                }

                
            }

            if (showArrows)
            {
                // Placed one spacing below the last placed row: at y = 245 + 4 = 249 in the
                // six-button example.
                endArrow.bounds = new Rectangle(borderSpacing, verticalPosition + keySpacing, this.Width - borderSpacing * 2, 33);
            }
        }

        /// <summary>
        /// Shows a key pressed for 100 ms. A flash that is already running is cut short and its key
        /// released first, so only one key flashes at a time and a fast second click does not leave
        /// the first key stuck down.
        /// </summary>
        void FlashKey(TouchKey key)
        {
            if (flashTimer != null)
            {
                flashKey.pressed = false;
                flashTimer.Stop();
                flashTimer.Dispose();
                flashTimer = null;               
            }
            // Repaints at once so the press shows before the timer fires.
            Invalidate();

            flashTimer = new Timer();
            flashKey = key;
            flashTimer.Interval = 100;
            flashTimer.Tick += new EventHandler(flashTimer_Tick);
            flashTimer.Start();    
        }

        void flashTimer_Tick(object sender, EventArgs e)
        {
            // Fires once: the timer is stopped and disposed on its first tick, so the key is
            // released once and flashTimer is null again for the next FlashKey.
            flashKey.pressed = false;
            flashTimer.Stop();
            flashTimer.Dispose();
            flashTimer = null;
            Invalidate();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets font-based autoscaling and a starting size of 150 by 294; the constructor calls it
        /// after the field defaults are in place.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(150, 294);
            this.ResumeLayout(false);
        }
    }
}

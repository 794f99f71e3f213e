using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using SelvoNor.Controls.Properties;
using SelvoNor.Utilities.GUI;

namespace SelvoNor.Controls
{
	/// <summary>
	/// A group box with a thick title bar that can optionally be collapsed.
	/// </summary>
	[
	ClassInterface(ClassInterfaceType.AutoDispatch),
	ComVisible(true),
	Docking(DockingBehavior.Ask),
	DefaultEvent("Paint"),
	Description("A group box with a thick title bar"),
	DefaultProperty("Text"),
	] 
	public class TitlePanel : ScrollableControl
	{
		private const int FixedTextPadding = 12;
		private const int TextLeft = 10;

		private Image image;
		private Font titleFont;
		private Font cachedFont;
		private int fontHeight = -1;
		private bool collapsible;
		private Button btnExpand;
		private Button btnCollapse;
		private bool collapsed;

		/// <summary>
		/// Constructs an instance of TitlePanel
		/// </summary>
		public TitlePanel() 
		{ 
			// stop the focus issue
			TabStop = false;
			// Not being selectable keeps focus away from the panel itself.
			SetStyle(ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint, false);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			// The gradients and rounded outline depend on the size, so the whole control is
			// repainted on resize.
			ResizeRedraw = true; //force repaint when resizing
		}

		/// <summary>
		/// Image to show before text on the title bar
		/// </summary>
		[DefaultValue(null)]
		[Description("Image to show in front of title text")]
		[Category("Appearance")]
		[Localizable(true)]
		public Image Image
		{
			get { return image; }
			set 
			{
				if(image == value) return;
				image = value;
				Invalidate(true);
			}
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		[Localizable(true)]
		public override string Text
		{
			get{return base.Text;}
			set
			{
				if (base.Text != value)
				{
					base.Text = value;

					Invalidate(true);
				}
			}
		}

		/// <summary>
		/// The font used to display the title
		/// </summary>
		[Description("The font used to display the title of the control")]
		[AmbientValue("")]
		[Category("Appearance")]
		[Localizable(true)]
		public Font TitleFont
		{
			get 
			{ 
				if (titleFont == null)
					return this.Font;

				return titleFont; 
			}
			set
			{
				if (titleFont == value) return;
				titleFont = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Control is collapsible
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(false)]
		[Description("Control is collapsible by the user")]
		public bool Collapsible
		{
			get { return collapsible; }
			set 
			{ 
				if (collapsible == value) return;

				collapsible = value;

				if (collapsible)
					CreateCollapseButtons();
				else
					DisposeCollapseButtons();

				// Record the current height as the expanded height before the reset below.
				// Otherwise ExpandHeight could still be 0 and the panel would shrink to nothing.
				// If the panel is collapsed, the height saved when it collapsed is kept instead.
				if (!collapsed) ExpandHeight = Height;

				// Turning Collapsible on or off always leaves the panel expanded, without raising
				// CollapsedChanged. The buttons must already exist here, because
				// InternalSetCollapsed touches them whenever collapsible is true.
				InternalSetCollapsed(false);
			}
		}

		/// <summary>
		/// Controls whether the control is collapsed
		/// </summary>
		[Description("Indicates whether the control is collapsed")]
		[DefaultValue(false)]
		[Category("Appearance")]
		public bool Collapsed
		{
			get { return collapsed; }
			set
			{
				// The guard means CollapsedChanged is raised only on a real change, and after the
				// height has already been updated.
				if (collapsed == value) return;

				InternalSetCollapsed(value);

				OnCollapsedChanged();
			}
		}

		/// <summary>
		/// Fired when the Collapsed property is changed.
		/// </summary>
		[Description("Occurs when the Collapsed property is changed")]
		[Category("Misc")]
		public event System.EventHandler<EventArgs> CollapsedChanged;

		
		/// <summary>
		/// Repaints the control when its text changes.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged (e);
			Invalidate();
		}

		/// <summary>
		/// Coerces the default padding value.
		/// </summary>
		protected override Padding DefaultPadding
		{ get { return new Padding(3); } }

		/// <summary>
		/// Coerces the default size of the group.
		/// </summary>
		/// <returns>A <see cref="T:System.Drawing.Size"></see> representing the size of the group.</returns>
		protected override Size DefaultSize
		{
			get{ return new System.Drawing.Size(200, 100); }
		}

		/// <summary>
		/// This control cannot become the active control of a container.
		/// </summary>
		[DefaultValue(false)]
		new public bool TabStop
		{
			get { return base.TabStop; }
			set{ base.TabStop = value; }
		}

		/// <summary>
		/// Gets the height the panel would have when collapsed
		/// </summary>
		[Browsable(false)]
		public int CollapsedHeight
		{
			get 
			{ 
				AssertTitleFontHeight();
				// This is the title bar height plus one pixel, because the header outline's bottom
				// edge is drawn at y = fontHeight + 12. For example, a 15 px font gives 15 + 12 +
				// 1 = 28.
				return fontHeight + FixedTextPadding + 1;
			}
		}

		/// <summary>
		/// Gets the height of the panel when it is in the uncollapsed state.
		/// </summary>
		[Browsable(false)]
		public int ExpandHeight { get; private set; }

		/// <summary>
		/// Gets the display rectangle - used for child positioning.
		/// </summary>
		/// <returns>A <see cref="T:System.Drawing.Rectangle"></see> representing the display area of the group.</returns>
		public override System.Drawing.Rectangle DisplayRectangle
		{
			get
			{
				Size size = ClientSize;
				AssertTitleFontHeight();
				Padding padding = Padding;

				// Children start below the title bar. With a 15 px font and Padding(3), the top is
				// 3 + 15 + 12 = 30. The height is clamped to 0 so a collapsed or very short panel
				// never yields a negative size.
				return new Rectangle(padding.Left, fontHeight + padding.Top + FixedTextPadding,
					Math.Max(size.Width - padding.Horizontal, 0),
					Math.Max(size.Height - fontHeight - padding.Vertical - FixedTextPadding, 0));					
			}
		}

		/// <summary>
		/// Caches the title font height and recomputes it whenever TitleFont returns a different
		/// font. Because TitleFont falls back to Font, changing Font while no title font is set is
		/// also picked up.
		/// </summary>
		private void AssertTitleFontHeight()
		{
			// check to see whether our fonts have changed
			if (fontHeight == -1)
			{
				fontHeight = TitleFont.Height;
				cachedFont = TitleFont;
			}
			else if (!(cachedFont == TitleFont))
			{
				// recalculate the font height
				this.fontHeight = this.TitleFont.Height;
				this.cachedFont = TitleFont;
			}
		}

		/// <summary>
		/// Handles the OnPaint event of the TitlePanel control.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Forms.PaintEventArgs"></see> instance containing the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			Graphics graphics = e.Graphics;
			graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

			AssertTitleFontHeight();

			// Width and height are reduced by one so that the one-pixel outline drawn along the
			// right and bottom edges stays inside the client area.
			RectangleF bounds = new RectangleF(0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - 1);
			PaintBackground(graphics, bounds);
			PaintHeader(graphics, bounds);		
		}

		private void PaintBackground(Graphics g, RectangleF bounds)
		{
			GraphicsPath p = PathHelper.GetRoundRect(bounds, 8);
			using (LinearGradientBrush backBrush = new LinearGradientBrush(new Point((int)bounds.Left, (int)bounds.Top),
				new Point((int)bounds.Left, (int)bounds.Bottom), Color.White, Color.FromArgb(240, 240, 240)))
			{
				g.FillPath(backBrush, p);
			}

			using (Pen backPen = new Pen(Color.FromArgb(164, 164, 164)))
			{
				g.DrawPath(backPen, p);
			}
			p.Dispose();
		}

		private void PaintHeader(Graphics g, RectangleF bounds)
		{
			int textStart; // where the text starts, after the image if there is one

			// draw title bar text
			int headerHeight = fontHeight + FixedTextPadding;

			GraphicsPath headerPath = PathHelper.GetTopRoundedRect(new RectangleF(bounds.Left, bounds.Top, bounds.Width, headerHeight), 8);
			using (LinearGradientBrush headerBrush = new LinearGradientBrush(new Point((int)bounds.Left, (int)bounds.Top), 
					   new Point((int)bounds.Left, (int) bounds.Top + headerHeight), 
					   Color.FromArgb(240, 240, 240), Color.FromArgb(222, 222, 222)))
			{
				g.FillPath(headerBrush, headerPath);
			}
			using (Pen headerPen = new Pen(Color.FromArgb(164, 164, 164)))
			{
				g.DrawPath(headerPen, headerPath);
			}
			headerPath.Dispose();

			textStart = TextLeft;
			// draw the image if there is any
			if (Image != null)
			{
				// The text is pushed right past the image plus a 6 px gap. For example, a 16 px
				// image makes the text start at 10 + 16 + 6 = 32.
				textStart += Image.Width + 6;
				g.DrawImage(Image, TextLeft, 6);
			}

			// Text is kept to one line with an ellipsis when cut off, and NoPrefix shows '&'
			// literally instead of as a mnemonic.
			TextRenderer.DrawText(g, Text, TitleFont, new Rectangle(textStart, 6, (int) bounds.Width - textStart, fontHeight), Color.Black, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
		}	

		private void CreateCollapseButtons()
		{
			btnExpand = CreateButton();
			btnExpand.Image = Resources.Expand2;
			btnExpand.Click += new EventHandler(btnExpand_Click);
			Controls.Add(btnExpand);

			btnCollapse = CreateButton();
			btnCollapse.Image = Resources.Collapse2;
			btnCollapse.Click += new EventHandler(btnCollapse_Click);
			Controls.Add(btnCollapse);
		}

		private void btnCollapse_Click(object sender, EventArgs e)
		{
			Collapsed = true;
		}

		private void btnExpand_Click(object sender, EventArgs e)
		{
			Collapsed = false;
		}

		private void DisposeCollapseButtons()
		{
			DisposeButton(ref btnExpand);
			DisposeButton(ref btnCollapse);
		}

		private void DisposeButton(ref Button button)
		{
			if (button != null)
			{
				this.Controls.Remove(button);
				button.Dispose();
				// Clearing the field lets PositionButton skip a removed button.
				button = null;
			}
		}

		private Button CreateButton()
		{
			return new Button()
			{
				Anchor = AnchorStyles.Left | AnchorStyles.Top,
				Location = new Point(this.ClientRectangle.Width - 28, 2),
				Size = new Size(23, 23),
				UseVisualStyleBackColor = true,
				FlatStyle = FlatStyle.Flat,
				FlatAppearance = { BorderSize = 0 },
				BackColor = Color.Transparent,
				Visible = false
			};
		}

		private void InternalSetCollapsed(bool value)
		{
			collapsed = value;

			if (collapsed)
			{
				// store the current height - the expand height
				ExpandHeight = Height;

				AssertTitleFontHeight();
				Height = CollapsedHeight;
			}
			else
				Height = ExpandHeight;

			if (collapsible)
			{
				btnCollapse.Visible = !collapsed;
				btnExpand.Visible = collapsed;
			}
		}

		private void OnCollapsedChanged()
		{
			if (CollapsedChanged != null)
				CollapsedChanged(this, EventArgs.Empty);
		}

		private void PositionButton(Button button)
		{
			if (button != null)
				button.Left = Width - 28;
		}

		/// <summary>
		/// The buttons are anchored left and top, so they are moved by hand to stay 28 px from the
		/// right edge.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			PositionButton(btnCollapse);
			PositionButton(btnExpand);
		}
	}
}

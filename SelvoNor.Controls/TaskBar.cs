using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Text;
namespace SelvoNor.Controls
{
    using TaskBarItems;
    /// <summary>
    /// The TaskBar class is a more advanced status bar for displaying statuses and other informations.
    /// </summary>
    public class TaskBar : UserControl
    {
        /// <summary>
        /// The alignment of the items in the taskbar.
        /// </summary>
        public enum AlignmentEnum
        {
            /// <summary>
            /// The item has its left edge against the LeftPanel boundary.
            /// </summary>
            Left,

            /// <summary>
            /// The item has its right edge against the RightPanel boundary.
            /// </summary>
            Right
        }

        /// <summary>
        /// The horizontal text alignment of the items in the taskbar.
        /// </summary>
        public enum HTextAlignmentEnum
        {
            /// <summary>
            /// The text was aligned to the left within the bounds of the items.
            /// </summary>
            Left,

            /// <summary>
            /// The text is aligned in the center within the bounds of the items.
            /// </summary>
            Center,

            /// <summary>
            /// The text is aligned to the right within the bounds of the items.
            /// </summary>
            Right
        }

        private List<TaskBarItem> taskbarItems;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Creates a new instance of the TaskBar class.
        /// </summary>
        public TaskBar()
		{
            InitializeComponent();
            taskbarItems = new List<TaskBarItem>();

            DoubleBuffered = true;
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Initializes the snap of the taskbaritems.
        /// </summary>
        public void Init()
        {
        }
        public void Add(TaskBarItem item)
        {
            taskbarItems.Add(item);
            Invalidate();
        }

        /// <summary>
        /// Sets the text of the item specified by the panelIndex.
        /// </summary>
        /// <param name="panelIndex">The index of the item to set.</param>
        /// <param name="text">The value to set the text to.</param>
        public void SetItemText(int panelIndex, string text)
        {
            // An out-of-range index is ignored without error.
            if (panelIndex >= 0 && panelIndex < taskbarItems.Count)
            {
                taskbarItems[panelIndex].Text = text;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets the text of the item specified by the panelIndex.
        /// </summary>
        /// <param name="panelIndex">The index of the item of which to retrieve the text.</param>
        /// <returns>The text if the panelIndex was a valid item index. Otherwise string.Empty</returns>
        public string GetItemText(int panelIndex)
        {
            if (panelIndex >= 0 && panelIndex < taskbarItems.Count)
            {
                return taskbarItems[panelIndex].Text;
            }

            return string.Empty;
        }

        /// <summary>
        /// Overridings OnResize.
        /// </summary>
        /// <param name="e">Some arguments.</param>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);

            // Right-aligned items are positioned from the control width, so a resize must repaint.
            Invalidate();
        }

        /// <summary>
        /// Overriding the OnPaint method.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            foreach (TaskBarItem item in taskbarItems)
            {
                // A Width of -1 means automatic: the measured text plus 9 pixels. Empty text takes
                // no space.
                if (item.Width == -1)
                {
                    if (item.Text != string.Empty)
                    {
                        item.CalculatedWidth = TextRenderer.MeasureText(item.Text, item.Font ?? Font).Width + 9;
                    }
                    else
                    {
                        item.CalculatedWidth = 0;
                    }
                }
                else
                {
                    item.CalculatedWidth = item.Width;
                }
            }

            int widthL = 0;
            // Right-aligned items start 1 pixel in from the right edge. In an 817-wide bar, a
            // first right item 100 wide is drawn at x = 716.
            int widthR = 1;

            Graphics g = e.Graphics;

            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            // Left items go left to right in list order. Right items stack leftwards, so the first
            // Right item in the list sits at the far right. Hidden items take no space.
            foreach (TaskBarItem item in taskbarItems)
            {
                if (item.Visible)
                {
                    if (item.Alignment == AlignmentEnum.Left)
                    {
                        item.Draw(g, widthL, Size, Font);
                        widthL += item.CalculatedWidth;
                    }
                    else
                    {
                        item.Draw(g, widthR, Size, Font);
                        widthR += item.CalculatedWidth;
                    }
                }
            }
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
            Size = new Size(817, 62);
            ResumeLayout(false);
        }
    }
}

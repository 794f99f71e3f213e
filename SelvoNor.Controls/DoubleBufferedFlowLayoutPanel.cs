using System.Windows.Forms;

namespace SelvoNor.Controls
{
    public class DoubleBufferedFlowLayoutPanel : FlowLayoutPanel
    {
        public DoubleBufferedFlowLayoutPanel()
        {
            DoubleBuffered                      = true; // this is all that should be needed, the others are for futureproofing
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // UpdateStyles makes the style changes take effect on an existing window handle.
            UpdateStyles();
        }
    }  
}

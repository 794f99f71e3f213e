using System.Windows.Forms;

namespace SelvoNor.Controls
{
    public class DoubleBufferGroupBox : GroupBox
    {
        public DoubleBufferGroupBox()
        {
            DoubleBuffered                      = true; // this is all that should be needed, the others are for futureproofing
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // UpdateStyles pushes the changed style bits to the window if its handle already
            // exists.
            UpdateStyles();
        }
    }  
}

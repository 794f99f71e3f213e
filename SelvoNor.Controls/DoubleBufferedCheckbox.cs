using System.Windows.Forms;

namespace SelvoNor.Controls
{
    public class DoubleBufferedCheckbox : CheckBox
    {
        public DoubleBufferedCheckbox()
        {
            DoubleBuffered                      = true; // this is all that should be needed, the others are for futureproofing
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // UpdateStyles applies the new style bits to an already created window handle.
            UpdateStyles();
        }
    }  
}

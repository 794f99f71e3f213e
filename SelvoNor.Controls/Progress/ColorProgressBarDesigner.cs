/*
 * Design-time helper for ColorProgressBar that removes the four border widths, the four border
 * colours, FillStyle and BarColor from the properties the designer exposes for the control; code
 * can still set these properties directly.
 */
using System.Windows.Forms.Design;
using System.Collections;

namespace SelvoNor.Controls.Progress
{
    /// <summary>
    /// Class used in the ColorProgressBar.cs to extend the controls design capabilities. 
    /// </summary>
    internal class ColorProgressBarDesigner : ControlDesigner
    {
        protected override void PostFilterProperties(IDictionary Properties)
        {
            Properties.Remove("BorderWidthLeft");
            Properties.Remove("BorderWidthTop");
            Properties.Remove("BorderWidthRight");
            Properties.Remove("BorderWidthBottom");
            Properties.Remove("BorderColorLeft");
            Properties.Remove("BorderColorRight");
            Properties.Remove("BorderColorTop");
            Properties.Remove("BorderColorBottom");
            Properties.Remove("FillStyle");
            Properties.Remove("BarColor");
        }
    }

}

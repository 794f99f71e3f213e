/*
 * Declares the text search condition choices and the delegate signature used for scroll button
 * click events.
 */
using System.Windows.Forms;
using SelvoNor.Utilities.ColorPalette;
using SelvoNor.Utilities.GUI;
using SelvoNor.Controls.SupportClasses;

namespace SelvoNor.Controls
{
    public enum SearchCondition {Begins, Contains}

    public delegate void ScrollButtonEventHandler(object sender, ScrollButtonEventArguments args);
   
}

/*
 * Holds a control's size plus the points where its buttons sit.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SelvoNor.Controls
{
    public struct ContextControlLayout
    {
        public Size controlSize;
        public List<Point> buttonCoordinates;
    }
}

using System.Drawing;

namespace SelvoNor.Controls.Cells
{
    /// <summary>
    /// A text cell that can also show an image to the left of its text.
    /// </summary>
    public class ExtendedCell : Cell
    {
        public ExtendedCell()
        {
        }

        /// <summary>
        /// Draws the image, if any, at the left of the bounds, centred vertically, and moves the
        /// bounds past it (image width plus 4) so the text follows it.
        /// </summary>
        protected void DrawImage(Graphics g, ref Rectangle cellBounds)
        {
            if (image == null)
                return;

            g.DrawImage(image, cellBounds.Left + 2, cellBounds.Top + (cellBounds.Height - image.Height) / 2, image.Width, image.Height);
            cellBounds.X += image.Width + 4;
            cellBounds.Width -= image.Width + 4;
        }

        protected Image image;
    }
}

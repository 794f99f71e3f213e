/*
 * Pre-renders the frames of a spinning star-shaped progress indicator as an array of bitmaps, one
 * frame per spike. The full Render overload stores its arguments in fields, builds a per-spike
 * color table that fades toward lighter shades, and then paints each frame through PaintStep,
 * which reads those fields. Frame f shifts the color table by f spikes, so showing the frames in
 * order makes the dark spike appear to travel around the star. The two shorter overloads supply
 * defaults and use half the star size as the center size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using SelvoNor.Utilities.ColorPalette;

namespace SelvoNor.Controls
{
    public class SpinningProgressRenderer
    {
        public readonly Color DefaultSpikeColor = ColorPalette.Black;
        public readonly Color DefaultBackColor = ColorPalette.GrayLight;

        public const int DefaultSpikeCount = 16;
        public const int DefaultFadeColorCount = 6;
        public const byte DefaultColorStep = 20;
        public const float DefaultSpikePenWidth = 2f;

        /// <summary>
        /// Integer division happens before the float conversion, so a width of 25 gives an offset
        /// of 12.
        /// </summary>
        private float xOffset, yOffset;
        private float xOuterRadius, yOuterRadius;
        private float xInnerRadius, yInnerRadius;

        private Color backColor;
        private Size starSize;
        private int spikeCount;
        private int fadeColorCount;
        private byte colorStep;
        private float spikePenWidth;
        /// <summary>
        /// Holds one entry per spike; entry 0 is the darkest and later entries are lighter or
        /// equal.
        /// </summary>
        private Color[] colors;

        public SpinningProgressRenderer()
        {
        }

        public Bitmap[] Render(Size starSize)
        {
            Size centerSize = new Size(starSize.Width / 2, starSize.Height / 2);
            return Render(starSize, centerSize, DefaultSpikeCount, DefaultSpikeColor, DefaultFadeColorCount, DefaultColorStep, DefaultBackColor, DefaultSpikePenWidth);
        }

        public Bitmap[] Render(Size starSize, Color backColor)
        {
            Size centerSize = new Size(starSize.Width / 2, starSize.Height / 2);
            return Render(starSize, centerSize, DefaultSpikeCount, DefaultSpikeColor, DefaultFadeColorCount, DefaultColorStep, backColor, DefaultSpikePenWidth);
        }

        public Bitmap[] Render(Size starSize, Size centerSize, int spikeCount,
              Color spikeColor, int fadeColorCount, byte colorStep, Color backColor, float spikePenWidth)
        {
            // This clamp keeps the fade loop inside the colors array, which has only spikeCount
            // entries.
            if (fadeColorCount > spikeCount)
            {
                fadeColorCount = spikeCount;
            }

            this.starSize = starSize;
            this.spikeCount = spikeCount;
            this.fadeColorCount = fadeColorCount;
            this.colorStep = colorStep;
            this.backColor = backColor;
            this.spikePenWidth = spikePenWidth;

            xOffset = starSize.Width / 2;
            yOffset = starSize.Height / 2;

            // The outer radius equals the offset, so spike tips reach the bitmap edges.
            xOuterRadius = starSize.Width / 2;
            yOuterRadius = starSize.Height / 2;

            // With the short overloads, a 32x32 star gives a 16x16 center and an inner radius of
            // 8, so each spike spans radius 8 to 16.
            xInnerRadius = centerSize.Width / 2;
            yInnerRadius = centerSize.Height / 2;

            colors = new Color[spikeCount];
            colors[0] = spikeColor;

            //draw increasing colors
            for (int colorIndex = 1; colorIndex < fadeColorCount; colorIndex++)
            {
                // For example, a component starting at 0 with step 20 gives 0, 20, 40, 60, 80, 100
                // across six fade entries.
                colors[colorIndex] = AdjustColor(colors[colorIndex - 1], colorStep);
            }

            // The tail color is one step beyond the last fade entry; in the example above, every
            // remaining spike gets 120.
            Color lastColor = AdjustColor(colors[fadeColorCount - 1], colorStep);

            //draw non changing colors
            for (int colorIndex = fadeColorCount; colorIndex < spikeCount; colorIndex++)
            {
                colors[colorIndex] = lastColor;
            }

            //generate the images
            Bitmap[] stars = new Bitmap[spikeCount];

            for (int i = 0; i < stars.Length; i++)
            {
                stars[i] = new Bitmap(starSize.Width, starSize.Height);

                // Only the Graphics object is disposed here; the bitmaps are returned for the
                // caller to own.
                using (Graphics bitmapGraphics = Graphics.FromImage(stars[i]))
                {
                    PaintStep(bitmapGraphics, i);
                }
            }

            return stars;
        }

        private Color AdjustColor(Color color, byte colorStep)
        {
            byte red = AdjustColorComponent(color.R, colorStep);
            byte green = AdjustColorComponent(color.G, colorStep);
            byte blue = AdjustColorComponent(color.B, colorStep);

            // This three-component FromArgb produces an opaque color, so any input alpha is
            // dropped.
            return Color.FromArgb(red, green, blue);
        }

        private byte AdjustColorComponent(int colorComponent, int colorStep)
        {
            int value = colorComponent + colorStep;

            if (value > 255)
            {
                return 255;
            }
            else if (value < 0)
            {
                return 0;
            }
            else
            {
                return (byte)value;
            }
        }

        /// <summary>
        /// PaintStep depends on the fields that Render sets, so it is only meaningful after Render
        /// has stored them.
        /// </summary>
        private void PaintStep(Graphics g, int fromColorIndex)
        {
            // The background fill makes every frame opaque, so a frame shows nothing of the
            // previous one.
            using (SolidBrush backgroundBrush = new SolidBrush(backColor))
            {
                g.FillRectangle(backgroundBrush, new Rectangle(0, 0, starSize.Width, starSize.Height));
            }

            g.SmoothingMode = SmoothingMode.AntiAlias;

            int colorIndex = fromColorIndex;
            double angle = 0d;

            for (int i = 0; i < spikeCount; i++)
            {
                // Angle 0 places the spike straight below the center because GDI+ y grows
                // downward. Increasing the angle moves the spikes counterclockwise on screen.
                float xOuter = Convert.ToSingle(Math.Sin(angle) * xOuterRadius + xOffset);
                float yOuter = Convert.ToSingle(Math.Cos(angle) * yOuterRadius + yOffset);

                float xInner = Convert.ToSingle(Math.Sin(angle) * xInnerRadius + xOffset);
                float yInner = Convert.ToSingle(Math.Cos(angle) * yInnerRadius + yOffset);

                using (Pen penLeg = new Pen(colors[colorIndex], spikePenWidth))
                {
                    g.DrawLine(penLeg, xInner, yInner, xOuter, yOuter);
                }
                angle += (Math.PI * 2) / spikeCount;
                // The modulo wraps the index around the table. With 16 spikes, frame 3 uses
                // entries 3 through 15 and then 0 through 2, so the darkest spike steps clockwise
                // from one frame to the next.
                colorIndex = (colorIndex + 1) % spikeCount;
            }
        }
    }
}

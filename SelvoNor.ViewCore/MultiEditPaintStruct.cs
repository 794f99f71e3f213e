/*
 * Maps integer hash codes to paint rectangles and keeps its own count of distinct keys. Count
 * equals PaintRectangles.Count only while the dictionary is changed through Add and Remove.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SelvoNor.ViewCore
{
    class MultiEditPaintStruct
    {
        public Dictionary<int, Rectangle> PaintRectangles;
        private int count;

        public MultiEditPaintStruct()
        {
            count = 0;
            PaintRectangles = new Dictionary<int, Rectangle>();
        }

        public int Count
        {
            get { return count; }
        }

        /// <summary>
        /// Adding an existing key replaces its rectangle without raising the count. Example: adding
        /// key 7 twice leaves Count at 1, holding the second rectangle.
        /// </summary>
        public void Add(int hashCode, Rectangle paintRectangle)
        {
            if (PaintRectangles.ContainsKey(hashCode))
            {
                PaintRectangles[hashCode] = paintRectangle;
                return;
            }

            PaintRectangles.Add(hashCode, paintRectangle);
            count++;
        }

        public void Remove(int hashCode)
        {
            if (PaintRectangles.ContainsKey(hashCode))
            {
                PaintRectangles.Remove(hashCode);
                count--;
            }
        }
    }
}

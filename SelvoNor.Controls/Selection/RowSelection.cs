using System;
using System.Collections.Generic;
using SelvoNor.Controls.Rows;

namespace SelvoNor.Controls.Selection
{
    /// <summary>
    /// The selected rows of a <see cref="ListView"/>, kept as sorted, non-touching regions of
    /// row numbers. Changes made through code raise no SelectionChanged; only the user's mouse and
    /// key actions do.
    /// </summary>
    public class RowSelection
    {
        private readonly ListView owner;
        private readonly List<SelectionRegion> regions;

        internal RowSelection(ListView owner)
        {
            this.owner = owner;
            regions = new List<SelectionRegion>();
        }

        /// <summary>
        /// Number of selected rows.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;
                foreach (SelectionRegion region in regions)
                    count += region.BottomRow - region.TopRow + 1;
                return count;
            }
        }

        /// <summary>
        /// The index-th selected row, counted from the top of the list.
        /// </summary>
        public Row this[int index]
        {
            get
            {
                foreach (SelectionRegion region in regions)
                {
                    int size = region.BottomRow - region.TopRow + 1;
                    if (index < size)
                        return owner.Rows[region.TopRow + index];
                    index -= size;
                }
                throw new ArgumentOutOfRangeException("index");
            }
        }

        /// <summary>
        /// Makes the given row the only selected row, and the row the keys move on from.
        /// </summary>
        public void Set(int rowNumber)
        {
            regions.Clear();
            regions.Add(new SelectionRegion(rowNumber, rowNumber));
            owner.OnSelectionSet(rowNumber);
        }

        internal void Clear()
        {
            regions.Clear();
        }

        internal bool IsSelected(int rowNumber)
        {
            foreach (SelectionRegion region in regions)
            {
                if (rowNumber >= region.TopRow && rowNumber <= region.BottomRow)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Adds the rows from first to last (either order) to the selection.
        /// </summary>
        internal void Add(int first, int last)
        {
            regions.Add(new SelectionRegion(Math.Min(first, last), Math.Max(first, last)));
            Normalize();
        }

        internal void Toggle(int rowNumber)
        {
            if (IsSelected(rowNumber))
                Remove(rowNumber, false);
            else
                Add(rowNumber, rowNumber);
        }

        /// <summary>
        /// A row was inserted at rowNumber: the rows below move down, and the new row is not
        /// selected.
        /// </summary>
        internal void RowInserted(int rowNumber)
        {
            List<SelectionRegion> old = new List<SelectionRegion>(regions);
            regions.Clear();
            foreach (SelectionRegion region in old)
            {
                if (region.TopRow >= rowNumber)
                    regions.Add(new SelectionRegion(region.TopRow + 1, region.BottomRow + 1));
                else if (region.BottomRow >= rowNumber)
                {
                    regions.Add(new SelectionRegion(region.TopRow, rowNumber - 1));
                    regions.Add(new SelectionRegion(rowNumber + 1, region.BottomRow + 1));
                }
                else
                    regions.Add(region);
            }
        }

        /// <summary>
        /// The row at rowNumber was removed: it leaves the selection and the rows below move up.
        /// </summary>
        internal void RowRemoved(int rowNumber)
        {
            Remove(rowNumber, true);
        }

        /// <summary>
        /// Takes one row out of the selection; when shift is set the rows below it also move up
        /// one place.
        /// </summary>
        private void Remove(int rowNumber, bool shift)
        {
            int offset = shift ? 1 : 0;
            List<SelectionRegion> old = new List<SelectionRegion>(regions);
            regions.Clear();
            foreach (SelectionRegion region in old)
            {
                if (region.TopRow > rowNumber)
                    regions.Add(new SelectionRegion(region.TopRow - offset, region.BottomRow - offset));
                else if (region.BottomRow < rowNumber)
                    regions.Add(region);
                else
                {
                    if (region.TopRow < rowNumber)
                        regions.Add(new SelectionRegion(region.TopRow, rowNumber - 1));
                    if (region.BottomRow > rowNumber)
                        regions.Add(new SelectionRegion(rowNumber + 1 - offset, region.BottomRow - offset));
                }
            }
            Normalize();
        }

        /// <summary>
        /// Sorts the regions and joins those that overlap or touch.
        /// </summary>
        private void Normalize()
        {
            regions.Sort((a, b) => a.TopRow.CompareTo(b.TopRow));
            for (int i = regions.Count - 1; i > 0; i--)
            {
                if (regions[i].TopRow <= regions[i - 1].BottomRow + 1)
                {
                    regions[i - 1].BottomRow = Math.Max(regions[i - 1].BottomRow, regions[i].BottomRow);
                    regions.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// A text that differs whenever the selected rows differ; used to tell whether a user
        /// action changed the selection.
        /// </summary>
        internal string Key
        {
            get
            {
                System.Text.StringBuilder key = new System.Text.StringBuilder();
                foreach (SelectionRegion region in regions)
                    key.Append(region.TopRow).Append('-').Append(region.BottomRow).Append(',');
                return key.ToString();
            }
        }
    }
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Paging bar under a list that loads its records one page at a time. It holds the current
    /// page; the owner loads records StartRecord to EndRecord (1-based) and hands the loaded page
    /// to RefreshState, which decides whether a next page may exist.
    /// </summary>
    public class DatabasePageDisplay : UserControl
    {
        public event EventHandler PageChanged;

        private Label lblRecords;
        private Button btnPrevious;
        private Button btnNext;
        private int pageSize;
        private int page;
        private string displayText;

        public DatabasePageDisplay()
        {
            Size = new Size(300, 26);
            pageSize = 100;
            displayText = string.Empty;

            btnPrevious = new Button { Text = "<", Size = new Size(30, 24), Location = new Point(0, 1), UseVisualStyleBackColor = true };
            btnNext = new Button { Text = ">", Size = new Size(30, 24), Location = new Point(Width - 30, 1), Anchor = AnchorStyles.Top | AnchorStyles.Right, UseVisualStyleBackColor = true };
            lblRecords = new Label
            {
                Location = new Point(34, 1),
                Size = new Size(Width - 68, 24),
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right,
                TextAlign = ContentAlignment.MiddleCenter
            };
            btnPrevious.Click += delegate { ChangePage(-1); };
            btnNext.Click += delegate { ChangePage(1); };

            Controls.Add(btnPrevious);
            Controls.Add(lblRecords);
            Controls.Add(btnNext);

            Reset();
        }

        /// <summary>
        /// Records per page.
        /// </summary>
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = Math.Max(1, value); }
        }

        /// <summary>
        /// Text put before the record numbers, e.g. "Customers" gives "Customers 101 - 200".
        /// </summary>
        public string DisplayText
        {
            get { return displayText; }
            set { displayText = value ?? string.Empty; }
        }

        /// <summary>
        /// Number of the first record of the current page, counted from 1.
        /// </summary>
        public int StartRecord
        {
            get { return page * pageSize + 1; }
        }

        /// <summary>
        /// Number of the last record of the current page.
        /// </summary>
        public int EndRecord
        {
            get { return StartRecord + pageSize - 1; }
        }

        /// <summary>
        /// Back to the first page, without raising PageChanged.
        /// </summary>
        public void Reset()
        {
            page = 0;
            btnPrevious.Enabled = false;
            btnNext.Enabled = false;
            lblRecords.Text = displayText;
        }

        /// <summary>
        /// Takes the records loaded for the current page. A full page means more records may
        /// follow, so the next page is offered.
        /// </summary>
        public void RefreshState(ICollection records)
        {
            int count = records == null ? 0 : records.Count;

            btnPrevious.Enabled = page > 0;
            btnNext.Enabled = count >= pageSize;
            lblRecords.Text = count > 0
                ? (displayText + " " + StartRecord + " - " + (StartRecord + count - 1)).Trim()
                : displayText;
        }

        private void ChangePage(int step)
        {
            if (page + step < 0)
            {
                return;
            }

            page += step;

            if (PageChanged != null)
            {
                PageChanged(this, EventArgs.Empty);
            }
        }
    }
}

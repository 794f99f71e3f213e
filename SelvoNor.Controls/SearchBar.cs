using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.Controls.Properties;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Search bar above a list: a text box and a search button. Its context menu saves the entered
    /// search as the default or loads the saved one; the owner stores the layout string.
    /// </summary>
    public class SearchBar : UserControl
    {
        public event EventHandler SetupConditions;
        public event EventHandler SearchClicked;
        public event EventHandler SaveAsDefault;
        public event EventHandler LoadDefault;
        public event UnknownControlCreatedDelegate UnknownControlAdd;
        public event UnknownControlDelegate UnknownControlRemove;
        public event UnknownControlSelectionDelegate UnknownControlHasSelection;
        public event UnknownControlGetSelectionDelegate UnknownControlGetSelection;
        public event UnknownControlSetSelectionDelegate UnknownControlSetSelection;

        private TextBox tbSearch;
        private Button btnSearch;

        public SearchBar()
        {
            Size = new Size(400, 30);

            tbSearch = new TextBox
            {
                Location = new Point(0, 4),
                Width = Width - 90,
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right
            };
            tbSearch.KeyDown += OnSearchKeyDown;

            btnSearch = new Button
            {
                Location = new Point(Width - 84, 2),
                Size = new Size(84, 26),
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Text = Resources.SearchBarSearch,
                UseVisualStyleBackColor = true
            };
            btnSearch.Click += delegate { OnSearchClicked(); };

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(Resources.SearchBarSaveAsDefault, null, delegate { Raise(SaveAsDefault); });
            menu.Items.Add(Resources.SearchBarLoadDefault, null, delegate { Raise(LoadDefault); });
            ContextMenuStrip = menu;

            Controls.Add(tbSearch);
            Controls.Add(btnSearch);
        }

        /// <summary>
        /// The control the bar works for (the list below it). Down in the text box moves focus to
        /// it.
        /// </summary>
        public Control BuddyControl { get; set; }

        /// <summary>
        /// One result with the entered text, or none while the text box is empty.
        /// </summary>
        public List<SearchParameterResult> SearchParameterResults
        {
            get
            {
                List<SearchParameterResult> results = new List<SearchParameterResult>();
                if (tbSearch.Text.Trim() != string.Empty)
                {
                    results.Add(new SearchParameterResult(tbSearch.Text.Trim()));
                }
                return results;
            }
        }

        /// <summary>
        /// The entered search, in the form LoadFromSetupString reads.
        /// </summary>
        public string LayoutStringWithData
        {
            get { return tbSearch.Text; }
        }

        public void LoadFromSetupString(string setup)
        {
            tbSearch.Text = setup ?? string.Empty;
        }

        public string GetLocalizedSavingText()
        {
            return Resources.SearchBarSaving;
        }

        public void FocusFirstInput()
        {
            tbSearch.Focus();
        }

        /// <summary>
        /// The owner sets up its search conditions once the bar is first shown.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Raise(SetupConditions);
        }

        private void OnSearchKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                OnSearchClicked();
            }
            else if (e.KeyCode == Keys.Down && BuddyControl != null)
            {
                e.Handled = true;
                BuddyControl.Focus();
            }
        }

        private void OnSearchClicked()
        {
            Raise(SearchClicked);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}

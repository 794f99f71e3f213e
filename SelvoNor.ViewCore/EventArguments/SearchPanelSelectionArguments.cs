using System;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Event arguments used for determining what commands are available for a search panel
    /// </summary>
    public class SearchPanelSelectionArguments : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SearchPanelSelectionArguments(bool canEdit, bool canDelete, bool canRun)
            : base()
        {
            // The parameter order is edit, delete, run, which differs from the order of these
            // assignments. All three stay settable, so handlers can change what the panel allows.
            this.canDelete = canDelete;
            this.canEdit = canEdit;
            CanRun = canRun;
        }

        /// <summary>
        /// Can edit
        /// </summary>
        public bool CanEdit { get { return canEdit; } set { canEdit = value; } }

        /// <summary>
        /// Can delete
        /// </summary>
        public bool CanDelete { get { return canDelete; } set { canDelete = value; } }

        /// <summary>
        /// Can Run
        /// </summary>
        public bool CanRun { get; set; }

        private bool canEdit;
        private bool canDelete;
    }
}

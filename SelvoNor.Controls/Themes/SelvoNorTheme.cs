namespace SelvoNor.Controls.Themes
{
    /// <summary>
    /// The defaults a <see cref="ListView"/> takes for what it is not told explicitly. This theme
    /// selects one full row at a time.
    /// </summary>
    public class SelvoNorTheme
    {
        public SelvoNorTheme()
        {
        }

        /// <summary>
        /// The selection model a list view uses while its SelectionModel is Default.
        /// </summary>
        public virtual ListView.SelectionModelEnum SelectionModel
        {
            get { return ListView.SelectionModelEnum.FullRowSingleSelect; }
        }
    }
}

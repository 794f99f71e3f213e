/*
 * A list view row that remembers which search panel factory produced it, plus a key and record
 * identifiers. The base Tag slot is reserved for the record ID, so the public Tag is hidden and
 * throws on any read or write.
 */
using System.Windows.Forms;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.ViewCore.Interfaces;

namespace SelvoNor.ViewCore
{
    public class SearchListViewItem : ListViewItem
    {
        public SearchListViewItem(ISearchPanelFactory searchProvider, string text, string key)
            : base(text)
        {
            this.searchProvider = searchProvider;
            this.key = key;
        }

        public SearchListViewItem(ISearchPanelFactory searchProvider, string text, string key, int imageIndex)
            : base(text, imageIndex)
        {
            this.searchProvider = searchProvider;
            this.key = key;
        }

        #region Attributes
        private ISearchPanelFactory searchProvider;

        public ISearchPanelFactory SearchProvider
        {
            get { return searchProvider; }
        }

        /// <summary>
        /// Hiding with new only affects calls made through this type; code holding a ListViewItem
        /// reference still reaches the base Tag.
        /// </summary>
        public new object Tag
        {
            get { throw new System.Exception(); }
            set { throw new System.Exception(); }
        }

        public RecordIdentifier ID
        {
            get { return (RecordIdentifier) base.Tag; }
            set { base.Tag = value; }
        }

        public RecordIdentifier MasterID { get; set; }

        private string key;

        public string Key
        {
            get { return key; }
        }

        #endregion
    }
}

/*
 * Base user control for search panels: subclasses override the Search overloads and CanAdd, and
 * report what the current selection allows by raising SelectionChanged through OnSelectionChanged.
 * The text Search overload that takes a factory forwards to the single-text overload, and the
 * parameter-array overload does nothing by default. The constructor turns on double-buffered
 * painting.
 */
using System.ComponentModel;
using System.Windows.Forms;
using SelvoNor.Utilities.Tools;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Interfaces;

namespace SelvoNor.ViewCore
{
    public class SearchPanelBase : UserControl
    {

        public SearchPanelBase()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.AllPaintingInWmPaint,true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer,true);
        }

        public delegate void SelectionEventHandler(object sender, SearchPanelSelectionArguments args);

        public event SelectionEventHandler SelectionChanged;

        /// <summary>
        /// Wraps the three flags in a SearchPanelSelectionArguments and does nothing when no
        /// listener is subscribed.
        /// </summary>
        protected void OnSelectionChanged(bool canEdit, bool canDelete, bool canRun)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new SearchPanelSelectionArguments(canEdit, canDelete, canRun));
            }
        }

        public virtual void Search(string text)
        {
        }


        /// <summary>
        /// The factory and maxDisplay are dropped here, so a subclass that overrides only
        /// Search(string) still receives these searches.
        /// </summary>
        public virtual void Search(ISearchPanelFactory searchFactory, string text, int maxDisplay)
        {
            Search(text);
        }

        public virtual void Search(ISearchPanelFactory searchFactory, SearchParameter[] parameters, int maxDisplay)
        {
        }

        public virtual bool CanAdd
        {
            get { return false; }
        }


        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;


        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SearchPanelBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "SearchPanelBase";
            this.ResumeLayout(false);

        }
    }
}

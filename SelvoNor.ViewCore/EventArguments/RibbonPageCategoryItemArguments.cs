using SelvoNor.Controls;
using SelvoNor.ViewCore.Ribbon;
using System;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Arguments for loading of ribbon page category items
    /// </summary>
    public class RibbonPageCategoryItemArguments : PriorityConstructionArgumentsBase<CategoryItem>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pageKey">The key of the page that is loading categories</param>
        /// <param name="categoryKey">The key of the category that is loading categories</param>
        public RibbonPageCategoryItemArguments(string pageKey, string categoryKey)
            : base()
        {
            this.pageKey = pageKey;
            this.categoryKey = categoryKey;
        }

        /// <summary>
        /// The key of the page that is loading categories
        /// </summary>
        public string PageKey { get { return pageKey; } }

        /// <summary>
        /// The key of the category that is loading categories
        /// </summary>
        public string CategoryKey { get { return categoryKey; } }

        /// <summary>
        /// Add a button item to the ribbon
        /// </summary>
        /// <param name="item">The item to add</param>
        /// <param name="priority">The priority of the item to add. Items with a priority in a high ordinal are added first</param>
        /// <param name="clickHandler">The handler that is called when the button is clicked</param>
        public void AddButton(CategoryItem item, int priority, EventHandler clickHandler)
        {
            // The Button flag is OR-ed in, so flags already on the item are kept, and ClickHandler
            // replaces any earlier handler. The caller's item is changed before Add runs, whatever
            // Add then does with it.
            item.Flags |= CategoryItem.CategoryItemFlags.Button;
            item.ClickHandler = clickHandler;
            // Add is not overridden in this class, so no duplicate-key check happens here.
            Add(item, priority);
        }

        /// <summary>
        /// Add an edit field item to the ribbon
        /// </summary>
        /// <param name="item">The item to add</param>
        /// <param name="priority">The priority of the item to add. Items with a priority in a high ordinal are added first</param>
        /// <param name="textHandler">The handler that is called the text in the field is changed</param>
        public void AddEditField(CategoryItem item, int priority, SearchEventHandler textHandler)
        {
            // Same pattern as AddButton: EditField is OR-ed onto the existing flags and
            // TextHandler replaces any earlier handler before the item is added.
            item.Flags |= CategoryItem.CategoryItemFlags.EditField;
            item.TextHandler = textHandler;
            Add(item, priority);
        }

        private string pageKey;
        private string categoryKey;
    }
}

/*
 * Holds the static handlers that PluginEntry.Init wires into the host. They open the export view,
 * add the settings tab for the MYTIMEPLAN context, and insert a Tools ribbon page with a
 * MyTimePlan category and button. They also add matching Tools entries to the operation list and
 * update the database when a user logs in. Each construction handler checks the page, category or
 * context key it receives and adds its entry only on a match.
 */
using SelvoNor.Controls;
using SelvoNor.ViewCore;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Ribbon;
using System;
using System.ComponentModel;
using SelvoNor.ViewPlugins.MyTimePlan.Properties;
using SelvoNor.ViewPlugins.MyTimePlan.ViewPages;
using SelvoNor.ViewCore.Controls;
using CategoryItem = SelvoNor.ViewCore.Ribbon.CategoryItem;
using Tab = SelvoNor.ViewCore.Controls.TabControl.Tab;

using SelvoNor.ViewPlugins.MyTimePlan.Api;
using SelvoNor.ViewPlugins.MyTimePlan.Views;

namespace SelvoNor.ViewPlugins.MyTimePlan
{
    class PluginOperations
    {
        public PluginOperations()
        {
        }
    

        #region Showing views

        /// <summary>
        /// Adds a new export view on every call; reached from the operation list, the ribbon item
        /// and the operation button.
        /// </summary>
        public static void ShowMyTimePlanExportView(object sender, EventArgs args)
        {
 
            PluginEntry.Framework.ViewController.Add(new MyTimePlanExportView());
        }

        #endregion

        #region Ribbon stuff


        internal static void ConstructTabs(object sender, TabPanelConstructionArguments args)
        {
 
           // Only the MYTIMEPLAN context gets the settings tab; CreateInstance is passed as a
           // factory rather than a built page.
           if (args.ContextName == "MYTIMEPLAN")
            {
                args.Add( new Tab(Resources.MyTimePlan, "MyTimePlanSettings", MyTimePlanSettingsPage.CreateInstance, false, false), 270);
            }
        }



        internal static void AddRibbonPages(object sender, RibbonPageArguments args)
        {
            // Added unconditionally on every call.
            args.Add(new Page(Resources.Tools, "Tools"), 1000);
        }

        internal static void AddRibbonPageCategories(object sender, RibbonPageCategoryArguments args)
        {
            // The "Tools" key must match the page key added above, or the category is never
            // attached.
            if (args.PageKey == "Tools")
            {
		            args.Add(new PageCategory(Resources.MyTimePlan, "MyTimePlan"), 350);
            }
        }

        internal static void AddRibbonPageCategoryItems(object sender, RibbonPageCategoryItemArguments args)
        {            
            // Both keys must match those added by AddRibbonPages and AddRibbonPageCategories for
            // the button to appear.
            if (args.PageKey == "Tools" && args.CategoryKey == "MyTimePlan")
            {
                args.Add(new CategoryItem(Resources.MyTimePlan,
                         Resources.MyTimePlan,
                         Resources.MyTimePlanDescription,
                         CategoryItem.CategoryItemFlags.Button,
                         null,
                         Resources.mytimeplan1.ToBitmap(),
                         ShowMyTimePlanExportView,
                         "MyTimePlan"), 10);
            }
        }

        internal static void AddOperationButtonHandler(object sender, OperationButtonArguments args)
        {
            // Matches the "Tools" category and "MyTimePlan" item keys added by the two handlers
            // below.
            if (args.CategoryKey == "Tools" && args.ItemKey == "MyTimePlan")
            {
                args.Add(new ItemButton(Resources.MyTimePlan, Resources.ViewMyTimePlan, ShowMyTimePlanExportView), 200);
            }
        }

        internal static void AddOperationItemHandler(object sender, OperationItemArguments args)
        {
            if (args.CategoryKey == "Tools")
            {
                args.Add(new Item(Resources.MyTimePlan, "MyTimePlan"), 450);
            }
        }

        internal static void AddOperationCategoryHandler(object sender, OperationCategoryArguments args)
        {
            // Added unconditionally, giving the item and button handlers their "Tools" category.
            args.Add(new Category(Resources.Tools, "Tools"), 50);
        }

        #endregion

        internal static void OnLogin(object sender, LoginEventArgs args)
        {
            // Only the Login event type triggers UpdateDatabase; a new manager is built each time
            // from the DataModel stored by Init.
            if (args.LoginEventType == LoginEventArgs.LoginEventTypeEnum.Login)
            {
                IMyTimePlanManager myTimePlanManager = new MyTimePlanManager(PluginEntry.DataModel);
                myTimePlanManager.UpdateDatabase();
            }
        }
    }
}

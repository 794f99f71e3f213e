/*
 * Runs the program's main window as the host that plug-ins call back into. The constructor reads
 * the XML settings file and lays out the view panel, side operation panel, navigation strip and
 * menu. OnLoad loads and initializes the plug-ins, then builds the operation panel, ribbon,
 * operations menu and dashboard by calling the construction handlers the plug-ins registered
 * through the Add…Handler methods. OnShown logs in and tells the login handlers and the plug-ins.
 * Closing saves the views and settings and disposes the plug-ins.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security;
using System.Windows.Forms;
using SelvoNor.Controls;
using SelvoNor.DataLayer.GenericConnector;
using SelvoNor.DataLayer.GenericConnector.Enums;
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.Services.Interfaces.SupportClasses;
using SelvoNor.Utilities.ErrorHandling;
using SelvoNor.Utilities.IO;
using SelvoNor.Utilities.Settings;
using SelvoNor.Utilities.Tools;
using SelvoNor.ViewCore;
using SelvoNor.ViewCore.BaseForms;
using SelvoNor.ViewCore.Controls;
using SelvoNor.ViewCore.Dialogs;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Interfaces;
using SelvoNor.ViewCore.Ribbon;
using SelvoNor.ViewCore.Settings;

namespace SelvoNor.View
{
    /// <summary>
    /// The program's main window: it hosts the view framework and the plug-ins. It reads the
    /// settings, loads the plug-ins, builds what they register (operation panel, ribbon pages,
    /// operations menu, dashboard), logs in and shows the views in its view area.
    /// </summary>
    public class MainForm : Form, IApplicationCallbacks
    {
        /// <summary>
        /// The parameterless constructor looks for this file in the application's base directory.
        /// </summary>
        public const string SettingsFileName = "SelvoNor.View.settings.xml";

        private readonly PluginController pluginController = new PluginController();
        private readonly MessageLog messageLog = new MessageLog();
        private readonly ApplicationSettings settings = new ApplicationSettings();
        /// <summary>
        /// Read once in the constructor and written by SaveConfigurations and on closing;
        /// XmlFileSettings touches the disk only in its Load and Save.
        /// </summary>
        private readonly XmlFileSettings settingsFile;
        private readonly ViewController viewController;
        private readonly Panel viewPanel;
        private readonly ToolStrip toolStrip;
        private readonly MenuStrip menuStrip;
        private readonly ToolStripMenuItem operationsMenu;
        private readonly ToolStripButton btnBack, btnForward, btnClose, btnFloat;
        private readonly Dashboard dashboard;
        /// <summary>
        /// Null until OnLoad creates it; Login runs from OnShown, after OnLoad, so it is set by
        /// then.
        /// </summary>
        private IConnectionManager connection;

        /// <summary>
        /// These lists are filled by the Add…Handler callbacks and read only by the Build methods
        /// and Login, so a handler added after OnLoad is never used for building, though a login
        /// handler added before a later Login call is still called.
        /// </summary>
        private readonly List<LoginEventHandler> loginHandlers = new List<LoginEventHandler>();
        private readonly List<OperationCategoryEventHandler> categoryHandlers = new List<OperationCategoryEventHandler>();
        private readonly List<OperationItemEventHandler> itemHandlers = new List<OperationItemEventHandler>();
        private readonly List<OperationbuttonEventHandler> buttonHandlers = new List<OperationbuttonEventHandler>();
        private readonly List<RibbonPageEventHandler> pageHandlers = new List<RibbonPageEventHandler>();
        private readonly List<RibbonPageCategoryEventHandler> pageCategoryHandlers = new List<RibbonPageCategoryEventHandler>();
        private readonly List<RibbonPageCategoryItemEventHandler> pageCategoryItemHandlers = new List<RibbonPageCategoryItemEventHandler>();

        public MainForm() : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SettingsFileName))
        {
        }

        public MainForm(string settingsPath)
        {
            Text = "SelvoNor";
            Size = new Size(1200, 800);
            StartPosition = FormStartPosition.CenterScreen;

            settingsFile = new XmlFileSettings(settingsPath);
            // The file is loaded before settings.Load reads from it; a missing file gives empty
            // settings.
            settingsFile.Load();
            settings.Load(settingsFile);

            // Added to Controls first so that, as docking runs from the last-added control back to
            // the first, the menu and tool strips take the top, the operation panel the left, and
            // this panel fills what is left.
            viewPanel = new Panel { Dock = DockStyle.Fill };
            OperationControl = new OperationControl { Dock = DockStyle.Left, Width = 640, DisplayCategoryControl = true, DashboardEnabled = true };
            toolStrip = new ToolStrip();
            // These handlers read viewController when clicked, and it is assigned below, before
            // the form can be shown.
            btnBack = new ToolStripButton("Back", null, (s, e) => viewController.Back());
            btnForward = new ToolStripButton("Forward", null, (s, e) => viewController.Forward());
            btnClose = new ToolStripButton("Close", null, (s, e) => viewController.CloseCurrentView());
            btnFloat = new ToolStripButton("Float", null, (s, e) => viewController.FloatCurrentView());
            toolStrip.Items.AddRange(new ToolStripItem[] { btnBack, btnForward, btnClose, btnFloat, new ToolStripSeparator() });
            menuStrip = new MenuStrip();
            operationsMenu = new ToolStripMenuItem("Operations");
            menuStrip.Items.Add(operationsMenu);

            Controls.Add(viewPanel);
            Controls.Add(OperationControl);
            Controls.Add(toolStrip);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;

            // The second argument creates the window for a view that is floated.
            viewController = new ViewController(viewPanel, view => new FloatingViewForm(view, viewController), null, this);
            viewController.AddViewChangeHandler((s, e) => UpdateNavigationButtons());
            // Runs after viewController is assigned, because it reads the controller's state; the
            // handler above keeps the buttons in step with every later view change.
            UpdateNavigationButtons();

            dashboard = new Dashboard();
            OperationControl.DashBoardControl = dashboard;
            SharedControls.ErrorLog = this;
        }

        /// <summary>The operation panel at the window's side, filled by the plug-ins.</summary>
        public OperationControl OperationControl { get; private set; }

        /// <summary>The ribbon: a tool strip with one drop-down per ribbon page.</summary>
        public ToolStrip RibbonBar { get { return toolStrip; } }

        public ToolStripMenuItem OperationsMenu { get { return operationsMenu; } }

        public PluginController PluginController { get { return pluginController; } }

        public MessageLog MessageLog { get { return messageLog; } }

        public LoginResult LoginResult { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The order matters: plug-ins are loaded, then given the connection and this host, and
            // only then are the Build methods run, which call the construction handlers registered
            // with this host.
            pluginController.Load(null, OnPluginLoadFailed);
            connection = ConnectionManagerFactory.CreateConnectionManager();
            ApplicationSettings.ConnectionManager = connection;
            pluginController.Init(connection, this);
            BuildOperationPanel();
            BuildRibbon();
            BuildOperationsMenu();
            BuildDashboard();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Logging in from OnShown lets the window appear before the possibly slow connection
            // attempt.
            Login();
        }

        /// <summary>
        /// Logs in with the settings' current entry. A failed login is shown and the program goes on
        /// logged out; a successful one is announced to the login handlers and the plug-ins.
        /// </summary>
        public void Login()
        {
            SQLServerLoginEntry entry = settings.CurrentLoginEntry;
            if (entry == null)
            {
                // With no login entry, no connection is tried and the failure path below runs.
                LoginResult = LoginResult.ConnectionFailed;
            }
            else
            {
                Cursor = Cursors.WaitCursor;
                LoginResult = connection.Login(entry.ServerName, entry.WindowsAuthentication, entry.Login, entry.Password,
                    entry.DatabaseName, settings.LastLoginName, new SecureString(), entry.ConnectionType,
                    ConnectionUsageType.Standard, entry.DataAreaID);
                Cursor = Cursors.Default;
            }

            // On failure the error is logged and shown and the method returns, so neither the
            // login handlers nor the plug-ins hear of a login.
            if (LoginResult != LoginResult.Success)
            {
                LogMessage(LogMessageType.Error, "Login failed: " + LoginResult, null);
                MessageDialog.Show("Login failed: " + LoginResult, MessageBoxIcon.Error);
                return;
            }

            // One event object is shared by all login handlers, called in the order they
            // registered.
            LoginEventArgs args = new LoginEventArgs(LoginEventArgs.LoginEventTypeEnum.Login);
            foreach (LoginEventHandler handler in loginHandlers)
            {
                handler(this, args);
            }
            pluginController.Login();
        }

        private void OnPluginLoadFailed(object sender, PluginFailArguments args)
        {
            // Each failed plug-in is logged and shown on its own as it fails.
            string message = "Plug-in " + args.Location.AbsolutePath + " failed to load: " + args.ErrorMessage;
            LogMessage(LogMessageType.Error, message, null);
            MessageDialog.Show(message, MessageBoxIcon.Error);
        }

        private void UpdateNavigationButtons()
        {
            btnBack.Enabled = viewController.CanBack;
            btnForward.Enabled = viewController.CanForward;
            btnClose.Enabled = viewController.CanCloseCurrent;
            btnFloat.Enabled = viewController.CanFloatCurrent;
        }

        private void BuildOperationPanel()
        {
            // Builds three levels by calling every handler at each level with keys that name the
            // place being filled: item handlers get the category key, button handlers the category
            // and item keys. With 2 categories of 3 items each, each item handler runs 2 times and
            // each button handler 6 times.
            OperationCategoryArguments categories = new OperationCategoryArguments();
            categoryHandlers.ForEach(handler => handler(this, categories));
            foreach (Category category in categories)
            {
                OperationItemArguments items = new OperationItemArguments(category.Key);
                itemHandlers.ForEach(handler => handler(this, items));
                foreach (Item item in items)
                {
                    OperationButtonArguments buttons = new OperationButtonArguments(category.Key, item.Key);
                    buttonHandlers.ForEach(handler => handler(this, buttons));
                    foreach (ItemButton button in buttons)
                    {
                        item.AddButton(button);
                    }
                    // The item is added only after its buttons, and the category only after all
                    // its items, so the panel receives complete categories.
                    category.Items.Add(item);
                }
                OperationControl.AddCategory(category);
            }
        }

        /// <summary>
        /// Each ribbon page becomes one drop-down button; the items of all its page categories are
        /// listed in that single drop-down, category after category, in the order the handlers gave
        /// them.
        /// </summary>
        private void BuildRibbon()
        {
            RibbonPageArguments pages = new RibbonPageArguments();
            pageHandlers.ForEach(handler => handler(this, pages));
            foreach (Page page in pages)
            {
                ToolStripDropDownButton pageButton = new ToolStripDropDownButton(page.Text) { Name = page.Key };
                RibbonPageCategoryArguments pageCategories = new RibbonPageCategoryArguments(page.Key);
                pageCategoryHandlers.ForEach(handler => handler(this, pageCategories));
                foreach (PageCategory pageCategory in pageCategories)
                {
                    RibbonPageCategoryItemArguments categoryItems = new RibbonPageCategoryItemArguments(page.Key, pageCategory.Key);
                    pageCategoryItemHandlers.ForEach(handler => handler(this, categoryItems));
                    foreach (CategoryItem categoryItem in categoryItems)
                    {
                        ToolStripMenuItem menuItem = new ToolStripMenuItem(categoryItem.Text, categoryItem.SmallImage, categoryItem.ClickHandler)
                        {
                            Name = categoryItem.Key,
                            ToolTipText = categoryItem.SuperTipContent
                        };
                        pageButton.DropDownItems.Add(menuItem);
                        // Called after the menu item is in the drop-down, handing the category
                        // item a wrapper around the menu item that shows it.
                        categoryItem.OnItemHandlerKnown(new ItemHandler(menuItem));
                    }
                }
                toolStrip.Items.Add(pageButton);
            }
        }

        private void BuildOperationsMenu()
        {
            // Passed by reference and never read again here; the menu is built from what the
            // plug-ins add to the list.
            SortedList<string, PluginOperationEventHander> operations = null;
            OperationList list = new OperationList();
            pluginController.GetOperations(list, ref operations);
            foreach (KeyValuePair<string, PluginOperationEventHander> operation in list.Operations)
            {
                // Copied to a local so each menu item's click runs its own operation's handler.
                PluginOperationEventHander handler = operation.Value;
                operationsMenu.DropDownItems.Add(operation.Key, null, (s, e) => handler(this, PluginOperationArguments.Empty));
            }
        }

        private void BuildDashboard()
        {
            // Cleared first so building again does not duplicate items.
            dashboard.ClearItems();
            foreach (DashboardItemPluginResolver resolver in pluginController.GetDashboardItems())
            {
                dashboard.AddItem(resolver.Item);
            }
            OperationControl.ShowDashBoard();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // When a closing handler cancels, nothing is saved or disposed and the form stays
            // open.
            if (e.Cancel)
            {
                return;
            }
            // Views are saved before the plug-ins' tasks are stopped and the plug-ins disposed;
            // the settings are then written to the store and the store to disk.
            viewController.SaveViewsAndFloaters();
            pluginController.StopAllTasks();
            pluginController.Dispose();
            settings.Save(settingsFile);
            settingsFile.Save();
        }

        /// <summary>The operations the plug-ins offer, by description.</summary>
        private class OperationList : IOperationList
        {
            public readonly SortedList<string, PluginOperationEventHander> Operations = new SortedList<string, PluginOperationEventHander>();

            public void AddOperation(string operationDescription, PluginOperationEventHander handler)
            {
                Operations[operationDescription] = handler;
            }

            public void AddOperation(string operationDescription, PluginOperationEventHander handler, string permission)
            {
                AddOperation(operationDescription, handler);
            }

            public void AddOperation(string operationDescription, PluginOperationEventHander handler, string[] permissions)
            {
                AddOperation(operationDescription, handler);
            }

            public void AddOperation(string operationDescription, string operationKey, bool globalScope, bool canReturnView, PluginOperationEventHander handler, string permission)
            {
                AddOperation(operationDescription, handler);
            }

            public void AddOperation(string operationDescription, string operationKey, bool globalScope, bool canReturnView, PluginOperationEventHander handler, string[] permissions)
            {
                AddOperation(operationDescription, handler);
            }
        }

        #region IApplicationCallbacks

        public void LogMessage(LogMessageType type, string message, object detail)
        {
            // When detail is given it follows the message on a new line; for a detail of null only
            // the message is stored.
            messageLog.Add(new MessageLogEntry { DateTime = DateTime.Now, MessageType = type, Message = detail == null ? message : message + Environment.NewLine + detail });
        }

        public IViewController ViewController { get { return viewController; } }

        public IWin32Window MainWindow { get { return this; } }

        /// <summary>
        /// Handed straight to the plug-in controller.
        /// </summary>
        public IPlugin FindImplementor(object sender, string message, object parameters)
        {
            return pluginController.FindImplentor(sender, message, parameters);
        }

        public Dictionary<Guid, ContextStyleDescriptor> GetPluginContextStyleDescriptors()
        {
            return pluginController.GetPluginContextStyleDescriptors();
        }

        /// <summary>
        /// The Add…Handler methods append to the lists above; the same handler added twice is
        /// called twice.
        /// </summary>
        public void AddLoginHandler(LoginEventHandler handler) { loginHandlers.Add(handler); }

        public void AddOperationCategoryConstructionHandler(OperationCategoryEventHandler handler) { categoryHandlers.Add(handler); }

        public void AddOperationItemConstructionHandler(OperationItemEventHandler handler) { itemHandlers.Add(handler); }

        public void AddOperationButttonConstructionHandler(OperationbuttonEventHandler handler) { buttonHandlers.Add(handler); }

        public void AddRibbonPageConstructionHandler(RibbonPageEventHandler handler) { pageHandlers.Add(handler); }

        public void AddRibbonPageCategoryConstructionHandler(RibbonPageCategoryEventHandler handler) { pageCategoryHandlers.Add(handler); }

        public void AddRibbonPageCategoryItemConstructionHandler(RibbonPageCategoryItemEventHandler handler) { pageCategoryItemHandlers.Add(handler); }

        /// <summary>
        /// Follows the same two steps as closing: first the settings store, then the file.
        /// </summary>
        public void SaveConfigurations()
        {
            settings.Save(settingsFile);
            settingsFile.Save();
        }

        public void ShowHelp(Assembly assembly, string key) { }
        public void Search(ISearchPanelFactory searchProvider, string text) { }
        public void Search(ISearchPanelFactory searchProvider, SearchParameter[] parameters) { }
        public void SuspendSearchBarClosing() { }
        public void ResumeSearchBarClosing() { }
        public void AddSearchBarConstructionHandler(SearchBarConstructionEventHandler handler) { }
        public FrameworkTypeEnum FrameworkType { get { return default(FrameworkTypeEnum); } }
        public bool IsSiteManager { get { return false; } }
        public bool IsSiteManagerBasic { get { return false; } }
        public bool IsViewManager { get { return true; } }
        public bool IsAtleastSiteManagerBasic { get { return false; } }
        public ImageList GetImageList() { return null; }
        public Image GetImage(ImageEnum imageEnum) { return null; }
        /// <summary>
        /// With the error flag set, any call compiled against this method is a compile error.
        /// </summary>
        [Obsolete("Do not use this function it will not be supported any more and is scheduled to be removed", true)]
        public object LoadService(string serviceName, string className, object[] parameters) { return null; }
        public FolderItem SvgFolderPath { get { return null; } }
        public void AddSettingsHandler(SettingsEventHandler handler) { }
        public void AddMenuConstructionConstructionHandler(MenuConstructionEventHandler handler) { }
        public void ContextMenuNotify(string key, ContextMenuStrip contextMenu, object context) { }
        public object GetContextMenuContext() { return null; }
        public void AddOperationTrigger(OperationTriggerEventHandler handler) { }
        public void RunOperationWithTrigger(OperationTriggerArguments args) { }
        public void SetDashboardItemDirty(Guid dashboardID) { }
        public void SetAllDashboardItemsDirty() { }
        public void ShowOptionsDialog() { }
        public bool CanRunOperation(string operationKey) { return false; }
        public void RunOperation(string operationKey, object sender, PluginOperationArguments args) { }

        #endregion
    }
}

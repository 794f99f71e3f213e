/*
 * A WinForms panel that draws a row of rounded tabs across its top and shows one view per tab
 * beneath them, building each view only when it is first needed. Tabs are added directly or
 * contributed through the static construction handler during Broadcast. A view comes from the
 * tab's factory delegate or, failing that, from the WantsPanel event, when the tab is selected,
 * when LoadAllTabs runs, or briefly for audit collection. The host drives the views in order:
 * InitializeViews or SetData initialize each built view once and load it, after which the control
 * counts as populated and views built later load themselves on creation. IsModified marks dirty
 * tabs before GetData saves them, and the remaining methods pass messages, validation, multi-edit
 * and logic calls to every tab in list order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SelvoNor.Controls;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.ViewCore.Enums;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Interfaces;

namespace SelvoNor.ViewCore.Controls
{
    /// <summary>
    /// A panel capeable of fold-out tabs
    /// </summary>
    public class TabControl : Panel
    {
        /// <summary>
        /// Static, so one handler serves every TabControl in the process; InternalBroadcast hands
        /// it the parent's type name and the context, and adds whatever tabs it puts into the
        /// arguments.
        /// </summary>
        public static TabPanelConstructionEventHandler TabPanelConstructionHandler;

        /// <summary>
        /// One entry in the strip: caption, key, enabled and visible flags, required-input rules,
        /// and the view and logic objects built on demand. A tab with neither a factory nor a
        /// WantsPanel subscriber never gets a view.
        /// </summary>
        public class Tab
        {
            /// <summary>
            /// Pixel width of the caption box, recomputed from the caption text on every hit test
            /// and paint, so it only holds a useful value after one of those has run.
            /// </summary>
            internal int Width;

            RecordIdentifier context;

            /// <summary>
            /// Called with the owning TabControl and this tab to build the view; null means the
            /// view must come from the WantsPanel event instead.
            /// </summary>
            private PanelFactoryHandler factoryHandler;
            /// <summary>
            /// Builds the ITabLogic object; GetLogicInstance and the owner's PreSave, PostLoad and
            /// multi-edit loops all call it and store the result in tabLogic.
            /// </summary>
            internal LogicFactoryHandler logicFactoryHandler;
            /// <summary>
            /// Receives SendTabMessage calls whether or not a view exists; only the two
            /// constructors taking a key and a message handler set it.
            /// </summary>
            internal TabMessageHandler MessageHandler;

            internal bool highlighted;

            Control view;
            /// <summary>
            /// Cached result of logicFactoryHandler, shared by GetLogicInstance and the owner's
            /// logic loops, so the factory runs again only while this is still null.
            /// </summary>
            internal ITabLogic tabLogic;
            bool dirty;

            /// <summary>
            /// Free slot for caller data; nothing in this control reads it.
            /// </summary>
            public object Tag;

            /// <summary>
            /// A factory construction will not load the panel until needed
            /// </summary>
            /// <param name="text">Caption of the tab</param>
            public Tab(string text, bool hasRequiredInput = false, bool requiredInputIsByDefaultFullfilled = false):this(text, (PanelFactoryHandler)null, hasRequiredInput, requiredInputIsByDefaultFullfilled)
            {
                highlighted = false;   
            }

            /// <summary>
            /// Like the text-only constructor, this leaves the factory null, so such a tab gets a
            /// view only through WantsPanel.
            /// </summary>
            public Tab(string text, bool enabled, bool hasRequiredInput = false, bool requiredInputIsByDefaultFullfilled = false):this(text, enabled, (PanelFactoryHandler)null, hasRequiredInput, requiredInputIsByDefaultFullfilled)
            {
                highlighted = false;   
            }
            
            /// <summary>
            /// A factory construction will not load the panel until needed
            /// </summary>
            /// <param name="text">Caption of the tab</param>
            /// <param name="factoryHandler">Factory handler</param>
            public Tab(string text, PanelFactoryHandler factoryHandler, bool hasRequiredInput = false, bool requiredInputIsByDefaultFullfilled = false)
                : this(text, string.Empty, true, factoryHandler, hasRequiredInput, requiredInputIsByDefaultFullfilled)
            {
            }

            /// <summary>
            /// A factory construction will not load the panel until needed
            /// </summary>
            /// <param name="text">Caption of the tab</param>
            /// <param name="factoryHandler">Factory handler</param>
            public Tab(string text, bool enabled, PanelFactoryHandler factoryHandler, bool hasRequiredInput = false, bool requiredInputIsByDefaultFullfilled = false)
                : this(text, string.Empty, enabled, factoryHandler, hasRequiredInput, requiredInputIsByDefaultFullfilled)
            {
            }

            /// <summary>
            /// A factory construction will not load the panel until needed
            /// </summary>
            /// <param name="text">Caption of the tab</param>
            /// <param name="factoryHandler">Factory handler</param>
            public Tab(string text, string key, PanelFactoryHandler factoryHandler, TabMessageHandler messageHandler, bool hasRequiredInput = false, bool requiredInputIsByDefaultFullfilled = false)
                : this(text, key, true, factoryHandler, hasRequiredInput, requiredInputIsByDefaultFullfilled)
            {
                // Assigned after the chained constructor has run, because that constructor sets
                // MessageHandler to null; in the reverse order the handler would be lost.
                MessageHandler = messageHandler;
            }

            /// <summary>
            /// A factory construction will not load the panel until needed
            /// </summary>
            /// <param name="text">Caption of the tab</param>
            /// <param name="factoryHandler">Factory handler</param>
            public Tab(string text, string key, PanelFactoryHandler factoryHandler, bool enabled, TabMessageHandler messageHandler, bool hasRequiredInput = false, bool requiredInputIsByDefaultFullfilled = false)
                : this(text, key, enabled, factoryHandler, hasRequiredInput, requiredInputIsByDefaultFullfilled)
            {
                MessageHandler = messageHandler;
            }

            /// <summary>
            /// A factory construction will not load the panel until needed
            /// </summary>
            /// <param name="text">Caption of the tab</param>
            /// <param name="key">The tab keys</param>
            /// <param name="factoryHandler">Factory handler</param>
            public Tab(string text, string key, PanelFactoryHandler factoryHandler, bool hasRequiredInput = false, bool requiredInputIsByDefaultFullfilled = false)
                : this(text, key, true, factoryHandler, hasRequiredInput, requiredInputIsByDefaultFullfilled)
            {
            }
            /// <summary>
            /// A factory construction will not load the panel until needed
            /// </summary>
            /// <param name="text">Caption of the tab</param>
            /// <param name="key">The tab keys</param>
            /// <param name="enabled">Denotes whether this tab is enabled or not</param>
            /// <param name="factoryHandler">Factory handler</param>
            public Tab(string text, string key, bool enabled, PanelFactoryHandler factoryHandler, bool hasRequiredInput = false, bool requiredInputIsByDefaultFullfilled = false)
            {
                // Every other constructor ends here. The key-less overloads pass string.Empty as
                // the key, and those without an enabled argument pass true.
                MessageHandler = null;
                context = null;
                view = null;

                this.text = text;
                this.factoryHandler = factoryHandler;
                highlighted = false;
                Key = key;
                // Strip height for normal tabs; TabSeperator lowers it to 8.
                height = 20;
                visible = true;
                this.hasRequiredInput = hasRequiredInput;
                this.requiredInputIsByDefaultFullfilled = requiredInputIsByDefaultFullfilled;
                this.enabled = enabled;
                isInitialized = false;
            }

            /// <summary>
            /// A string that indicates the contents of the tab, used for sorting when needed to find the tab
            /// </summary>
            public string Key { get; set; }

            /// <summary>
            /// Gets an instance of the tab logic for this tab
            /// </summary>
            /// <returns></returns>
            public ITabLogic GetLogicInstance()
            {
                // Returns the cached logic when present, otherwise builds it once through the
                // factory, or returns null when no factory was set. A factory that returns null
                // leaves the cache empty, so the next call invokes it again.
                if (tabLogic != null)
                {
                    return tabLogic;
                }

                if (logicFactoryHandler == null)
                {
                    return null;
                }

                tabLogic = logicFactoryHandler.Invoke(this);

                return tabLogic;
            }

            string text;
            protected int height;

            public string Text { get { return text; } }
            internal PanelFactoryHandler FactoryHandler { get { return factoryHandler; } }
            
            /// <summary>
            /// Gets or sets the context for the tab
            /// </summary>
            public RecordIdentifier Context
            {
                get { return context; }
                internal set { context = value; }
            }

            /// <summary>
            /// Write-only; setting it does not discard a logic object already cached in tabLogic.
            /// </summary>
            public LogicFactoryHandler LogicFactory { set { logicFactoryHandler = value; } }

            /// <summary>
            /// Gets or sets whether the tab is dirty and needs saving
            /// </summary>
            public bool Dirty { get { return dirty; } internal set { dirty = value; } }

            /// <summary>
            /// Gets or sets the view for the tab
            /// </summary>
            public Control View { get { return view; } internal set { view = value; } }

            public int Height { get { return height; } }
            private bool visible;
            /// <summary>
            /// Indicates if this tab is visible to the user or not. Default is always true when creating
            /// a new instance.
            /// </summary>
            public bool Visible
            {
                get
                {
                    return visible;
                }
                set
                {
                    visible = value;
                }
            }
            private bool hasRequiredInput;
            /// <summary>
            /// Read only while the view has not been built: AllRequiredFieldsAreValid then passes
            /// the tab only if this is true.
            /// </summary>
            internal bool requiredInputIsByDefaultFullfilled;
            /// <summary>
            /// Disabled tabs still take space in the strip and are drawn with gray text, but
            /// HitTest never returns them.
            /// </summary>
            internal bool enabled;

            public bool Enabled { get { return enabled; } set { enabled = value; } }

            public bool HasRequiredInput { get { return hasRequiredInput; } }

            /// <summary>
            /// Set once InitializeView has been attempted for the view without throwing, so
            /// SetData, InitializeViews, LoadAllTabs and selection each skip a view that was
            /// already initialized.
            /// </summary>
            internal bool isInitialized;
        }

        /// <summary>
        /// A spacer in the strip: AddTab, InsertTab and OnMouseDown never select it, and its height
        /// is 8 instead of 20.
        /// </summary>
        public class TabSeperator : Tab
        {
            public TabSeperator()
                : base(null, false, false)
            {
                height = 8;
            }
        }

        /// <summary>
        /// Raised at the end of the SelectedTab setter, after the new view has been shown.
        /// </summary>
        public event System.EventHandler SelectedTabChanged;

        /// <summary>
        /// Free-form state bag for the views; the control only creates it empty and exposes it.
        /// </summary>
        Dictionary<string, object> viewStateData;

        
        /// <summary>
        /// Gets or sets the view state data dictionary
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, object> ViewStateData
        {
            get { return viewStateData; }
            set { viewStateData = value; }
        }

        /// <summary>
        /// Raised each time a factory builds a view (on selection, in LoadAllTabs and in
        /// GetAuditContexts), carrying the view cast to ITabView, which is null for views that do
        /// not implement it. Panels supplied through WantsPanel do not raise it.
        /// </summary>
        public event EventHandler<TabViewCreatedArguments> TabViewCreated;

        /// <summary>
        /// Relayed from every IDialogTabViewWithRequiredFields view built by a factory, through
        /// TabPanelRequiredInputValidate.
        /// </summary>
        public event System.EventHandler RequiredInputValidate;

        /// <summary>
        /// Currently shown tab, compared by reference; null until the first non-separator tab is
        /// added.
        /// </summary>
        protected TabControl.Tab selectedTab;
        /// <summary>
        /// Record handed to InitializeView and LoadData when views are built later; updated by
        /// Broadcast, SetData and UpdateDataHandler.
        /// </summary>
        RecordIdentifier context;
        private object internalContext;
        List<Tab> tabs;
        /// <summary>
        /// Becomes true after the first SetData. From then on, views created later load their data
        /// immediately, and UpdateDataHandler starts forwarding updates.
        /// </summary>
        bool isPopulated;

        /// <summary>
        /// Any tab with a RequiredInput set to true have to call this to indicate that more information should not be entered
        /// </summary>
        protected void OnRequiredInputValidate()
        {
            if (RequiredInputValidate != null)
            {
                RequiredInputValidate(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised only through OnEnabledStateChanged.
        /// </summary>
        public event System.EventHandler DialogEnabledChanged;

        /// <summary>
        /// Fallback source of a view for tabs without a factory. The subscriber sets Panel on the
        /// argument, and a null Panel leaves the tab without a view.
        /// </summary>
        public event WantsTabPanelEventHandler WantsPanel;

        public TabControl()
        {
            DoubleBuffered = true; //prevent flickering
            ResizeRedraw = true; //redraw the controol when resizing
            tabs = new List<Tab>();
            focused = false;
            selectedTab = null;

            this.InitializeComponent();
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true); //prevent flickering
            // Selectable and ContainerControl let the control take focus, which turns on the focus
            // rectangle and routes arrow keys to ProcessDialogKey.
            SetStyle(ControlStyles.ContainerControl, true);
            SetStyle(ControlStyles.Selectable, true);

            isPopulated = false; //not populated yet, we may not accept any changes to data owning panels prior to that
            TabStop = true;

            viewStateData = new Dictionary<string, object>();
        }

        /// <summary>
        /// Manually send a message to tabs handling messages
        /// </summary>
        /// <param name="hint"></param>
        /// <param name="data"></param>
        public void SendTabMessage(int hint, object data)
        {
            // Calls every tab's message handler in list order, whether or not its view exists.
            Tab tab;
            for (int i = 0; i < tabs.Count; i++)
            {
                tab = this[i];

                if (tab.MessageHandler != null)
                    tab.MessageHandler(this, tab, hint, data);
            }
        }

        public object SendViewPageMessage(object sender, string message, object param, out bool handled)
        {
            // handled is passed by reference to each view in turn. The first view that sets it
            // ends the loop and supplies the return value; with no taker the result is null and
            // handled stays false.
            handled = false;

            Tab tab;
            for (int i = 0; i < tabs.Count; i++)
            {
                tab = this[i];

                if (tab.View != null && tab.View is IMessageTabExtension)
                {
                    object retval = (tab.View as IMessageTabExtension).OnViewPageMessage(sender, message, param, ref handled);
                    if (handled)
                    {
                        return retval;
                    }
                }
            }
            return null;
        }

        public void SaveUserInterface()
        {
            // Only tabs whose view has been built and implements ITabView are asked to save their
            // layout.
            Control c;
            for (int i = 0; i < tabs.Count; i++)
            {
                c = this[i].View;
                if (c != null && c is ITabView)
                {
                    (c as ITabView).SaveUserInterface();
                }
            }
        }

        public void OnEnabledStateChanged()
        {
            if (DialogEnabledChanged != null)
            {
                DialogEnabledChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Save all secondary records. Primary records will be saved by the owning form.
        /// </summary>
        public void SaveSecondaryRecords()
        {
            // Visits only tabs flagged with required input, and only when their view exists and
            // implements IDialogTabView.
            foreach (Tab tab in tabs)
            {
                if (tab.HasRequiredInput)
                {
                    if (tab.View != null)
                    {
                        if (tab.View is IDialogTabView)
                        {
                            ((IDialogTabView)tab.View).SaveSecondaryRecords();
                        }
                    }
                }
            }
        }

        public void MultiEditCollectData(IDataEntity dataEntity, HashSet<int> changedControlHashes, object param)
        {
            // Each built IMultiEditTabExtension view receives the same entity, hash set and
            // parameter, in list order.
            foreach (Tab tab in tabs)
            {
                if (tab.View != null && tab.View is IMultiEditTabExtension)
                {
                    (tab.View as IMultiEditTabExtension).MultiEditCollectData(dataEntity, changedControlHashes, param);
                }
            }
        }

        public bool MultiEditValidateSaveUnknownControls()
        {
            // Stops at the first view that answers true, so later views are not asked; the result
            // is false when none does or when no view implements IMultiEditTabExtension.
            foreach (Tab tab in tabs)
            {
                if (tab.View != null && tab.View is IMultiEditTabExtension)
                {
                    if ((tab.View as IMultiEditTabExtension).MultiEditValidateSaveUnknownControls())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void MultiEditSaveSecondaryRecords(SelvoNor.DataLayer.GenericConnector.Interfaces.IConnectionManager threadedConnection, IDataEntity dataEntity, RecordIdentifier primaryRecordID)
        {
            foreach (Tab tab in tabs)
            {
                if (tab.View != null && tab.View is IMultiEditTabExtension)
                {
                    (tab.View as IMultiEditTabExtension).MultiEditSaveSecondaryRecords(threadedConnection, dataEntity, primaryRecordID);
                }
            }
        }
        public void MultiEditSaveSecondaryRecordsFinalizer()
        {
            foreach (Tab tab in tabs)
            {
                if (tab.View != null && tab.View is IMultiEditTabExtension)
                {
                    (tab.View as IMultiEditTabExtension).MultiEditSaveSecondaryRecordsFinalizer();
                }
            }
        }

        public void MultiEditRevertUnknownControl(Control control, bool isRevertField)
        {
            // The flag is shared across views, and the first view that sets it stops the search.
            bool handled = false;
            foreach (Tab tab in tabs)
            {
                if (tab.View != null && tab.View is IMultiEditTabExtension)
                {
                    (tab.View as IMultiEditTabExtension).MultiEditRevertUnknownControl(control, isRevertField, ref handled);
                    if (handled)
                    {
                        break;
                    }
                }
            }
        }

        public FieldValidationArguments AllRequiredFieldsAreValid()
        {
            // Checks required-input tabs in list order and returns at the first failure, with
            // TabName naming that tab. A built view must implement
            // IDialogTabViewWithRequiredFields or an exception is thrown; an unbuilt view fails
            // with TabHasMissingFields unless the tab declares its input fulfilled by default.
            FieldValidationArguments retVal = new FieldValidationArguments();
            foreach (Tab tab in tabs)
            {
                if (tab.HasRequiredInput)
                {
                    if (tab.View != null)
                    {
                        if (tab.View is IDialogTabViewWithRequiredFields)
                        {
                            // Set before the call, so the view writes its result and description
                            // into an object that already names its tab.
                            retVal.TabName = tab.Text;
                            ((IDialogTabViewWithRequiredFields)tab.View).RequiredFieldsAreValid(retVal);
                            if (retVal.Result == FieldValidationArguments.FieldValidationEnum.Valid)
                            {
                                continue;
                            }
                            return retVal;
                        }
                        else
                        {
                            throw new Exception(Properties.Resources.TabWithRequiredInputNotDerivedFromIDialogTabViewWithRequiredFields);
                        }
                    }
                    else
                    {
                        if (!tab.requiredInputIsByDefaultFullfilled)
                        {
                            retVal.Result = FieldValidationArguments.FieldValidationEnum.TabHasMissingFields;
                            retVal.TabName = tab.Text;
                            retVal.ResultDescription = string.Empty;
                            return retVal;
                        }
                    }
                }
            }

            // Reached only when every checked tab passed: the object as the last view left it, or
            // as freshly constructed when no view was asked.
            return retVal;
        }

        protected bool HasFocus { get { return focused; } }

        /// <summary>
        /// Indexes the full list, separators and invisible tabs included; an index out of range
        /// throws from List.
        /// </summary>
        public Tab this[int index]
        {
            get
            {
                return tabs[index];
            }
        }

        public int TabCount
        {
            get
            {
                return tabs.Count;
            }
        }

        protected List<Tab> Tabs { get { return tabs; } set { tabs = value; } }

        public void AddTab(Tab tab)
        {
            // When nothing is selected yet, the first non-separator tab added becomes selected at
            // once. The setter then builds its view before any data has been loaded.
            tabs.Add(tab);
            // select first tab in a list if none previuosly selected
            if (selectedTab == null && !(tab is TabSeperator))
                SelectedTab = tab;
        }

        public void InsertTab(Tab tab, int index)
        {
            // An index that is negative or not below the count appends instead. With three tabs,
            // index 1 inserts before the second tab, while index 3 or 7 adds at the end.
            if (index >= 0 && tabs.Count > index)
            {
                tabs.Insert(index, tab);
            }
            else
            {
                tabs.Add(tab);
            }

            // select first tab in a list if none previuosly selected
            if (selectedTab == null && !(tab is TabSeperator))
                SelectedTab = tab;
        }

        public void Broadcast(Control parent, RecordIdentifier context, object internalContext, bool isMultiEdit=false)
        {
            // The four overloads differ only in the parent's declared type; all forward to
            // InternalBroadcast, with internalContext null when it is omitted.
            InternalBroadcast(parent, context, internalContext, isMultiEdit);
        }

        public void Broadcast(Form parent, RecordIdentifier context, object internalContext, bool isMultiEdit=false)
        {
            InternalBroadcast(parent, context, internalContext, isMultiEdit);   
        }

        public void Broadcast(Control parent, RecordIdentifier context, bool isMultiEdit=false)
        {
            InternalBroadcast(parent, context, null, isMultiEdit);   
        }

        public void Broadcast(Form parent, RecordIdentifier context, bool isMultiEdit=false)
        {
            InternalBroadcast(parent, context, null, isMultiEdit);   
        }

        /// <summary>
        /// Construct visual presentation
        /// </summary>
        private void InternalBroadcast(object parent, RecordIdentifier context, object internalContext, bool isMultiEdit)
        {
            // Stored even when no construction handler is set, so views built later still receive
            // the context.
            this.context = context;
            if (TabPanelConstructionHandler != null)
            {
                // The handler receives the parent's runtime type name and can choose tabs per
                // dialog type; the arguments are then enumerated as the tabs to add.
                TabPanelConstructionArguments args = new TabPanelConstructionArguments(parent.GetType().ToString(), context, internalContext, isMultiEdit);

                TabPanelConstructionHandler(this, args);

                foreach (Tab tab in args)
                {
                    // Each contributed tab gets the broadcast context and is appended in
                    // enumeration order, so AddTab selects the first non-separator one.
                    tab.Context = context;
                    AddTab(tab);
                }
            }

            // AddTab may have selected a disabled tab; switch to the first enabled tab in list
            // order, or keep the current one when none is enabled.
            if (SelectedTab != null && !SelectedTab.enabled )
            {
                for (int i = 0; i < TabCount; i++)
                {
                    if (tabs[i].enabled)
                    {
                        SelectedTab = tabs[i];
                        break;
                    }
                }
            }
        }

        private void TabPanelRequiredInputValidate(object sender, EventArgs args)
        {
            // Wired to required-field views built by a factory; re-raises their event as this
            // control's RequiredInputValidate.
            OnRequiredInputValidate();
        }

        public void GetAuditContexts(List<AuditDescriptor> contexts)
        {
            Tab tab;
            Control c;

            // Built ITabView views are asked directly. A tab with no view but with a factory gets
            // a view built just for this call, initialized and, once the control is populated,
            // loaded, before it is asked.
            for (int i = 0; i < tabs.Count; i++)
            {
                tab = this[i];
                c = tab.View;
                if (c != null && c is ITabView)
                {
                    (c as ITabView).GetAuditDescriptors(contexts);
                }
                else if (c == null && tab.FactoryHandler != null)
                {
                    // This view is not stored on the tab, placed or added to Controls, and
                    // isInitialized is not set, so tab.View stays null and selecting the tab later
                    // builds another view through the factory.
                    c = (Control)tab.FactoryHandler(this, tab);

                    if (c is IDialogTabViewWithRequiredFields)
                    {
                        (c as IDialogTabViewWithRequiredFields).RequiredInputValidate += new System.EventHandler(TabPanelRequiredInputValidate);
                    }
                    if (!tab.isInitialized && c is ITabViewV2)
                    {
                        (c as ITabViewV2).InitializeView(context, internalContext);
                    }

                    // raise event if needed
                    if (TabViewCreated != null)
                    {
                        TabViewCreated(this, new TabViewCreatedArguments(c as ITabView));
                    }

                    // T E S T __BEGIN
                    if (isPopulated)
                    {
                        // tab has been created long after data for the dialog has been loaded
                        // load it again to reflect the current setting in the tab that has been
                        // created later on in "lazy" fashion - only when selected.
                        try
                        {
                            (c as ITabView).LoadData(false, context, internalContext);

                        }
                        catch (Exception ex)
                        {
                            SharedControls.ShowUnexpectedError(ex);
                        }
                        // T E S T __END
                    }
                    if (c is ITabView)
                    {
                        (c as ITabView).GetAuditDescriptors(contexts);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if any of the tab panels that own data are dirty requiring saving
        /// </summary>
        /// <returns>true if data has been modified</returns>
        public bool IsModified()
        {
            Tab tab;
            Control c;
            bool modified= false;

            for (int i=0; i<tabs.Count; i++)
            {
                tab = this[i];

                // Dirty is reset on every tab first, so a tab without a built ITabView view always
                // ends up clean. The |= keeps asking every view rather than stopping at the first
                // modified one.
                tab.Dirty = false;
                c = tab.View;
                if (c != null && c is ITabView)
                {
                    tab.Dirty = (c as ITabView).DataIsModified();
                    modified |= tab.Dirty;
                }
            }

            return modified;
        }


        /// <summary>
        /// Collect data dfrom all panels that owns data on the form
        /// </summary>
        /// <returns></returns>
        public bool GetData()
        {
            Tab tab;
            Control c;
            // Relies on Dirty as IsModified last set it. Without that call, plain ITabView views
            // are skipped, while views implementing IDialogTabView or
            // IDialogTabViewWithRequiredFields are saved whether dirty or not. Returns true if any
            // SaveData returned true.
            bool retVal = false;

            for (int i=0; i<tabs.Count; i++)
            {
                tab = this[i];
                c = tab.View;
                if (tab.Dirty)
                {
                    if (c != null && c is ITabView)
                    {
                        // |= evaluates SaveData for every qualifying tab, not only until the first
                        // true.
                        retVal |= (c as ITabView).SaveData();
                    }
                }
                else
                {
                    if (c != null && (
                        c is IDialogTabView ||
                        c is IDialogTabViewWithRequiredFields))
                    {
                        retVal |= (c as ITabView).SaveData();
                    }
                }
                // Cleared on every tab, so a second GetData without IsModified saves only the
                // dialog tab views.
                tab.Dirty = false;
            }


            return retVal;
        }

        public void InitializeViews(RecordIdentifier context, object internalContext)
        {
            // Records only internalContext, not context, and then initializes each built ITabView
            // view not yet initialized; it neither loads data nor marks the control populated.
            this.internalContext = internalContext;

            Tab tab;
            Control c;

            for (int i = 0; i < tabs.Count; i++)
            {
                tab = this[i];
                c = tab.View;

                if (c != null && c is ITabView)
                {
                    try
                    {
                        // initialize the tab view only once and only make the "ViewIsInitialized"
                        // call once

                        if (!tab.isInitialized)
                        {
                            if (c is ITabViewV2)
                            {
                                (c as ITabViewV2).InitializeView(context, internalContext);
                            }

                            // Set even when the view is not ITabViewV2, so the once-only rule
                            // covers every ITabView view. If InitializeView throws, this line is
                            // skipped and the next call tries again.
                            tab.isInitialized = true;

                        }
                    }
                    catch (Exception ex)
                    {
                        SharedControls.ShowUnexpectedError(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Supply data 
        /// </summary>
        /// <param name="isRevert"></param>
        /// <param name="context"></param>
        /// <param name="internalContext"></param>
        public void SetData(bool isRevert, RecordIdentifier context, object internalContext)
        {
            Tab tab;
            Control c;

            // Loads data into every built ITabView view, initializing it first where needed; an
            // exception in one view is reported and the remaining views still load.
            for (int i = 0; i < tabs.Count; i++)
            {
                tab = this[i];
                c = tab.View;

                if (c != null && c is ITabView)
                {
                    try
                    {
                        // initialize the tab view only once and only make the "ViewIsInitialized"
                        // call once

                        if (!tab.isInitialized)
                        {
                            if (c is ITabViewV2)
                            {
                                (c as ITabViewV2).InitializeView(context, internalContext);
                            }

                            tab.isInitialized = true;

                        }
                        (c as ITabView).LoadData(isRevert, context, internalContext);
                    }
                    catch (Exception ex)
                    {
                        SharedControls.ShowUnexpectedError(ex);
                    }
                }
            }

            // Set after the loop, together with the stored contexts, so any view built later by
            // selection or LoadAllTabs is initialized and loaded with the same record the built
            // views just received.
            isPopulated = true;
            this.context = context;
            this.internalContext = internalContext;
        }

        public void UpdateDataHandler(RecordIdentifier context, object internalContext)
        {
            // Ignored until SetData has run; after that it stores the new contexts for views built
            // later and sends DataUpdated to each built ITabViewV2 view, reporting failures per
            // view.
            if (isPopulated)
            {
                this.context = context;
                this.internalContext = internalContext;
                Tab tab;
                Control c;

                for (int i = 0; i < tabs.Count; i++)
                {
                    tab = this[i];
                    c = tab.View;

                    if (c != null && c is ITabViewV2)
                    {
                        try
                        {
                            (tab.View as ITabViewV2).DataUpdated(context, internalContext);
                        }
                        catch (Exception ex)
                        {
                            SharedControls.ShowUnexpectedError(ex);
                        }
                    }
                }
            }
        }

        public void BroadcastChangeInformation(DataEntityChangeType changeHint, string objectName, RecordIdentifier changeIdentifier, object param)
        {
            Tab tab;
            Control c;

            // Only built ITabView views receive the change notice; a view created later does not
            // see notices sent before it existed.
            for (int i = 0; i < tabs.Count; i++)
            {
                tab = this[i];
                c = tab.View;
                if (c != null && c is ITabView)
                {
                    ((ITabView)c).OnDataChanged(changeHint, objectName, changeIdentifier, param);
                }
            }            
        }

        /// <summary>
        /// Placing of the view panel
        /// </summary>
        /// <param name="value"></param>
        /// <param name="panel"></param>
        protected virtual void PlacePanel(Tab value, Control panel)
        {
            // attach to value
            value.View = panel;

            // C R E A T E   U S E R   I N T E R F A C E
            value.View.Location = new Point(4, 28);
            // Places the view in the body under the strip: 4-pixel margins at the sides and
            // bottom, with the top at 28. At the default 246 x 138 size the view is 238 x 106, and
            // the four-way anchor keeps these margins when the control resizes.
            value.View.Size = new Size(Width - 8, Height - 32);
            value.View.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(value.View);
        }

        public void LoadAllTabs()
        {
            Control c=null;
            // Builds every missing view up front and adds it hidden, so only the selected view
            // stays visible. Unlike selection, views are initialized here only once the control is
            // populated; before that, InitializeViews or SetData handle it.
            foreach (Tab tab in tabs)
            {
                if (tab.View == null)
                {
                    c=null;
                    
                    // lazy tab construction
                    if (tab.FactoryHandler != null)
                    {
                        c = (Control)tab.FactoryHandler(this, tab);

                        // Indicates that this panel tab has input that must be present for the whole record to becomre valid
                        if (c is IDialogTabViewWithRequiredFields)
                        {
                            (c as IDialogTabViewWithRequiredFields).RequiredInputValidate += new System.EventHandler(TabPanelRequiredInputValidate);
                        }

                        if (TabViewCreated != null)
                        {
                            TabViewCreated(this, new TabViewCreatedArguments(c as ITabView));
                        }

                        // Hidden before PlacePanel adds it, so the new view does not cover the
                        // selected one.
                        c.Visible = false;
                    }
                    else if (WantsPanel != null)
                    {
                        // The tab's position in the full list, separators included, is passed
                        // along with the tab.
                        TabPanelEventArgument args = new TabPanelEventArgument(tabs.IndexOf(tab), tab);
                        WantsPanel(this, args);
                        c = args.Panel;
                        if (c != null)
                        {
                            c.Visible = false;
                        }
                    }

                    if (c != null)
                    {
                        PlacePanel(tab, c);

                        // T E S T __BEGIN
                        if (isPopulated)
                        {
                            // tab has been created long after data for the dialog has been loaded
                            // load it again to reflect the current setting in the tab that has been
                            // created later on in "lazy" fashion - only when selected.
                            try
                            {
                                // initialize the tab view only once and only make the "ViewIsInitialized"
                                // call once

                                if (!tab.isInitialized)
                                {
                                    if (c is ITabViewV2)
                                    {
                                        (c as ITabViewV2).InitializeView(context, internalContext);
                                    }

                                    tab.isInitialized = true;

                                }

                                (c as ITabView).LoadData(false, context, internalContext);

                            }
                            catch (Exception ex)
                            {
                                SharedControls.ShowUnexpectedError(ex);
                            }
                            // T E S T   _END
                        }
                    }
                }
            }
        }
        
        public Tab SelectedTab
        {
            set
            {
                // Steps run in order: hide the old view, build the new tab's view if missing, make
                // it current, show it, repaint, then raise SelectedTabChanged. Assigning the tab
                // that is already selected does nothing.
                if (!ReferenceEquals(selectedTab, value))
                {
                    SuspendLayout();
                    // only perform update if selection has changed!
                    if (selectedTab != null && selectedTab.View!=null)
                    {
                        selectedTab.View.Visible = false;
                    }

                    // lazy tab construction
                    if (value.View == null)
                    {
                        // The factory is tried first; WantsPanel is asked only when the tab has no
                        // factory.
                        Control c = null;
                        if (value.FactoryHandler != null)
                        {
                            c = (Control)value.FactoryHandler(this, value);
                            // Indicates that this panel tab has input that must be present for the whole record to becomre valid
                            if (c is IDialogTabViewWithRequiredFields)
                            {
                                (c as IDialogTabViewWithRequiredFields).RequiredInputValidate += new System.EventHandler(TabPanelRequiredInputValidate);
                            }
                            
                            // This call runs before PlacePanel. The second check after PlacePanel
                            // covers WantsPanel panels, and the flag keeps a factory view from
                            // being initialized twice.
                            if (!value.isInitialized)
                            {
                                if (c is ITabViewV2)
                                {
                                    (c as ITabViewV2).InitializeView(context, internalContext);
                                }

                                value.isInitialized = true;
                            }

                            // raise event if needed
                            if (TabViewCreated != null)
                            {
                                TabViewCreated(this, new TabViewCreatedArguments(c as ITabView));
                            }
                        }
                        else if (WantsPanel != null)
                        {
                            TabPanelEventArgument args = new TabPanelEventArgument(tabs.IndexOf(value), value);
                            WantsPanel(this, args);
                            c = args.Panel;
                        }

                        if (c != null)
                        {
                            PlacePanel(value, c);
                            
                            if (value != null && !value.isInitialized)
                            {
                                if (c is ITabViewV2)
                                {
                                    (c as ITabViewV2).InitializeView(context, internalContext);
                                }

                                value.isInitialized = true;

                            }

                            // T E S T __BEGIN
                            if (isPopulated)
                            {
                                // tab has been created long after data for the dialog has been loaded
                                // load it again to reflect the current setting in the tab that has been
                                // created later on in "lazy" fashion - only when selected.
                                try
                                {
                                    (c as ITabView).LoadData(false, context, internalContext);

                                }
                                catch (Exception ex)
                                {
                                    SharedControls.ShowUnexpectedError(ex);
                                }
                                // T E S T __END
                            }
                        }
                    }

                    // Assigned only after the view is built, so TabViewCreated and WantsPanel
                    // handlers still see the previous selectedTab.
                    selectedTab = value;

                    if (value.View != null)
                    {
                        value.View.Visible = true;
                    }
                    
                    ResumeLayout();
                    // Invalidate(false) repaints this control so the highlight moves; child views
                    // are not invalidated.
                    Invalidate(false);

                    // Indicate change of tab
                    if (SelectedTabChanged != null)
                    {
                        SelectedTabChanged(this, EventArgs.Empty);
                    }
                }
            }
            get { return selectedTab; }
        }

        /// <summary>
        /// Hit test based on point on the control
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        protected virtual Tab HitTest(Point p)
        {
            // Lays tabs out as PaintTabs does: from x = 2, each visible tab is max(20, caption
            // width + 10) wide with 2 pixels between tabs, and the clickable band is y 5 to 24. A
            // 50-pixel caption gives width 60 over x 2 to 61, and the next tab starts at 64.
            // Invisible tabs take no space; disabled tabs take space but cannot be hit.
            int xx = 2;
            foreach (Tab tab in tabs)
            {
                if (tab.Visible)
                {
                    tab.Width = Math.Max(20, TextRenderer.MeasureText(tab.Text, this.Font).Width+10);
                    if (tab.enabled)
                    {
                        if (new Rectangle(xx, 5, tab.Width, 20).Contains(p))
                        {
                            return tab;
                        }
                    }
                    xx += tab.Width + 2;
                }
            }

            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Clicks outside every enabled tab, or on a separator, leave the selection unchanged;
            // the base still runs afterwards so MouseDown handlers fire.
            Tab tab = HitTest(e.Location);
            // select tab
            if (tab != null && !(tab is TabSeperator))
            {
                SelectedTab = tab;
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Tracks focus so the focus rectangle on the selected tab is drawn only while the control
        /// is focused; the handlers repaint only when this changes.
        /// </summary>
        protected bool focused;
        //  Focus lose and gain capabilities

        protected virtual void FireBaseGotFocus(EventArgs e)
        {
            // Lets derived classes reach the base Panel focus handling directly, bypassing this
            // class's override and so leaving focused unchanged.
            base.OnGotFocus(e);
        }

        protected virtual void FireBaseLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            if (!focused)
            {
                focused = true;
                Invalidate();
            }
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (focused)
            {
                focused = false;
                Invalidate();
            }
            base.OnLostFocus(e);
        }


        /// <summary>
        /// Do the actual painting of the tab strip
        /// </summary>
        /// <param name="e"></param>
        /// <param name="savedState"></param>
        /// <param name="mainPath"></param>
        private void PaintTabs(PaintEventArgs e, GraphicsState savedState, GraphicsPath mainPath)
        {
            // Entered with a clip that excludes the body, so tab fills and borders stop at its top
            // edge; savedState is the graphics state from before that clip.
            Graphics g = e.Graphics;
            Brush brush;
            int xx = 2;
            int yy = 23;

            List<Tab> list;

            // With no tabs, a one-off placeholder tab with a resource caption is drawn and stored
            // in selectedTab directly, bypassing the setter and its events. OnPaint only reaches
            // this case in design mode.
            if (tabs.Count == 0)
            {
#pragma warning disable 0168
                list = new List<Tab>();
                list.Add(new Tab(Properties.Resources.TabHasIlegalCaption, false, false));
                selectedTab = list[0];
#pragma warning restore 0168
            }
            else
            {
                list = tabs;
            }

            foreach (Tab tab in list)
            {
                if (tab.Visible)
                {
                    tab.Width = Math.Max(20, TextRenderer.MeasureText(tab.Text, this.Font).Width + 10);
                    // Each tab box is 25 pixels high from y = 5, so it reaches y = 29 and overlaps
                    // the body, which starts at y = 25; the clip hides the overlap.
                    Rectangle rect = new Rectangle(xx, 5, tab.Width, yy + 2);
                    // 11 is the size of each corner's arc box, which gives all four corners a
                    // radius of 5.5.
                    GraphicsPath path = GetRoundRect(rect, 11, false);

                    if (!ReferenceEquals(tab, selectedTab))
                    {
                        // Unselected tabs get a vertical white-to-light-gray gradient running from
                        // y 5 to 24.
                        brush = new LinearGradientBrush(new Point(0, 5), new Point(0, yy + 1),
                                                        Color.White, Color.LightGray);
                        g.FillPath(brush, path);
                        brush.Dispose();
                    }
                    else
                    {
                        // For the selected tab only the strip above y = 8 is filled with its
                        // gradient; the rest of its box is left unfilled.
                        g.SetClip(new Rectangle(0, 0, Width, 8), CombineMode.Replace);
                        brush = new LinearGradientBrush(new Point(0, 0), new Point(0, 2),
                                                        Color.LightGray, Color.WhiteSmoke);
                        g.FillPath(brush, path);
                        brush.Dispose();

                        // Restoring drops the exclusion clip so the next line can draw over the
                        // body's top border.
                        g.Restore(savedState);
                        // rect.Bottom - 5 is 5 + 25 - 5 = 25, the body's top border, so this white
                        // line erases the border under the selected tab and joins the tab to the
                        // body.
                        g.DrawLine(Pens.White, rect.Left+1, rect.Bottom-5, rect.Right-1, rect.Bottom-5);

                        // Reapply the exclusion for the caption and for the tabs still to be
                        // drawn.
                        g.SetClip(mainPath, CombineMode.Exclude);

                        if(focused)
                        {
                            // Inset by 6 and 4, with 10 taken off width and height: for a 60 x 25
                            // box the dotted rectangle is 50 x 15.
                            Rectangle rectfocus = new Rectangle(rect.Left+6, rect.Top+4, rect.Width-10, rect.Height-10);
                            ControlPaint.DrawFocusRectangle(g, rectfocus);
                        }
                    }

                    g.DrawPath(Pens.LightGray, path);
                    // The caption starts 6 pixels in and 4 down; disabled tabs use the system gray
                    // text color.
                    TextRenderer.DrawText(g, tab.Text, this.Font, new Point(6 + rect.Left, rect.Top + 4),
                                          tab.enabled ? Color.Black : SystemColors.GrayText);
                    path.Dispose();
                    xx += tab.Width + 2;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Without tabs nothing is painted, except in the designer, where the placeholder tab
            // appears.
            if (tabs.Count > 0 || DesignMode)
            {
                GraphicsPath mainPath;

                // bounding box rounded rectangle
                int yy = 23; // height of tab
                Graphics g = e.Graphics;
                Rectangle rectTotal = Rectangle.Empty;

                // calculate region for background of a bounding rounded rectangle
                Rectangle rect = new Rectangle(2, 2 + yy, this.Width-4, this.Height - 4 - yy);
                // The body starts under the strip at y = 25 with 2-pixel margins; at 246 x 138 it
                // is (2, 25, 242, 111). Its top-left corner is square when tabs exist, so the
                // first tab at x = 2 sits flush on it.
                mainPath = GetRoundRect(rect, 5, tabs.Count > 0);

                // paint main panel with three rounded corners
                Brush brush = new LinearGradientBrush(new Point(0, 0), new Point(0, rect.Height + 40),
                                                      Color.White, Color.WhiteSmoke);
                g.FillPath(brush, mainPath);
                g.DrawPath(Pens.LightGray, mainPath);

                // Saved before clipping, so PaintTabs can return to an unclipped state for the
                // joining line, and the Restore below clears the clip once the tabs are drawn.
                GraphicsState state = g.Save();
                g.SetClip(mainPath, CombineMode.Exclude);
                
                PaintTabs(e, state, mainPath);

                g.Restore(state);

                mainPath.Dispose();
            }


        }

        /// <summary>
        /// Calculates GraphicsPath with 3 rounded corners, the topleft corner is remained
        /// square edged.
        /// </summary>
        /// <param name="r">Bounding rectange for the final shape</param>
        /// <param name="roundOffset">The corner radii, circles with this radii sits inside the final shape</param>
        /// <returns>Returns the final graphics path</returns>
        internal static GraphicsPath GetRoundRect(Rectangle r, int roundOffset, bool squareTopLeftCorner)
        {
            // roundOffset is the width and height of each corner arc's bounding box, so the corner
            // radius is half of it.
            int l = roundOffset;

            // Min and Max order the edges, so a rectangle with negative width or height still
            // gives the same shape.
            int x = Math.Min(r.Left, r.Right);
            int y = Math.Min(r.Top, r.Bottom);
            int rx = Math.Max(r.Left, r.Right);
            int by = Math.Max(r.Top, r.Bottom);

            GraphicsPath gp = new GraphicsPath();
            // Arcs run clockwise from the top-right corner; GraphicsPath joins consecutive arcs
            // with straight edges, and CloseFigure adds the last edge back to the start.
            gp.AddArc(rx - l, y, l, l, 270, 90);
            gp.AddArc(rx - l, by - l, l, l, 0, 90);
            gp.AddArc(x, by - l, l, l, 90, 90);

            // create a square topleft corner
            if (!squareTopLeftCorner)
            {
                gp.AddArc(x, y, l, l, 180, 90);
            }
            else
            {   // normal corner ix x=y=1, to 'collapse' corner into square corner
                // A 1 x 1 arc keeps the four-arc outline while making the top-left corner
                // effectively square.
                gp.AddArc(x, y, 1, 1, 180, 90);
            }
            gp.CloseFigure();

            return gp;
        }



        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Right)
            {
                // Right arrow scans forward from the selected tab for the next enabled one, then
                // steps past invisible tabs up to the last tab and selects the visible one it
                // lands on. Example: A selected at 0, B disabled, C enabled and visible; i = 0
                // rejects B, and i = 1 accepts C. With nothing selected IndexOf gives -1, so the
                // scan starts at the first tab.
                for (int i = tabs.IndexOf(selectedTab); i < tabs.Count - 1; i++)
                {
                    if (tabs[i + 1].enabled)
                    {
                        int j = i + 1;
                        while (j < tabs.Count - 1 && !tabs[j].Visible)
                        {
                            ++j;
                        }

                        if (tabs[j].Visible)
                        {
                            SelectedTab = tabs[j];
                            return true;
                        }
                    }
                }
            }

            if (keyData == Keys.Left)
            {
                // Left arrow mirrors this backward, stepping past invisible tabs down to the first
                // one; with nothing selected the loop does not run.
                for (int i = tabs.IndexOf(selectedTab); i > 0; i--)
                {
                    if (tabs[i - 1].enabled)
                    {
                        int j = i - 1;
                        while (!tabs[j].Visible && j > 0)
                        {
                            --j;
                        }

                        if (tabs[j].Visible)
                        {
                            SelectedTab = tabs[j];
                            return true;
                        }
                    }
                }
            }

            // Returning true above consumes the arrow key; any key not handled there goes to the
            // base.
            return base.ProcessDialogKey(keyData);
        }

        public void SendCloseMessage()
        {
            Control c;
            // Tells each built ITabView view that the control is closing; tabs whose views were
            // never built are not told.
            foreach (Tab tab in tabs)
            {
                c = tab.View;
                if (c != null && c is ITabView)
                {
                    ((ITabView)c).OnClose();
                }
            }

        }

        public void MultiEditPreSave(SelvoNor.DataLayer.GenericConnector.Interfaces.IConnectionManager threadedConnection, IDataEntity dataEntity, RecordIdentifier primaryRecordID)
        {

            // Every tab with a logic factory gets its logic built and cached if missing, but only
            // logic that implements IMultiEditTabLogicExtension receives the call.
            foreach (Tab tab in tabs)
            {
                if (tab.logicFactoryHandler != null)
                {
                    if (tab.tabLogic == null)
                    {
                        tab.tabLogic = tab.logicFactoryHandler(tab);
                    }
                    if (tab.tabLogic is IMultiEditTabLogicExtension)
                    {
                        ((IMultiEditTabLogicExtension)tab.tabLogic).MultiEditPreSave(threadedConnection, dataEntity, primaryRecordID);
                    }
                }
            }
        }

        public void MultiEditPostSave(SelvoNor.DataLayer.GenericConnector.Interfaces.IConnectionManager threadedConnection, IDataEntity dataEntity, RecordIdentifier primaryRecordID)
        {
            // Same lazy build as MultiEditPreSave; only IMultiEditTabLogicExtension logic receives
            // the post-save call.
            foreach (Tab tab in tabs)
            {
                if (tab.logicFactoryHandler != null)
                {
                    if (tab.tabLogic == null)
                    {
                        tab.tabLogic = tab.logicFactoryHandler(tab);
                    }
                    if (tab.tabLogic is IMultiEditTabLogicExtension)
                    {
                        ((IMultiEditTabLogicExtension)tab.tabLogic).MultiEditPostSave(threadedConnection, dataEntity, primaryRecordID);
                    }
                }
            }

        }


        public void PostLoad(SelvoNor.DataLayer.GenericConnector.Interfaces.IConnectionManager entry, IDataEntity dataEntity, RecordIdentifier primaryRecordID)
        {
            // Unlike the multi-edit calls, every tab with a logic factory receives PostLoad
            // directly through ITabLogic, in list order.
            foreach (Tab tab in tabs)
            {
                if (tab.logicFactoryHandler != null)
                {
                    if (tab.tabLogic == null)
                    {
                        tab.tabLogic = tab.logicFactoryHandler(tab);
                    }
                    tab.tabLogic.PostLoad(entry, dataEntity, primaryRecordID);
                }
            }
        }


        public void PreSave(SelvoNor.DataLayer.GenericConnector.Interfaces.IConnectionManager entry, IDataEntity dataEntity, RecordIdentifier primaryRecordID)
        {
            // Like PostLoad: the logic is built on first use and each tab with a logic factory
            // receives PreSave in list order.
            foreach (Tab tab in tabs)
            {
                if (tab.logicFactoryHandler != null)
                {
                    if (tab.tabLogic == null)
                    {
                        tab.tabLogic = tab.logicFactoryHandler(tab);
                    }
                    tab.tabLogic.PreSave(entry, dataEntity, primaryRecordID);
                }
            }
        }

        /// <summary>
        /// Gets the currently selected tab
        /// </summary>
        public int SelectedTabIndex
        {
            get
            {
                // -1 when nothing is selected, or when the placeholder drawn for an empty control
                // has been stored as selected.
                return tabs.IndexOf(selectedTab);
            }
        }

        /// <summary>
        /// Typical reelase of resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Create the panel conmtrl
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TabControl
            // 
            this.Name = "TabControl";
            this.Size = new System.Drawing.Size(246, 138);
            this.TabStop = true;
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
    }
}

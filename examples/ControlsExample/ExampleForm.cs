using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SelvoNor.Controls;
using SelvoNor.Controls.Cells;
using SelvoNor.Controls.Columns;
using SelvoNor.Controls.Progress;
using SelvoNor.Controls.Rows;
using SelvoNor.Controls.ScreenIdentity;
using SelvoNor.Controls.SupportControls;
using SelvoNor.Controls.TaskBarItems;
using SelvoNor.DataLayer.BusinessObjects;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.ViewCore;
using SelvoNor.ViewCore.Dialogs;
using SelvoNor.ViewCore.Enums;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Interfaces;
using GridView = SelvoNor.Controls.ListView;
using ViewTabControl = SelvoNor.ViewCore.Controls.TabControl;

namespace SelvoNor.ControlsExample
{
    /// <summary>
    /// Shows each public control of SelvoNor.Controls with a few sample values, the framework's
    /// tab panel and buttons that open the dialogs and forms.
    /// </summary>
    public class ExampleForm : Form
    {
        /// <summary>
        /// The status line at the bottom. Say writes every sample event there.
        /// </summary>
        private readonly Label lblStatus;
        /// <summary>
        /// Built once and kept for the form's life. The combo box and the list view each build
        /// their own copy from Cities().
        /// </summary>
        private readonly DataEntitySelectionList cities = new DataEntitySelectionList(Cities());

        public ExampleForm()
        {
            Text = "SelvoNor controls example";
            Size = new Size(1000, 720);
            StartPosition = FormStartPosition.CenterScreen;

            // A plain WinForms tab control for the sample pages. The framework's own tab control
            // sits on the last page.
            var pages = new System.Windows.Forms.TabControl { Dock = DockStyle.Fill };
            pages.TabPages.Add(Page("Input", InputControls()));
            pages.TabPages.Add(Page("Panels", PanelControls()));
            pages.TabPages.Add(Page("Progress", ProgressControls()));
            pages.TabPages.Add(Page("Lists", ListControls()));
            pages.TabPages.Add(Page("Operation panel", OperationPanel()));
            pages.TabPages.Add(Page("Tabs and dialogs", TabsAndDialogs()));

            // Created only after all pages are built, so no handler may call Say during
            // construction. Each handler is attached after its control's initial value is set for
            // this reason.
            lblStatus = new Label { Dock = DockStyle.Bottom, Height = 22, TextAlign = ContentAlignment.MiddleLeft };
            // The pages are added before the status label because WinForms docks from the back of
            // the z-order. The bottom-docked label takes its strip first, and the Fill-docked
            // pages get the rest.
            Controls.Add(pages);
            Controls.Add(lblStatus);
        }

        private void Say(string text)
        {
            lblStatus.Text = text;
        }

        /// <summary>
        /// Each group flows left to right and wraps. AutoScroll lets a tab hold more groups than
        /// fit in the window.
        /// </summary>
        private static TabPage Page(string text, params Control[] groups)
        {
            var flow = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
            flow.Controls.AddRange(groups);
            var page = new TabPage(text);
            page.Controls.Add(flow);
            return page;
        }

        /// <summary>
        /// A labelled group holding the given controls one after the other.
        /// </summary>
        private static GroupBox Group(string title, int width, int height, params Control[] controls)
        {
            // Without AutoScroll, controls beyond the group's size are cut off, so each caller
            // picks a width and height to fit.
            var flow = new FlowLayoutPanel { Dock = DockStyle.Fill };
            flow.Controls.AddRange(controls);
            var group = new GroupBox { Text = title, Size = new Size(width, height) };
            group.Controls.Add(flow);
            return group;
        }

        private static Bitmap SampleImage(Color color, string text)
        {
            // The graphics and the font are disposed here. The bitmap is returned to the caller
            // undisposed.
            var bitmap = new Bitmap(320, 200);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 20))
            {
                g.Clear(color);
                g.DrawString(text, font, Brushes.White, 20, 80);
            }
            return bitmap;
        }

        private static List<DataEntity> Cities()
        {
            // The IDs are the 1-based positions as text: Oslo "1", Bergen "2", Tromsø "3", Bodø
            // "4".
            return new[] { "Oslo", "Bergen", "Tromsø", "Bodø" }
                .Select((name, i) => new DataEntity { ID = (i + 1).ToString(), Text = name }).ToList();
        }

        private Control[] InputControls()
        {
            var numeric = new NumericTextBox { AllowDecimal = true, DecimalLetters = 2, Value = 1234.5, Width = 120 };
            numeric.ValueChanged += (s, e) => Say("NumericTextBox: " + numeric.Value);
            var date = new MultiDateControl { ShowCheckBox = true, Checked = true, Value = DateTime.Today };
            var combo = new DataComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 150 };
            // "2" is Bergen's ID in Cities().
            combo.LoadData(Cities(), "2");
            combo.SelectedIndexChanged += (s, e) => Say("DataComboBox: ID " + combo.SelectedID);
            var color = new ColorWell { SelectedColor = Color.SteelBlue };
            color.SelectedColorChanged += (s, e) => Say("ColorWell: " + color.SelectedColor.Name);
            var button = new ButtonEx { Text = "ButtonEx", AutoSize = true };
            button.Click += (s, e) => Say("ButtonEx clicked");
            var link = new ExtendedLinkLabel { Text = "ExtendedLinkLabel", AutoSize = true };
            link.Click += (s, e) => Say("ExtendedLinkLabel clicked");
            var condition = new SearchConditionButton { SelectedCondition = SearchCondition.Contains };
            condition.SearchConditionChanged += (s, e) => Say("SearchConditionButton: " + condition.SelectedCondition);
            var search = new SearchBar { Width = 440 };
            search.LoadFromSetupString("coffee");
            search.SearchClicked += (s, e) => Say("SearchBar: search for \"" + search.LayoutStringWithData + "\"");

            return new Control[]
            {
                Group("ShadeTextBox", 220, 60, new ShadeTextBox { GhostText = "Type a name", Width = 190 }),
                Group("NumericTextBox", 220, 60, numeric),
                Group("MSRTextBox", 220, 60, new MSRTextBox { Text = "%B1234567890?", Width = 190 }),
                Group("OperationPanelTextBox", 220, 60, new OperationPanelTextBox { Text = "Search operations", Width = 190 }),
                Group("MultiDateControl", 220, 70, date),
                Group("DataComboBox", 220, 60, combo),
                Group("ColorWell (click)", 220, 60, color),
                Group("FocusCheckBox, DoubleBufferedCheckbox", 300, 60,
                    new FocusCheckBox { Text = "Focus", Checked = true, AutoSize = true },
                    new DoubleBufferedCheckbox { Text = "Double buffered", AutoSize = true }),
                Group("ButtonEx, ExtendedLinkLabel", 300, 60, button, link),
                Group("SearchConditionButton", 220, 70, condition),
                Group("SearchBar", 460, 80, search)
            };
        }

        private Control[] PanelControls()
        {
            var groupPanel = new GroupPanel { Size = new Size(200, 60) };
            groupPanel.Controls.Add(new Label { Text = "Inside a GroupPanel", Location = new Point(10, 20), AutoSize = true });
            var bufferedPanel = new DoubleBufferedPanel { Size = new Size(200, 60), BackColor = Color.Beige };
            bufferedPanel.Controls.Add(new Label { Text = "Inside a DoubleBufferedPanel", Location = new Point(10, 20), AutoSize = true });
            var bufferedFlow = new DoubleBufferedFlowLayoutPanel { Size = new Size(200, 60), BackColor = Color.Honeydew };
            bufferedFlow.Controls.AddRange(new Control[] { new Button { Text = "One" }, new Button { Text = "Two" } });
            var bufferedGroup = new DoubleBufferGroupBox { Text = "DoubleBufferGroupBox", Size = new Size(200, 60) };
            bufferedGroup.Controls.Add(new Label { Text = "Its content", Location = new Point(10, 25), AutoSize = true });

            var title = new TitlePanel { Text = "Shipping address", Collapsible = true, Size = new Size(280, 110) };
            title.Controls.Add(new Label { Text = "Storgata 1, 0155 Oslo", Location = new Point(10, 40), AutoSize = true });

            // A context bar item hands the view it sits in (its grand-grandparent) to its
            // handler, so the bar goes into a panel of a ContainerControl, as in a view.
            var header = new ContextBarHeader("Customer", "customer");
            header.Add(new ContextBarItem("Show orders", (s, e) => Say("ContextBar: " + e.Item.Text)));
            header.Add(new ContextBarItem("Send e-mail", (s, e) => Say("ContextBar: " + e.Item.Text)));
            var readOnlyHeader = new ContextBarHeader("Account", "account") { ReadOnly = true };
            readOnlyHeader.Add(new ContextBarItem("Statement", (s, e) => Say("ContextBar: " + e.Item.Text)));
            var contextBar = new ContextBar { Dock = DockStyle.Fill };
            contextBar.Headers.Add(header);
            contextBar.Headers.Add(readOnlyHeader);
            contextBar.Complete("1");
            var viewPanel = new Panel { Dock = DockStyle.Fill };
            viewPanel.Controls.Add(contextBar);
            var container = new SelvoNor.Controls.ContainerControl { Size = new Size(220, 250) };
            container.Controls.Add(viewPanel);

            var banner = new TouchDialogBanner { BannerText = "TouchDialogBanner", BackColor = Color.SteelBlue, Size = new Size(280, 50) };
            var dialogHeader = new TouchDialogHeader { PrimaryText = "Primary text", SecondaryText = "Secondary text", Size = new Size(280, 70) };

            var plainButton = new ContextButtonButton { ContextColor = Color.LightSkyBlue };
            plainButton.Click += (s, e) => Say("ContextButtonButton clicked");
            var contextButtons = new ContextButtons { Context = ButtonTypes.EditAddRemove };
            contextButtons.AddButtonClicked += (s, e) => Say("ContextButtons: add");
            contextButtons.EditButtonClicked += (s, e) => Say("ContextButtons: edit");
            contextButtons.RemoveButtonClicked += (s, e) => Say("ContextButtons: remove");

            // Ten drinks in two columns give five rows of buttons.
            var scrollButtons = new TouchScrollButtonPanel { Size = new Size(280, 200), ColumnCount = 2 };
            foreach (string drink in new[] { "Coffee", "Tea", "Cocoa", "Juice", "Water", "Milk", "Soda", "Cider", "Lemonade", "Smoothie" })
            {
                scrollButtons.AddButton(drink, drink);
            }
            scrollButtons.Click += (s, e) => Say("TouchScrollButtonPanel: " + e.Text);

            var tagging = new TaggingControl { Size = new Size(280, 57) };
            foreach (string tag in new[] { "red", "large", "cotton", "washed", "summer", "sale", "slim fit", "organic", "new" })
            {
                tagging.AddTag(new TaggingControl.TagItem(tag, null));
            }

            return new Control[]
            {
                Group("GroupPanel", 220, 90, groupPanel),
                Group("DoubleBufferedPanel", 220, 90, bufferedPanel),
                Group("DoubleBufferedFlowLayoutPanel", 220, 90, bufferedFlow),
                Group("DoubleBufferGroupBox", 220, 90, bufferedGroup),
                Group("TitlePanel", 300, 140, title),
                Group("ContainerControl with ContextBar", 240, 280, container),
                Group("TouchDialogBanner, TouchDialogHeader", 300, 160, banner, dialogHeader),
                Group("ContextButtonButton, ContextButton, ContextButtons", 300, 100, plainButton,
                    new ContextButton { Context = ButtonType.Add },
                    new ContextButton { Context = ButtonType.Edit },
                    new ContextButton { Context = ButtonType.Remove },
                    new ContextButton { Context = ButtonType.MoveUp },
                    new ContextButton { Context = ButtonType.MoveDown },
                    contextButtons),
                Group("TouchScrollButtonPanel", 300, 230, scrollButtons),
                Group("TaggingControl", 300, 90, tagging),
                Group("LinkFields, TouchErrorProvider", 300, 110, new LinkFields { Mode = LinkFields.ModeEnum.Tripple },
                    new TouchErrorProvider { Size = new Size(240, 28), ErrorText = "The name is required." }),
                Group("OperationControlMinimal (no members)", 300, 90, new OperationControlMinimal { BackColor = Color.White, Size = new Size(270, 50) })
            };
        }

        private Control[] ProgressControls()
        {
            var bar = new ColorProgressBar { Value = 60, BarColor = Color.SeaGreen, Size = new Size(250, 20) };
            var marquee = new ColorProgressBar { Style = ColorProgressBar.MarqueeProgressBarStyle.MarqueeBlocks, BarColor = Color.SteelBlue, Size = new Size(250, 20) };
            var step = new Button { Text = "Step", AutoSize = true };
            // Wraps back to Minimum once Maximum is reached, so the button can be pressed without
            // end. From 60 it advances by PerformStep's step size.
            step.Click += (s, e) => { if (bar.Value >= bar.Maximum) bar.Value = bar.Minimum; else bar.PerformStep(); };

            var host = new Panel { Size = new Size(260, 90), BackColor = Color.White };
            LoadingIndicator.ShowOnParent(host).Text = "Loading...";

            var milestones = new MilestoneProgressBar { Size = new Size(560, 80) };
            foreach (string text in new[] { "Order", "Payment", "Shipping", "Delivered" })
            {
                milestones.Milestones.Add(new Milestone { Text = text });
            }
            milestones.StatusValue = 3;

            var taskBar = new TaskBar { Size = new Size(560, 24), BackColor = Color.DarkSlateGray };
            taskBar.Add(new TaskBarItem(150, TaskBar.AlignmentEnum.Left) { Text = "User: demo" });
            taskBar.Add(new TaskBarItem(150, TaskBar.AlignmentEnum.Left) { Text = "Store: Oslo" });
            taskBar.Add(new TaskBarItem(120, TaskBar.AlignmentEnum.Right, TaskBar.HTextAlignmentEnum.Right) { Text = "12:00" });

            return new Control[]
            {
                Group("ColorProgressBar", 280, 110, bar, marquee, step),
                Group("SpinningProgress", 120, 110, new SpinningProgress { Size = new Size(60, 60) }),
                Group("LoadingIndicator", 280, 120, host),
                Group("TaskIndicator (not started, in progress, done)", 300, 60, new TaskIndicator(),
                    new TaskIndicator { Status = TaskIndicator.StatusEnum.InProgress }, new TaskIndicator { Status = TaskIndicator.StatusEnum.Done }),
                Group("MilestoneProgressBar", 580, 110, milestones),
                Group("TaskBar", 580, 60, taskBar)
            };
        }

        private Control[] ListControls()
        {
            var grid = new GridView { Size = new Size(440, 200) };
            foreach (string header in new[] { "Item", "Quantity", "In stock", "Large box" })
            {
                grid.Columns.Add(new Column { HeaderText = header, Width = 90, AutoSize = true });
            }
            string[] items = { "Coffee", "Tea", "Cocoa", "Juice", "Water" };
            for (int i = 0; i < items.Length; i++)
            {
                var row = new Row();
                row.AddText(items[i]);
                // Quantities follow i * 7 + 3, which gives 3, 10, 17, 24 and 31 for the five
                // items.
                row.AddCell(new NumericCell((i * 7 + 3).ToString(), i * 7 + 3));
                // The checks alternate: even rows tick In stock, odd rows tick Large box, so no
                // row has both.
                row.AddCell(new CheckBoxCell(i % 2 == 0));
                row.AddCell(new LargeCheckBoxCell(i % 2 == 1));
                grid.AddRow(row);
            }
            grid.AutoSizeColumns();
            grid.RowDoubleClick += (s, e) => Say("ListView: row double-clicked");

            var list = new ExtendedListView { View = View.Details, FullRowSelect = true, Size = new Size(300, 200), UseEveryOtherRowColoring = true };
            list.Columns.Add("City", 120);
            list.Columns.Add("ID", 60);
            foreach (DataEntity city in Cities())
            {
                list.Add(new ListViewItem(new[] { city.Text, city.ID.ToString() }));
            }

            var pager = new DatabasePageDisplay { PageSize = 10, DisplayText = "Records" };
            // The Where caps every page at record 25, the total this sample pretends to have. With
            // StartRecord 21 and PageSize 10 the page holds records 21 to 25 only.
            Action showPage = () => pager.RefreshState(Enumerable.Range(pager.StartRecord, 25).Where(r => r <= 25).Take(pager.PageSize).ToList());
            pager.PageChanged += (s, e) => showPage();
            // Called once so the first page shows before any PageChanged event.
            showPage();

            var imageBox = new ImageBox(SampleImage(Color.DarkSlateBlue, "ImageBox")) { Size = new Size(200, 130) };

            return new Control[]
            {
                Group("ListView", 460, 230, grid),
                Group("ExtendedListView", 320, 230, list),
                Group("DatabasePageDisplay (25 records)", 330, 60, pager),
                Group("ImageBox", 220, 160, imageBox)
            };
        }

        private Control OperationPanel()
        {
            var operations = new OperationControl { DisplayCategoryControl = true, Size = new Size(900, 560) };
            var sales = new Category("Sales", "Sales");
            var orders = new Item("Orders", "Orders");
            orders.AddButton(new ItemButton("New order", "Start a new sales order", (s, e) => Say("OperationControl: New order")));
            orders.AddButton(new ItemButton("Open orders", "List the open orders", (s, e) => Say("OperationControl: Open orders")));
            var customers = new Item("Customers", "Customers");
            customers.AddButton(new ItemButton("Customers", "Find and edit customers", (s, e) => Say("OperationControl: Customers")));
            sales.Items.Add(orders);
            sales.Items.Add(customers);
            var stock = new Category("Stock", "Stock");
            var counting = new Item("Counting", "Counting");
            counting.AddButton(new ItemButton("Stock count", "Count the stock", (s, e) => Say("OperationControl: Stock count")));
            stock.Items.Add(counting);
            operations.AddCategory(sales);
            operations.AddCategory(stock);
            return operations;
        }

        private Control[] TabsAndDialogs()
        {
            // The handler is static and shared by every tab panel; it answers for this form only.
            ViewTabControl.TabPanelConstructionHandler += ConstructTabs;
            var tabs = new ViewTabControl { Size = new Size(420, 220) };
            tabs.Broadcast(this, RecordIdentifier.Empty);
            tabs.SetData(false, RecordIdentifier.Empty, null);

            return new Control[]
            {
                Group("SelvoNor.ViewCore.Controls.TabControl", 440, 250, tabs),
                Group("Dialogs and forms", 440, 250,
                    DialogButton("TouchMessageDialog", () => TouchMessageDialog.Show(this, "The order was saved.", "TouchMessageDialog", MessageBoxButtons.OK, MessageBoxIcon.Information)),
                    DialogButton("MessageDialog", () => MessageDialog.Show("The order was saved.", "MessageDialog", MessageBoxButtons.OK, MessageBoxIcon.Information)),
                    DialogButton("ProgressDialog", ShowProgressDialog),
                    DialogButton("ProgressSpinnerDialog", ShowProgressSpinnerDialog),
                    DialogButton("DialogOverlayForm", ShowOverlay),
                    DialogButton("DropDownForm", ShowDropDown),
                    DialogButton("CheckBoxSelectionListPanel", ShowSelectionList),
                    DialogButton("ImageViewerForm", () => { using (var viewer = new ImageViewerForm("Samples", SampleImage(Color.SeaGreen, "First"), SampleImage(Color.IndianRed, "Second"))) viewer.ShowDialog(this); }),
                    DialogButton("ScreenWindow (3 s)", () => new ScreenIdentifier().Identify()))
            };
        }

        private Button DialogButton(string text, Action open)
        {
            var button = new Button { Text = text, Size = new Size(200, 26) };
            // The status line is set only after open returns, so for a modal dialog "done" appears
            // once it closes.
            button.Click += (s, e) => { open(); Say(text + ": done"); };
            return button;
        }

        private void ConstructTabs(object sender, TabPanelConstructionArguments args)
        {
            // typeof(ExampleForm).ToString() is "SelvoNor.ControlsExample.ExampleForm". Tab panels
            // built for any other context get no tabs from here.
            if (args.ContextName == typeof(ExampleForm).ToString())
            {
                // Each call of the factory builds a new SamplePage.
                args.Add(new ViewTabControl.Tab("General", "General", (tabs, tab) => new SamplePage("Name", "Example store")), 10);
                args.Add(new ViewTabControl.Tab("Address", "Address", (tabs, tab) => new SamplePage("City", "Oslo")), 20);
            }
        }

        private void ShowProgressDialog()
        {
            using (var dialog = new ProgressDialog("ProgressDialog", "Item {0} of {1}", 20))
            {
                // The task is assigned before ShowDialog. Report is called from a pool thread, not
                // the UI thread.
                dialog.ProgressTask = Task.Run(() =>
                {
                    // Twenty steps of 150 ms take about three seconds.
                    for (int i = 1; i <= 20; i++)
                    {
                        Thread.Sleep(150);
                        dialog.Report(i, 20);
                    }
                });
                dialog.ShowDialog(this);
            }
        }

        private void ShowProgressSpinnerDialog()
        {
            using (var dialog = new ProgressSpinnerDialog())
            {
                dialog.SetTitle("ProgressSpinnerDialog");
                dialog.SetCaption("Counting stock");
                dialog.SetMessage("Working...");
                // Not awaited. After two seconds the final message is set from a pool thread while
                // the dialog may still be open.
                Task.Run(() =>
                {
                    Thread.Sleep(2000);
                    dialog.SetFinalMessage("Done: 42 items counted.");
                });
                dialog.ShowDialog(this);
            }
        }

        private void ShowOverlay()
        {
            var dialog = new TouchBaseForm { Size = new Size(360, 160), BackColor = Color.White };
            var close = new Button { Text = "Close", DialogResult = DialogResult.OK, Location = new Point(260, 120) };
            dialog.Controls.Add(new TouchDialogHeader { PrimaryText = "TouchBaseForm", SecondaryText = "shown over a DialogOverlayForm", Dock = DockStyle.Top });
            dialog.Controls.Add(close);
            dialog.AcceptButton = close;
            using (var overlay = new DialogOverlayForm(this, dialog))
            {
                // The overlay shows the dialog when the window manager activates it. Where there
                // is none (plain Xvfb) nothing activates it: a click on the overlay closes it.
                overlay.Click += (s, e) => overlay.Close();
                // BeginInvoke lets the dialog's close finish before the overlay closes, instead of
                // closing the overlay from inside FormClosed.
                dialog.FormClosed += (s, e) => overlay.BeginInvoke(new MethodInvoker(overlay.Close));
                overlay.ShowDialog(this);
            }
            // The dialog is created outside the using block, so it is disposed here, after the
            // overlay has closed.
            dialog.Dispose();
        }

        /// <summary>
        /// Opens the selection panel in a drop-down over the same list each time, so the ticks stay.
        /// </summary>
        private void ShowSelectionList()
        {
            using (var dropDown = new DropDownForm { Size = new Size(260, 300), StartPosition = FormStartPosition.CenterParent })
            {
                dropDown.Controls.Add(new CheckBoxSelectionListPanel(cities) { Dock = DockStyle.Fill });
                dropDown.ShowDialog(this);
            }
        }

        private void ShowDropDown()
        {
            using (var dropDown = new DropDownForm { Text = "DropDownForm", Size = new Size(360, 260), StartPosition = FormStartPosition.CenterParent })
            {
                var picture = new ImageBox(SampleImage(Color.DarkOliveGreen, "DropDownForm")) { Dock = DockStyle.Fill };
                // With DialogResult OK a click closes the modal drop-down, and as the CancelButton
                // it is also pressed by Escape.
                var close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                dropDown.Controls.Add(picture);
                dropDown.Controls.Add(close);
                dropDown.CancelButton = close;
                dropDown.ShowDialog(this);
                // Called after the drop-down has closed and before the using block disposes it.
                picture.OnClose();
            }
        }
    }

    /// <summary>
    /// A small tab page for the framework's tab panel.
    /// </summary>
    public class SamplePage : UserControl, ITabView
    {
        private readonly TextBox tbValue;
        /// <summary>
        /// The value LoadData shows and DataIsModified compares against. It never changes, because
        /// SaveData keeps nothing.
        /// </summary>
        private readonly string value;

        public SamplePage(string caption, string value)
        {
            this.value = value;
            tbValue = new TextBox { Location = new Point(100, 20), Width = 200 };
            Controls.Add(new Label { Text = caption, Location = new Point(10, 23), AutoSize = true });
            Controls.Add(tbValue);
        }

        public void LoadData(bool isRevert, RecordIdentifier context, object internalContext)
        {
            tbValue.Text = value;
        }

        public bool DataIsModified()
        {
            // Before LoadData the box is empty, so any non-empty value counts as modified.
            return tbValue.Text != value;
        }

        public bool SaveData()
        {
            // Returns true without keeping the text, so a reload brings back the starting value.
            return true;
        }

        public void GetAuditDescriptors(List<AuditDescriptor> contexts)
        {
        }

        public void OnDataChanged(DataEntityChangeType changeHint, string objectName, RecordIdentifier changeIdentifier, object param)
        {
        }

        public void OnClose()
        {
        }

        public void SaveUserInterface()
        {
        }
    }
}

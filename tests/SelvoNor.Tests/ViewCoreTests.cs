/*
 * Tests the shared view framework piece by piece: the ViewController's history, the
 * PluginController's loading and task shutdown, the tab control, the dashboard, the dialogs, the
 * message log and the paged list view. ViewCoreHost gives each test a shown form with a panel and
 * a ViewController, with an unshown MainForm as its callbacks. ViewCoreUi finds nested controls,
 * calls protected handlers through reflection and answers modal dialogs from a timer. The helper
 * classes at the end count what the framework calls on them: a view counting loads, saves and
 * closes, a plug-in counting task checks, tab views, an in-memory five-record list and a
 * connection returning default settings. ViewCorePluginSandbox records and restores the plug-in
 * files and override files that the loader tests add or change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Forms;
using SelvoNor.Controls;
using SelvoNor.Controls.Rows;
using SelvoNor.DataLayer.BusinessObjects;
using SelvoNor.DataLayer.GenericConnector;
using SelvoNor.DataLayer.GenericConnector.DataEntities;
using SelvoNor.DataLayer.GenericConnector.Enums;
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.ErrorHandling;
using SelvoNor.View;
using SelvoNor.ViewCore;
using SelvoNor.ViewCore.BaseForms;
using SelvoNor.ViewCore.Controls;
using SelvoNor.ViewCore.Dialogs;
using SelvoNor.ViewCore.Enums;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Interfaces;
using Xunit;
using Resources = SelvoNor.ViewCore.Properties.Resources;
using TabControl = SelvoNor.ViewCore.Controls.TabControl;
using ListView = SelvoNor.Controls.ListView;

namespace SelvoNor.Tests
{
    /// <summary>
    /// Each test gets its own ViewCoreHost and drives the controller only through its public
    /// members.
    /// </summary>
    public class ViewCoreViewControllerTests
    {
        [Fact]
        public void History_AddBackForwardCloseAndReplace()
        {
            using (ViewCoreHost host = new ViewCoreHost())
            {
                ViewController controller = host.Controller;
                // These views count calls to LoadData, SaveData and OnClose, and the asserts read
                // those counts.
                ViewCoreTestView a = new ViewCoreTestView("A"), b = new ViewCoreTestView("B"), c = new ViewCoreTestView("C");

                controller.Add(a);
                Assert.False(controller.CanBack);
                controller.Add(b);
                Assert.Same(b, controller.CurrentView);
                // Only the current view holds the callbacks; a is detached when b is added, having
                // been loaded once.
                Assert.Same(host.Main, b.Callbacks);
                Assert.Null(a.Callbacks);
                // Only the current view is placed in the panel.
                Assert.Contains(b, host.Panel.Controls.Cast<Control>());
                Assert.DoesNotContain(a, host.Panel.Controls.Cast<Control>());
                Assert.Equal(1, a.Loads);

                controller.Back();
                Assert.Same(a, controller.CurrentView);
                Assert.True(controller.CanForward);
                controller.Forward();
                Assert.Same(b, controller.CurrentView);
                Assert.False(controller.CanForward);

                // Adding after Back drops the forward history and closes what it held.
                controller.Back();
                // Adding c here drops b, the forward entry, which is why b's close count is 1.
                controller.Add(c);
                Assert.False(controller.CanForward);
                Assert.Equal(1, b.Closes);
                // The backward list runs from the current view back, so c comes before a.
                Assert.Equal(new ViewBase[] { c, a }, controller.GetBackwardsEnumerator());

                // CloseCurrentView returns true when the view closed, and the previous view, a,
                // becomes current.
                Assert.True(controller.CloseCurrentView());
                Assert.Equal(1, c.Closes);
                Assert.Same(a, controller.CurrentView);

                ViewCoreTestView d = new ViewCoreTestView("D");
                // ReplaceView puts d into a's history slot, loads d once and closes a.
                Assert.True(controller.ReplaceView(a, d));
                Assert.Same(d, controller.CurrentView);
                Assert.Equal(1, d.Loads);
                Assert.Equal(1, a.Closes);
                Assert.Equal(new ViewBase[] { d }, controller.GetBackwardsEnumerator());

                // Closing the last view, with no home view to fall back on, leaves nothing current.
                Assert.True(controller.CloseCurrentView());
                Assert.Null(controller.CurrentView);
                Assert.False(controller.CanCloseCurrent);
                Assert.DoesNotContain(d, host.Panel.Controls.Cast<Control>());
            }
        }

        /// <summary>
        /// mayRecycle decides whether adding a view whose type and ID match an earlier entry brings
        /// back the earlier instance or closes it and uses the new one.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void History_SecondAddOfSameTypeAndIdTakesTheEarlierEntry(bool mayRecycle)
        {
            using (ViewCoreHost host = new ViewCoreHost())
            {
                ViewCoreTestView first = new ViewCoreTestView("X");
                host.Controller.Add(first);
                host.Controller.Add(new ViewCoreTestView("Y"));

                ViewCoreTestView again = new ViewCoreTestView("X");
                // X is not current when added again (Y is), so its earlier history entry is taken
                // instead of a third entry being made.
                ViewBase shown = host.Controller.Add(again, mayRecycle);

                // With recycling the first instance comes back unclosed; without it the new
                // instance takes its place and the first is closed once.
                Assert.Same(mayRecycle ? first : again, shown);
                Assert.Equal(mayRecycle ? 0 : 1, first.Closes);
                Assert.Equal(2, host.Controller.GetBackwardsEnumerator().Count());
                // The view already on screen is only flashed, never added twice.
                Assert.Same(shown, host.Controller.Add(new ViewCoreTestView("X"), mayRecycle));
                Assert.Equal(2, host.Controller.GetBackwardsEnumerator().Count());
            }
        }

        [Fact]
        public void History_KeepsAtMostEightViewsBack()
        {
            using (ViewCoreHost host = new ViewCoreHost())
            {
                List<ViewCoreTestView> views = new List<ViewCoreTestView>();
                // Eleven views, given IDs 0 to 10, are added one after another.
                for (int i = 0; i < 11; i++)
                {
                    views.Add(new ViewCoreTestView(i));
                    host.Controller.Add(views[i]);
                }

                // The history holds nine entries: the current view and eight behind it.
                Assert.Equal(9, host.Controller.GetBackwardsEnumerator().Count());
                // Views 0 and 1 were pushed out and closed once each; view 2, the oldest still
                // kept, is not closed.
                Assert.Equal(new[] { 1, 1, 0 }, views.Take(3).Select(v => v.Closes));

                int backs = 0;
                while (host.Controller.CanBack)
                {
                    host.Controller.Back();
                    backs++;
                }
                // Eight Back calls lead from view 10 down to view 2.
                Assert.Equal(8, backs);
                Assert.Same(views[2], host.Controller.CurrentView);
            }
        }

        /// <summary>
        /// A modified current view is saved before another view is shown; if the save fails, that
        /// view stays current and Add returns null.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Navigation_SavesModifiedViewFirstAndStaysWhenSaveFails(bool saveSucceeds)
        {
            using (ViewCoreHost host = new ViewCoreHost())
            {
                ViewCoreTestView a = new ViewCoreTestView("A"), b = new ViewCoreTestView("B");
                host.Controller.Add(a);
                // Modified makes DataIsModified report true; SaveSucceeds decides what SaveData
                // returns and whether Modified stays set.
                a.Modified = true;
                a.SaveSucceeds = saveSucceeds;

                ViewBase shown = host.Controller.Add(b);

                Assert.Equal(1, a.Saves);
                Assert.Same(saveSucceeds ? b : null, shown);
                Assert.Same(saveSucceeds ? (ViewBase)b : a, host.Controller.CurrentView);

                // After a successful switch, b is made unsavable to show that Back and
                // CloseCurrentView also refuse to leave a view whose save fails.
                if (saveSucceeds)
                {
                    b.Modified = true;
                    b.SaveSucceeds = false;
                    host.Controller.Back();
                    Assert.Same(b, host.Controller.CurrentView);
                    // CloseCurrentView returns false, and b is not closed.
                    Assert.False(host.Controller.CloseCurrentView());
                    Assert.Equal(0, b.Closes);
                }
            }
        }

        [Fact]
        public void ContextBar_HoldsTheViewsHeadersItsItemsAndHandlerItems()
        {
            using (ViewCoreHost host = new ViewCoreHost())
            {
                ContextBarClickEventArguments clicked = null;
                // The handler adds its item only to the category named after the view type plus
                // "Forms", a key without the dot that the view's own ".Actions" key has.
                host.Controller.AddContextBarItemConstructionHandler((sender, args) =>
                {
                    if (args.CategoryKey == typeof(ViewCoreTestView) + "Forms")
                    {
                        args.Add(new ContextBarItem("Handler item", (s, e) => clicked = e), 10);
                    }
                });

                // The ContextBar flag is what makes the bar visible and lets the handler's item
                // in, as the second half of the test shows.
                ViewCoreTestView view = new ViewCoreTestView("A", ViewAttributes.Close | ViewAttributes.ContextBar);
                view.HeaderText = "Customer A";
                host.Controller.Add(view);

                ContextBar bar = ViewCoreUi.Find<ContextBar>(view).Single();
                Assert.True(bar.Visible);
                // Two headers in order: the view's own category first, then the handler's
                // category.
                Assert.Equal(new[] { typeof(ViewCoreTestView) + ".Actions", typeof(ViewCoreTestView) + "Forms" }, bar.Headers.Select(h => h.Key));
                // The first header takes its text from the view's HeaderText.
                Assert.Equal("Customer A", bar.Headers[0].Text);
                Assert.Equal(new[] { "Own item" }, bar.Headers[0].Items.Select(i => i.Text));
                Assert.Equal(new[] { "Handler item" }, bar.Headers[1].Items.Select(i => i.Text));

                // An item reaches its view three parents up.
                ContextBarItem item = bar.Headers[1].Items[0];
                // Enter sent through ProcessDialogKey counts as a click on the item.
                ViewCoreUi.Call(item, "ProcessDialogKey", Keys.Enter);
                // The click arguments carry the view that owns the bar.
                Assert.Same(view, clicked.ContextView);

                // Without the ContextBar flag the handlers add nothing and the bar stays hidden.
                ViewCoreTestView plain = new ViewCoreTestView("B");
                host.Controller.Add(plain);
                ContextBar plainBar = ViewCoreUi.Find<ContextBar>(plain).Single();
                Assert.False(plainBar.Visible);
                // The plain view still gets its own item; only the handler's item is missing.
                Assert.Equal(new[] { "Own item" }, plainBar.Headers.SelectMany(h => h.Items).Select(i => i.Text));
            }
        }
    }

    public class ViewCorePluginControllerTests
    {
        [Fact]
        public void Load_CreatesThePluginFromThePluginsFolder()
        {
            // The sandbox puts the Plugins folder and the override files back when the test ends.
            using (new ViewCorePluginSandbox())
            {
                List<IPlugin> loaded = new List<IPlugin>();
                List<PluginFailArguments> failed = new List<PluginFailArguments>();
                PluginController controller = new PluginController();

                // Load takes two callbacks: one for each plug-in it creates and one for each file
                // that fails.
                controller.Load((s, e) => loaded.Add(e.Plugin), (s, e) => failed.Add(e));

                Assert.Empty(failed);
                // Expects one plug-in, of the MyTimePlan entry type, and no failure.
                Assert.Equal(new[] { typeof(SelvoNor.ViewPlugins.MyTimePlan.PluginEntry).FullName }, loaded.Select(p => p.GetType().FullName));
                Assert.Equal(1, controller.Count);
            }
        }

        [Fact]
        public void Load_TakesTheOverrideNamedInPluginOverridesXml()
        {
            using (ViewCorePluginSandbox sandbox = new ViewCorePluginSandbox())
            {
                // The override is a copy of this test assembly, whose plug-in is ViewCoreTestPlugin.
                Directory.CreateDirectory(sandbox.OverridesFolder);
                // CodeBase gives this test assembly's file; copied as ViewCoreOverride.dll, it is
                // a DLL whose plug-in type is ViewCoreTestPlugin.
                File.Copy(new Uri(typeof(ViewCoreTestPlugin).Assembly.CodeBase).LocalPath, Path.Combine(sandbox.OverridesFolder, "ViewCoreOverride.dll"));
                // The second record has an empty override name, and LoadPluginOverrides is
                // expected to leave it out.
                PluginController.SaveOverrides(new List<PluginController.OverrideRecord>
                {
                    new PluginController.OverrideRecord { OriginalName = "SelvoNor.ViewPlugins.MyTimePlan", OverrideName = "ViewCoreOverride" },
                    new PluginController.OverrideRecord { OriginalName = "Unused", OverrideName = string.Empty }
                });

                Assert.Equal(new Dictionary<string, string> { { "SelvoNor.ViewPlugins.MyTimePlan", "ViewCoreOverride" } }, PluginController.LoadPluginOverrides());

                PluginController controller = new PluginController();
                // Both callbacks may be null.
                controller.Load(null, null);

                Assert.Equal(1, controller.Count);
                // The override takes the MyTimePlan DLL's place, so the one plug-in loaded is the
                // test plug-in.
                Assert.Equal(typeof(ViewCoreTestPlugin).FullName, controller[0].GetType().FullName);
            }
        }

        [Fact]
        public void Load_ReportsAFileThatIsNoPluginAndLoadsTheRest()
        {
            using (ViewCorePluginSandbox sandbox = new ViewCorePluginSandbox())
            {
                // A text file with a .dll name, which cannot be loaded as an assembly.
                File.WriteAllText(Path.Combine(sandbox.PluginsFolder, "ViewCoreNotAPlugin.dll"), "not an assembly");
                List<PluginFailArguments> failed = new List<PluginFailArguments>();
                PluginController controller = new PluginController();

                controller.Load(null, (s, e) => failed.Add(e));

                PluginFailArguments failure = Assert.Single(failed);
                // The failure names the file without its extension.
                Assert.Equal("ViewCoreNotAPlugin", failure.Location.Name);
                Assert.False(string.IsNullOrEmpty(failure.ErrorMessage));
                // The real plug-in still loads after the bad file.
                Assert.Equal(1, controller.Count);
            }
        }

        [Fact]
        public void FindImplementor_AnswersWithTheFirstPluginThatImplementsTheFeature()
        {
            using (ViewCoreHost host = new ViewCoreHost())
            {
                // Two plug-ins claim the same feature after one that does not, and the earlier of
                // the two in list order must answer.
                ViewCoreTestPlugin first = new ViewCoreTestPlugin { Feature = "Export" }, second = new ViewCoreTestPlugin { Feature = "Export" };
                // AddPlugins appends straight to the private list, without Load or any files.
                ViewCorePluginSandbox.AddPlugins(host.Main.PluginController, new SelvoNor.ViewPlugins.MyTimePlan.PluginEntry(), first, second);

                Assert.Same(first, host.Main.FindImplementor(this, "Export", null));
                // No plug-in claims "Import", so the answer is null.
                Assert.Null(host.Main.FindImplementor(this, "Import", null));
            }
        }

        [Fact]
        public void StopAllTasks_WaitsOnlyForPluginsWithRunningTasks()
        {
            // busy needs two checks before its tasks count as stopped, while idle has nothing
            // running.
            ViewCoreTestPlugin idle = new ViewCoreTestPlugin(), busy = new ViewCoreTestPlugin { TaskChecksLeft = 2, Description = "Sending" };
            PluginController controller = new PluginController();
            ViewCorePluginSandbox.AddPlugins(controller, new SelvoNor.ViewPlugins.MyTimePlan.PluginEntry(), idle, busy);

            // StopAllTasks returns false because busy reported that it needs time.
            Assert.False(controller.StopAllTasks());
            // Only busy's description comes back, although the test plug-in adds its description
            // whenever it is asked.
            Assert.Equal(new[] { "Sending" }, controller.GetWaitingTaskDescriptions());
            // First check: busy goes from 2 to 1 and still needs time. Second: it reaches 0 and is
            // done. The third call returns true without checking busy again, since its Checks
            // stays 2.
            Assert.False(controller.CheckTasksStopped());
            Assert.True(controller.CheckTasksStopped());
            Assert.True(controller.CheckTasksStopped());
            Assert.Empty(controller.GetWaitingTaskDescriptions());
            // idle needed no time when told to stop, so it is never checked.
            Assert.Equal(0, idle.Checks);
            Assert.Equal(2, busy.Checks);

            // busy now has 0 checks left, and 0 > 0 is false, so nothing needs time and each
            // plug-in has been told to stop twice.
            Assert.True(controller.StopAllTasks());
            Assert.Equal(2, idle.Stops);
        }
    }

    public class ViewCoreTabControlTests
    {
        [Fact]
        public void Tabs_AreBuiltThroughTheConstructionHandlerAndLoadAndSaveTheirData()
        {
            List<ViewCoreTabView> built = new List<ViewCoreTabView>();
            // TabPanelConstructionHandler is static, so the old handler is kept here and put back
            // in finally.
            TabPanelConstructionEventHandler saved = TabControl.TabPanelConstructionHandler;
            TabControl.TabPanelConstructionHandler = (sender, args) =>
            {
                // Tabs are added only for the context named after the test view's type.
                if (args.ContextName == typeof(ViewCoreTestView).ToString())
                {
                    // Added out of order with the numbers 2 and 1; the control lists them by
                    // number, First then Second.
                    args.Add(new TabControl.Tab("Second", (s, tab) => Build(built, tab)), 2);
                    args.Add(new TabControl.Tab("First", (s, tab) => Build(built, tab)), 1);
                }
            };
            try
            {
                using (TabControl tabs = new TabControl { Size = new Size(400, 300) })
                {
                    // Broadcast runs the handler for the host view and context R1 and builds only
                    // the selected first tab.
                    tabs.Broadcast(new ViewCoreTestView("Host"), "R1");

                    Assert.Equal(new[] { "First", "Second" }, Enumerable.Range(0, tabs.TabCount).Select(i => tabs[i].Text));
                    Assert.Same(tabs[0], tabs.SelectedTab);
                    Assert.Equal(new[] { "First" }, built.Select(v => v.Name));

                    // SetData passes R1 to the built tab's LoadData.
                    tabs.SetData(false, "R1", null);
                    Assert.Equal("R1", built[0].LoadedContext.ToString());

                    // A tab opened after SetData loads its data on creation.
                    tabs.SelectedTab = tabs[1];
                    // Selecting the second tab builds its view at that moment.
                    Assert.Same(built[1], tabs[1].View);
                    Assert.Equal("R1", built[1].LoadedContext.ToString());

                    // IsModified turns true once any built tab reports a change.
                    Assert.False(tabs.IsModified());
                    built[1].Modified = true;
                    Assert.True(tabs.IsModified());
                    // GetData saves only the modified tab, as the Saves counts 0 and 1 show.
                    Assert.True(tabs.GetData());
                    Assert.Equal(new[] { 0, 1 }, built.Select(v => v.Saves));
                }
            }
            finally
            {
                TabControl.TabPanelConstructionHandler = saved;
            }
        }

        [Fact]
        public void Broadcast_ReplacesADisabledFirstTabWithTheFirstEnabledTab()
        {
            List<ViewCoreTabView> built = new List<ViewCoreTabView>();
            TabPanelConstructionEventHandler saved = TabControl.TabPanelConstructionHandler;
            TabControl.TabPanelConstructionHandler = (sender, args) =>
            {
                // The first tab is disabled (false), so Broadcast selects the next enabled tab.
                args.Add(new TabControl.Tab("Off", false, (s, tab) => Build(built, tab)), 1);
                args.Add(new TabControl.Tab("Second", (s, tab) => Build(built, tab)), 2);
                args.Add(new TabControl.Tab("Third", (s, tab) => Build(built, tab)), 3);
            };
            try
            {
                using (TabControl tabs = new TabControl { Size = new Size(400, 300) })
                {
                    tabs.Broadcast(new ViewCoreTestView("Host"), "R1");

                    Assert.Same(tabs[1], tabs.SelectedTab);
                    // The disabled tab is still built, but Third is not, since it was never
                    // selected.
                    Assert.Equal(new[] { "Off", "Second" }, built.Select(v => v.Name));
                }
            }
            finally
            {
                TabControl.TabPanelConstructionHandler = saved;
            }
        }

        [Fact]
        public void LoadAllTabs_SkipsATabThatGetsNoPanel()
        {
            using (TabControl tabs = new TabControl { Size = new Size(400, 300) })
            {
                // No construction delegates are given, so WantsPanel supplies the panels, and the
                // separator gets null.
                tabs.WantsPanel += (s, args) => args.Panel = args.Tab is TabControl.TabSeperator ? null : new Panel();
                tabs.AddTab(new TabControl.Tab("First"));
                tabs.AddTab(new TabControl.TabSeperator());
                tabs.AddTab(new TabControl.Tab("Last"));

                // LoadAllTabs builds every tab and passes over one whose panel is null without
                // failing.
                tabs.LoadAllTabs();

                Assert.Null(tabs[1].View);
                Assert.NotNull(tabs[2].View);
            }
        }

        [Fact]
        public void RequiredInput_IsRefusedFromATabViewWithoutRequiredFields()
        {
            using (TabControl tabs = new TabControl { Size = new Size(400, 300) })
            {
                // The last argument marks the tab as holding required input; its view does not
                // implement IDialogTabViewWithRequiredFields, so the check throws with that
                // resource message.
                tabs.AddTab(new TabControl.Tab("Plain", (s, tab) => new ViewCoreTabView(), true));
                Exception refused = Assert.Throws<Exception>(() => tabs.AllRequiredFieldsAreValid());
                Assert.Equal(Resources.TabWithRequiredInputNotDerivedFromIDialogTabViewWithRequiredFields, refused.Message);
            }

            using (TabControl tabs = new TabControl { Size = new Size(400, 300) })
            {
                // Both views would report Valid, but the second one is never opened, so the check
                // reports that tab as having missing fields.
                tabs.AddTab(new TabControl.Tab("Checked", (s, tab) => new ViewCoreRequiredTabView(), true));
                tabs.AddTab(new TabControl.Tab("Unopened", (s, tab) => new ViewCoreRequiredTabView(), true));

                FieldValidationArguments result = tabs.AllRequiredFieldsAreValid();

                Assert.Equal(FieldValidationArguments.FieldValidationEnum.TabHasMissingFields, result.Result);
                Assert.Equal("Unopened", result.TabName);
            }
        }

        /// <summary>
        /// Names each view after its tab and records the build order, which the asserts compare.
        /// </summary>
        private static ITabView Build(List<ViewCoreTabView> built, TabControl.Tab tab)
        {
            ViewCoreTabView view = new ViewCoreTabView { Name = tab.Text };
            built.Add(view);
            return view;
        }
    }

    public class ViewCoreDashboardTests
    {
        [Fact]
        public void Dashboard_PagesItemsSixToAPage()
        {
            using (Form form = new Form { ClientSize = new Size(1100, 400) })
            {
                Dashboard dashboard = ShowDashboard(form);
                // Seven items, one more than a page of six holds.
                List<DashboardItem> items = Enumerable.Range(0, 7).Select(i => new DashboardItem(Guid.NewGuid(), "Item " + i, true, 0)).ToList();
                items.ForEach(dashboard.AddItem);
                int pageChanges = 0;
                // Attached after the items were added, so it counts only the PageRight and
                // ClearItems changes.
                dashboard.PageChanged += (s, e) => pageChanges++;

                Assert.Equal(7, dashboard.ItemCount);
                Assert.False(dashboard.CanPageLeft);
                Assert.True(dashboard.CanPageRight);

                // PageRight moves to the second page; the item position is checked after a
                // synchronous repaint.
                dashboard.PageRight();
                dashboard.Refresh();
                Assert.Equal(1, pageChanges);
                Assert.True(dashboard.CanPageLeft);
                Assert.False(dashboard.CanPageRight);
                // The seventh item is the first on page two, so it takes the first card position,
                // (8, 3).
                Assert.Equal(new Point(8, 3), items[6].TopLeft);

                // Fewer items pull the page back to one that exists.
                dashboard.ClearItems();
                // Emptying the list moves back to page one, which raises PageChanged a second
                // time.
                Assert.False(dashboard.CanPageLeft);
                Assert.Equal(2, pageChanges);
            }
        }

        [Fact]
        public void Dashboard_WithoutItemsShowsTheConfigureCard()
        {
            using (Form form = new Form { ClientSize = new Size(1100, 400) })
            {
                Dashboard dashboard = ShowDashboard(form);
                int configure = 0;
                dashboard.ConfigureDashboard += (s, e) => configure++;
                dashboard.Refresh();

                // The card sits at (8, 3); its Configure button starts 77 px in, 29 px above its bottom.
                MouseEventArgs onButton = new MouseEventArgs(MouseButtons.Left, 1, 8 + 90, 3 + 90, 0);
                // Move, down and up all get the same point, as a real click would deliver them.
                ViewCoreUi.Call(dashboard, "OnMouseMove", onButton);
                ViewCoreUi.Call(dashboard, "OnMouseDown", onButton);
                ViewCoreUi.Call(dashboard, "OnMouseUp", onButton);

                // One full click on the card's button raises ConfigureDashboard once.
                Assert.Equal(1, configure);
            }
        }

        /// <summary>
        /// Shows the form and pumps once so the control is created before the size is set; that
        /// size fixes the layout the asserts rely on.
        /// </summary>
        private static Dashboard ShowDashboard(Form form)
        {
            Dashboard dashboard = new Dashboard();
            form.Controls.Add(dashboard);
            form.Show();
            Application.DoEvents();
            // 1000 x 340 holds two columns of three cards.
            dashboard.Size = new Size(1000, 340);
            return dashboard;
        }
    }

    public class ViewCoreDialogTests
    {
        [Fact]
        public void MessageDialog_ReturnsTheClickedButtonAndCancelWhenClosedOtherwise()
        {
            string caption = null;
            // Armed before Show, because MessageDialog.Show is modal and returns only after the
            // timer callback has closed the dialog.
            ViewCoreUi.WhenOpen<MessageDialog>(dialog =>
            {
                caption = dialog.Text;
                // The No button is found by its resource text and clicked.
                ViewCoreUi.Find<Button>(dialog).Single(b => b.Text == Resources.No).PerformClick();
            });
            Assert.Equal(DialogResult.No, MessageDialog.Show("Delete it?", "Confirm", MessageBoxButtons.YesNo));
            Assert.Equal("Confirm", caption);

            // Closing the dialog without pressing a button returns Cancel.
            ViewCoreUi.WhenOpen<MessageDialog>(dialog => dialog.Close());
            Assert.Equal(DialogResult.Cancel, MessageDialog.Show("Done", MessageBoxButtons.OKCancel));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ProgressDialog_ShowsProgressAndClosesItselfAfterTheTask(bool faulted)
        {
            // Kept outside the using so its state can be checked after Dispose.
            Timer progressTimer;
            using (ProgressDialog dialog = new ProgressDialog("Export", "Item {0} of {1}", 4))
            {
                // The private updateProgressTimer field is read by reflection.
                progressTimer = (Timer)typeof(ProgressDialog).GetField("updateProgressTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                string shown = null;
                // The task ends after 100 ms, faulted in one case; the dialog must close itself
                // either way.
                dialog.ProgressTask = faulted ? Task.Delay(100).ContinueWith(t => { throw new InvalidOperationException(); }) : Task.Delay(100);
                // Reporting 3 of 4 should fill the format "Item {0} of {1}" as "Item 3 of 4".
                dialog.Report(3, 4);
                // The label text is captured during closing, before the controls are disposed.
                dialog.FormClosing += (s, e) => shown = ViewCoreUi.Find<Label>(dialog).Single(l => l.Name == "lblMessage").Text;
                Stopwatch watch = Stopwatch.StartNew();
                bool forced = false;
                // If the dialog never closes itself, this 15 s guard closes it and sets forced, so
                // the test fails instead of hanging.
                Timer guard = new Timer { Interval = 15000 };
                guard.Tick += (s, e) => { guard.Stop(); forced = true; dialog.Close(); };
                guard.Start();

                // ShowDialog runs a modal message loop, which is what lets the guard timer tick.
                dialog.ShowDialog();
                guard.Dispose();

                Assert.False(forced);
                // The dialog stays open about 1.9 s or more, although its task ends after 100 ms.
                Assert.True(watch.ElapsedMilliseconds >= 1900);
                Assert.Equal("Item 3 of 4", shown);
                Assert.Equal("Export", dialog.Header);
            }
            // Disposing the dialog stops its progress timer.
            Assert.False(progressTimer.Enabled);
        }

        [Fact]
        public void ProgressSpinnerDialog_CancelButtonCallsTheCancelHandler()
        {
            int cancels = 0;
            // The handler counts its calls; Show is modeless, so the test goes on running while
            // the dialog is open.
            using (ProgressSpinnerDialog dialog = new ProgressSpinnerDialog((s, e) => cancels++))
            {
                dialog.Show();
                Button cancel = ViewCoreUi.Find<Button>(dialog).Single(b => b.Name == "btnCancel");
                Assert.True(cancel.Enabled);

                cancel.PerformClick();
                Assert.Equal(1, cancels);
            }
        }
    }

    public class ViewCoreMessageLogTests
    {
        [Fact]
        public void MessageLog_KeepsTheNewestFifty()
        {
            using (ViewCoreHost host = new ViewCoreHost())
            {
                for (int i = 0; i < 60; i++)
                {
                    // Sixty error messages; only the last one has a detail.
                    host.Main.LogMessage(LogMessageType.Error, "m" + i, i == 59 ? "detail" : null);
                }

                MessageLogEntry[] entries = host.Main.MessageLog.ToArray();
                // The ten oldest are dropped, leaving m10 to m59 in order.
                Assert.Equal(50, entries.Length);
                Assert.Equal("m10", entries[0].Message);
                // The detail is joined to its message on a new line.
                Assert.Equal("m59" + Environment.NewLine + "detail", entries[49].Message);
            }
        }
    }

    public class ViewCoreListBaseViewTests
    {
        [Fact]
        public void Paging_LoadsTheNextPage()
        {
            using (ViewCoreHost host = new ViewCoreHost())
            {
                // Page size 2 over the five records, so the first page holds IDs 1 and 2.
                ViewCoreTestList list = ViewCoreTestList.Show(host, 2);
                Assert.Equal(new[] { "1", "2" }, list.RowIds());

                // The page display's ">" button moves to the next page; WaitForLoad pumps until no
                // progress is running.
                ViewCoreUi.Find<Button>(ViewCoreUi.Find<DatabasePageDisplay>(list).Single()).Single(b => b.Text == ">").PerformClick();
                list.WaitForLoad();

                Assert.Equal(new[] { "3", "4" }, list.RowIds());

                // A new search starts again at the first page.
                ViewCoreUi.Call(ViewCoreUi.Find<Button>(ViewCoreUi.Find<SearchBar>(list).Single()).Single(), "OnClick", EventArgs.Empty);
                // Waits for the load started by calling the search bar's only button through its
                // protected OnClick.
                list.WaitForLoad();
                Assert.Equal(new[] { "1", "2" }, list.RowIds());
            }
        }

        [Fact]
        public void SearchBar_SavesTheSearchAsDefaultBeforeAnyLoad()
        {
            using (ViewCoreHost host = new ViewCoreHost())
            {
                ViewCoreTestList list = ViewCoreTestList.Show(host, 2);
                SearchBar searchBar = ViewCoreUi.Find<SearchBar>(list).Single();
                // Sets the search setup string to "b" without running a search.
                searchBar.LoadFromSetupString("b");

                // The first item of the search bar's context menu stores the current search as the
                // default.
                searchBar.ContextMenuStrip.Items[0].PerformClick();
                list.WaitForLoad();

                // Exactly one setting reaches ViewCoreConnection.SaveSetting, holding "b".
                Assert.Equal(new[] { "b" }, list.Store.Saved.Select(setting => setting.LongUserSetting));
            }
        }

        [Fact]
        public void Sorting_HeaderClicksFlipOrChangeTheSortAndGoBackToPageOne()
        {
            using (ViewCoreHost host = new ViewCoreHost())
            {
                ViewCoreTestList list = ViewCoreTestList.Show(host, 2);
                ListView listView = ViewCoreUi.Find<ListView>(list).Single();
                ViewCoreUi.Find<Button>(ViewCoreUi.Find<DatabasePageDisplay>(list).Single()).Single(b => b.Text == ">").PerformClick();
                list.WaitForLoad();

                // Text is already the sort column, so clicking its header flips the sort to
                // descending and goes back to page one: e, d, which are IDs 5 and 4.
                listView.OnHeaderClicked(listView.Columns[1]);
                list.WaitForLoad();
                Assert.Equal(new[] { "5", "4" }, list.RowIds());

                // Clicking another column's header sorts by that column in ascending order.
                listView.OnHeaderClicked(listView.Columns[0]);
                list.WaitForLoad();
                // One LoadData call per load: the first page, the second page, the flip and the
                // column change.
                Assert.Equal(new[] { "Text Ascending", "Text Ascending", "Text Descending", "ID Ascending" }, list.Sorts);
            }
        }

        [Fact]
        public void DeleteButton_FollowsTheSelectionAndDeletesTheSelectedRows()
        {
            using (ViewCoreHost host = new ViewCoreHost())
            {
                ViewCoreTestList list = ViewCoreTestList.Show(host, 3);
                ListView listView = ViewCoreUi.Find<ListView>(list).Single();
                ContextButtons buttons = ViewCoreUi.Find<ContextButtons>(list).Single();
                // Nothing is selected yet, so Remove is off.
                Assert.False(buttons.RemoveButtonEnabled);

                // Ctrl+A sent through the protected OnKeyDown selects all three rows on the page.
                ViewCoreUi.Call(listView, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.A));
                Assert.True(buttons.RemoveButtonEnabled);
                // With all three rows selected, Edit stays off.
                Assert.False(buttons.EditButtonEnabled);

                // btnRemove is looked up by name among the buttons' own child controls.
                ViewCoreUi.Call(buttons.Controls["btnRemove"], "OnClick", EventArgs.Empty);
                list.WaitForLoad();

                // The three selected IDs are deleted together in one call.
                Assert.Equal(new[] { "1", "2", "3" }, list.Deleted.Select(id => id.ToString()));
                // After the reload, the two remaining records fill the page.
                Assert.Equal(new[] { "4", "5" }, list.RowIds());
            }
        }
    }

    /// <summary>
    /// A form showing a view area with its ViewController, the program's main window as the
    /// callbacks (not shown, so it does not log in).
    /// </summary>
    internal sealed class ViewCoreHost : IDisposable
    {
        /// <summary>
        /// A temporary folder per host; MainForm gets a settings path inside it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ViewCoreTests" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// SharedControls.ErrorLog is static; its value is kept here so Dispose can put it back.
        /// </summary>
        private readonly IErrorLog errorLog = SharedControls.ErrorLog;

        public ViewCoreHost()
        {
            Directory.CreateDirectory(folder);
            Main = new MainForm(Path.Combine(folder, MainForm.SettingsFileName));
            Form = new Form { ClientSize = new Size(900, 600) };
            Panel = new Panel { Dock = DockStyle.Fill };
            Form.Controls.Add(Panel);
            ViewController controller = null;
            // The factory lambda captures controller, which this statement assigns; the lambda
            // runs only later, after the assignment has happened.
            Controller = controller = new ViewController(Panel, view => new FloatingViewForm(view, controller), null, Main);
            Form.Show();
            // One pump lets the form finish showing before views are added.
            Application.DoEvents();
        }

        public MainForm Main { get; private set; }
        public Form Form { get; private set; }
        public Panel Panel { get; private set; }
        public ViewController Controller { get; private set; }

        /// <summary>
        /// Disposes the form before MainForm, then restores the static error log and deletes the
        /// folder.
        /// </summary>
        public void Dispose()
        {
            Form.Dispose();
            Main.Dispose();
            SharedControls.ErrorLog = errorLog;
            Directory.Delete(folder, true);
        }
    }

    internal static class ViewCoreUi
    {
        /// <summary>
        /// Depth-first over every nested control, a parent before its children; the root is not
        /// checked, and T also matches subclasses.
        /// </summary>
        public static IEnumerable<T> Find<T>(Control root) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                if (child is T)
                {
                    yield return (T)child;
                }
                foreach (T found in Find<T>(child))
                {
                    yield return found;
                }
            }
        }

        /// <summary>Calls a protected method (a mouse or key handler) of a control.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            // Walks from the runtime type to its bases, looking only at methods declared on each,
            // so the most derived declaration is found first.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                // Parameter types come from the runtime types of the arguments, so a null argument
                // throws here on GetType.
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
                if (info != null)
                {
                    return info.Invoke(target, args);
                }
            }
            // No type in the chain declares a matching method.
            throw new MissingMethodException(target.GetType().Name, method);
        }

        /// <summary>
        /// Runs the action on the first open form of type T, from a timer, so a modal dialog shown
        /// next can be answered. When none shows within ten seconds, every such form is closed so
        /// no test hangs.
        /// </summary>
        public static void WhenOpen<T>(Action<T> action) where T : Form
        {
            Stopwatch watch = Stopwatch.StartNew();
            // A Windows Forms timer ticks only while the UI thread pumps, which the modal dialog's
            // own loop does.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Only visible forms count, so a form that is created but not yet shown is waited
                // for.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    // The timer stops before the action runs, so the action runs at most once even
                    // if it pumps messages.
                    timer.Stop();
                    timer.Dispose();
                    action(form);
                }
                else if (watch.ElapsedMilliseconds > 10000)
                {
                    timer.Stop();
                    timer.Dispose();
                    // ToList copies the forms first because Close changes OpenForms.
                    Application.OpenForms.OfType<T>().ToList().ForEach(f => f.Close());
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Pumps every 5 ms for up to 5 s, then asserts the condition, so a load that never ends
        /// fails the test.
        /// </summary>
        public static void PumpUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(done());
        }
    }

    internal class ViewCoreTestView : ViewBase
    {
        private readonly RecordIdentifier id;

        /// <summary>
        /// The ID together with the view type is what the recycle test matches earlier history
        /// entries by.
        /// </summary>
        public ViewCoreTestView(RecordIdentifier id, ViewAttributes attributes = ViewAttributes.Close)
        {
            this.id = id;
            Attributes = attributes;
            HeaderText = "View " + id;
        }

        /// <summary>
        /// Counters and switches that the controller tests set and read.
        /// </summary>
        public int Loads, Saves, Closes;
        public bool Modified, SaveSucceeds = true;

        public override RecordIdentifier ID
        {
            get { return id; }
        }

        protected override void LoadData(bool isRevert)
        {
            Loads++;
        }

        protected override bool DataIsModified()
        {
            return Modified;
        }

        protected override bool SaveData()
        {
            Saves++;
            // A failed save leaves the view modified, and a successful one clears the flag.
            Modified = !SaveSucceeds;
            return SaveSucceeds;
        }

        protected override void OnClose()
        {
            Closes++;
        }

        protected override void OnSetupContextBarItems(ContextBarItemConstructionArguments arguments)
        {
            // Adds its own item only to its ".Actions" category, which the context-bar test
            // expects as the first header.
            if (arguments.CategoryKey == GetType() + ".Actions")
            {
                arguments.Add(new ContextBarItem("Own item", null), 10);
            }
        }
    }

    /// <summary>
    /// Answers only the feature named in Feature and counts the task-stop calls; TaskChecksLeft
    /// sets how many checks it needs before it is done.
    /// </summary>
    public class ViewCoreTestPlugin : IPluginV2
    {
        public string Feature;
        public int TaskChecksLeft, Stops, Checks;

        public ViewCoreTestPlugin()
        {
            Description = "Test plug-in";
        }

        public string Description { get; set; }

        public bool ImplementsFeature(object sender, string message, object parameters)
        {
            return message == Feature;
        }

        public object Message(object sender, string message, object parameters)
        {
            return null;
        }

        public void Dispose()
        {
        }

        public void GetOperations(IOperationList operations)
        {
        }

        public void Init(IConnectionManager dataModel, IApplicationCallbacks frameworkCallbacks)
        {
        }

        public void Login()
        {
        }

        public void LogOut()
        {
        }

        public void StopAllTasks(ref bool needTimeToComplete)
        {
            Stops++;
            // Reports that it needs time while checks remain, without using one up.
            needTimeToComplete = TaskChecksLeft > 0;
        }

        public void CheckTasksStopped(ref bool needMoreTimeToComplete)
        {
            Checks++;
            // Each check uses one up. Example: with 2 left, the first check leaves 1 (still needs
            // time) and the second leaves 0 (done).
            TaskChecksLeft--;
            needMoreTimeToComplete = TaskChecksLeft > 0;
        }

        public void GetWaitingTaskDescriptions(List<string> descriptions)
        {
            // Always adds its Description; which plug-ins are asked is up to the controller.
            descriptions.Add(Description);
        }
    }

    /// <summary>
    /// Restores the Plugins folder beside SelvoNor.ViewCore.dll, and the folders and the
    /// PluginOverrides.xml that PluginController creates and writes under CommonApplicationData
    /// (&lt;CommonApplicationData&gt;\&lt;product&gt;\Framework\PluginOverrides.xml).
    /// </summary>
    internal sealed class ViewCorePluginSandbox : IDisposable
    {
        private static readonly string CommonFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        private readonly string[] pluginFiles;
        private readonly bool overridesExisted;
        private readonly string[] frameworkFolders;
        private readonly Dictionary<string, byte[]> overrideFiles;

        public ViewCorePluginSandbox()
        {
            // The Plugins folder beside the PluginController assembly, found from the file URI in
            // CodeBase.
            PluginsFolder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(PluginController).Assembly.CodeBase).LocalPath), "Plugins");
            OverridesFolder = Path.Combine(PluginsFolder, "Overrides");
            // The files present now; Dispose deletes any file added later.
            pluginFiles = Directory.GetFiles(PluginsFolder);
            // Dispose removes the Overrides folder only if it did not exist before.
            overridesExisted = Directory.Exists(OverridesFolder);
            // The Framework folders present now; Dispose deletes any that appear later.
            frameworkFolders = FrameworkFolders().ToArray();
            // Keeps the bytes of every existing PluginOverrides.xml and deletes it, so each test
            // starts without overrides and the files are written back at the end.
            overrideFiles = OverrideFiles().ToDictionary(f => f, File.ReadAllBytes);
            overrideFiles.Keys.ToList().ForEach(File.Delete);
        }

        public string PluginsFolder { get; private set; }
        public string OverridesFolder { get; private set; }

        /// <summary>
        /// Appends through reflection to the private plugins list, so the plug-ins need not come
        /// from files.
        /// </summary>
        public static void AddPlugins(PluginController controller, params IPlugin[] plugins)
        {
            ((List<IPlugin>)typeof(PluginController).GetField("plugins", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller)).AddRange(plugins);
        }

        /// <summary>
        /// The Framework folder of each product folder under CommonApplicationData, where one
        /// exists.
        /// </summary>
        private static IEnumerable<string> FrameworkFolders()
        {
            return Directory.GetDirectories(CommonFolder).Select(d => Path.Combine(d, "Framework")).Where(Directory.Exists);
        }

        private static IEnumerable<string> OverrideFiles()
        {
            return FrameworkFolders().Select(d => Path.Combine(d, "PluginOverrides.xml")).Where(File.Exists);
        }

        public void Dispose()
        {
            // Deletes only the files that were not there when the sandbox was made.
            foreach (string file in Directory.GetFiles(PluginsFolder).Except(pluginFiles))
            {
                File.Delete(file);
            }
            if (!overridesExisted && Directory.Exists(OverridesFolder))
            {
                Directory.Delete(OverridesFolder, true);
            }
            // Deletes any overrides file present now, then writes the saved ones back byte for
            // byte.
            OverrideFiles().ToList().ForEach(File.Delete);
            foreach (KeyValuePair<string, byte[]> file in overrideFiles)
            {
                File.WriteAllBytes(file.Key, file.Value);
            }
            foreach (string folder in FrameworkFolders().Except(frameworkFolders))
            {
                // A product folder that holds only the Framework folder made here goes as well.
                Directory.Delete(folder, true);
                // The product folder holding the removed Framework folder.
                string product = Path.GetDirectoryName(folder);
                // EnumerateFileSystemEntries sees both files and folders, so the product folder
                // goes only when nothing at all is left in it.
                if (!Directory.EnumerateFileSystemEntries(product).Any())
                {
                    Directory.Delete(product);
                }
            }
        }
    }

    /// <summary>
    /// Records the context of its last LoadData and counts saves, every one of which succeeds.
    /// </summary>
    public class ViewCoreTabView : UserControl, ITabView
    {
        public RecordIdentifier LoadedContext;
        public bool Modified;
        public int Saves;

        public void LoadData(bool isRevert, RecordIdentifier context, object internalContext)
        {
            LoadedContext = context;
        }

        public bool DataIsModified()
        {
            return Modified;
        }

        public bool SaveData()
        {
            Saves++;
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

    /// <summary>
    /// Always reports Valid, so an opened tab of this type passes the required-input check.
    /// </summary>
    public class ViewCoreRequiredTabView : ViewCoreTabView, IDialogTabViewWithRequiredFields
    {
        /// <summary>
        /// Its accessors do nothing, so handlers are never stored or raised.
        /// </summary>
        public event EventHandler RequiredInputValidate { add { } remove { } }

        public void RequiredFieldsAreValid(FieldValidationArguments args)
        {
            args.Result = FieldValidationArguments.FieldValidationEnum.Valid;
        }

        public void SaveSecondaryRecords()
        {
        }
    }

    /// <summary>
    /// A list of five records (ID 1 to 5, text "a" to "e") that pages and sorts in memory.
    /// </summary>
    internal class ViewCoreTestList : ListBaseView<DataEntity>
    {
        /// <summary>
        /// Five records, IDs 1 to 5 with texts "a" to "e".
        /// </summary>
        private readonly List<DataEntity> data = Enumerable.Range(1, 5).Select(i => new DataEntity { ID = i, Text = ((char)('a' + i - 1)).ToString() }).ToList();
        private readonly ViewCoreConnection connection = new ViewCoreConnection();

        public readonly List<string> Sorts = new List<string>();
        public readonly List<RecordIdentifier> Deleted = new List<RecordIdentifier>();

        public ViewCoreConnection Store { get { return connection; } }

        /// <summary>
        /// Paging is turned on before the view is added, so the first load already uses the page
        /// size; the method then waits for that load.
        /// </summary>
        public static ViewCoreTestList Show(ViewCoreHost host, int pageSize)
        {
            ViewCoreTestList list = new ViewCoreTestList();
            list.EnablePagedView("Records", pageSize);
            host.Controller.Add(list);
            list.WaitForLoad();
            return list;
        }

        public void WaitForLoad()
        {
            ViewCoreUi.PumpUntil(() => !HasProgressRunning());
        }

        public IEnumerable<string> RowIds()
        {
            ListView listView = ViewCoreUi.Find<ListView>(this).Single();
            // Reads each row's Tag as text; the tests expect it to hold the record ID.
            return Enumerable.Range(0, listView.RowCount).Select(i => listView.Row(i).Tag.ToString()).ToList();
        }

        /// <summary>
        /// sortColumn is a column name followed by Ascending or Descending, and each call is logged
        /// in Sorts. ID keeps the data order, Text sorts by text, and Descending reverses.
        /// StartRecord and EndRecord are 1-based and inclusive: page 2 of size 2 is records 3 to 4,
        /// so Skip(2).Take(2).
        /// </summary>
        protected override List<DataEntity> LoadData(string sortColumn)
        {
            Sorts.Add(sortColumn);
            IEnumerable<DataEntity> sorted = sortColumn.StartsWith("ID") ? data : data.OrderBy(r => r.Text);
            if (sortColumn.EndsWith("Descending"))
            {
                sorted = sorted.Reverse();
            }
            return sorted.Skip(StartRecord - 1).Take(EndRecord - StartRecord + 1).ToList();
        }

        protected override bool Delete(List<RecordIdentifier> ids)
        {
            Deleted.AddRange(ids);
            // Removing from data makes the next load show only what is left.
            data.RemoveAll(r => ids.Contains(r.ID));
            return true;
        }

        protected override bool Delete(RecordIdentifier id)
        {
            // A single delete goes through the list overload, so it is recorded in Deleted too.
            return Delete(new List<RecordIdentifier> { id });
        }

        protected override void AddColumns()
        {
            // Column order, ID then Text, matches Columns and PopulateRow.
            AddColumn("ID", 50, false, true);
            AddColumn("Text", 100, false, true);
        }

        protected override void PopulateRow(Row row, DataEntity record)
        {
            row.AddText(record.ID.ToString());
            row.AddText(record.Text);
        }

        protected override string[] Columns { get { return new[] { "ID", "Text" }; } }
        protected override IConnectionManager Connection { get { return connection; } }
        protected override IApplicationCallbacks Framework { get { return null; } }
        protected override bool AllowsView { get { return true; } }
        protected override bool AllowsEdit { get { return true; } }
        protected override string ListKey { get { return "ViewCoreTestList"; } }
        protected override string ListName { get { return "Records"; } }
        protected override Image ListIcon { get { return null; } }
        protected override Guid SortSettingID { get { return Guid.Empty; } }
        protected override Guid SearchBarSettingID { get { return Guid.Empty; } }
        protected override void AddNew() { }
        protected override void Edit(RecordIdentifier id) { }
        protected override void Edit(DataEntity record) { }
        protected override bool Delete(DataEntity record) { return false; }
        protected override bool Delete(List<DataEntity> records) { return false; }
        protected override void NotifyFramework(ContextMenuStrip contextMenuStrip, ListView listView) { }
    }

    /// <summary>
    /// Stands in for the database connection: settings come back with their default values.
    /// </summary>
    internal class ViewCoreConnection : IConnectionManager, ISettingsProvider
    {
        /// <summary>
        /// Acts as its own settings provider.
        /// </summary>
        public ISettingsProvider Settings { get { return this; } }
        public RecordIdentifier CurrentStoreID { get { return RecordIdentifier.Empty; } }
        public IDatabaseConnection Connection { get { return null; } }

        public Setting GetSetting(IConnectionManager entry, Guid settingID, SettingType type, string defaultValue)
        {
            // Returns the default value asked for, so views start from their built-in defaults.
            return new Setting { Value = defaultValue };
        }

        public Setting GetLongSetting(IConnectionManager entry, Guid settingID, SettingType type, string defaultValue)
        {
            return new Setting { LongUserSetting = defaultValue };
        }

        /// <summary>
        /// Every setting passed to SaveSetting, in order; the search bar test reads it.
        /// </summary>
        public readonly List<Setting> Saved = new List<Setting>();

        public void SaveSetting(IConnectionManager entry, Guid settingID, SettingsLevel level, Setting setting) { Saved.Add(setting); }
        /// <summary>
        /// Login always reports ConnectionFailed.
        /// </summary>
        public LoginResult Login(string serverName, bool windowsAuthentication, string databaseUser, SecureString databasePassword, string databaseName, string userName, SecureString password, ConnectionType connectionType, ConnectionUsageType usageType, string dataAreaID) { return LoginResult.ConnectionFailed; }
        public void RunDatabaseUpdateScriptFromResource(Assembly assembly, string resourceName) { }
        public bool HasPermission(string permission) { return true; }
    }
}

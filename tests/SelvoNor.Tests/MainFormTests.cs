/*
 * Builds the main window on a temporary copy of the shipped settings file, then checks three
 * things: the plug-in's menu entries, the view that each of three entry points opens, and how the
 * failed login is reported. The constructor starts a 100 ms timer that records the label text of
 * every open MessageDialog and closes it. It also hooks Application.ThreadException to collect
 * exceptions instead of ending the run, and the tests read both lists. Clicks reach
 * OperationControl by invoking its protected OnMouseDown through reflection, and private fields
 * are read the same way. Dispose closes the form, unhooks the static handler and deletes the
 * temporary folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelvoNor.Controls;
using SelvoNor.DataLayer.GenericConnector.Enums;
using SelvoNor.Utilities.ErrorHandling;
using SelvoNor.View;
using SelvoNor.ViewCore.Dialogs;
using Xunit;

namespace SelvoNor.Tests
{
    /// <summary>
    /// The main window as the program joins it: real PluginController, the plug-in DLL from Plugins/,
    /// and a copy of the shipped settings pointing at a closed port, so the login fails at once.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// Points in OperationControl's client coordinates; Click hands them to OnMouseDown
        /// unchanged.
        /// </summary>
        private static readonly Point ItemPoint = new Point(40, 45);   // first item of the first category
        private static readonly Point ButtonPoint = new Point(300, 70); // first button of the selected item

        /// <summary>
        /// xUnit creates one instance per test, so each test gets its own folder and settings copy,
        /// and Dispose deletes it recursively.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "MainFormTests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// One entry per dismissed dialog, in closing order, holding all of that dialog's label
        /// texts joined by spaces.
        /// </summary>
        private readonly List<string> dialogTexts = new List<string>();
        /// <summary>
        /// Exceptions raised while window messages are handled; the export-view test expects
        /// exactly one.
        /// </summary>
        private readonly List<Exception> threadExceptions = new List<Exception>();
        /// <summary>
        /// A Windows Forms timer, so it ticks on the UI thread and only while messages are pumped
        /// by Pump, DoEvents or a modal dialog's own loop.
        /// </summary>
        private readonly Timer dialogCloser = new Timer { Interval = 100 };
        private readonly MainForm form;

        public MainFormTests()
        {
            Directory.CreateDirectory(folder);
            // CodeBase is a file URI; going through Uri gives the local folder the program
            // assembly runs from, where the shipped settings file lies.
            string binFolder = Path.GetDirectoryName(new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath);
            string settingsPath = Path.Combine(folder, MainForm.SettingsFileName);
            File.WriteAllText(settingsPath, File.ReadAllText(Path.Combine(binFolder, MainForm.SettingsFileName))
                .Replace(">127.0.0.1<", ">127.0.0.1,1<"));

            // A modal MessageDialog shown during startup would block the constructor, so a timer
            // tick answers it by closing it; ToList copies OpenForms first because Close changes
            // that collection.
            dialogCloser.Tick += (s, e) =>
            {
                foreach (MessageDialog dialog in Application.OpenForms.OfType<MessageDialog>().ToList())
                {
                    // Descendants walks every nested control, so labels inside panels are
                    // included.
                    dialogTexts.Add(string.Join(" ", Descendants(dialog).OfType<Label>().Select(l => l.Text)));
                    dialog.Close();
                }
            };
            dialogCloser.Start();
            // Without a handler Mono ends the application on an exception raised in a window message.
            Application.ThreadException += OnThreadException;

            form = new MainForm(settingsPath);
            form.Show();
            // Both conditions are needed: at least one dialog recorded and none still open, so a
            // second dialog that is still up does not end the wait; the wait gives up after 15 s.
            Pump(() => dialogTexts.Count > 0 && !Application.OpenForms.OfType<MessageDialog>().Any());
            // A synchronous repaint before any test clicks; the operation-button case repaints
            // again after selecting an item before it checks the button's area.
            form.OperationControl.Refresh();
        }

        /// <summary>
        /// Removing the handler matters because ThreadException is static; left attached, it would
        /// keep adding to a disposed instance's list in later tests.
        /// </summary>
        public void Dispose()
        {
            form.Close();
            form.Dispose();
            dialogCloser.Dispose();
            Application.ThreadException -= OnThreadException;
            Directory.Delete(folder, true);
        }

        [Fact]
        public void MainFormShowsThePlugInsCategoryItemButtonAndRibbonPage()
        {
            // Field reads the private list by reflection; a renamed field makes GetField return
            // null and the read throw.
            List<Category> categories = Field<List<Category>>(form.OperationControl, "categories");
            Category tools = Assert.Single(categories);
            Assert.Equal("Tools", tools.Text);

            // Click selects whatever item lies under ItemPoint, and SelectedItem is read back from
            // the control.
            Click(ItemPoint);
            Item item = form.OperationControl.SelectedItem;
            Assert.Same(Assert.Single(tools.Items), item);
            Assert.Equal("My Time Plan", Field<string>(item, "text"));
            ItemButton button = Assert.Single(Field<List<ItemButton>>(item, "buttons"));
            Assert.Equal("View MyTimePlan.", Field<string>(button, "secondaryText"));

            // The ribbon's pages are its drop-down buttons; exactly one, named after the plug-in's
            // category, is expected.
            ToolStripDropDownButton page = Assert.Single(form.RibbonBar.Items.OfType<ToolStripDropDownButton>());
            Assert.Equal("Tools", page.Text);
            Assert.Equal("My Time Plan", Assert.Single(page.DropDownItems.Cast<ToolStripItem>()).Text);
        }

        [Theory]
        [InlineData("operation button")]
        [InlineData("ribbon item")]
        [InlineData("Operations menu")]
        public void MainFormEntryOpensTheExportView(string entry)
        {
            // Every case starts with no current view, so the view found afterwards came from that
            // entry.
            Assert.Null(form.ViewController.CurrentView);
            switch (entry)
            {
                case "operation button":
                    Click(ItemPoint);
                    form.OperationControl.Refresh();
                    // A user's click reaches the button only if no visible child control lies over it.
                    Assert.Empty(form.OperationControl.Controls.Cast<Control>().Where(c => c.Visible && c.Bounds.Contains(ButtonPoint)));
                    // Only reached once the check above has shown that nothing covers the button
                    // point.
                    Click(ButtonPoint);
                    break;
                case "ribbon item":
                    // PerformClick raises the item's Click without any hit-testing.
                    form.RibbonBar.Items.OfType<ToolStripDropDownButton>().Single(p => p.Text == "Tools")
                        .DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "My Time Plan").PerformClick();
                    break;
                default:
                    // The Operations menu lists the button's secondary text, not the item name.
                    form.OperationsMenu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "View MyTimePlan.").PerformClick();
                    break;
            }
            // Pumps the pending messages once, so the view's opening and its exception are handled
            // before the asserts.
            Application.DoEvents();

            // With ?., a missing view gives a failing comparison with null instead of a
            // NullReferenceException.
            Assert.Equal("MyTimePlanExportView", form.ViewController.CurrentView?.GetType().Name);
            // Logged out, the view can't read its settings from the database: the error is its own.
            Exception error = Assert.Single(threadExceptions);
            // Only the stack trace is checked, so the exception's type and message do not matter.
            Assert.Contains("MyTimePlanExportView.LoadSettings", error.StackTrace);
        }

        [Fact]
        public void MainFormReportsAFailedLoginAndStaysUsable()
        {
            // LoginResult holds whatever the startup login returned; its name must appear both in
            // a dialog and in the log.
            Assert.NotEqual(LoginResult.Success, form.LoginResult);
            Assert.Contains(dialogTexts, t => t.Contains(form.LoginResult.ToString()));
            // ToArray takes a copy of the log before the predicate runs over it.
            Assert.Contains(form.MessageLog.ToArray(), m => m.MessageType == LogMessageType.Error && m.Message.Contains(form.LoginResult.ToString()));

            // After the failed login the window must still be shown, enabled and responsive to
            // clicks.
            Assert.True(form.Visible && form.Enabled);
            Click(ItemPoint);
            Assert.NotNull(form.OperationControl.SelectedItem);
        }

        /// <summary>
        /// Runs on the UI thread while messages are pumped; storing the exception lets the run
        /// continue past it.
        /// </summary>
        private void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            threadExceptions.Add(e.Exception);
        }

        /// <summary>
        /// Calls the protected handler directly, so hit-testing and selection run without a real
        /// mouse or a focused window; only a left-button single-click down is sent, never a
        /// mouse-up.
        /// </summary>
        private void Click(Point p)
        {
            typeof(OperationControl).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form.OperationControl, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
        }

        /// <summary>
        /// GetField with NonPublic finds only private fields declared on the runtime type itself,
        /// not on its base classes, so such a field gives null and a NullReferenceException; the
        /// cast throws if the field is not a T.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Depth-first, each control before its children; the root itself is not yielded.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                {
                    yield return grandChild;
                }
            }
        }

        /// <summary>
        /// Pumps every 20 ms until done holds or 15 s pass; it never asserts, so a timeout only
        /// shows up in the asserts that follow.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 15000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}

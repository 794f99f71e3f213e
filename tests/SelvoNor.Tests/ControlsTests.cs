/*
 * Drives the controls library through real shown forms, then checks the events raised, the
 * properties, or pixels painted by DrawToBitmap. Host places a form at a known spot, shows it and
 * pumps messages so handles and first layout exist. Snap captures the control's own painting, and
 * Near compares colours with a small tolerance. Small subclasses expose protected mouse and key
 * handlers, and reflection reaches private fields and methods such as dialogs, menus and layout
 * steps. WhenOpen polls from a UI timer so a test can answer a modal dialog opened on its own
 * thread. Many asserts rest on pixel positions, so the sizes passed to Host and to the controls
 * are part of each test's arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelvoNor.Controls;
using SelvoNor.Controls.Progress;
using SelvoNor.Controls.SupportClasses;
using SelvoNor.Controls.TaskBarItems;
using SelvoNor.DataLayer.BusinessObjects;
using SelvoNor.Utilities.ColorPalette;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.ErrorHandling;
using Xunit;

namespace SelvoNor.Tests
{
    /// <summary>
    /// The controls library's jobs (issue 4), driven through the controls themselves.
    /// </summary>
    public class ControlsTests
    {
        // ---- helpers ----

        private static Form Host(Control control, int width, int height)
        {
            // Manual placement at 0,0 with a fixed client size keeps the control's coordinates
            // known. DoEvents lets the shown form create its handles and run layout before any
            // assert.
            Form form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), ClientSize = new Size(width, height) };
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            // The caller disposes the form in a using block, which also disposes the control
            // placed on it.
            return form;
        }

        private static Bitmap Snap(Control control)
        {
            // The bitmap is the control's size, so pixel coordinates in the tests are client
            // coordinates of the control.
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            return bitmap;
        }

        private static bool Near(Color a, Color b)
        {
            // Each channel must differ by less than 10. For example, (250, 5, 3) is near pure red,
            // and (240, 0, 0) is not.
            return Math.Abs(a.R - b.R) < 10 && Math.Abs(a.G - b.G) < 10 && Math.Abs(a.B - b.B) < 10;
        }

        /// <summary>Runs the action on the first open form that matches, from a UI timer, so a modal call can go on.</summary>
        private static void WhenOpen(Func<Form, bool> match, Action<Form> action)
        {
            // A WinForms timer ticks on the UI thread, so it keeps firing inside the message loop
            // of a modal dialog the test has just opened.
            Timer timer = new Timer { Interval = 50 };
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                // Waits up to 100 ticks of 50 ms, about five seconds, for a visible matching form.
                // After that it stops without acting.
                if (form == null && ++ticks < 100)
                {
                    return;
                }
                // The timer stops before the action runs, so a slow action can't be entered twice.
                timer.Stop();
                timer.Dispose();
                if (form != null)
                {
                    // A failing action still closes the form, so the modal call returns and the test's asserts report it.
                    try
                    {
                        action(form);
                    }
                    catch (Exception)
                    {
                        form.Close();
                    }
                }
            };
            timer.Start();
        }

        private class Bar : ContextBar
        {
            /// <summary>
            /// Move comes before down and up at the same point, the order a real click arrives in.
            /// </summary>
            public void Mouse(int x, int y)
            {
                MouseEventArgs args = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
                OnMouseMove(args);
                OnMouseDown(args);
                OnMouseUp(args);
            }
        }

        private class BarItem : ContextBarItem
        {
            public BarItem(string text, ContextbarClickEventHandler click) : base(text, click) { }

            public void Press()
            {
                // Mouse down then Click, the pair of events a real press raises on the item.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                OnClick(EventArgs.Empty);
            }
        }

        private class Ops : OperationControl
        {
            public void Down(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        }

        private class Scroller : TouchScrollButtonPanel
        {
            public void Down(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }

            /// <summary>The layout step of OnPaint alone, without painting.</summary>
            public void Layout()
            {
                using (Bitmap bitmap = new Bitmap(Width, Height))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // Calls the private layout step with a scratch bitmap's Graphics, so the
                    // button and arrow rectangles are set without showing the panel. If the method
                    // is renamed, GetMethod returns null and the call throws
                    // NullReferenceException.
                    typeof(TouchScrollButtonPanel).GetMethod("RecalculateVerticalLayout", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { g });
                }
            }
        }

        private class Well : ColorWell
        {
            public void Down() { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)); }
            /// <summary>
            /// Returns what ProcessDialogKey returns, that is whether the well took the key.
            /// </summary>
            public bool Key(Keys key) { return ProcessDialogKey(key); }
        }

        private class Log : IErrorLog
        {
            public readonly List<string> Messages = new List<string>();

            /// <summary>
            /// Keeps "type:message" for each call and ignores the detail, so the test compares a
            /// single string.
            /// </summary>
            public void LogMessage(LogMessageType type, string message, object detail)
            {
                Messages.Add(type + ":" + message);
            }
        }

        // ---- ContextBar ----

        [Fact]
        public void ContextBar_HeaderStacksItsItemsAndCollapsesOnClick()
        {
            Bar bar = new Bar { Size = new Size(200, 400) };
            ContextBarHeader actions = new ContextBarHeader("Actions", "actions");
            BarItem edit = new BarItem("Edit", (s, a) => { });
            BarItem delete = new BarItem("Delete", (s, a) => { });
            actions.Add(new ContextBarItem[] { edit, delete });
            ContextBarHeader related = new ContextBarHeader("Related", "related");
            BarItem orders = new BarItem("Orders", (s, a) => { });
            related.Add(orders);
            bar.Headers.Add(actions);
            bar.Headers.Add(related);
            // Complete ties the headers to a record id. The layout checked below is only expected
            // after it.
            bar.Complete(new RecordIdentifier(1));

            using (Host(bar, 200, 400))
            {
                // The items become the bar's child controls in header order, and the header
                // objects themselves are not controls.
                Assert.Equal(new Control[] { edit, delete, orders }, bar.Controls.Cast<Control>());
                Assert.Equal(new Point(38, 31), edit.Location);
                // Within a header, each item sits below the one before it, by that item's height
                // plus 7.
                Assert.Equal(31 + edit.Height + 7, delete.Top);
                // The next header starts below the first one's items: 28 + items + 25, then its own 28 + 3.
                Assert.Equal(28 + Math.Max(edit.Height + delete.Height + 18, 30) + 25 + 28 + 3, orders.Top);

                // The paint before the click lays out the title rows that the click is checked
                // against. The point (50, 10) falls on the first header's title.
                bar.Refresh();
                bar.Mouse(50, 10);
                bar.Refresh();
                Assert.True(actions.Collapsed);
                Assert.False(edit.Visible);
                // A collapsed header keeps 18 pixels where its items were: 18 + 25 + 28 + 3 = 74.
                Assert.Equal(18 + 25 + 28 + 3, orders.Top);

                // A new list of headers takes the clicks on its title rows; the old rows are gone.
                bar.Headers = new List<ContextBarHeader> { related };
                // The same header object now comes first, so (50, 10) lands on its title. Actions
                // must stay collapsed, showing that its old row no longer reacts.
                bar.Complete(new RecordIdentifier(1));
                bar.Refresh();
                bar.Mouse(50, 10);
                Assert.True(related.Collapsed);
                Assert.True(actions.Collapsed);
            }
        }

        [Fact]
        public void ContextBar_ItemClickCallsItsHandlerWithTheViewAndContext()
        {
            // The program nests the bar in a panel inside the view (ViewBase); the item reports that view.
            UserControl view = new UserControl { Size = new Size(300, 400) };
            Panel panel = new Panel { Dock = DockStyle.Fill };
            ContextBar bar = new ContextBar { Dock = DockStyle.Fill };
            panel.Controls.Add(bar);
            view.Controls.Add(panel);
            ContextBarClickEventArguments clicked = null;
            BarItem edit = new BarItem("Edit", (s, a) => clicked = a);
            ContextBarHeader header = new ContextBarHeader("Actions", "actions");
            header.Add(edit);
            bar.Headers.Add(header);
            RecordIdentifier id = new RecordIdentifier(42);
            bar.Complete(id);

            using (Host(view, 300, 400))
            {
                // The form is shown only for the press. The handler's arguments are read after it
                // is closed.
                edit.Press();
            }

            Assert.NotNull(clicked);
            // The expected view is the outer UserControl, not the panel or the bar around the
            // item.
            Assert.Same(view, clicked.ContextView);
            Assert.Same(edit, clicked.Item);
            // ContextID must equal the id passed to Complete.
            Assert.Equal(id, clicked.ContextID);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ContextBar_ReadOnlyHeaderShowsTheBannerAndPushesLaterHeadersDown(bool readOnly)
        {
            ContextBar bar = new ContextBar { Size = new Size(200, 400), BackColor = Color.White };
            ContextBarHeader first = new ContextBarHeader("Customer", "c") { ReadOnly = readOnly, ReadOnlyReason = "Locked" };
            first.Add(new ContextBarItem("Edit", (s, a) => { }));
            ContextBarHeader second = new ContextBarHeader("Related", "r");
            ContextBarItem orders = new ContextBarItem("Orders", (s, a) => { });
            second.Add(orders);
            bar.Headers.Add(first);
            bar.Headers.Add(second);
            bar.Complete(new RecordIdentifier(1));

            using (Host(bar, 200, 400))
            using (Bitmap shot = Snap(bar))
            {
                // Edit and Orders are both plain one-line ContextBarItems, so Orders' height
                // serves for the first group's body. With a height of 23: body = max(32, 30) = 32,
                // and in read-only bottom = 32 + 22 + 35 = 89, so the pixel read is at (14, 86).
                int body = Math.Max(orders.Height + 9, 30);
                int bottom = body + (readOnly ? 22 : 0) + 35;
                // Left of the banner's icon and text: the banner's own colour, or the group's white fill.
                Assert.True(Near(shot.GetPixel(14, bottom - 3), readOnly ? ColorTranslator.FromHtml("#28489A") : Color.White));
                // The read-only banner pushes the next header down by 22.
                Assert.Equal(28 + body + (readOnly ? 22 : 0) + 25 + 28 + 3, orders.Top);
            }
        }

        [Fact]
        public void ContextBar_RecordBrowserShowsPositionOfCountAndItsArrowsBrowse()
        {
            Bar bar = new Bar { Size = new Size(200, 100), BackColor = Color.White, HasRecordCursor = true };
            // Position is zero-based, so position 2 of 5 is shown as "3 of 5".
            bar.WantsCursorInfo += (s, a) => { a.Count = 5; a.Position = 2; };
            int left = 0, right = 0;
            bar.LeftRecordBrowserClicked += (s, e) => left++;
            bar.RightRecordBrowserClicked += (s, e) => right++;

            using (Host(bar, 200, 100))
            {
                bar.Refresh();
                Rectangle textArea = new Rectangle(34, 2, 130, 17);
                using (Bitmap shot = Snap(bar))
                using (Bitmap expected = new Bitmap(bar.Width, bar.Height))
                using (Graphics g = Graphics.FromImage(expected))
                using (Font font = new Font(bar.Font.FontFamily, 9.25f, FontStyle.Regular))
                {
                    // "%1 of %2" from RecordOf, with the zero-based position shown one higher.
                    g.Clear(Color.White);
                    // The expected text is drawn with the same font size, rectangle and flags the
                    // bar is expected to use. Comparing dark-pixel sets then needs exact
                    // placement, not just the same words.
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    TextRenderer.DrawText(g, "3 of 5", font, new Rectangle(20, 0, 159, 20), Color.Black, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.HorizontalCenter);
                    Assert.Equal(DarkPixels(expected, textArea), DarkPixels(shot, textArea));
                    // Guards against both areas being blank, which would also make the sets equal.
                    Assert.NotEmpty(DarkPixels(shot, textArea));
                }

                // 178 lies on the right arrow and 20 on the left. Each click must raise its event
                // exactly once.
                bar.Mouse(178, 10);
                bar.Mouse(20, 10);
            }

            Assert.Equal(1, right);
            Assert.Equal(1, left);
        }

        [Fact]
        public void ContextBar_RecordBrowserArrowsStopAtTheFirstAndLastRecord()
        {
            Bar bar = new Bar { Size = new Size(200, 100), HasRecordCursor = true };
            int position = 3;
            bar.WantsCursorInfo += (s, a) => { a.Count = 5; a.Position = position; };
            bar.RightRecordBrowserClicked += (s, e) => position++;
            bar.LeftRecordBrowserClicked += (s, e) => position--;

            using (Host(bar, 200, 100))
            {
                // Each arrow browses to its end and greys out; a later click in the bar browses no further.
                bar.Refresh();
                // From 3 of 0..4, the right arrow moves to 4, the last record. After the repaint
                // the arrow is greyed, and the later click at 100 must not browse.
                bar.Mouse(178, 10);
                bar.Refresh();
                bar.Mouse(100, 10);
                Assert.Equal(4, position);

                // From 1, the left arrow moves to 0, the first record, and then stops in the same
                // way.
                position = 1;
                bar.Refresh();
                bar.Mouse(20, 10);
                bar.Refresh();
                bar.Mouse(100, 10);
                Assert.Equal(0, position);
            }
        }

        /// <summary>
        /// Counts pixels whose channel sum is below 300. Both bitmaps are scanned column by column,
        /// so equal lists mean the same points.
        /// </summary>
        private static List<Point> DarkPixels(Bitmap bitmap, Rectangle area)
        {
            List<Point> dark = new List<Point>();
            for (int x = area.Left; x < area.Right; x++)
            {
                for (int y = area.Top; y < area.Bottom; y++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    if (c.R + c.G + c.B < 300)
                    {
                        dark.Add(new Point(x, y));
                    }
                }
            }
            return dark;
        }

        // ---- OperationControl ----

        [Fact]
        public void OperationControl_CategoryHeaderClickCollapsesAndExpandsItsItems()
        {
            // DisplayCategoryControl makes the category header rows clickable. In this layout, y
            // 10 is the header and y 45 is the first item.
            Ops ops = new Ops { DisplayCategoryControl = true };
            Category tools = new Category("Tools", "tools");
            Item item = new Item("Customers", "customers");
            tools.Items.Add(item);
            ops.AddCategory(tools);
            List<string> events = new List<string>();
            ops.CollapseCategory += (s, a) => events.Add("collapse " + a.Category.Key);
            ops.ExpandCategory += (s, a) => events.Add("expand " + a.Category.Key);
            ops.DisplayItem += (s, a) => events.Add("display " + a.Item.Key);

            using (Host(ops, 800, 500))
            {
                ops.Refresh();
                // Click order: collapse, a click on the hidden item, expand, then the item. The
                // event list must hold only three entries, so the click on the collapsed item
                // raised nothing.
                ops.Down(40, 10);
                ops.Refresh();
                ops.Down(40, 45);
                ops.Down(40, 10);
                ops.Refresh();
                ops.Down(40, 45);
            }

            Assert.Equal(new[] { "collapse tools", "expand tools", "display customers" }, events);
        }

        [Fact]
        public void OperationControl_ChosenItemShowsItsButtonsWhichCallTheirHandlersAndSearch()
        {
            Ops ops = new Ops { DisplayCategoryControl = true };
            Category tools = new Category("Tools", "tools");
            Item customers = new Item("Customers", "customers");
            Item orders = new Item("Orders", "orders");
            string clicked = null, searched = null;
            customers.AddButton(new ItemButton("New customer", "Adds one", (s, e) => clicked = "new"));
            customers.AddButton(new ItemButton("Customer list", string.Empty, (s, e) => clicked = "list"));
            customers.AddButton(new SearchItemButton("Find customer", string.Empty, (s, a) => searched = a.Text));
            orders.AddButton(new ItemButton("New order", string.Empty, (s, e) => clicked = "order"));
            tools.Items.Add(customers);
            tools.Items.Add(orders);
            ops.AddCategory(tools);
            ItemEventArgs shown = null;
            ops.DisplayItem += (s, a) => shown = a;

            using (Host(ops, 800, 500))
            {
                // The control's own search box and button. Single fails if it ever adds another
                // TextBox or Button.
                TextBox searchBox = ops.Controls.OfType<TextBox>().Single();
                Button searchButton = ops.Controls.OfType<Button>().Single();
                ops.Refresh();

                // Item rows are 24 apart, so y 69 is Orders. Orders has no SearchItemButton, and
                // the search box stays hidden.
                ops.Down(40, 45 + 24);
                Assert.Same(orders, shown.Item);
                Assert.False(searchBox.Visible);

                // Customers has a SearchItemButton, so choosing it must show both search controls
                // and set SelectedItem.
                ops.Down(40, 45);
                Assert.Same(customers, shown.Item);
                Assert.Equal("tools", shown.CategoryKey);
                Assert.Same(customers, ops.SelectedItem);
                Assert.True(searchBox.Visible && searchButton.Visible);

                // The buttons are placed at paint, one under the other from y 40, 74 apart.
                ops.Refresh();
                // 40 + 74 + 20 = 134 falls inside the second button, which starts at 114, so
                // "list" is clicked. Then y 60 falls inside the first, from 40.
                ops.Down(300, 40 + 74 + 20);
                Assert.Equal("list", clicked);
                ops.Down(300, 60);
                Assert.Equal("new", clicked);

                searchBox.Text = "Smith";
                // The search button hands the box's text to the SearchItemButton's handler.
                searchButton.PerformClick();
                Assert.Equal("Smith", searched);

                // With the categories cleared no item is left, so no search can be started.
                ops.ClearCategories(null);
                Assert.Null(ops.SelectedItem);
                Assert.False(searchBox.Visible || searchButton.Visible);
            }
        }

        // ---- dialogs ----

        [Theory]
        [InlineData(MessageBoxButtons.OK, "btnOkYesRetry", "btnOkYesRetry", DialogResult.OK)]
        [InlineData(MessageBoxButtons.OKCancel, "btnCancelAbort btnOkYesRetry", "btnCancelAbort", DialogResult.Cancel)]
        [InlineData(MessageBoxButtons.YesNo, "btnNoIgnore btnOkYesRetry", "btnNoIgnore", DialogResult.No)]
        [InlineData(MessageBoxButtons.YesNoCancel, "btnCancelAbort btnNoIgnore btnOkYesRetry", "btnOkYesRetry", DialogResult.Yes)]
        [InlineData(MessageBoxButtons.RetryCancel, "btnCancelAbort btnOkYesRetry", "btnOkYesRetry", DialogResult.Retry)]
        [InlineData(MessageBoxButtons.AbortRetryIgnore, "btnCancelAbort btnNoIgnore btnOkYesRetry", "btnCancelAbort", DialogResult.Abort)]
        public void TouchMessageDialog_ShowsTextAndCaptionOverItsParentAndReturnsTheClickedButton(MessageBoxButtons buttons, string visible, string click, DialogResult expected)
        {
            // The visible buttons' names are sorted and joined. The dialog reuses three named
            // buttons for every case; for example, YesNoCancel shows all three, and clicking
            // btnOkYesRetry must return Yes.
            string seenText = null, seenCaption = null, seenButtons = null;
            int centreX = 0;
            // The parent spans 100..700 across, so the dialog's centre must be at 400, give or
            // take one for integer halving.
            using (Form parent = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(100, 100), Size = new Size(600, 400) })
            {
                parent.Show();
                // Registered before Show, because Show blocks until the dialog closes. The timer's
                // handler reads the dialog and clicks the button inside that blocked call.
                WhenOpen(f => f is TouchMessageDialog, dialog =>
                {
                    seenText = dialog.Controls["lblMessage"].Text;
                    seenCaption = dialog.Controls.OfType<TouchDialogBanner>().Single().BannerText;
                    seenButtons = string.Join(" ", dialog.Controls.OfType<Button>().Where(b => b.Visible).Select(b => b.Name).OrderBy(n => n));
                    centreX = dialog.Left + dialog.Width / 2;
                    ((Button)dialog.Controls[click]).PerformClick();
                });

                Assert.Equal(expected, TouchMessageDialog.Show(parent, "Save the changes?", "Customers", buttons));
            }

            Assert.Equal("Save the changes?", seenText);
            Assert.Equal("Customers", seenCaption);
            Assert.Equal(visible, seenButtons);
            Assert.InRange(centreX, 399, 401);
        }

        [Theory]
        [InlineData("Customer", "Edit the customer's address", true)]
        [InlineData("", "", false)]
        public void TouchDialogHeader_KeepsItsHeightAndWritesItsTextsOnTheBlueBand(string primary, string secondary, bool hasText)
        {
            // The header is given a height of 100 but is expected to keep 57.
            TouchDialogHeader header = new TouchDialogHeader { PrimaryText = primary, SecondaryText = secondary, Size = new Size(300, 100) };

            using (Host(header, 300, 100))
            using (Bitmap shot = Snap(header))
            {
                Assert.Equal(57, header.Height);
                // (150, 3) lies in the steel blue band at the top.
                Assert.True(Near(shot.GetPixel(150, 3), Color.SteelBlue));
                bool white = false;
                // Looks for any near-white pixel inside the border. Only text drawn in white
                // should give one, so empty texts must leave none.
                for (int x = 4; x < 296 && !white; x++)
                {
                    for (int y = 2; y < 55 && !white; y++)
                    {
                        Color c = shot.GetPixel(x, y);
                        white = c.R > 230 && c.G > 230 && c.B > 230;
                    }
                }
                Assert.Equal(hasText, white);
            }
        }

        // ---- TouchScrollButtonPanel ----

        [Theory]
        [InlineData(TouchScrollButtonPanel.ToggleStateEnum.None, "False False False False")]
        [InlineData(TouchScrollButtonPanel.ToggleStateEnum.Single, "True True True False")]
        [InlineData(TouchScrollButtonPanel.ToggleStateEnum.Multiple, "True True False True")]
        public void TouchScrollButtonPanel_ClickReportsTheButtonAndItsPressedState(TouchScrollButtonPanel.ToggleStateEnum mode, string pressed)
        {
            Scroller panel = new Scroller { ToggleState = mode };
            panel.AddButton("Bread", 10);
            panel.AddButton("Milk", 20, "milk");
            panel.AddButton("Cheese", 30);
            List<ScrollButtonEventArguments> clicks = new List<ScrollButtonEventArguments>();
            panel.Click += (s, a) => clicks.Add(a);

            // With 47-high buttons from y 8, 4 apart, button 0 spans 8..54 and button 1 spans
            // 59..105. That puts y 30 on Bread and y 80 on Milk.
            using (Host(panel, 150, 294))
            {
                // Buttons 47 high from y 8, 4 apart; painted without scroll arrows, as all fit.
                panel.Refresh();
                panel.Down(75, 30);
                panel.Down(75, 80);
                panel.Down(75, 30);
                // The clicks are Bread, Milk, Bread, Bread. None never presses. Single lets Milk
                // release Bread, and a click on the pressed button releases it. Multiple keeps
                // both, so its third click releases Bread and its fourth presses it again.
                panel.Down(75, 30);
            }

            Assert.Equal(new[] { "Bread", "Milk", "Bread", "Bread" }, clicks.Select(c => c.Text));
            // Tag and Index come from AddButton's value and order. Only Milk was given a key.
            Assert.Equal(new object[] { 10, 20, 10, 10 }, clicks.Select(c => c.Tag));
            Assert.Equal(new[] { 0, 1, 0, 0 }, clicks.Select(c => c.Index));
            Assert.Equal("milk", clicks[1].Key);
            Assert.Equal(pressed, string.Join(" ", clicks.Select(c => c.Pressed)));
        }

        [Fact]
        public void TouchScrollButtonPanel_ArrowsScrollOneRowAtATime()
        {
            Scroller panel = new Scroller { Size = new Size(150, 200) };
            for (int i = 0; i < 10; i++)
            {
                panel.AddButton("Button " + i, i);
            }
            List<int> clicked = new List<int>();
            panel.Click += (s, a) => clicked.Add(a.Index);

            // Start arrow 8..41, buttons at 45 and 96, end arrow from 147.
            panel.Layout();
            // Trace: 60 gives 0, and 20 on the disabled start arrow does nothing. After layout, 60
            // gives 0 and 160 on the end arrow scrolls one. Then 60 gives 1, 110 gives 2, and 20
            // scrolls back, so 60 gives 0 again.
            panel.Down(75, 60);
            panel.Down(75, 20);
            panel.Layout();
            panel.Down(75, 60);
            panel.Down(75, 160);
            panel.Layout();
            panel.Down(75, 60);
            panel.Down(75, 110);
            panel.Down(75, 20);
            panel.Layout();
            panel.Down(75, 60);
            // Disposed by hand, since no host form owns it.
            panel.Dispose();

            // The disabled start arrow does nothing; the end arrow moves on one; the start arrow back.
            Assert.Equal(new[] { 0, 0, 1, 2, 0 }, clicked);
        }

        [Fact]
        public void TouchScrollButtonPanel_HorizontalKeepsDockedButtonsToTheMaximumWidthAndShowsAllFromTheStartOnceTheyFit()
        {
            Scroller panel = new Scroller { Size = new Size(400, 63), IsHorizontal = true };
            panel.AddButton("A docked button with a very long caption", "end", DockEnum.DockEnd);
            for (int i = 0; i < 5; i++)
            {
                panel.AddButton("Button " + i, i);
            }
            List<object> clicked = new List<object>();
            panel.Click += (s, a) => clicked.Add(a.Tag);

            using (Host(panel, 800, 63))
            {
                // Docked button 100 wide at 288; end arrow 247..284; one button shown, at 49.
                panel.Refresh();
                // 265 is on the end arrow, which scrolls one, so the button shown at 49 is Button
                // 1. The click at 100 returns tag 1. The docked button is never clicked.
                panel.Down(265, 30);
                panel.Refresh();
                panel.Down(100, 30);
                // Wide enough for all: the first button is back at 8.
                panel.Width = 800;
                panel.Refresh();
                // After widening, x 50 is inside Button 0, which starts at 8 again, so tag 0
                // follows.
                panel.Down(50, 30);
            }

            Assert.Equal(new object[] { 1, 0 }, clicked);
        }

        // ---- TouchErrorProvider ----

        [Fact]
        public void TouchErrorProvider_WrapsItsTextInsideTheStripAndGrowsToShowEveryLine()
        {
            TouchErrorProvider error = new TouchErrorProvider { Size = new Size(200, 28), AutoSizeErrorText = true };
            string text = "The name is required and must not be used by another store.";

            using (Host(error, 400, 200))
            using (Graphics g = error.CreateGraphics())
            using (Font font = new Font(error.Font.FontFamily, 8.25f))
            {
                error.ErrorText = text;
                using (Bitmap shot = Snap(error))
                {
                    // The text runs from x 26 to 7 pixels short of the right edge: 166 wide here.
                    Assert.Equal((int)Math.Floor(g.MeasureString(text, font, new SizeF(166, 50)).Height) + 15, error.Height);
                    // x 195 lies in the right margin, where no text is drawn. The strip's light
                    // red must fill every row there, down through the added height.
                    for (int y = 2; y < error.Height - 2; y++)
                    {
                        Assert.True(Near(shot.GetPixel(195, y), ColorPalette.RedLight), "text at y " + y);
                    }
                }
            }
        }

        // ---- MultiDateControl ----

        [Fact]
        public void MultiDateControl_HoldsItsValueAndInMultiEditShowsThePickerOnlyOnceTicked()
        {
            MultiDateControl date = new MultiDateControl();
            int changes = 0;
            using (Host(date, 200, 20))
            {
                DateTimePicker picker = date.Controls.OfType<DateTimePicker>().Single();
                CheckBox box = date.Controls.OfType<CheckBox>().Single();
                date.ShowCheckBox = true;
                date.Value = new DateTime(2024, 5, 17);
                date.Checked = false;
                // Subscribed after the setup, so only the tick below is counted.
                date.ValueChanged += (s, e) => changes++;
                Assert.Equal(new DateTime(2024, 5, 17), date.Value.Date);
                Assert.False(date.Checked);

                // In multi-edit with no value ticked, only the check box shows.
                date.MultiEdit = true;
                Assert.False(picker.Visible);
                Assert.True(box.Visible);

                // Ticking sets MultiEditValueIsSet, shows the picker moved 20 pixels right of the
                // box, and raises exactly one ValueChanged.
                box.Checked = true;
                Assert.True(date.MultiEditValueIsSet);
                Assert.True(picker.Visible);
                Assert.Equal(new Rectangle(20, 0, 180, 20), picker.Bounds);
                Assert.Equal(1, changes);

                // Leaving multi-edit hides the box, and the picker takes the full width again.
                date.MultiEdit = false;
                Assert.False(box.Visible);
                Assert.Equal(new Rectangle(0, 0, 200, 20), picker.Bounds);

                // Outside multi-edit the tick leaves the picker where it is.
                date.MultiEditValueIsSet = false;
                Assert.True(picker.Visible);
                Assert.Equal(new Rectangle(0, 0, 200, 20), picker.Bounds);

                // A resize in multi-edit before a value is ticked keeps the box to tick.
                date.MultiEdit = true;
                // A resize must not show the picker while MultiEditValueIsSet is false.
                date.Width = 190;
                Assert.True(box.Visible);
                Assert.False(picker.Visible);
            }
        }

        // ---- smaller controls ----

        [Theory]
        [InlineData("OK", true)]
        [InlineData("Cancel", false)]
        public void ColorWell_ClickPicksAColourThatItThenShows(string answer, bool picked)
        {
            Well well = new Well { Size = new Size(100, 100) };
            int changes = 0;
            well.SelectedColorChanged += (s, e) => changes++;

            using (Host(well, 100, 100))
            {
                // The 100x100 size asked for is replaced by the well's own 30x20.
                Assert.Equal(new Size(30, 20), well.Size);
                // The private dialog is read by reflection so the handler can give it a colour
                // before clicking.
                ColorDialog dialog = (ColorDialog)typeof(ColorWell).GetField("dlgSelectColor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(well);
                // The colour dialog is found by its button text. TouchMessageDialog is excluded,
                // as it may carry the same captions.
                WhenOpen(f => f.Controls.OfType<Button>().Any(b => b.Text == answer) && !(f is TouchMessageDialog), f =>
                {
                    dialog.Color = Color.Red;
                    f.Controls.OfType<Button>().First(b => b.Text == answer).PerformClick();
                });
                // Opens the dialog modally. The timer's handler answers it, and DoEvents lets the
                // well repaint.
                well.Down();
                Application.DoEvents();
                using (Bitmap shot = Snap(well))
                {
                    Assert.True(Near(shot.GetPixel(15, 10), picked ? Color.Red : Color.White));
                }
            }

            // Cancel must leave the white colour and raise no change.
            Assert.Equal(picked ? 1 : 0, changes);
            Assert.Equal((picked ? Color.Red : Color.White).ToArgb(), well.SelectedColor.ToArgb());
        }

        [Fact]
        public void ColorWell_OfTheKeysOnlyEnterOpensTheDialog()
        {
            Well well = new Well();
            bool opened = false;
            using (Host(well, 100, 100))
            {
                WhenOpen(f => f.Controls.OfType<Button>().Any(b => b.Text == "Cancel") && !(f is TouchMessageDialog), f =>
                {
                    opened = true;
                    f.Controls.OfType<Button>().First(b => b.Text == "Cancel").PerformClick();
                });
                foreach (Keys key in new[] { Keys.Insert, Keys.M, Keys.O, Keys.Subtract })
                {
                    // Insert, letters and Subtract must not be taken, and must not open the
                    // dialog.
                    Assert.False(well.Key(key));
                }
                Assert.False(opened);
                // Enter is taken and opens the dialog, which the handler cancels.
                Assert.True(well.Key(Keys.Enter));
            }

            Assert.True(opened);
        }

        [Fact]
        public void ContextButtons_PressingAButtonRaisesItsMouseDown()
        {
            ContextButtons buttons = new ContextButtons();
            List<string> pressed = new List<string>();
            buttons.EditButtonMouseDown += (s, e) => pressed.Add(((Control)s).Name);
            buttons.AddButtonMouseDown += (s, e) => pressed.Add(((Control)s).Name);
            buttons.RemoveButtonMouseDown += (s, e) => pressed.Add(((Control)s).Name);
            // OnMouseDown is protected on Control, so it is called by reflection on each named
            // child button.
            MethodInfo down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);

            using (Host(buttons, 100, 30))
            {
                foreach (string name in new[] { "btnEdit", "btnAdd", "btnRemove" })
                {
                    down.Invoke(buttons.Controls[name], new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                }
            }

            // Each button raises its own event with itself as sender, in the order pressed.
            Assert.Equal(new[] { "btnEdit", "btnAdd", "btnRemove" }, pressed);
        }

        [Fact]
        public void DialogOverlayForm_CoversAChildControlWhereItSits()
        {
            Panel panel = new Panel { Location = new Point(30, 40), Size = new Size(120, 80) };
            using (Host(panel, 200, 200))
            using (DialogOverlayForm overlay = new DialogOverlayForm(panel, null))
            {
                // The overlay must cover the panel's screen rectangle, worked out with
                // PointToScreen, so the form's border size doesn't matter.
                Assert.Equal(new Rectangle(panel.PointToScreen(Point.Empty), panel.Size), overlay.Bounds);
            }
        }

        [Fact]
        public void ContainerControl_ClearRemovesOnlyTheSelectedText()
        {
            SelvoNor.Controls.ContainerControl container = new SelvoNor.Controls.ContainerControl { Size = new Size(200, 40) };
            TextBox text = new TextBox { Text = "Customer 1024" };
            container.Controls.Add(text);
            using (Host(container, 200, 40))
            {
                // Clear is expected to act on the active control.
                container.ActiveControl = text;
                // Characters 8..12 of "Customer 1024" are " 1024". Clearing them leaves
                // "Customer", while the rest of the text stays.
                text.Select(8, 5);
                container.Clear();
                Assert.Equal("Customer", text.Text);
            }
        }

        [Fact]
        public void TaggingControl_LaysTagsOutInRowsThatWrap()
        {
            TaggingControl tags = new TaggingControl { Size = new Size(150, 57), BackColor = Color.White };
            tags.AddTag(new TaggingControl.TagItem("A", null));
            tags.AddTag(new TaggingControl.TagItem("B", null));
            tags.AddTag(new TaggingControl.TagItem("C", null));

            using (Host(tags, 150, 57))
            using (Bitmap shot = Snap(tags))
            {
                // Tag fill is expected at the left edge in a first row (y 12) and a second row (y
                // 36), and not at y 50, below the second row.
                Assert.True(Near(shot.GetPixel(2, 12), ColorPalette.GrayDark));
                Assert.True(Near(shot.GetPixel(2, 36), ColorPalette.GrayDark));
                Assert.False(Near(shot.GetPixel(2, 50), ColorPalette.GrayDark));
            }
        }

        [Fact]
        public void ColorProgressBar_FillsItsShareOfTheWidthAndIgnoresValuesOutOfRange()
        {
            ColorProgressBar bar = new ColorProgressBar { Size = new Size(100, 10), UseGradients = false, BarColor = Color.Red, Value = 50 };
            // 150 is outside 0..100 and is ignored, so 50 stays. PerformStep then gives 60, the
            // step of 10 the test expects by default.
            bar.Value = 150;
            bar.PerformStep();

            using (Host(bar, 100, 10))
            using (Bitmap shot = Snap(bar))
            {
                Assert.Equal(60, bar.Value);
                // 60 of 0..100 fills 60 of the 100 pixels: x 55 is bar red, and x 65 is the
                // darkened unfilled part.
                Assert.True(Near(shot.GetPixel(55, 5), Color.Red));
                Assert.True(Near(shot.GetPixel(65, 5), ControlPaint.Dark(Color.Red)));
            }
        }

        [Fact]
        public void ColorProgressBar_StepsStopAtItsBoundsAndFillsFromItsMinimum()
        {
            ColorProgressBar bar = new ColorProgressBar { Size = new Size(100, 10), UseGradients = false, BarColor = Color.Red, Minimum = 50 };
            List<int> values = new List<int>();
            // With a minimum of 50, steps and increments stop at 100 and steps back stop at 50.
            // That gives 100, 100, 50, 50.
            bar.Value = 95;
            bar.PerformStep();
            values.Add(bar.Value);
            bar.Value = 95;
            bar.Increment(10);
            values.Add(bar.Value);
            bar.Value = 55;
            bar.PerformStepBack();
            values.Add(bar.Value);
            bar.Value = 55;
            bar.Decrement(10);
            values.Add(bar.Value);
            bar.Value = 75;
            // Maximum 0 with marquee blocks. Snapping it only has to finish without throwing.
            ColorProgressBar emptyRange = new ColorProgressBar { Size = new Size(100, 10), Style = ColorProgressBar.MarqueeProgressBarStyle.MarqueeBlocks, Maximum = 0 };

            using (Bitmap half = Snap(bar))
            using (Snap(emptyRange))
            {
                Assert.Equal(new[] { 100, 100, 50, 50 }, values);
                // 75 of 50..100 fills half the bar.
                Assert.True(Near(half.GetPixel(45, 5), Color.Red));
                Assert.True(Near(half.GetPixel(55, 5), ControlPaint.Dark(Color.Red)));
            }
            emptyRange.Dispose();
        }

        [Fact]
        public void LoadingIndicator_SitsCentredOnTopOfItsParentAndStartsTheTaskOnce()
        {
            int started = 0;
            UserControl view = new UserControl { Size = new Size(800, 600) };
            view.Controls.Add(new Panel { Dock = DockStyle.Fill });
            using (Host(view, 800, 600))
            {
                // The task is expected to run once. The DoEvents loop below gives it about 200 ms
                // to start.
                LoadingIndicator indicator = LoadingIndicator.ShowOnParent(view, (s, e) => started++);
                indicator.Text = "Loading";
                for (int i = 0; i < 20; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }

                // 200x50 centred on 800x600: (800 - 200) / 2 = 300 and (600 - 50) / 2 = 275.
                Assert.Equal(new Rectangle(300, 275, 200, 50), indicator.Bounds);
                // Index 0 is the front of the z-order, above the docked panel.
                Assert.Same(indicator, view.Controls[0]);
                Assert.Equal("Loading", indicator.Text);
            }

            Assert.Equal(1, started);
        }

        [Fact]
        public void MilestoneProgressBar_MarksTheCurrentStep()
        {
            MilestoneProgressBar bar = new MilestoneProgressBar { Size = new Size(400, 100) };
            bar.Milestones.Add(new Milestone { Text = "Order" });
            bar.Milestones.Add(new Milestone { Text = "Pay" });
            bar.Milestones.Add(new Milestone { Text = "Ship" });
            bar.StatusValue = 1;
            // 4 is past the three milestones and is refused, so 1 stays.
            bar.StatusValue = 4;

            using (Host(bar, 400, 100))
            using (Bitmap shot = Snap(bar))
            {
                Assert.Equal(1, bar.StatusValue);
                // Step 1's ball is at x 40, 36 wide: a ring of the progress colour around the middle.
                Assert.True(Near(shot.GetPixel(47, 20), bar.ProgressColor));
                Assert.False(Near(shot.GetPixel(58, 20), bar.ProgressColor));
            }
        }

        [Fact]
        public void MilestoneProgressBar_StatusStaysOnAStepThatIsLeftWhenStepsAreRemoved()
        {
            MilestoneProgressBar bar = new MilestoneProgressBar { Size = new Size(400, 100) };
            Milestone ship = new Milestone { Text = "Ship" };
            bar.Milestones.Add(new Milestone { Text = "Order" });
            bar.Milestones.Add(new Milestone { Text = "Pay" });
            bar.Milestones.Add(new Milestone { Text = "Pack" });
            bar.Milestones.Add(ship);
            bar.StatusValue = 4;
            bar.Milestones.Remove(ship);
            // Removing the last step pulls status 4 back to 3, which is now Pack.
            Assert.Equal(3, bar.StatusValue);
            bar.Milestones.RemoveAt(0);
            // Removing the first step moves Pack to 2, and the status follows it. Host and Snap
            // then only have to paint without throwing.
            Assert.Equal(2, bar.StatusValue);

            using (Host(bar, 400, 100))
            using (Snap(bar))
            {
            }
        }

        [Fact]
        public void SpinningProgress_DrawsAnotherFrameEachPaint()
        {
            SpinningProgress spinner = new SpinningProgress { ForeColor = Color.Black, BackColor = Color.White };

            using (Host(spinner, 32, 32))
            using (Bitmap one = Snap(spinner))
            using (Bitmap two = Snap(spinner))
            {
                List<Color> a = new List<Color>(), b = new List<Color>();
                for (int i = 0; i < 32 * 32; i++)
                {
                    a.Add(one.GetPixel(i % 32, i / 32));
                    b.Add(two.GetPixel(i % 32, i / 32));
                }
                // The frame must contain dark pixels, so it isn't blank.
                Assert.Contains(a, c => c.R < 128);
                // Two snaps in a row must differ, since each paint advances one frame.
                Assert.NotEqual(a, b);
            }
        }

        [Fact]
        public void SpinningProgress_DisposesItsOldFramesWhenItsLookChanges()
        {
            SpinningProgress spinner = new SpinningProgress();

            using (Host(spinner, 32, 32))
            using (Snap(spinner))
            {
                // The private frame array is read before the change, so the test keeps the old
                // bitmaps.
                Bitmap[] frames = (Bitmap[])typeof(SpinningProgress).GetField("bitmaps", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(spinner);
                spinner.ForeColor = Color.Red;
                // A disposed Bitmap throws ArgumentException when its Width is read, so this
                // proves the old frame was released.
                Assert.Throws<ArgumentException>(() => frames[0].Width);
            }
        }

        // ---- Splasher ----

        /// <summary>A splash whose window comes a moment after the form itself.</summary>
        private class SlowSplash : Form, ISplashForm
        {
            /// <summary>
            /// Set in the constructor, on whatever thread the Splasher creates the form on, so the
            /// test can find the form afterwards.
            /// </summary>
            public static SlowSplash Last;

            public SlowSplash() { Last = this; }

            protected override void CreateHandle()
            {
                // Leaves 300 ms in which the form exists but has no window yet.
                System.Threading.Thread.Sleep(300);
                base.CreateHandle();
            }

            public void Report() { }

            public string Status { get; set; }

            public string Milestone { set { } }
        }

        [Fact]
        public void Splasher_CloseRightAfterShowClosesTheSplashOnceItIsUp()
        {
            // Closed before the splash thread has made the form, then while the form waits for its window.
            foreach (bool formMade in new[] { false, true })
            {
                SlowSplash.Last = null;
                // First pass: Close follows Show at once. Second pass: Close comes after
                // ActiveForm returns the form but while its window is still being made.
                SelvoNor.Controls.Splash.Splasher.Show<SlowSplash>();
                while (formMade && SelvoNor.Controls.Splash.Splasher.ActiveForm() == null)
                {
                    System.Threading.Thread.Sleep(5);
                }
                SelvoNor.Controls.Splash.Splasher.Close();
                // Waits up to 150 × 20 ms, about three seconds, for the splash to be disposed.
                for (int i = 0; i < 150 && (SlowSplash.Last == null || !SlowSplash.Last.IsDisposed); i++)
                {
                    System.Threading.Thread.Sleep(20);
                }

                Assert.True(SlowSplash.Last != null && SlowSplash.Last.IsDisposed, "closed " + formMade);
                // After closing, the Splasher must report no active form.
                Assert.Null(SelvoNor.Controls.Splash.Splasher.ActiveForm());
            }
        }

        [Fact]
        public void TaskBar_PlacesLeftItemsFromTheLeftAndRightItemsFromTheRight()
        {
            TaskBar bar = new TaskBar();
            // Widths are 100, 300 (hidden) and -1 on the left, and 50 on the right.
            bar.Add(new TaskBarItem(100, TaskBar.AlignmentEnum.Left) { BackColor = Color.Red });
            bar.Add(new TaskBarItem(300, TaskBar.AlignmentEnum.Left) { Visible = false });
            bar.Add(new TaskBarItem(-1, TaskBar.AlignmentEnum.Left) { BackColor = Color.Blue, Text = "Ready" });
            bar.Add(new TaskBarItem(50, TaskBar.AlignmentEnum.Right) { BackColor = Color.Lime });
            // Index 2 counts the hidden item, so this is the blue item, whose -1 width follows its
            // text.
            bar.SetItemText(2, "Connected to the server");

            using (Host(bar, 817, 62))
            using (Bitmap shot = Snap(bar))
            {
                Assert.True(Near(shot.GetPixel(50, 30), Color.Red));
                // The hidden item takes no room, so blue starts right after red at 100 and reaches
                // 100 plus the text's width.
                Assert.True(Near(shot.GetPixel(105, 5), Color.Blue));
                Assert.True(Near(shot.GetPixel(100 + TextRenderer.MeasureText("Connected to the server", bar.Font).Width, 5), Color.Blue));
                // The first right item ends 1 px in from the right edge.
                Assert.True(Near(shot.GetPixel(bar.Width - 2, 30), Color.Lime));
                Assert.True(Near(shot.GetPixel(bar.Width - 50, 30), Color.Lime));
                Assert.False(Near(shot.GetPixel(bar.Width - 53, 30), Color.Lime));
            }
        }

        [Fact]
        public void SearchConditionButton_MenuShowsTheConditionAndAChoiceChangesIt()
        {
            SearchConditionButton button = new SearchConditionButton();
            int changes = 0;
            button.SearchConditionChanged += (s, e) => changes++;

            using (Host(button, 24, 24))
            {
                // The private menu is read by reflection to check that it is shown and which item
                // is checked.
                ContextMenuStrip menu = (ContextMenuStrip)typeof(SearchConditionButton).GetField("searchConditions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(button);
                button.Controls.OfType<Button>().Single().PerformClick();
                Application.DoEvents();
                Assert.True(menu.Visible);
                // The first condition starts checked.
                Assert.Equal(new[] { true, false }, menu.Items.Cast<ToolStripMenuItem>().Select(i => i.Checked));

                // What a mouse click on the menu's item raises.
                typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(menu.Items[1]) });
                Assert.Equal(SearchCondition.Contains, button.SelectedCondition);
                Assert.Equal(1, changes);

                button.Controls.OfType<Button>().Single().PerformClick();
                // Opened again, the check mark has moved to the chosen condition.
                Assert.Equal(new[] { false, true }, menu.Items.Cast<ToolStripMenuItem>().Select(i => i.Checked));
                // Closed so no menu stays open past the test.
                menu.Close();
            }
        }

        [Fact]
        public void TitlePanel_CollapsesToItsTitleBarAndExpandsBack()
        {
            TitlePanel panel = new TitlePanel { Text = "Address", Size = new Size(200, 150) };
            panel.Collapsible = true;
            int changes = 0;
            panel.CollapsedChanged += (s, e) => changes++;

            using (Host(panel, 220, 200))
            {
                List<Button> buttons = panel.Controls.OfType<Button>().ToList();
                // Only one of the panel's buttons shows at a time: the one that collapses or the
                // one that expands.
                buttons.Single(b => b.Visible).PerformClick();
                Assert.True(panel.Collapsed);
                Assert.Equal(panel.CollapsedHeight, panel.Height);
                // The collapsed height is the title font's height plus 13.
                Assert.Equal(panel.TitleFont.Height + 13, panel.Height);

                buttons.Single(b => b.Visible).PerformClick();
                Assert.False(panel.Collapsed);
                // Expanding restores the 150 that was set. Each direction raises CollapsedChanged,
                // two in all.
                Assert.Equal(150, panel.Height);
            }

            Assert.Equal(2, changes);
        }

        [Fact]
        public void DataComboBox_LoadsEntitiesAndSelectsTheOneWithTheGivenID()
        {
            DataComboBox combo = new DataComboBox();
            using (Host(combo, 200, 30))
            {
                // ID 2 is selected, so its text shows.
                combo.LoadData(new IDataEntity[] { new DataEntity { ID = 1, Text = "Bread" }, new DataEntity { ID = 2, Text = "Milk" } }, 2);
                Assert.Equal(2, combo.Items.Count);
                Assert.Equal(new RecordIdentifier(2), combo.SelectedID);
                Assert.Equal("Milk", combo.Text);

                combo.PopulateWithIDAndText(new List<IDataEntity> { new DataEntity { ID = 7, Text = "Cheese" } }, 3);
                // Each entry's text is rewritten as "ID - Text". ID 3 isn't in the list, so the
                // selection is Empty.
                Assert.Equal("7 - Cheese", combo.Items.Cast<IDataEntity>().Single().Text);
                Assert.Equal(RecordIdentifier.Empty, combo.SelectedID);
            }
        }

        [Fact]
        public void ImageBox_ShrinksALargePictureToItsPanelAndCentresIt()
        {
            Bitmap picture = new Bitmap(800, 400);
            using (Graphics g = Graphics.FromImage(picture))
            {
                g.Clear(Color.Red);
            }
            ImageBox box = new ImageBox(picture) { Size = new Size(300, 300), BackColor = Color.White };

            using (Host(box, 300, 300))
            {
                Control panel = box.Controls[0];
                using (Bitmap shot = new Bitmap(panel.Width, panel.Height))
                {
                    panel.DrawToBitmap(shot, new Rectangle(Point.Empty, panel.Size));
                    // The shrink factor fits both sides. In a 300x300 panel it is min(0.375, 0.75)
                    // = 0.375, which draws 300x150 at (0, 75).
                    float ratio = Math.Min(panel.Width / 800f, panel.Height / 400f);
                    Size scaled = new Size((int)(800 * ratio), (int)(400 * ratio));
                    Rectangle drawn = new Rectangle((panel.Width - scaled.Width) / 2, (panel.Height - scaled.Height) / 2, scaled.Width, scaled.Height);
                    Assert.True(ratio < 1);
                    Assert.True(Near(shot.GetPixel(drawn.Left + 1, drawn.Top + 1), Color.Red));
                    Assert.True(Near(shot.GetPixel(drawn.Right - 2, drawn.Bottom - 2), Color.Red));
                    if (drawn.Top > 1)
                    {
                        // When there is room above the picture, the pixel just over it must not be
                        // red.
                        Assert.False(Near(shot.GetPixel(drawn.Left + 1, drawn.Top - 2), Color.Red));
                    }
                }
                // Image must return the object that was passed in, not a scaled copy.
                Assert.Same(picture, box.Image);
            }
        }

        [Fact]
        public void ImageBox_SetPictureReleasesThePictureItReplaces()
        {
            FieldInfo original = typeof(ImageBox).GetField("originalPicture", BindingFlags.NonPublic | BindingFlags.Instance);
            ImageBox box = new ImageBox(new Bitmap(800, 400)) { Size = new Size(300, 300) };

            using (Host(box, 300, 300))
            using (Bitmap small = new Bitmap(10, 10))
            using (System.IO.MemoryStream png = new System.IO.MemoryStream())
            {
                Bitmap first = (Bitmap)original.GetValue(box);
                // Each SetPicture replaces the private originalPicture, and the one it replaces
                // must be disposed.
                box.SetPicture(new Bitmap(600, 600));
                Bitmap second = (Bitmap)original.GetValue(box);
                small.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                // The byte array overload decodes the PNG, so the held picture is 10x10.
                box.SetPicture(png.ToArray());

                Assert.Equal(new Size(10, 10), ((Bitmap)original.GetValue(box)).Size);
                Assert.Throws<ArgumentException>(() => first.Width);
                Assert.Throws<ArgumentException>(() => second.Width);
            }
        }

        [Fact]
        public void SharedControls_ShowUnexpectedErrorLogsTheErrorAndItsCauseThenTellsTheUser()
        {
            IErrorLog before = SharedControls.ErrorLog;
            Log log = new Log();
            // ErrorLog is static, so the test swaps in its own log and puts the old one back in
            // finally.
            SharedControls.ErrorLog = log;
            bool told = false;
            try
            {
                // The message form is matched by its type name, as this test references no such
                // type.
                WhenOpen(f => f.GetType().Name == "MessageBoxForm", f => { told = true; f.Close(); });
                SharedControls.ShowUnexpectedError(new InvalidOperationException("Save failed", new TimeoutException("Server timed out")));
            }
            finally
            {
                SharedControls.ErrorLog = before;
            }

            Assert.True(told);
            // One entry: the message, a newline, then the inner exception's ToString.
            Assert.Equal("Error:Save failed\n" + new TimeoutException("Server timed out"), log.Messages.Single());
        }

        // ---- art under hidden keys ----

        [Fact]
        public void ControlsPaintTheStatesThatDrawArtUnderHiddenKeys()
        {
            TaggingControl tags = new TaggingControl { Size = new Size(100, 57) };
            // Five tags in 100 pixels are more than fit on the rows, so the control has to show
            // the rest as a count.
            foreach (string tag in new[] { "red", "large", "cotton", "washed", "blue" })
            {
                tags.AddTag(new TaggingControl.TagItem(tag, null));
            }
            TouchScrollButtonPanel scroller = new TouchScrollButtonPanel { Size = new Size(150, 200) };
            for (int i = 0; i < 10; i++)
            {
                scroller.AddButton("Button " + i, i);
            }
            MilestoneProgressBar milestones = new MilestoneProgressBar { Size = new Size(400, 100) };
            milestones.Milestones.Add(new Milestone { Text = "Order" });
            milestones.Milestones.Add(new Milestone { Text = "Pay" });
            // Status 2 of two milestones leaves the last step done.
            milestones.StatusValue = 2;
            SelvoNor.Controls.ListView grid = new SelvoNor.Controls.ListView { Size = new Size(200, 100) };
            grid.Columns.Add(new SelvoNor.Controls.Columns.Column { Width = 100 });
            SelvoNor.Controls.Rows.Row row = new SelvoNor.Controls.Rows.Row();
            row.AddCell(new SelvoNor.Controls.Cells.LargeCheckBoxCell(true));
            // Two large check box cells with different constructor arguments, so both ways of
            // drawing them are painted.
            row.AddCell(new SelvoNor.Controls.Cells.LargeCheckBoxCell(true, false));
            grid.AddRow(row);
            Dictionary<string, Control> controls = new Dictionary<string, Control>
            {
                { "TaggingControl and N more", tags },
                { "TouchScrollButtonPanel arrows", scroller },
                { "TaskIndicator in progress", new TaskIndicator { Status = TaskIndicator.StatusEnum.InProgress } },
                { "TaskIndicator done", new TaskIndicator { Status = TaskIndicator.StatusEnum.Done } },
                { "MilestoneProgressBar done step", milestones },
                { "LargeCheckBoxCell checked", grid },
                { "LinkFields", new LinkFields { Mode = LinkFields.ModeEnum.Tripple } },
                { "TouchErrorProvider", new TouchErrorProvider { Size = new Size(200, 28), ErrorText = "Required" } }
            };
            // One context button for each of the four button types.
            foreach (ButtonType type in new[] { ButtonType.Add, ButtonType.Edit, ButtonType.Remove, ButtonType.AddDouble })
            {
                controls.Add("ContextButton " + type, new ContextButton { Context = type });
            }

            // Failures are collected under each control's key, so one failing state doesn't hide
            // the others. The test passes only when every control is shown and painted without
            // throwing.
            List<string> failed = new List<string>();
            foreach (KeyValuePair<string, Control> pair in controls)
            {
                try
                {
                    using (Host(pair.Value, 400, 200))
                    using (Snap(pair.Value))
                    {
                    }
                }
                catch (Exception e)
                {
                    failed.Add(pair.Key + ": " + e.Message);
                }
            }

            Assert.Empty(failed);
        }
    }
}

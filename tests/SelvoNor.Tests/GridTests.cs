/*
 * Drives the grid control through its protected mouse and key handlers, with no real input, to
 * check sorting, column auto-size, collapsable sub rows, selection, clickable cells and the
 * selection list panels. GridTestListView turns pixel coordinates into handler calls, and GridHelp
 * builds a three-column grid and shows it on a form, because some hit areas are only measured once
 * a cell has been painted. Coordinates follow the layout given in GridTestListView's summary:
 * header at the top, rows below it at DefaultRowHeight each, columns laid out left to right from x
 * = 1. Tests that host the grid dispose the form, which disposes the grid with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelvoNor.Controls;
using SelvoNor.Controls.Cells;
using SelvoNor.Controls.Columns;
using SelvoNor.Controls.EventArguments;
using SelvoNor.Controls.Rows;
using SelvoNor.DataLayer.BusinessObjects;
using Xunit;
using ListView = SelvoNor.Controls.ListView;

namespace SelvoNor.Tests
{
    /// <summary>
    /// The grid with its protected mouse and key handlers opened up. The header spans
    /// y = 1..1+HeaderHeight, rows follow it, columns start at x = 1.
    /// </summary>
    internal class GridTestListView : ListView
    {
        /// <summary>
        /// Each helper raises one handler directly with left-button arguments at client coordinates
        /// (Move passes no button), so no message loop is involved.
        /// </summary>
        public void Move(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, y, 0)); }
        public void Down(int x, int y, int clicks = 1) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, clicks, x, y, 0)); }
        public void Up(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        /// <summary>
        /// Move, then down, then up: the grid sees the pointer over the element before the press,
        /// and cells such as the button set act only when the press and the release land on the
        /// same element.
        /// </summary>
        public void Click(int x, int y) { Move(x, y); Down(x, y); Up(x, y); }
        public void Key(Keys keys) { OnKeyDown(new KeyEventArgs(keys)); }

        /// <summary>
        /// Follows the order Windows Forms gives a real double click: a complete first click, a
        /// second press with click count 2, the double-click event, then the release.
        /// </summary>
        public void DoubleClick(int x, int y)
        {
            Click(x, y);
            Down(x, y, 2);
            OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, x, y, 0));
            Up(x, y);
        }

        /// <summary>
        /// Vertical middle of a row below the header; with HeaderHeight 20 and a row height of 22,
        /// row 1 gives 1 + 20 + 22 + 11 = 54.
        /// </summary>
        public int RowY(int row) { return 1 + HeaderHeight + row * DefaultRowHeight + DefaultRowHeight / 2; }

        /// <summary>Left edge of a column (no horizontal scrolling).</summary>
        public int ColumnX(int column) { return 1 + Enumerable.Range(0, column).Sum(i => (int)Columns[i].Width); }

        /// <summary>
        /// Joins one column's cell texts in row order and writes - where a row has no cell in that
        /// column, as sub rows with their single cell do.
        /// </summary>
        public string Texts(int column) { return string.Join(",", Rows.Select(r => r[(uint)column] == null ? "-" : r[(uint)column].Text)); }
    }

    /// <summary>
    /// Shared builders for the grid tests.
    /// </summary>
    internal static class GridHelp
    {
        /// <summary>
        /// A grid with a Name (text), Amount (numeric) and Done (check box) column and one row
        /// per name; the amounts go with the names.
        /// </summary>
        public static GridTestListView Make(string[] names, int[] amounts)
        {
            // Width and Height only count while the grid is not hosted; Host docks it to fill the
            // form.
            var lv = new GridTestListView { HeaderHeight = 20, Width = 400, Height = 300 };
            lv.Columns.Add(new Column { HeaderText = "Name", Width = 120 });
            lv.Columns.Add(new Column { HeaderText = "Amount", Width = 80 });
            lv.Columns.Add(new Column { HeaderText = "Done", Width = 60 });
            for (int i = 0; i < names.Length; i++)
            {
                var row = new Row { Tag = i };
                row.AddText(names[i]);
                // NumericCell carries both the text and the number: sorting Amount gives 1,3,12,
                // where sorting the text would give 1,12,3.
                row.AddCell(new NumericCell(amounts[i].ToString(), amounts[i]));
                row.AddCell(new CheckBoxCell(false));
                lv.AddRow(row);
            }
            return lv;
        }

        public static GridTestListView Make()
        {
            // Neither column is in order: by name the rows sort to apple, fig, pear, and by amount
            // to 1, 3, 12.
            return Make(new[] { "pear", "apple", "fig" }, new[] { 12, 1, 3 });
        }

        /// <summary>Shows the control filling a form, painted once.</summary>
        public static Form Host(Control control, Form form = null)
        {
            // The same sizing applies whether the form is new or handed in, as with the
            // DropDownForm.
            form = form ?? new Form();
            form.Width = 500;
            form.Height = 400;
            form.ShowInTaskbar = false;
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            // Processes the pending show and paint messages before returning, so sizes measured
            // while painting are ready for the clicks that follow.
            Application.DoEvents();
            return form;
        }
    }

    public class GridSortTests
    {
        [Fact]
        public void HeaderClickSortsAscendingThenDescending()
        {
            var lv = GridHelp.Make();
            using (GridHelp.Host(lv))
            {
                // x 20, y 10 lies in the Name header, which spans y 1 to 21; the first click sorts
                // ascending and SortSetting reads back as column:direction, here 0:A.
                lv.Click(20, 10);
                Assert.Equal("apple,fig,pear", lv.Texts(0));
                Assert.Equal("0:A", lv.SortSetting);

                // A second click on the same header switches to descending.
                lv.Click(20, 10);
                Assert.Equal("pear,fig,apple", lv.Texts(0));
                Assert.Equal("0:D", lv.SortSetting);
            }
        }

        [Fact]
        public void HeaderClickWithHandlerLeavesTheSortToIt()
        {
            // ListBaseView handles HeaderClicked and sorts itself; the grid must not sort too.
            var lv = GridHelp.Make();
            using (GridHelp.Host(lv))
            {
                ColumnEventArgs clicked = null;
                lv.HeaderClicked += (s, e) => clicked = e;
                // x 141 lies in the Amount column, which spans 121 to 201.
                lv.Click(1 + 120 + 20, 10);
                Assert.Equal(1, clicked.ColumnNumber);
                // The row order is unchanged because the HeaderClicked subscriber is left to do
                // the sorting.
                Assert.Equal("pear,apple,fig", lv.Texts(0));
            }
        }

        /// <summary>
        /// The direction may be given as A/D or as 1/0; either way it reads back in the A/D form.
        /// </summary>
        [Theory]
        [InlineData("1:A", "1,3,12", "1:A")]
        [InlineData("1:D", "12,3,1", "1:D")]
        [InlineData("1:1", "1,3,12", "1:A")]   // the form ListBaseView's designer writes
        [InlineData("1:0", "12,3,1", "1:D")]
        public void SortSettingSortsAndReportsTheSort(string setting, string amounts, string reported)
        {
            var lv = GridHelp.Make();
            lv.SortSetting = setting;
            Assert.Equal(amounts, lv.Texts(1));
            Assert.Equal(reported, lv.SortSetting);
        }

        [Fact]
        public void SortSettingGivenBeforeTheColumnsNamesTheColumnOnceItExists()
        {
            // The designers set SortSetting before ListBaseView adds its columns.
            var lv = new GridTestListView { SortSetting = "1:D" };
            // The setting is kept, not applied, until a column with that index exists.
            Assert.Null(lv.SortColumn);
            lv.Columns.Add(new Column());
            lv.Columns.Add(new Column());
            Assert.Same(lv.Columns[1], lv.SortColumn);
            Assert.False(lv.SortedAscending);
        }
    }

    public class GridAutoSizeTests
    {
        [Fact]
        public void AutoSizeColumnsWidensToTheLongestTextAndShrinksOnlyWhenAllowed()
        {
            var lv = GridHelp.Make();
            Column name = lv.Columns[0];
            name.AutoSize = true;
            // Starts below the text width, so AutoSizeColumns has to widen it.
            name.Width = 50;
            const string longText = "a much longer name than any other";
            var row = new Row();
            row.AddText(longText);
            lv.AddRow(row);

            lv.AutoSizeColumns();
            // The expected width is the text measured in the grid's default font plus 15.
            int want = TextRenderer.MeasureText(longText, lv.DefaultStyle.Font).Width + 15;
            Assert.Equal(want, name.Width);
            Assert.Equal(80, lv.Columns[1].Width);   // not an AutoSize column

            // After the long row is removed, plain AutoSizeColumns keeps the wider width; only
            // AutoSizeColumns(true) shrinks it, and no narrower than the remaining text allows.
            lv.RemoveRow(lv.RowCount - 1);
            lv.AutoSizeColumns();
            Assert.Equal(want, name.Width);
            lv.AutoSizeColumns(true);
            Assert.True(name.Width < want && name.Width >= TextRenderer.MeasureText("apple", lv.DefaultStyle.Font).Width + 15);
        }

        [Fact]
        public void ColumnCollectionDisposesItsColumnsOnlyWhenDisposedExplicitly()
        {
            var columns = new ColumnCollection();
            var column = new Column();
            columns.Add(column);
            bool disposed = false;
            column.Disposed += (s, e) => disposed = true;

            columns.Dispose(false);   // what the finalizer does
            // Dispose(false) leaves the columns alone; only the IDisposable call disposes them.
            Assert.False(disposed);
            ((IDisposable)columns).Dispose();
            Assert.True(disposed);
        }
    }

    public class GridCollapsableTests
    {
        /// <summary>
        /// Grid whose row "apple" has a collapsable cell with two sub rows in column 2.
        /// </summary>
        private static GridTestListView MakeWithGroup(out CollapsableCell group)
        {
            // Only apple gets a third cell, the collapsable one in column 2; the other rows stop
            // at two cells.
            var lv = new GridTestListView { HeaderHeight = 20 };
            lv.Columns.Add(new Column { HeaderText = "Name", Width = 100 });
            lv.Columns.Add(new Column { HeaderText = "Amount", Width = 80 });
            lv.Columns.Add(new Column { HeaderText = "Group", Width = 100 });
            group = null;
            foreach (string name in new[] { "pear", "apple", "fig" })
            {
                var row = new Row();
                row.AddText(name);
                row.AddText("");
                if (name == "apple")
                {
                    var subs = new List<SubRow>();
                    foreach (string s in new[] { "sub a", "sub b" })
                    {
                        var sub = new SubRow();
                        sub.AddText(s);
                        subs.Add(sub);
                    }
                    // Created collapsed, as the first click on the glyph expanding it shows.
                    group = new CollapsableCell(lv.Columns, subs, "group", true);
                    row.AddCell(group);
                }
                lv.AddRow(row);
            }
            return lv;
        }

        [Fact]
        public void ClickOnTheGlyphExpandsAndCollapsesTheSubRows()
        {
            CollapsableCell group;
            var lv = MakeWithGroup(out group);
            // The glyph's size is known once the cell was painted.
            using (GridHelp.Host(lv))
            {
                int actions = 0;
                lv.CellAction += (s, e) => actions++;
                // Column 2 starts at 1 + 100 + 80 = 181, so the click lands at x 187, on the
                // glyph.
                int x = lv.ColumnX(2) + 6;

                lv.Click(x, lv.RowY(1));
                Assert.False(group.Collapsed);
                // Expanding inserts a HeaderRow and both sub rows right after apple: three rows
                // become six, and the header row shows the column header text Name.
                Assert.Equal(6, lv.RowCount);
                Assert.IsType<HeaderRow>(lv.Rows[2]);
                Assert.Equal(lv.DefaultRowHeight, lv.Rows[2].Height);   // no HeaderRowHeight given
                Assert.Equal("pear,apple,Name,sub a,sub b,fig", lv.Texts(0));
                // Each toggle raises CellAction exactly once.
                Assert.Equal(1, actions);

                lv.Click(x, lv.RowY(1));
                Assert.True(group.Collapsed);
                Assert.Equal("pear,apple,fig", lv.Texts(0));
                Assert.Equal(2, actions);
            }
        }

        [Fact]
        public void SortingKeepsExpandedSubRowsUnderTheirRow()
        {
            CollapsableCell group;
            var lv = MakeWithGroup(out group);
            // SetCollapsed takes the grid and the owning row's index: apple is row 1 before the
            // sort.
            group.SetCollapsed(lv, 1, false);
            // Descending by name gives pear, fig, apple; the header and sub rows move with apple
            // instead of being sorted among the other rows.
            lv.SetSortColumn(lv.Columns[0], false);
            Assert.Equal("pear,fig,apple,Name,sub a,sub b", lv.Texts(0));

            // After the sort apple is row 2, so collapsing passes 2.
            group.SetCollapsed(lv, 2, true);
            Assert.Equal("pear,fig,apple", lv.Texts(0));
        }
    }

    public class GridSelectionTests
    {
        [Fact]
        public void SingleSelectionFollowsMouseAndKeysAndRaisesSelectionChanged()
        {
            var lv = GridHelp.Make();
            using (GridHelp.Host(lv))
            {
                int changed = 0;
                lv.SelectionChanged += (s, e) => changed++;

                // Clicking row 1 selects it and raises SelectionChanged once.
                lv.Click(20, lv.RowY(1));
                Assert.Same(lv.Rows[1], lv.Selection[0]);
                Assert.Equal(1, changed);

                lv.Click(20, lv.RowY(1));   // no change, no event
                Assert.Equal(1, changed);

                // Down moves the selection to row 2; Shift+Up then moves it back to row 1,
                // replacing it instead of extending it, which makes three changes in all.
                lv.Key(Keys.Down);
                Assert.Same(lv.Rows[2], lv.Selection[0]);
                lv.Key(Keys.Up | Keys.Shift);   // single selection does not stretch
                Assert.Equal(1, lv.Selection.Count);
                Assert.Same(lv.Rows[1], lv.Selection[0]);
                Assert.Equal(3, changed);

                // RowY(5) lies below the last of the three rows.
                lv.Click(20, lv.RowY(5));   // below the rows clears the selection
                Assert.Equal(0, lv.Selection.Count);
                Assert.Equal(4, changed);
            }
        }

        [Fact]
        public void MultiSelectionStretchesTogglesAndSelectsAll()
        {
            var lv = GridHelp.Make(new[] { "a", "b", "c", "d" }, new[] { 1, 2, 3, 4 });
            // Multi-selection lets Shift extend the selection, Ctrl+Space toggle the focus row and
            // Ctrl+A select all.
            lv.SelectionModel = ListView.SelectionModelEnum.FullRowMultiSelection;
            using (GridHelp.Host(lv))
            {
                int changed = 0;
                lv.SelectionChanged += (s, e) => changed++;

                // Clicking a, then Shift+Down twice stretches the selection over a, b and c.
                lv.Click(20, lv.RowY(0));
                lv.Key(Keys.Down | Keys.Shift);
                lv.Key(Keys.Down | Keys.Shift);
                Assert.Equal(new[] { "a", "b", "c" }, Enumerable.Range(0, lv.Selection.Count).Select(i => lv.Selection[i][0].Text));

                lv.Key(Keys.Space | Keys.Control);   // takes the focus row c out
                Assert.Equal(2, lv.Selection.Count);

                lv.Key(Keys.A | Keys.Control);
                Assert.Equal(4, lv.Selection.Count);
                // Five SelectionChanged events: the click and each of the four keys raise one.
                Assert.Equal(5, changed);
            }
        }
    }

    public class GridCellTests
    {
        [Fact]
        public void CheckBoxCellTogglesByClickAndSpaceAndRaisesCellAction()
        {
            var lv = GridHelp.Make();
            using (GridHelp.Host(lv))
            {
                var actions = new List<CellEventArgs>();
                lv.CellAction += (s, e) => actions.Add(e);
                // Column 2 of row 1, which is apple.
                var box = (CheckBoxCell)lv.Rows[1][2];
                lv.Click(20, lv.RowY(1));   // the focus row, for the space key

                // ColumnX(2) = 1 + 120 + 80 = 201, so x 210 lands on the box.
                lv.Click(lv.ColumnX(2) + 9, lv.RowY(1));
                Assert.True(box.Checked);
                Assert.Equal(1, actions[0].RowNumber);
                Assert.Equal(2, actions[0].ColumnNumber);
                Assert.Same(box, actions[0].Cell);
                // IsKeyboardAction tells a mouse toggle from a Space toggle.
                Assert.False(actions[0].IsKeyboardAction);

                lv.Key(Keys.Space);   // acts on the focus row's check box
                Assert.False(box.Checked);
                Assert.True(actions[1].IsKeyboardAction);

                // Pressed on the box but released off it: no toggle.
                lv.Down(lv.ColumnX(2) + 9, lv.RowY(1));
                // Released 40 pixels into the column, off the box: no toggle and no CellAction.
                lv.Up(lv.ColumnX(2) + 40, lv.RowY(1));
                Assert.False(box.Checked);
                Assert.Equal(2, actions.Count);
            }
        }

        [Fact]
        public void LargeCheckBoxCellIsToggledByAClick()
        {
            var lv = new GridTestListView { HeaderHeight = 20, Width = 300, Height = 200 };
            lv.Columns.Add(new Column { Width = 100 });
            var large = new LargeCheckBoxCell(false);
            var row = new Row();
            row.AddCell(large);
            lv.AddRow(row);
            int actions = 0;
            lv.CellAction += (s, e) => actions++;

            // x 10 = 1 + 3 + 6 lands on the large box even though the grid is never hosted or
            // painted.
            lv.Click(1 + 3 + 6, lv.RowY(0));
            Assert.True(large.Checked);
            Assert.Equal(1, actions);
            // Not hosted, so nothing else disposes the grid.
            lv.Dispose();
        }

        [Fact]
        public void ButtonSetCellClicksOnlyTheButtonPressedAndReleasedOn()
        {
            var lv = new GridTestListView { HeaderHeight = 20 };
            lv.Columns.Add(new Column { Width = 200 });
            var cell = new ButtonSetCell(false);
            cell.AddButton("a", 50, null);   // x 4..54
            cell.AddButton("b", 50, null);   // x 56..106
            var row = new Row();
            row.AddCell(cell);
            lv.AddRow(row);
            // The buttons' widths are known once the cell was painted.
            using (GridHelp.Host(lv))
            {
                var actions = new List<int>();
                lv.CellAction += (s, e) => actions.Add(e.ActionIndex);
                int y = lv.RowY(0);

                // x 80 lies in b's range 56 to 106, so ActionIndex 1 is reported.
                lv.Click(80, y);
                Assert.Equal(new[] { 1 }, actions);

                // Pressed on "a", released on "b": neither is clicked.
                lv.Move(30, y);
                lv.Down(30, y);
                lv.Move(80, y);
                lv.Up(80, y);
                Assert.Equal(new[] { 1 }, actions);
            }
        }

        /// <summary>
        /// 1 + 200 + 9 = 210 is 9 pixels into the Done column, which starts at 201, and lands on
        /// the check box.
        /// </summary>
        [Theory]
        [InlineData(20, true)]          // on the name
        [InlineData(1 + 200 + 9, false)]  // on the check box, which takes the click itself
        public void RowDoubleClickIsRaisedOutsideCellsThatTakeTheClick(int x, bool raised)
        {
            var lv = GridHelp.Make();
            using (GridHelp.Host(lv))
            {
                RowEventArgs args = null;
                lv.RowDoubleClick += (s, e) => args = e;
                // Double-clicks row 2; the event carries that row.
                lv.DoubleClick(x, lv.RowY(2));
                Assert.Equal(raised, args != null);
                if (raised)
                    Assert.Same(lv.Rows[2], args.Row);
            }
        }
    }

    public class GridSelectionListTests
    {
        [Fact]
        public void CheckBoxSelectionListPanelTicksItemsAndSelectNoneClearsThem()
        {
            // Four entities, none of them selected.
            var items = new DataEntitySelectionList(Enumerable.Range(0, 4).Select(i => new DataEntity { Text = "item " + i }).ToList());
            var panel = new CheckBoxSelectionListPanel(items);
            // The panel reports its selection to the hosting DropDownForm through SelectedData and
            // SelectionDirty.
            using (var form = new DropDownForm())
            {
                GridHelp.Host(panel, form);
                // The panel holds exactly one grid.
                var list = panel.Controls.OfType<ListView>().Single();
                foreach (int row in new[] { 0, 2 })
                {
                    // A check box 9 in from the column's left edge; no header, rows 22 high.
                    var args = new MouseEventArgs(MouseButtons.Left, 1, 10, 1 + row * 22 + 11, 0);
                    // The handlers are protected on ListView, so reflection calls them in the same
                    // move, down, up order as Click; the y value puts the click at the middle of
                    // row 0 (12) and row 2 (56).
                    foreach (string handler in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                        typeof(ListView).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { args });
                }
                Assert.Equal(new[] { "item 0", "item 2" }, items.GetSelectedItems().Select(i => i.Text));
                Assert.Same(items, form.SelectedData);
                Assert.True(form.SelectionDirty);

                form.SelectionDirty = false;
                // The panel's button bar: a Panel holding a single FlowLayoutPanel, whose second
                // button clears the selection.
                var buttons = panel.Controls.OfType<Panel>().Single().Controls.OfType<FlowLayoutPanel>().Single().Controls;
                ((Button)buttons[1]).PerformClick();
                // Clearing unchecks every row's box and marks the form dirty again.
                Assert.False(items.HasSelection);
                Assert.All(list.Rows, r => Assert.False(((CheckBoxCell)r[0]).Checked));
                Assert.True(form.SelectionDirty);
            }
        }

        [Theory]
        [InlineData(new int[0], "")]
        [InlineData(new[] { 2 }, "item 2")]
        [InlineData(new[] { 0, 2 }, "Multiple selected")]
        public void SelectionListTextShowsTheSelection(int[] selected, string text)
        {
            var items = new DataEntitySelectionList(Enumerable.Range(0, 3).Select(i => new DataEntity { Text = "item " + i }).ToList());
            foreach (int i in selected)
                items.SetSelection(i, true);
            Assert.Equal(text, items.Text);
        }

        [Theory]
        [InlineData(CheckState.Checked, CheckState.Indeterminate, "a")]
        [InlineData(CheckState.Unchecked, CheckState.Indeterminate, "a [Not set]")]
        [InlineData(CheckState.Indeterminate, CheckState.Unchecked, "")]          // b does not control the text
        [InlineData(CheckState.Unchecked, CheckState.Checked, "Multiple selected")]
        public void FlagSelectionListTextShowsTheFlags(CheckState a, CheckState b, string text)
        {
            var flags = new ItemSearchFlagSelectionList(new[]
            {
                new SearchFlagEntity("1", "a", a, true, true),
                new SearchFlagEntity("2", "b", b, true, false)
            });
            Assert.Equal(text, flags.Text);
        }
    }
}

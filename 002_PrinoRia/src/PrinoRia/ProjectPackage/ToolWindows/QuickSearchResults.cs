using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace PrinoRia.ProjectPackage.ToolWindows
{
    public partial class QuickSearchResults : Form
    {

        /// <summary>
        /// A helper type which distinguishes between different results.
        /// </summary>
        private class ResultType{
            public readonly List<QuickSearch.SearchDataType> Data = new List<QuickSearch.SearchDataType>();
            /// <summary>
            /// The initial page size for a group. Each "more..." click doubles it: 10, 20, 40 and
            /// so on.
            /// </summary>
            public int MaxResults = 10;
        }

        /// <summary>
        /// Gets types from enum <seealso cref="QuickSearch.SearchType"/>.
        /// </summary>
        private readonly List<QuickSearch.SearchType> SEARCH_TYPES = Enum.GetValues(typeof(QuickSearch.SearchType)).OfType<QuickSearch.SearchType>().Where(x => !x.MatchesAnyOf(QuickSearch.SearchType.Separator, QuickSearch.SearchType.More)).ToList();
        /// <summary>
        /// Holds the different <seealso cref="ResultType"/> per <seealso cref="QuickSearch.SearchType"/>.
        /// </summary>
        readonly Dictionary<QuickSearch.SearchType, ResultType> _result = new Dictionary<QuickSearch.SearchType, ResultType>();
        /// <summary>
        /// Holds all raw search data.
        /// </summary>
        IEnumerable<QuickSearch.SearchDataType> _rawData = new List<QuickSearch.SearchDataType>();

        public event KeyEventHandler OnKeyEvent;

        /// <summary>
        /// Construct object.
        /// </summary>
        public QuickSearchResults()
        {
            InitializeComponent();
            // The fixed owner-draw item height is scaled for the current DPI.
            lstResults.ItemHeight = (int)(lstResults.ItemHeight * Utils.DpiScale);
        }

        /// <summary>
        /// Sets the raw data.
        /// </summary>
        /// <param name="data">The search candidate entries.</param>
        public void SetRawData(IEnumerable<QuickSearch.SearchDataType> data)
        {
            // The collection is kept by reference and filtered again on each UpdateFilter call.
            _rawData = data;
            // Update view:
            UpdateFilter("");
        }

        /// <summary>
        /// Update results by a given filter.
        /// </summary>
        /// <param name="filter">The filter to search for.</param>
        public void UpdateFilter(V3sCiString filter)
        {
            foreach (var type in SEARCH_TYPES)
            {
                // Result groups are created lazily but never removed, so the MaxResults set by
                // paging survives when the filter changes.
                if (!_result.ContainsKey(type))
                    _result[type] = new ResultType();
                ResultType result = _result[type];

                result.Data.Clear();
                // Matching is case-insensitive substring matching on the display name. Sorting
                // uses the original-case value.
                result.Data.AddRange(_rawData.Where(a => a.Type == type && a.DisplayName.Lower.Contains(filter.Lower)).OrderBy(a => a.DisplayName.Value));
            }
            UpdateListView();
        }

        /// <summary>
        /// Scroll up in the results.
        /// </summary>
        public void ScrollUp()
        {
            int idx = lstResults.SelectedIndex;
            // Moving up from the first item, or from no selection, wraps to the last item.
            if (idx == -1 || idx == 0)
                idx = lstResults.Items.Count - 1;
            else
                --idx;
            lstResults.SelectedIndex = idx;

            // Undo if the selected index is a separator element.
            var selected = lstResults.SelectedItem as QuickSearch.SearchDataType;
            // Separators are skipped by recursing. If the list held only separators, this would
            // never end.
            if (selected != null && selected.Type.HasFlag(QuickSearch.SearchType.Separator))
                ScrollUp();
        }

        /// <summary>
        /// Scroll down in the results.
        /// </summary>
        public void ScrollDown()
        {
            int idx = lstResults.SelectedIndex;
            // Moving down from the last item, or from no selection, wraps to the first item.
            if (idx == -1 || idx == lstResults.Items.Count - 1)
                idx = 0;
            else
                ++idx;
            
            // Guards an empty list, where idx is 0 and Count is 0.
            if (idx >= lstResults.Items.Count)
                return;
            lstResults.SelectedIndex = idx;

            // Undo if the selected index is a separator element.
            var selected = lstResults.SelectedItem as QuickSearch.SearchDataType;
            if (selected != null && selected.Type.HasFlag(QuickSearch.SearchType.Separator))
                ScrollDown();
        }

        /// <summary>
        /// Selects the current item.
        /// </summary>
        public void SelectCurrentItem()
        {
            lstResults_Click(this, new EventArgs());
        }

        /// <summary>
        /// Updates the list view by the result collections.
        /// </summary>
        /// <param name="selectedIndex">The selected index to keep.</param>
        private void UpdateListView(int selectedIndex = -1)
        {
            // Each group with matches is shown as a header, then up to MaxResults items, then a
            // "more..." entry when items were left out. Empty groups are left out entirely.
            List<QuickSearch.SearchDataType> items = new List<QuickSearch.SearchDataType>();
            foreach (var type in SEARCH_TYPES)
            {
                ResultType result = _result[type];
                if (result.Data.Count > 0)
                {
                    items.Add(new QuickSearch.SearchDataType(type.ToDescription(), "", new SourceLocation(), QuickSearch.SearchType.Separator, null, null));
                    items.AddRange(result.Data.Take(result.MaxResults));
                    if (result.MaxResults < result.Data.Count)
                        items.Add(new QuickSearch.SearchDataType("more...", "", new SourceLocation(), QuickSearch.SearchType.More | type, null, null));
                }
            }
            lstResults.Items.Clear();
            lstResults.Items.AddRange(items.ToArray());
            // Restores the clicked position after a rebuild. Once the group is expanded, that row
            // becomes the first newly shown item.
            if (selectedIndex != -1)
                lstResults.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Performs the drawing of an item in the list result.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Click arguments.</param>
        private void lstResults_DrawItem(object sender, DrawItemEventArgs e)
        {

            e.DrawBackground();
            // Draw items only between the bounds given (avoid exceptions).
            if (e.Index >= 0 && e.Index < lstResults.Items.Count)
            {
                Font f = new Font("Arial", 9, FontStyle.Regular);
                float x = e.Bounds.Left + 1;
                float y = e.Bounds.Top + 1;
                var curItem = (lstResults.Items[e.Index] as QuickSearch.SearchDataType);
                if (curItem.Type.HasFlag(QuickSearch.SearchType.Separator))
                {
                    // Draw a simple gray line with a type associated header
                    e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(235, 235, 235)), e.Bounds);
                    // The header text is drawn 10 pixels in, and lines are drawn to its left and
                    // right.
                    e.Graphics.DrawString(curItem.DisplayName, f, Brushes.DarkGray, x + 10, y);

                    e.Graphics.DrawLine(Pens.DarkGray, x, e.Bounds.Top + e.Bounds.Height / 2, 8, e.Bounds.Top + e.Bounds.Height / 2);
                    Size s = TextRenderer.MeasureText(curItem.DisplayName, f);
                    float width = s.Width;
                    e.Graphics.DrawLine(Pens.DarkGray, x + 10 + width + 2, e.Bounds.Top + e.Bounds.Height / 2, e.Bounds.Right - 2, e.Bounds.Top + e.Bounds.Height / 2);
                }
                else if (curItem.Type.HasFlag(QuickSearch.SearchType.More))
                {
                    Brush textBrush = Brushes.DarkGray;
                    if (e.State == DrawItemState.Selected)
                        textBrush = Brushes.White;
                    e.Graphics.DrawString(curItem.DisplayName, f, textBrush, x, y);
                }
                else
                {
                    // Draw an icon
                    e.Graphics.DrawImage(curItem.Icon, x, e.Bounds.Top);
                    x += 20;

                    // Item name
                    e.Graphics.DrawString(curItem.DisplayName, f, Brushes.Black, x, y);
                    x += e.Graphics.MeasureString(curItem.DisplayName, f).Width; // This is not really efficient!!!
                    // Additional parameter
                    switch (curItem.Type)
                    {
                        case QuickSearch.SearchType.Entity:
                        case QuickSearch.SearchType.Package:
                        case QuickSearch.SearchType.Instance:
                        case QuickSearch.SearchType.Symbol:
                            {
                                var obj = curItem.Object as Dravotro.Core.Language.Vhdl.Parsing.VhdlSymbolBase;
                                if (obj != null)
                                {
                                    string s = "(" + obj.TypeId.ToStringCached() + ": " + obj.Library + "." + obj.Name + ")";
                                    e.Graphics.DrawString(s, f, Brushes.Gray, x, y);
                                    x += e.Graphics.MeasureString(s, f).Width; // This is not really efficient!!!
                                }
                                break;
                            }
                    }

                    // Display the url
                    float w;
                    // The URL is right-aligned into whatever width the name and details leave
                    // free.
                    string text = TrimToWidthRightAligned(e.Graphics, f, curItem.URL, e.Bounds.Width - x - 5, out w);
                    e.Graphics.DrawString(text, f, Brushes.DarkGray,
                            e.Bounds.Width - w - 3, y);
                    if (e.State == DrawItemState.Selected)
                        e.DrawFocusRectangle();
                }
            }
        }

        /// <summary>
        /// Trimms a given string to a specified width in pixels.
        /// </summary>
        /// <param name="g">The <see cref="Graphics"/> object which can give measures.</param>
        /// <param name="f">The <see cref="Font"/> to use for calculation.</param>
        /// <param name="str">The string to trim.</param>
        /// <param name="maxWidth">The maximum width in pixels.</param>
        /// <param name="actualWidth">The actual width of the string.</param>
        /// <returns>The trimmed string.</returns>
        private string TrimToWidthRightAligned(Graphics g, Font f, string str, float maxWidth, out float actualWidth)
        {
            string text;
            int a = 0;
            float width = 0;
            do
            {
                // Characters are removed from the front one at a time and replaced by "...", so
                // the end of the path stays visible.
                text = str.Substring(a);
                if (a > 0)
                {
                    text = "..." + text;
                }
                width = TextRenderer.MeasureText(text, f).Width;
                ++a;
            } while (width > maxWidth && a < str.Length);
            actualWidth = width;
            return text;
        }

        /// <summary>
        /// Changes the selection index by the different items if no separator is hovered.
        /// </summary>
        /// <param name="sender">Object of type <seealso cref="ListBox"/>.</param>
        /// <param name="e"><seealso cref="MouseEventArgs"/>, which gives information about the mouse.</param>
        private void lstResults_MouseMove(object sender, MouseEventArgs e)
        {
            var location = lstResults.PointToClient(Cursor.Position);
            var idx = lstResults.IndexFromPoint(location);
            // Hovering a separator clears the selection, so headers can never be chosen.
            if (idx >= 0 && !(lstResults.Items[idx] as QuickSearch.SearchDataType).Type.HasFlag(QuickSearch.SearchType.Separator))
            {
                lstResults.SelectedIndex = idx;
                return;
            }
            lstResults.SelectedIndex = -1;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Close
                this.Close();
                return true;
            }
            else if (keyData == Keys.Return)
            {
                SelectCurrentItem();
                return true;
            }
            if (OnKeyEvent != null)
                OnKeyEvent(this, new KeyEventArgs(keyData));
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Opens the item by the current selected index.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event arguments.</param>
        private void lstResults_Click(object sender, EventArgs e)
        {
            QuickSearch.SearchDataType i = lstResults.SelectedItem as QuickSearch.SearchDataType;
            int selectedIndex = lstResults.SelectedIndex;
            if (i != null && !i.Type.HasFlag(QuickSearch.SearchType.Separator))
            {
                if (i.Type.HasFlag(QuickSearch.SearchType.More))
                {
                    // The More flag is removed to get the group key. This key must exist in
                    // _result.
                    var curType = i.Type & (~QuickSearch.SearchType.More);
                    _result[curType].MaxResults *= 2;
                    UpdateListView(selectedIndex);
                }
                else
                {
                    // The popup is closed before navigating, so focus can move to the opened
                    // document.
                    Close();
                    DteHelper.GotoLocation(i.URL, i.Location, false);
                }
            }
        }
    }
}

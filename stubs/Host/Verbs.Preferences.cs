// The verbs of the preferences: the V3S | Preferences dialog and its pages, settings export and
// import through it, the licence page, and the settings store and editor colours they change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using PrinoRia.ProjectPackage.Preferences;

namespace V3sHost
{
    public static partial class Verbs
    {
        /// <summary>
        /// preferences [ACTION...]: sends the V3S | Preferences command, then does what the user
        /// does in the dialog, in order. An ACTION is a page of the tree to click (basics,
        /// templates, vhdl.checks, vhdl.formatting, vhdl.naming, vhdl.coloring, verilog.…,
        /// license); NAME=VALUE sets a control of the page (see Set); a button's name clicks it;
        /// file=PATH is the file the user picks in the next file dialog; ok and cancel close the
        /// dialog (cancel when neither is given). Prints each page as it is left, then the stored
        /// settings and editor colours that changed.
        /// </summary>
        public static void Preferences(VsHost host, string[] args)
        {
            var stored = StoredSettings(host);
            // The colours in force: the dialog, too, reads them from the editor first if the
            // language service has not yet done so.
            if (V3sCore.Settings.ColorTable.Count == 0)
                host.Ui.Invoke(() => PrinoRia.VhdlLanguageService.Preferences.LoadColortable());
            var colours = V3sCore.Settings.ColorTable.ToDictionary(x => x.Name, x => DescribeColour(x.ToColorableItemInfo()));
            OpenPreferences(host, form =>
            {
                // The page the dialog opens on is printed unless the user goes to another first.
                bool print = args.Length == 0 || FindPage(form, args[0]) == null;
                foreach (var action in args.Concat(args.Any(a => a == "ok" || a == "cancel") ? new string[0] : new[] { "cancel" }))
                {
                    if ((action == "ok" || action == "cancel" || FindPage(form, action) != null) && print)
                        PrintPage(form);
                    print = true;
                    if (action.StartsWith("file="))
                        host.Dialogs.ChooseFile(action.Substring(5));
                    else if (FindPage(form, action) != null)
                        SelectPage(form, action);
                    else
                        Set(form, action == "ok" ? "btnOK" : action == "cancel" ? "btnCancel" : action);
                }
            });
            foreach (var kvp in StoredSettings(host).Where(x => !stored.TryGetValue(x.Key, out string old) || old != x.Value))
                Console.WriteLine("stored: " + kvp.Key + " = " + Shorten(kvp.Value));
            foreach (var kvp in host.FontsAndColors.Items.Where(x => !colours.TryGetValue(x.Key, out string old) || old != DescribeColour(x.Value)))
                Console.WriteLine("colour: " + kvp.Key + " = " + DescribeColour(kvp.Value));
        }

        /// <summary>
        /// withlicense LICENCEFILE|- DOCUMENT...: puts in force the licence that LICENCEFILE holds,
        /// as the licence page checks it (a file that is missing or unsigned gives a licence
        /// lacking every feature; - keeps the one in force), then opens the documents as "open"
        /// does, printing what the package logs of the product information window. When the
        /// package asks to open the licensing options (--answer=yes), the licence page is printed
        /// and cancelled. The stored licence settings stay as they are.
        /// </summary>
        public static void WithLicense(VsHost host, string[] args)
        {
            if (args[0] != "-")
                V3sCore.License = new Dravotro.Common.Licensing.License(Dravotro.Common.Licensing.LicenseOrigin.ExternalFile, args[0]);
            Console.WriteLine("license in force: " + V3sCore.License.Data.Type + ", " + (V3sCore.License.Valid ? "valid" : "not valid") + ", " + V3sCore.License.ErrorMessageStr.Replace(Environment.NewLine, " "));
            V3sCore.Log.Logger += (s, e) => { if (e.Message.StartsWith("Product information")) Console.WriteLine("log: " + e.Message); };
            host.Dialogs.Handle<FormPreferences>(form => { PrintPage(form); form.DialogResult = DialogResult.Cancel; });
            Open(host, args.Skip(1).ToArray());
        }

        /// <summary>
        /// Sends the V3S | Preferences command as the IDE does for the menu item; the user
        /// handles the dialog that it opens.
        /// </summary>
        public static void OpenPreferences(VsHost host, Action<FormPreferences> user)
        {
            Exception error = null;
            host.Dialogs.Handle<FormPreferences>(form =>
            {
                // What goes wrong in the dialog is reported to the caller, once it is closed.
                try { user(form); }
                catch (Exception ex) { error = ex; form.DialogResult = DialogResult.Cancel; }
            });
            host.Ui.Invoke(() =>
            {
                Guid group = V3sGuids.GuidV3sMenuCommands;
                Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(((IOleCommandTarget)host.MenuCommands).Exec(ref group, 0x70, 0, IntPtr.Zero, IntPtr.Zero));
            });
            if (error != null)
                throw new InvalidOperationException("in the preferences dialog: " + error.Message, error);
        }

        private static TreeNode FindPage(Form form, string name)
        {
            return ((TreeView)form.Controls.Find("tvGroups", true)[0]).Nodes.Find(name, true).FirstOrDefault();
        }

        /// <summary>
        /// Clicks the page's node in the tree.
        /// </summary>
        public static void SelectPage(Form form, string name)
        {
            ((TreeView)form.Controls.Find("tvGroups", true)[0]).SelectedNode = FindPage(form, name);
        }

        /// <summary>
        /// Sets a control of the shown page as the user does: NAME=VALUE for a check box (True or
        /// False), a combo or list box (the item's text), a text box (\n for a line break) or a
        /// number; NAME[ROW]=VALUE for the editable cell of a grid's row that shows ROW, or for
        /// the item ROW of a checked list box (True or False); NAME alone clicks a button.
        /// </summary>
        public static void Set(Form form, string action)
        {
            int eq = action.IndexOf('=');
            string name = eq < 0 ? action : action.Substring(0, eq), value = eq < 0 ? null : action.Substring(eq + 1), row = null;
            if (name.EndsWith("]"))
            {
                row = name.Substring(name.IndexOf('[') + 1).TrimEnd(']');
                name = name.Substring(0, name.IndexOf('['));
            }
            var control = form.Controls.Find(name, true).FirstOrDefault(c => c.Visible) ?? throw new ArgumentException("no control '" + name + "' on the page");
            switch (control)
            {
                case Button button:
                    button.PerformClick();
                    break;
                case CheckBox box:
                    box.Checked = bool.Parse(value);
                    break;
                case ComboBox box:
                    box.SelectedIndex = Item(box.FindStringExact(value), value);
                    break;
                case CheckedListBox list:
                    list.SetItemChecked(Item(list.FindStringExact(row), row), bool.Parse(value));
                    break;
                case ListBox list:
                    list.SelectedIndex = Item(list.FindStringExact(value), value);
                    break;
                case NumericUpDown number:
                    number.Value = decimal.Parse(value);
                    break;
                case DataGridView grid:
                    var cells = grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells.Cast<DataGridViewCell>().Any(c => c.ReadOnly && (string)c.Value == row)).Cells;
                    cells.Cast<DataGridViewCell>().First(c => !c.ReadOnly).Value = value;
                    break;
                case TextBoxBase text:
                    text.Text = value.Replace("\\n", Environment.NewLine);
                    break;
                default:
                    throw new ArgumentException("'" + name + "' is a " + control.GetType().Name);
            }
        }

        private static int Item(int index, string text)
        {
            return index >= 0 ? index : throw new ArgumentException("no item '" + text + "'");
        }

        /// <summary>
        /// The shown page, a line a control: its name and what it shows.
        /// </summary>
        public static IEnumerable<string> DescribePage(Form form)
        {
            var page = form.Controls.Find("pnlPage", true)[0].Controls.Cast<Control>().First(c => c.Visible);
            return Describe(page);
        }

        private static IEnumerable<string> Describe(Control parent)
        {
            foreach (Control c in parent.Controls.Cast<Control>().Where(c => c.Visible).OrderBy(c => c.Top).ThenBy(c => c.Left))
            {
                switch (c)
                {
                    case DataGridView grid:
                        foreach (DataGridViewRow row in grid.Rows)
                            yield return c.Name + ": " + string.Join(" | ", row.Cells.Cast<DataGridViewCell>().Select(x => x.Value));
                        break;
                    case CheckedListBox list:
                        for (int i = 0; i < list.Items.Count; i++)
                            yield return c.Name + "[" + list.Items[i] + "]: " + list.GetItemChecked(i);
                        break;
                    case ListBox list:
                        yield return c.Name + ": " + list.SelectedItem;
                        break;
                    case CheckBox box:
                        yield return c.Name + ": " + box.Checked;
                        break;
                    case NumericUpDown number:
                        yield return c.Name + ": " + number.Value;
                        break;
                    case Label _:
                    case TextBoxBase _:
                    case ComboBox _:
                        yield return c.Name + ": " + c.Text.Replace("\r", "").Replace("\n", "\\n");
                        break;
                    case Panel panel when panel.Controls.Count == 0:
                        yield return c.Name + ": " + panel.BackColor.Name;
                        break;
                    default:
                        foreach (var line in Describe(c))
                            yield return line;
                        break;
                }
            }
        }

        private static void PrintPage(Form form)
        {
            Console.WriteLine("page: " + form.Controls.Find("lblCaption", true)[0].Text);
            foreach (var line in DescribePage(form))
                Console.WriteLine("  " + Shorten(line));
        }

        private static string Shorten(string text)
        {
            text = (text ?? "").Replace("\r", "").Replace("\n", "\\n");
            return text.Length > 100 ? text.Substring(0, 100) + "…" : text;
        }

        /// <summary>
        /// The package's settings as the IDE's settings store holds them, by name.
        /// </summary>
        public static Dictionary<string, string> StoredSettings(VsHost host)
        {
            var manager = (IVsSettingsManager)host.GetService(typeof(SVsSettingsManager));
            manager.GetReadOnlySettingsStore((uint)__VsSettingsScope.SettingsScope_UserSettings, out IVsSettingsStore store);
            var result = new Dictionary<string, string>();
            foreach (var line in V3sCore.Settings.GetStoreAsString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = line.Substring(0, line.IndexOf(": "));
                if (store.GetString("V3sSettings", name, out string value) == 0)
                    result[name] = value;
            }
            return result;
        }

        /// <summary>
        /// An editor colour as the IDE keeps it: foreground and background (RGB, or auto) and
        /// whether it is bold.
        /// </summary>
        public static string DescribeColour(ColorableItemInfo info)
        {
            Func<uint, string> rgb = c => c == FontAndColorStorage.Automatic ? "auto" : (c & 0xFF).ToString("X2") + ((c >> 8) & 0xFF).ToString("X2") + ((c >> 16) & 0xFF).ToString("X2");
            return rgb(info.crForeground) + " on " + rgb(info.crBackground) + (((FONTFLAGS)info.dwFontFlags & FONTFLAGS.FF_BOLD) != 0 ? ", bold" : "");
        }
    }
}

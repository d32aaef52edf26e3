// The verb of the testbench generator: Solution Explorer's "Create Testbench" on a file node, with
// the user at the testbench dialog.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dravotro.Common;
using PrinoRia.ProjectPackage.ToolWindows;

namespace V3sHost
{
    public static partial class Verbs
    {
        /// <summary>
        /// testbench FILE.v3sproj NODE [name=NAME] [clock=PORT|none] [reset=PORT|none]: opens the
        /// file node (by captions) with a double-click, sends the testbench command (0x004) on it;
        /// the dialog shows what it offers, takes the values and is confirmed. Prints the
        /// testbench, the script, the project tree and the saved project file.
        /// </summary>
        public static void Testbench(VsHost host, string[] args)
        {
            var project = OpenProject(host, args[0]);
            var explorer = new SolutionExplorer(host, project);
            uint id = explorer.Find(args[1]);
            explorer.DoubleClick(id);
            host.Ide.Settle();
            host.Dialogs.Handle<CreateTestbench>(form =>
            {
                Console.WriteLine("dialog entities: " + string.Join(", ", Control<ComboBox>(form, "cboEntity").Items.Cast<object>()) + "; selected " + Control<ComboBox>(form, "cboEntity").SelectedItem
                    + "; name " + Control<TextBox>(form, "txtName").Text + ", clock " + Control<ComboBox>(form, "cboClock").SelectedItem + ", reset " + Control<ComboBox>(form, "cboReset").SelectedItem + ", folder " + Control<TextBox>(form, "txtLocation").Text);
                FillTestbenchDialog(form, args.Skip(2).Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(a => a[0], a => a[1]));
            });
            V3sCore.Log.Logger += (s, e) => { if (e.Priority >= PrinoRia.Debug.V3sLogEventArgs.LogPriority.Info) Console.WriteLine("log " + e.Priority + ": " + e.Message); };
            Console.WriteLine("create testbench on " + args[1] + ": " + HResult(explorer.Command(id, V3sGuids.GuidV3sCustomCommands, 0x004)));
            host.Ide.Settle();
            var folder = Path.Combine(Path.GetDirectoryName(host.Ui.Invoke(() => project.NodeFromItemId(id).Url)), V3sCore.Settings.Testbench.Location);
            foreach (var file in Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0])
            {
                Console.WriteLine("--- " + file);
                Console.WriteLine(File.ReadAllText(file).TrimEnd());
            }
            PrintTree(host, project);
            Save(host, project);
        }

        /// <summary>
        /// The user at the testbench dialog: name=NAME, clock=PORT or none, reset=PORT or none,
        /// then Create.
        /// </summary>
        public static void FillTestbenchDialog(CreateTestbench form, System.Collections.Generic.IDictionary<string, string> values)
        {
            if (values.TryGetValue("name", out var name))
                Control<TextBox>(form, "txtName").Text = name;
            foreach (var signal in new[] { "clock", "reset" })
            {
                if (!values.TryGetValue(signal, out var port))
                    continue;
                var check = Control<CheckBox>(form, signal == "clock" ? "chkClock" : "chkReset");
                check.Checked = port != "none";
                if (check.Checked)
                    Control<ComboBox>(form, signal == "clock" ? "cboClock" : "cboReset").SelectedItem = port;
            }
            Control<Button>(form, "btnCreate").PerformClick();
        }

        private static T Control<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();
    }
}

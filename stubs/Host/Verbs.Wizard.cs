// The new-project wizard as Visual Studio runs it from the project template: RunStarted with the
// replacement parameters and the automation object, the user's steps through the wizard's window,
// then ShouldAddProjectItem for each file of the template, and $items$ into the project file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TemplateWizard;

namespace V3sHost
{
    public static partial class Verbs
    {
        /// <summary>
        /// The files of the project template, which the wizard lets through or leaves out: the
        /// Hello World file and the five files of the sample project.
        /// </summary>
        public static readonly string[] TemplateFiles = { "hello.vhd", "clocking_lib.vhd", "spi_lib.vhd", "spi.vhd", "top.vhd", "uart.v" };

        /// <summary>
        /// What a run of the wizard gave: the summary page, $items$ (null when the wizard backed
        /// out), and the template files added.
        /// </summary>
        public class WizardRun
        {
            public string Summary = "";
            public bool FinishEnabled;
            public bool BackedOut;
            public string Items;
            public List<string> Added = new List<string>();
        }

        /// <summary>
        /// wizard DESTDIR NAME [empty|hello|sample|quartus FILE.qpf|ise FILE.xise|vivado FILE.xpr] [link|copy|auto]:
        /// makes a new project NAME in DESTDIR through the wizard, and prints its summary page, the
        /// $items$ and the template files added (the message boxes follow as dialogs).
        /// </summary>
        public static void Wizard(VsHost host, string[] args)
        {
            string kind = args.Length > 2 ? args[2] : "empty";
            bool import = kind == "quartus" || kind == "ise" || kind == "vivado";
            var run = RunWizard(host, args[0], args[1], kind, import ? args[3] : null, args.Length > (import ? 4 : 3) ? args[import ? 4 : 3] : "auto");
            Console.WriteLine(run.Summary.TrimEnd());
            if (run.BackedOut)
            {
                Console.WriteLine("backed out");
                return;
            }
            Console.WriteLine("$items$:");
            Console.WriteLine(run.Items.TrimEnd());
            foreach (var file in run.Added)
                Console.WriteLine("added: " + file);
        }

        /// <summary>
        /// Runs the wizard on the main thread as Visual Studio does, and plays the user: the
        /// project type, the project file and import type, then Finish (Cancel when Finish is
        /// disabled). The destination folder is made and given as Visual Studio gives it, in
        /// Windows form and ending in a backslash.
        /// </summary>
        public static WizardRun RunWizard(VsHost host, string destination, string name, string kind, string file, string import)
        {
            var run = new WizardRun();
            destination = Path.GetFullPath(destination);
            Directory.CreateDirectory(destination);
            var replacements = new Dictionary<string, string>
            {
                ["$projectname$"] = name,
                ["$safeprojectname$"] = name,
                ["$destinationdirectory$"] = destination.Replace('/', '\\').TrimEnd('\\') + "\\",
            };
            var wizard = (IWizard)Activator.CreateInstance(Type.GetType("ProjectWizard.ProjectWizard, ProjectWizard", true), true);

            host.Dialogs.Handle<Form>(form =>
            {
                Control Find(string control) => form.Controls.Find(control, true).Single();
                void Click(string button) => ((Button)Find(button)).PerformClick();
                if (Find("btnNext").Enabled)
                {
                    var type = new Dictionary<string, string> { ["empty"] = "rdoEmpty", ["hello"] = "rdoHelloWorld", ["sample"] = "rdoSample", ["quartus"] = "rdoAltera", ["ise"] = "rdoXilinx", ["vivado"] = "rdoXilinx" }[kind];
                    ((RadioButton)Find(type)).Checked = true;
                    Click("btnNext");
                    if (file != null)
                    {
                        Find("txtFile").Text = file.Length == 0 ? "" : Path.GetFullPath(file).Replace('/', '\\');
                        ((RadioButton)Find(new Dictionary<string, string> { ["auto"] = "rdoAutomatic", ["link"] = "rdoLinkAll", ["copy"] = "rdoCopyAll" }[import])).Checked = true;
                        Click("btnNext");
                    }
                }
                run.Summary = Find("txtSummary").Text;
                run.FinishEnabled = Find("btnFinish").Enabled;
                Click(run.FinishEnabled ? "btnFinish" : "btnCancel");
            });
            try
            {
                host.Ui.Invoke(() => wizard.RunStarted(host.Ide.Dte.Automation, replacements, WizardRunKind.AsNewProject, new object[0]));
            }
            catch (WizardBackoutException)
            {
                run.BackedOut = true;
                return run;
            }
            run.Items = replacements["$items$"];
            run.Added = TemplateFiles.Where(f => host.Ui.Invoke(() => wizard.ShouldAddProjectItem(f))).ToList();
            return run;
        }
    }
}

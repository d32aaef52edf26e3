// The new-project wizard as Visual Studio runs it from the project template
// (001_ProjectWizard/src/Template, built beside the wizard's assembly): RunStarted with the
// replacement parameters and the automation object, the user's steps through the wizard's window,
// then the template's project file written with its parameters and $items$ replaced, and each file
// of the template that ShouldAddProjectItem lets through copied beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.VisualStudio.TemplateWizard;

namespace V3sHost
{
    public static partial class Verbs
    {
        /// <summary>
        /// The project template, as the wizard's build puts it beside its assembly.
        /// </summary>
        public static readonly string Template = Path.Combine(Path.GetDirectoryName(typeof(Verbs).Assembly.Location), "Template", "V3SProject.vstemplate");

        /// <summary>
        /// What a run of the wizard gave: the summary page, $items$ (null when the wizard backed
        /// out), the project file written and the template files added.
        /// </summary>
        public class WizardRun
        {
            public string Summary = "";
            public bool FinishEnabled;
            public bool BackedOut;
            public string Items;
            public string ProjectFile;
            public List<string> Added = new List<string>();
        }

        /// <summary>
        /// wizard DESTDIR NAME [empty|hello|sample|quartus FILE.qpf|ise FILE.xise|vivado FILE.xpr] [link|copy|auto]:
        /// makes a new project NAME in DESTDIR through the wizard, and prints its summary page, the
        /// $items$, the project file written and the template files added (the message boxes follow
        /// as dialogs).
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
            Console.WriteLine("project file: " + run.ProjectFile);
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
            XNamespace ns = "http://schemas.microsoft.com/developer/vstemplate/2005";
            var template = XDocument.Load(Template);
            var extension = template.Descendants(ns + "WizardExtension").Single();
            var wizard = (IWizard)Activator.CreateInstance(Type.GetType(extension.Element(ns + "FullClassName").Value + ", " + extension.Element(ns + "Assembly").Value, true), true);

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
            var project = template.Descendants(ns + "Project").Single();
            var text = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Template), project.Attribute("File").Value));
            run.ProjectFile = Path.Combine(destination, name + Path.GetExtension(project.Attribute("File").Value));
            File.WriteAllText(run.ProjectFile, replacements.Aggregate(text, (t, p) => t.Replace(p.Key, p.Value)));
            run.Added = project.Elements(ns + "ProjectItem").Select(i => i.Value).Where(f => host.Ui.Invoke(() => wizard.ShouldAddProjectItem(f))).ToList();
            run.Added.ForEach(f => File.Copy(Path.Combine(Path.GetDirectoryName(Template), f), Path.Combine(destination, f), true));
            return run;
        }
    }
}

/*
 * Generates a VHDL testbench and a matching simulator command script (.do) for a chosen entity,
 * both written to a configurable folder. ShowCreateTestbenchDialog works out a default entity and
 * opens the dialog. CreateTestbench then builds VHDL fragments with the GetVhdl* helpers and puts
 * them into the placeholders of the testbench template. It also collects the entity's source
 * dependencies recursively through use clauses and instances and writes the library, compile, load
 * and wave commands. After both files are written, the VHDL is reformatted through the editor
 * source and can be added to the active project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ionic.Zip;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Dravotro.Common.MPF;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using PrinoRia.LanguagePackage;
using PrinoRia.LanguagePackage.VHDL.Parser;
using PrinoRia.ProjectPackage;
using PrinoRia.ProjectPackage.Preferences;
using PrinoRia.ProjectPackage.ToolWindows;

namespace Dravotro.Core.Types
{
  public class V3sCreateTestbench
  {
    /// <summary>
    /// When no symbol is passed in, this falls back to the first entity in the active document's
    /// parsed scope tree. Files are created only when the dialog returns DialogResult.Yes, using
    /// the name, entity, clock and reset chosen there.
    /// </summary>
    public static void ShowCreateTestbenchDialog(VhdlSymbolBase sym)
    {
      if ((!(sym is SymbolEntity)) && sym is SymbolInstance)
      {
        var instance = sym as SymbolInstance;
        instance.GetCorrespondingEntity();
      }

      if (sym == null)
      {
        var path = V3sCore.VsDTE.ActiveDocument?.FullName;
        VhdlFileScope fsc;
        if (!string.IsNullOrEmpty(path))
        {
          if (V3sCore.ScopeTreeManager.TryGetFileScope(path, out fsc))
          {
            sym = fsc.Tree?.Root.GetAllChildrenRecursive().Where((VhdlSymbolBase child) => child.TypeId == SymbolTypeID.Entity).FirstOrDefault();
          }
        }
      }

      var dlg = new CreateTestbench(DteHelper.GetMainWindowWrapper(), sym);
      if (dlg.ShowDialog() == DialogResult.Yes)
      {
        CreateTestbench(dlg.TestbenchName, dlg.TestbenchEntity, dlg.TestbenchClockSig, dlg.TestbenchResetSig);
      }
    }

    /// <summary>
    /// Groups the packages by lowercase library name and writes a library clause plus one use
    /// clause per package. For example, ieee.std_logic_1164 and ieee.numeric_std give "library
    /// ieee;", "use ieee.std_logic_1164.all;" and "use ieee.numeric_std.all;".
    /// </summary>
    private static string GetVhdlLibraries(SymbolEntity entity)
    {
      var sw_vhd = new StringBuilder();
      var entityPkgs = GetEntityPackages(entity);
      bool foundEntityLib = false;

      entityPkgs.GroupBy(type => type.Library.Lower).ForEach(group =>
      {
        sw_vhd.AppendLine("library " + group.Key + ";");
        group.ForEach(it => sw_vhd.AppendLine($"use {group.Key}.{it.Name}.all;"));
        sw_vhd.AppendLine();
        if (group.Key == entity.Library.Lower)
        {
          foundEntityLib = true;
        }
      });

      // The DUT is instantiated as "entity <library>.<name>", so its library must be declared
      // unless it is work, which VHDL makes visible implicitly.
      if (!foundEntityLib && entity.Library.Lower != "work")
      {
        sw_vhd.AppendLine($"library {entity.Library};");
        sw_vhd.AppendLine();
      }

      return sw_vhd.ToString();
    }

    /// <summary>
    /// Generics become constants, and each port becomes a signal with the same name and type.
    /// CLK_PERIOD and RST_HOLD_DURATION are emitted under the same null checks that GetVhdlClock
    /// and GetVhdlReset use, because those processes refer to the constants.
    /// </summary>
    private static string GetVhdlSignals(SymbolEntity entity, VhdlSymbolBase clock, VhdlSymbolBase reset, string clk_period, string rst_period)
    {
      var sw_vhd = new StringBuilder();

      var lstGeneric = GetEntityGenerics(entity);
      if (lstGeneric.Count > 0)
      {
        // A generic with no default gets 0, so "WIDTH: natural" becomes "constant WIDTH: natural
        // := 0;".
        lstGeneric.ForEach(it => sw_vhd.AppendLine($"constant {it.Name}: {it.Type} := {(it.DefaultValue.IsEmpty() ? "0" : it.DefaultValue)};"));
        sw_vhd.AppendLine();
      }

      if (clock != null)
      {
        sw_vhd.AppendLine("constant CLK_PERIOD: time := " + clk_period + ";");
      }

      if (reset != null)
      {
        sw_vhd.AppendLine("constant RST_HOLD_DURATION: time := " + rst_period + ";");
      }

      var lstPorts = GetEntityPorts(entity);
      lstPorts.ForEach(it => sw_vhd.AppendLine($"signal {it.Name}: {it.Type};"));

      return sw_vhd.ToString();
    }

    /// <summary>
    /// Uses direct entity instantiation, so no component declaration is needed in the testbench.
    /// The port and generic body comes from the shared instance snippet.
    /// </summary>
    private static string GetVhdlDut(SymbolEntity entity, string tb_inst_name)
    {
      var sw_vhd = new StringBuilder();

      sw_vhd.AppendLine($"{tb_inst_name}: entity {entity.Library}.{entity.Name}");
      sw_vhd.Append(SnippetFuncInstanceBody.CreateInstanceBody(entity, 0, true));

      return sw_vhd.ToString();
    }

    /// <summary>
    /// The process suspends forever straight away and leaves its body for the user's stimuli.
    /// </summary>
    private static string GetVhdlStimuli()
    {
      var sw_vhd = new StringBuilder();

      sw_vhd.AppendLine("stimuli_p: process is");
      sw_vhd.AppendLine("begin");
      sw_vhd.AppendLine("wait;");
      sw_vhd.AppendLine("end process;");

      return sw_vhd.ToString();
    }

    /// <summary>
    /// Each half period sets the clock, so CLK_PERIOD = 10 ns gives 5 ns low and then 5 ns high,
    /// repeating. Without a clock this returns an empty string, so the $clock$ placeholder
    /// disappears.
    /// </summary>
    private static string GetVhdlClock(VhdlSymbolBase clock)
    {
      if (clock != null)
      {
        var sw_vhd = new StringBuilder();

        sw_vhd.AppendLine("clock_p: process is");
        sw_vhd.AppendLine("begin");
        sw_vhd.AppendLine($"{clock.Name} <= '0';");
        sw_vhd.AppendLine("wait for CLK_PERIOD / 2;");
        sw_vhd.AppendLine($"{clock.Name} <= '1';");
        sw_vhd.AppendLine("wait for CLK_PERIOD / 2;");
        sw_vhd.AppendLine("end process;");

        return sw_vhd.ToString();
      }

      return "";
    }

    /// <summary>
    /// Asserts reset ('0' when active low, '1' otherwise) for RST_HOLD_DURATION. It can wait for a
    /// rising edge of the named clock before releasing reset, then stops for good.
    /// </summary>
    private static string GetVhdlReset(VhdlSymbolBase reset, bool activeLow, bool deassertSync, string clock)
    {
      if (reset != null)
      {
        var sw_vhd = new StringBuilder();

        sw_vhd.AppendLine("reset_p: process is");
        sw_vhd.AppendLine("begin");
        sw_vhd.AppendLine($"{reset.Name} <= " + (activeLow ? "'0'" : "'1'") + ";");
        sw_vhd.AppendLine("wait for RST_HOLD_DURATION;");
        if (deassertSync)
        {
          sw_vhd.AppendLine("wait until rising_edge(" + clock + ");");
        }
        sw_vhd.AppendLine($"{reset.Name} <= " + (activeLow ? "'1'" : "'0'") + ";");
        sw_vhd.AppendLine("wait;");
        sw_vhd.AppendLine("end process;");
        sw_vhd.AppendLine();

        return sw_vhd.ToString();
      }

      return "";
    }

    /// <summary>
    /// One node per instance, linked to its enclosing instance, used to build the hierarchical
    /// paths for the wave window.
    /// </summary>
    class TestbenchHierarchy
    {
      public SymbolInstance Self { get; private set; }
      public TestbenchHierarchy Parent { get; private set; }

      public TestbenchHierarchy(SymbolInstance self, TestbenchHierarchy parent)
      {
        this.Self = self;
        this.Parent = parent;
      }

      /// <summary>
      /// Prepends each ancestor's label. A root labelled top_inst with a child u1 gives
      /// "/top_inst/u1/".
      /// </summary>
      public string GetHierarchy()
      {
        var hierarchy = Self.Label.Name + "/";

        var parent = this;
        while ((parent = parent.Parent) != null)
        {
          hierarchy = parent.Self.Label.Name + "/" + hierarchy;
        }

        return "/" + hierarchy;
      }
    }

    private static void CreateTestbench(string name, SymbolEntity entity, VhdlSymbolBase clock, VhdlSymbolBase reset)
    {
      var cfg = V3sCore.Settings.Testbench;

      if (entity == null || string.IsNullOrEmpty(name))
      {
        V3sCore.Log.WriteError("CreateTestbench(): Invalid arguments (entity or name are invalid).");
        return;
      }

      // An empty Location uses the entity's folder, a relative one is resolved against that
      // folder, and a rooted one is used as is.
      string dir = "";
      if (string.IsNullOrEmpty(cfg.Location))
      {
        dir = Path.GetDirectoryName(entity.FullPath);
      }
      else
      {
        if (!Path.IsPathRooted(cfg.Location))
        {
          dir = Path.Combine(Path.GetDirectoryName(entity.FullPath), cfg.Location);
        }
        else if (Path.IsPathRooted(cfg.Location))
        {
          dir = cfg.Location;
        }
      }
      // Forces exactly one trailing backslash, so the later string concatenations with the name
      // and extension form valid paths.
      // Mono seam: the separator of the platform, since the paths below are also compared and made relative.
      dir = (dir.TrimEnd('/', '\\') + Path.DirectorySeparatorChar);
      Directory.CreateDirectory(dir);

      // After trimming and appending one separator, a length of 1 means nothing but separators was
      // left.
      if (dir.Length <= 1)
      {
        V3sCore.Log.WriteError("CreateTestbench(): path could not be determined!");
        return;
      }

      var tb_vhd = dir + name + ".vhd";
      var tb_do = dir + name + ".do";
      var tb_inst_name = entity.Name + "_inst";
      var sw_sim = new StringBuilder();

      if (File.Exists(tb_vhd) || File.Exists(tb_do))
      {
        if (ShellHelper.ShowMessageBox("Overwrite Files?", $"Shall existing files be overwritten?\n{tb_vhd}\n{tb_do}", MessageBoxIcon.Question, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
        {
          V3sCore.Log.WriteInfo("CreateTestbench(): User cancelled, existing files shall not be overwritten!");
          return;
        }
      }

      // Trailing line breaks are trimmed so that each placeholder line in the template does not
      // gain extra blank lines.
      var vhdlLibraries = GetVhdlLibraries(entity).TrimEnd('\r', '\n');
      var vhdlEntityName = name;
      // half is false here, so the configured text is only normalised to "<number> <unit>".
      var vhdlSignals = GetVhdlSignals(entity, clock, reset, GetPeriod(cfg.ClockPeriod, false), GetPeriod(cfg.ResetPeriod, false)).TrimEnd('\r', '\n');
      var vhdlStimuli = GetVhdlStimuli().TrimEnd('\r', '\n');
      var vhdlDut = GetVhdlDut(entity, tb_inst_name).TrimEnd('\r', '\n');
      var vhdlClock = GetVhdlClock(clock).TrimEnd('\r', '\n');
      var vhdlReset = GetVhdlReset(reset, cfg.ResetActiveLow, cfg.ResetDeassertSync, clock?.Name ?? "").TrimEnd('\r', '\n');

      // Each placeholder is replaced with one fragment. A placeholder missing from the template
      // just leaves that fragment unused.
      var sw_vhd = V3sCore.Settings.General.GetTemplate(TemplateTypes.Testbench);
      sw_vhd = sw_vhd.Replace("$entity$", vhdlEntityName);
      sw_vhd = sw_vhd.Replace("$libraries$", vhdlLibraries);
      sw_vhd = sw_vhd.Replace("$signals$", vhdlSignals);
      sw_vhd = sw_vhd.Replace("$stimuli$", vhdlStimuli);
      sw_vhd = sw_vhd.Replace("$dut$", vhdlDut);
      sw_vhd = sw_vhd.Replace("$clock$", vhdlClock);
      sw_vhd = sw_vhd.Replace("$reset$", vhdlReset);

      // Dependencies come first, then the entity's own file, then the testbench in work, so the
      // vcom order compiles every file after the files it needs.
      var all_files = ProcessReferencedFile(entity.FullPath, new List<string>());
      var files = new List<DravotroFileHandler>();
      foreach (var f in all_files)
      {
        DravotroFileHandler entry;
        if (V3sCore.ScopeTreeManager.TryGetFile(f, out entry))
        {
          if (!entry.IsDravotroLibraryFile)
          {
            files.AddDistinct(entry);
          }
        }
      }
      files.Add(V3sCore.ScopeTreeManager.GetFile(entity.FullPath));
      files.Add(new DravotroFileHandler(HdlLanguageType.Vhdl, tb_vhd, "work"));

      var libs = new List<string>();
      // Libraries are listed in first-seen order and then reversed. Each one other than work is
      // created and mapped with vmap onto the work directory.
      files.ForEach(fs => libs.AddDistinct(fs.Library));
      libs.Reverse();
      libs.ForEach(it =>
      {
        sw_sim.AppendLine("vlib " + it);
        if (it.ToLowerFast() != "work")
        {
          sw_sim.AppendLine("vmap " + it + " work");
        }
      });
      sw_sim.AppendLine();

      files.ForEach(it =>
      {
        // Paths are made relative to the output folder and use forward slashes, because the script
        // lives next to them. -2008 is added only when the setting asks for it.
        var relative = FileSysHelper.GetRelativePath(it.FullPath, dir).Replace('\\', '/');
        var v2008 = cfg.MsUseVhdl2008 ? "-2008 " : "";
        sw_sim.AppendLine("vcom " + v2008 + "\"" + relative + "\"");
      });
      sw_sim.AppendLine();

      // Loads the testbench top, whose entity name is the same name placed into $entity$.
      sw_sim.AppendLine("vsim " + name);
      sw_sim.AppendLine();

      // The synthetic root instance carries the DUT label (<entity>_inst), so the wave paths start
      // at the DUT inside the testbench. Distinct below is needed because GetInstances returns
      // each node twice.
      var instances = GetInstances(new TestbenchHierarchy(new SymbolInstance(entity.Location, new SymbolLabel(entity.Location, tb_inst_name, null), entity.Name, "", SymbolInstance.InstanceType.Entity, null), null), entity, 1, cfg.MsAddWaveDepth);
      sw_sim.AppendLine("add wave *");
      sw_sim.AppendLine("add wave -divider");
      foreach (var h in instances.Select(it => it.GetHierarchy()).Distinct())
      {
        sw_sim.AppendLine("add wave " + h + "*");
        sw_sim.AppendLine("add wave -divider");
      }
      sw_sim.AppendLine();

      sw_sim.AppendLine("run -all");
      // Any write failure is logged and stops the method before reformatting or project changes.
      try
      {
        File.WriteAllText(tb_vhd, sw_vhd.ToString());
        File.WriteAllText(tb_do, sw_sim.ToString());
      }
      catch
      {
        V3sCore.Log.WriteError("CreateTestbench(): Could not create files at location '" + dir + "'!");
        return;
      }

      // Reformat the created file
      var src2 = V3sCore.Lang.GetOrCreateSource(tb_vhd);
      src2.SetText(sw_vhd.ToString());
      TextSpan tp = new TextSpan();
      tp.iEndLine = src2.GetLineCount() - 1;  // Last line
      src2.ReformatSpan(null, tp);
      src2.SaveToFile();

      // The file is added only if the project does not already contain it. A file inside the
      // project folder goes under its folder node, and one outside is added at the project root.
      // FileNode gets the inverse of isInProjectDir.
      if (cfg.AddToProject)
      {
        var project = DteHelper.GetActiveProject().Object as V3sProjectNode;
        if (project.FindChild(tb_vhd, false) == null)
        {
          var newfileElement = project.AddFileToMsBuild(tb_vhd);
          var projPath = Path.GetDirectoryName(project.Url); // Project directory
          var fileDir = Path.GetDirectoryName(newfileElement.GetFullPathForElement());
          var isInProjectDir = FileSysHelper.IsSubfolderOf(fileDir, projPath);

          var fileNode = new FileNode(project, newfileElement, !isInProjectDir);
          if (isInProjectDir)
          {
            var childParent = project.GetItemParentNode(fileNode.ItemNode?.Item);
            childParent.AddChild(fileNode);
          }
          else
          {
            project.AddChild(fileNode);
          }
        }
      }

    }

    /// <summary>
    /// A max_level of 0 or less returns nothing. Otherwise the node itself is added, and while
    /// level &lt; max_level the instances of the architecture are added and then recursed into.
    /// Each recursive call adds its node again, so a node appears twice. For example, with
    /// max_level 2 you get the DUT plus each instance in its first architecture.
    /// </summary>
    private static List<TestbenchHierarchy> GetInstances(TestbenchHierarchy parent, VhdlSymbolBase root, int level, int max_level)
    {
      var ret = new List<TestbenchHierarchy>();

      if (max_level == 0)
      {
        return ret;
      }

      if (max_level >= 1)
      {
        ret.Add(parent);
      }

      if (level < max_level)
      {
        SymbolArchitecture arch = null;

        if (root.TypeId == SymbolTypeID.Entity)
        {
          arch = (root as SymbolEntity).GetCorrespondingArchitectures().FirstOrDefault() as SymbolArchitecture;
        }
        else if (root.TypeId == SymbolTypeID.Instance)
        {
          arch = (root as SymbolInstance).GetCorrespondingArchitecture();
        }

        if (arch != null)
        {
          arch.Children.Where(it => it.TypeId == SymbolTypeID.Instance).Select(it => it as SymbolInstance).ForEach(it =>
          {
            var cur = new TestbenchHierarchy(it, parent);
            ret.Add(cur);
            ret.AddRange(GetInstances(cur, it, level + 1, max_level));
          });
        }
      }

      return ret;
    }

    /// <summary>
    /// The shared handled list stops cycles and repeat visits. Each file's dependencies are placed
    /// before the file itself, and Distinct keeps the first occurrence. If A uses B and B uses C,
    /// the result for A is [C, B], and A itself is not included.
    /// </summary>
    private static List<string> ProcessReferencedFile(string file, List<string> handled)
    {
      var ret = new List<string>();

      if (!handled.Contains(file))
      {
        handled.Add(file);

        var ref_files = GetReferencedFiles(file);

        ref_files.ForEach(it => ret.AddRange(ProcessReferencedFile(it, handled)));
        ret.AddRange(ref_files);

        ret = ret.Distinct().Where(it => it != null).ToList();
      }

      return ret;
    }

    /// <summary>
    /// For use clauses this collects the package head and body files; for instances, the entity and
    /// architecture files. Empty paths, unknown files and files flagged as library files are
    /// dropped.
    /// </summary>
    private static List<string> GetReferencedFiles(string file)
    {
      var ret = new List<string>();

      if (V3sCore.ScopeTreeManager.TryGetFile(file, out var res))
      {
        var fs = res.FileScope as VhdlFileScope;
        foreach (var s in new VhdlSymbolList(fs.Tree?.Root.GetAllChildrenRecursive().Where(it => it.TypeId.MatchesAnyOf(SymbolTypeID.UseClause, SymbolTypeID.Instance))))
        {
          if (s is SymbolUseClause)
          {
            (s as SymbolUseClause).AllClauses.ForEach(it =>
            {
              ret.AddDistinct(it.GetCorrespondingPackageHead()?.FullPath);
              ret.AddDistinct(it.GetCorrespondingPackageBody()?.FullPath);
            });
          }
          else if (s is SymbolInstance)
          {
            var inst = s as SymbolInstance;
            ret.AddDistinct(inst.GetCorrespondingEntity()?.FullPath);
            ret.AddDistinct(inst.GetCorrespondingArchitecture()?.FullPath);
          }
        }
      }

      return ret.Where(it => !string.IsNullOrEmpty(it) && V3sCore.ScopeTreeManager.TryGetFile(it, out var fsres) && (!fsres.IsDravotroLibraryFile)).ToList();
    }

    /// <summary>
    /// Splits the leading digits from the unit, so "10ns" gives "10 ns", or "5 ns" when half is
    /// set. A string with no digits first, one made only of digits, or a number too large for int
    /// makes the parse fail and gives "0 ns".
    /// </summary>
    private static string GetPeriod(string val, bool half)
    {
      var divider = 0;
      for (var i = 0; i < val.Length; i++)
      {
        if (!char.IsDigit(val[i]))
        {
          divider = i;
          break;
        }
      }

      try
      {
        var value = int.Parse(val.Substring(0, divider));
        if (half)
        {
          value /= 2;
        }
        return value.ToString() + " " + val.Substring(divider);
      }
      catch
      {
      }

      return "0 ns";
    }

    private static List<SymbolSignal> GetEntityPorts(SymbolEntity entity)
    {
      // Keeps only signal children whose category is a port, in the order the entity declares
      // them.
      return entity.Children.Where(child => child.TypeId == SymbolTypeID.Signal && (child as SymbolSignal).Category.IsPort()).Select(child => child as SymbolSignal).ToList();
    }

    private static List<SymbolSignal> GetEntityGenerics(SymbolEntity entity)
    {
      return entity.Children.Where(child => child.TypeId == SymbolTypeID.Signal && child.IsGeneric).Select(child => child as SymbolSignal).ToList();
    }

    /// <summary>
    /// Takes the packages that declare the types of ports and generics, skipping std.standard
    /// because it is always visible, and sorts them by library. ieee.numeric_std and std.textio are
    /// then appended when they resolve in the entity's scope.
    /// </summary>
    private static List<SymbolPackage> GetEntityPackages(SymbolEntity entity)
    {
      var ret = new List<SymbolPackage>();
      ret = entity.Children.Where(child => child.TypeId == SymbolTypeID.Signal && (child as SymbolSignal).IsPortOrGeneric()).Select(child => (child as SymbolSignal).GetCorrespondingType()).Where(type => type?.Parent?.TypeId == SymbolTypeID.Package).Select(type => type.Parent as SymbolPackage).Where(pkg => (pkg.Name.Lower != "standard") || (pkg.Library.Lower != "std")).Distinct().OrderBy(type => type.Library.Lower).ToList();
      var pkg1 = VhdlSymbolProcessor.ResolveSelectedName(entity.Scope, "ieee.numeric_std").LastOrDefault() as SymbolPackage;
      if (pkg1 != null)
      {
        ret.AddDistinct(pkg1);
      }
      var pkg2 = VhdlSymbolProcessor.ResolveSelectedName(entity.Scope, "std.textio").LastOrDefault() as SymbolPackage;
      if (pkg2 != null)
      {
        ret.AddDistinct(pkg2);
      }
      return ret;
    }
  }
}

namespace ProjectWizard.Source.Creators
{
  using System;
  using System.IO;
  using System.Linq;
  using System.Xml;
  using System.Xml.XPath;
  using global::ProjectWizard.Source.Forms;
  using PrinoRia.ProjectPackage.Preferences;

  /// <summary>
  /// Create a project based on an existing Xilinx ISE (.ise, .xise) or Vivado (.xpr) project.
  /// </summary>
  class XilinxCreator : ProjectCreator
  {
    /// <summary>
    /// Name of the .xpr or .xise file.
    /// </summary>
    string _filename;

    /// <summary>Gets a value indicating whether the project can be created from a template.</summary>
    /// <value><c>true</c> if this instance is from template; otherwise, <c>false</c>.</value>
    public override bool IsFromTemplate { get { return false; } }

    /// <summary>
    /// Initializes a new instance of the <see cref="XilinxCreator"/> class.
    /// </summary>
    /// <param name="filename">The name of the .xpr or .xise file.</param>
    /// <param name="projectFolder">The project folder.</param>
    /// <param name="import">Type of the import.</param>
    public XilinxCreator(string filename, string projectFolder, ImportType import)
      : base(projectFolder, import)
    {
      _filename = filename;

      String _extension = Path.GetExtension(filename).ToLower();

      if (!File.Exists(_filename))
      {
        Fail("The specified file does not exist.");
        return;
      }

      if (_extension == ".xise")
      {
        AddFile(filename, "", ContentTypeProperty.ProjectFile);
        ProcessXISE(_filename);
      }
      else if (_extension == ".xpr")
      {
        AddFile(filename, "", ContentTypeProperty.ProjectFile);
        ProcessXPR(_filename);
      }
      else
      {
        Fail("The file provided is neither an .xise, nor an .xpr file.");
        return;
      }
      PostProcess();
      return;
    }

    /// <summary>
    /// Processes a Xilinx ISE project.
    /// </summary>
    /// <param name="filename">The name of the project file.</param>
    private void ProcessXISE(string filename)
    {
      String _folder = Path.GetDirectoryName(filename);

      XmlDocument _doc = new XmlDocument();
      // With no resolver, external entities and DTDs referenced by the .xise file are not fetched.
      _doc.XmlResolver = null;
      _doc.Load(filename);
      XPathNavigator _navigator = _doc.CreateNavigator();
      XmlNamespaceManager _manager = new XmlNamespaceManager(_doc.NameTable);
      _manager.AddNamespace("xil_pn", "http://www.xilinx.com/XMLSchema");

      XPathNodeIterator _iterator = _navigator.Select("/xil_pn:project/xil_pn:properties/xil_pn:property[@xil_pn:name='Implementation Top']/@xil_pn:value", _manager);
      if (_iterator == null || _iterator.Count == 0)
      {
        Warnings.Add("Couldn't find top-level entity.");
        TopLevelEntity = "";
      }
      else if (_iterator.Count == 1)
      {
        // The value is split on '|' with empty parts removed. Exactly three parts are expected,
        // and the middle one is taken as the entity name.
        String[] _toplevel_entity_components = _iterator.First().Value.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        if (_toplevel_entity_components.Length == 3)
        {
          TopLevelEntity = _toplevel_entity_components[1];
        }
        else
        {
          TopLevelEntity = "";
          Warnings.Add("Unexpected format in .xise file of <property xil_pn:name=\"Implementation Top\"> in attriubte xil_pn:value.");
        }
      }
      else
      {
        // When there are several matches, the raw first value is used without the '|' split
        // applied above.
        TopLevelEntity = _iterator.First().Value;
        Warnings.Add("Found more that one top-level entity. Module '" + TopLevelEntity + "' is used.");
      }

      _iterator = _navigator.Select("/xil_pn:project/xil_pn:files/xil_pn:file", _manager);

      foreach (XPathNavigator _node in _iterator)
      {
        ContentTypeProperty _type = ContentTypeProperty.Undefined;
        string _path = "";
        string _lib = "";
        try
        {
          // SelectSingleNode returns null when the type attribute is missing, and the resulting
          // exception is caught below so that only this entry is skipped.
          switch (_node.SelectSingleNode("@xil_pn:type", _manager).Value)
          {
            case "FILE_VHDL": _type = ContentTypeProperty.Vhdl; break;
            case "FILE_VERILOG": _type = ContentTypeProperty.Verilog; break;
          }

          if (_type != ContentTypeProperty.Undefined)
          {
            _path = _node.SelectSingleNode("@xil_pn:name", _manager).Value;
            XPathNavigator _nav = _node.SelectSingleNode("xil_pn:library/@xil_pn:name", _manager);
            if (_nav != null)
            {
              _lib = _nav.Value;
            }

            // Relative paths are resolved against the .xise folder; rooted paths are kept as they
            // are.
            if (!Path.IsPathRooted(_path))
            {
              _path = ProcessXiseFolder(Path.Combine(_folder, _path));
            }
            AddFile(_path, _lib, _type, false);
          }
        }
        catch (Exception )
        {
          // Entries without the expected attributes are skipped.
        }
      }

    }

    /// <summary>
    /// Processes a (newer) .xpr Vivado project
    /// </summary>
    /// <param name="filename">The File.</param>
    private void ProcessXPR(string filename)
    {
      String _basename = Path.GetFileNameWithoutExtension(filename);

      /* Project, source and simulation folders, used to resolve $PPRDIR, $PSRCDIR and $PSIMDIR */
      String _prj_folder = ProcessXprFolder(Path.GetDirectoryName(filename));
      // The .srcs and .sim folders are derived from the project name. For example, "C:\p\top.xpr"
      // gives "C:\p\top.srcs" and "C:\p\top.sim".
      String _src_folder = ProcessXprFolder(Path.Combine(_prj_folder, _basename + ".srcs"));
      String _sim_folder = ProcessXprFolder(Path.Combine(_prj_folder, _basename + ".sim"));

      XmlReaderSettings _settings = new XmlReaderSettings();
      // DTDs are parsed, but with no resolver nothing external is loaded.
      _settings.DtdProcessing = DtdProcessing.Parse;
      _settings.XmlResolver = null;
      XPathDocument _doc;
      using (XmlReader _reader = XmlReader.Create(filename, _settings))
      {
        _doc = new XPathDocument(_reader);
      }
      XPathNavigator _navigator = _doc.CreateNavigator();
      XPathNodeIterator _iterator = _navigator.Select("/Project/FileSets/FileSet[@Type='DesignSrcs']/Config/Option[@Name='TopModule']/@Val");
      if (_iterator == null || _iterator.Count == 0)
      {
        Warnings.Add("Couldn't find top-level entity.");
        TopLevelEntity = "";
      }
      else if (_iterator.Count == 1)
      {
        TopLevelEntity = _iterator.First().Value;
      }
      else
      {
        TopLevelEntity = _iterator.First().Value;
        Warnings.Add("Found more that one top-level entity. Module '" + TopLevelEntity + "' is used.");
      }

      /* Process <FileSet Type="DesignSrcs" ...> (Code_type = 0) */
      XPathNavigator _node = _navigator.SelectSingleNode("/Project/FileSets/FileSet[@Type='DesignSrcs']/@RelSrcDir");

      // When the file set has no RelSrcDir, relative file paths are combined with "" and so stay
      // relative.
      String _rel_folder = (_node != null) ? ProcessXprFolder(_node.Value, _prj_folder, _src_folder, _sim_folder) : "" ;
      _iterator = _navigator.Select("/Project/FileSets/FileSet[@Type='DesignSrcs']/File");


      // Design sources are processed before simulation sources. The code_type ends up in each
      // file's Flags.
      ProcessXprFiles(_rel_folder, _prj_folder, _src_folder, _sim_folder, 0, _iterator);

      /* Process <FileSet Type="SimulationSrcs" ...> (Code_type = 1) */
      _node = _navigator.SelectSingleNode("/Project/FileSets/FileSet[@Type='SimulationSrcs']/@RelSrcDir");
      _rel_folder = (_node != null) ? ProcessXprFolder(_node.Value, _prj_folder, _src_folder, _sim_folder) : "";
      _iterator = _navigator.Select("/Project/FileSets/FileSet[@Type='SimulationSrcs']/File");

      ProcessXprFiles(_rel_folder, _prj_folder, _src_folder, _sim_folder, 1, _iterator);
      return;
    }

    /// <summary>
    /// Processes the specified file set (FileSet element in .xpr file).
    /// </summary>
    /// <param name="rel_folder">The rel_folder.</param>
    /// <param name="prj_folder">The prj_folder.</param>
    /// <param name="src_folder">The src_folder.</param>
    /// <param name="sim_folder">The sim_folder.</param>
    /// <param name="code_type">Type of the code. 0 = Synthesis, 1 Simulation.</param>
    /// <param name="nodes">The nodes.</param>
    private void ProcessXprFiles(string rel_folder, string prj_folder, string src_folder, string sim_folder, int code_type, XPathNodeIterator nodes)
    {
      foreach (XPathNavigator _node in nodes)
      {
        ContentTypeProperty _type = ContentTypeProperty.Undefined;
        string _lib = "";
        string _path = _node.GetAttribute("Path", "");

        if (!string.IsNullOrEmpty(_path))
        {
          _path = ProcessXprFolder(_path, prj_folder, src_folder, sim_folder);

          if (!Path.IsPathRooted(_path))
          {
            _path = Path.Combine(rel_folder, _path);
          }

          string _extension = Path.GetExtension(_path);
          V3sFileExtensions _extensions = new V3sFileExtensions();

          // In .xpr files the type comes from the file extension rather than an attribute. Files
          // whose extension is not recognised are skipped.
          if (_extensions.IsVerilogExtension(_extension)) _type = ContentTypeProperty.Verilog;
          else if (_extensions.IsVhdlExtension(_extension)) _type = ContentTypeProperty.Vhdl;

          XPathNavigator _knoten = _node.SelectSingleNode("FileInfo/Attr[@Name='Library']/@Val");
          if (_knoten != null)
          {
            _lib = _knoten.Value;
          }
          if (_type != ContentTypeProperty.Undefined)
          {
            // Flags records which file set the file came from: 0 for design sources, 1 for
            // simulation sources.
            AddFile(_path, _lib, _type).Flags = (uint)code_type;
          }
        }
      }
    }

    /// <summary>
    /// Replaces the folder variables supported in .xpr files ($PPRDIR, $PSRCDIR, $PSIMDIR) and converts slashes to backslashes.
    /// </summary>
    /// <param name="folder">The folder name as stored in the .xpr file.</param>
    /// <param name="prj_folder">The prj_folder.</param>
    /// <param name="src_folder">The src_folder.</param>
    /// <param name="sim_folder">The simulation folder.</param>
    /// <returns></returns>
    private String ProcessXprFolder(String folder, string prj_folder = "", string src_folder = "", string sim_folder = "")
    {
      // $PSRCDIR and $PSIMDIR are replaced before $PPRDIR. Folder variables left as "" by the
      // defaults simply disappear from the path.
      return folder.Replace("$PSRCDIR", src_folder).Replace("$PSIMDIR", sim_folder).Replace("$PPRDIR", prj_folder).Replace('/', '\\');
    }

    /// <summary>
    /// Processes the XISE folder.
    /// </summary>
    /// <param name="folder">The folder.</param>
    /// <returns></returns>
    private string ProcessXiseFolder(String folder)
    {
      return folder.Replace('/', '\\');
    }
  }
}

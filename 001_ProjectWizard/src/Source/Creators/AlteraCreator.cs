namespace ProjectWizard.Source.Creators
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Xml.XPath;
  using global::ProjectWizard.Source.Forms;
  using PrinoRia.ProjectPackage.Preferences;

  /// <summary>
  /// Create a project based on an existing Altera Quartus file system.
  /// </summary>
  class AlteraCreator : ProjectCreator
  {
    /// <summary>
    /// The name of the QPF or QSF file.
    /// </summary>
    string _filename;

    /// <summary>Gets a value indicating whether the project can be created from a template.</summary>
    /// <value><c>true</c> if this instance is from template; otherwise, <c>false</c>.</value>
    public override bool IsFromTemplate { get { return false;}}

    /// <summary>
    /// Initializes a new instance of the <see cref="AlteraCreator"/> class.
    /// </summary>
    /// <param name="filename">The name of the QPF or QSF file.</param>
    /// <param name="projectFolder">The project folder.</param>
    /// <param name="import">Type of the import.</param>
    public AlteraCreator(string filename, string projectFolder, ImportType import)
      : base(projectFolder, import)
    {
      // The file name is stored before the existence check so that it is available even when the
      // constructor stops early.
      _filename = filename;
      _importType = import;

      String _extension = Path.GetExtension(filename).ToLower();

      // IsCorrect starts as true, and Fail is expected to clear it on any of the error paths
      // below.
      IsCorrect = true;

      if (!File.Exists(_filename))
      {
        Fail("The specified file does not exist.");
        return;
      }

      // The extension was lowercased above, so ".QPF" and ".QSF" are matched too.
      if (_extension == ".qpf")
      {
        ProcessQPF(_filename);
      }
      else if (_extension == ".qsf")
      {
        ProcessQSF(_filename);
      }
      else
      {
        Fail("The file provided is neither a .qpf nor a .qsf file.");
        return;
      }
      // PostProcess runs only after a successful parse; both failure branches return before
      // reaching it.
      PostProcess();
      return;
    }

    /// <summary>
    /// Processes the QPF file.
    /// </summary>
    /// <param name="file">The file.</param>
    private void ProcessQPF(string file)
    {
      List<string> _tokens;
      foreach (String _line in File.ReadAllText(file).Split('\n'))
      {
        _tokens = Tokenize(_line);
        // Matches a line such as "PROJECT_REVISION = top". The key is case-insensitive and needs
        // at least three tokens.
        if (_tokens.Count >= 3 && _tokens[0].ToLower() == "project_revision" && _tokens[1].ToLower() == "=")
        {
          String _revision = _tokens[2];
          if (!_revision.ToLower().EndsWith(".qsf"))
          {
            // A bare revision name is turned into its settings file, so "top" becomes "top.qsf".
            _revision = _revision + ".qsf";
          }
          // The revision is resolved against the .qpf file's own folder, not the current
          // directory.
          _revision = Path.Combine(Path.GetDirectoryName(file), _revision);
          ProcessQSF(Path.GetFullPath(_revision));
          // Only the first PROJECT_REVISION entry is used; any later ones are ignored.
          return;
        }
      }
      Fail("Could not find PROJECT_REVISION entry in .qpf file. This is needed to identify the corresponding .qsf file.");
      return;
    }

    /// <summary>
    /// Processes the QSF file.
    /// </summary>
    /// <param name="file">The file.</param>
    private void ProcessQSF(string file)
    {
      List<string> _tokens;
      String _folder = Path.GetDirectoryName(file);

      String[] _lines = (File.ReadAllText(file)).Split('\n'); /* Read whole (ASCII) file in a string, then split at \n characters. */
      // The .qsf file is added before any sources, so it stays in the project even when none of
      // its lines match.
      AddFile(file, "", ContentTypeProperty.ProjectFile);        /* The .qsf file is treated as a project file and part of the project folder/files. */
      
      foreach (String _line in _lines)
      {
        _tokens = Tokenize(_line);
        // At least four tokens are needed for "set_global_assignment -name KIND value"; shorter
        // lines are skipped.
        if(_tokens.Count >= 4)
        {
          // Forward slashes are turned into backslashes so that the value can be combined into a
          // Windows path below.
          String _file1 = _tokens[3].Replace('/','\\');
          if(_tokens[0].ToLower() == "set_global_assignment" && _tokens[1].ToLower() == "-name")
          {
            ContentTypeProperty _type = ContentTypeProperty.Undefined;
            if(_tokens[2].ToLower() == "vhdl_file")
            {
              _type = ContentTypeProperty.Vhdl;
            } 
            else if(_tokens[2].ToLower() == "verilog_file")
            {
              _type = ContentTypeProperty.Verilog;
            }
            else if(_tokens[2].ToLower() == "top_level_entity")
            {
              // The top-level value is an entity name rather than a path, so it bypasses path
              // resolution. A later entry overwrites an earlier one.
              TopLevelEntity = _file1;
              continue;
            }
            else
            {
              continue;
            }

            String _library = "";
            
            /* If there's a library assignment, it is stored */
            if(_tokens.Count >= 6 && _tokens[4].ToLower() == "-library")
            {
              // For example, "... -name VHDL_FILE a.vhd -library mylib" stores a.vhd under mylib.
              // Without "-library" the library is left as "".
              _library = _tokens[5];
            }

            /* Store the path/file as absolute path/filename. */
            String _file = Path.GetFullPath(Path.Combine(_folder, _file1));

            AddFile(_file, _library, _type, false); 
          }
        }
      }
    }

    /// <summary>
    /// Tokenizes the specified line. Separation chars are white spaces, quotes (") are kept.
    /// </summary>
    /// <param name="line">The line.</param>
    /// <returns></returns>
    private List<string> Tokenize(string line)
    {
      List<String> _result = new List<string>();

      // Blank lines and "#" comment lines give an empty list, which every caller's token-count
      // check rejects.
      line = line.Trim(new[]{' ', '\t', '\r', '\n'});
      if (line.Length == 0)
      {
        return _result;
      }

      if (line.StartsWith("#"))
      {
        return _result;
      }

      // The trailing newline acts as a sentinel, so the last unquoted word still meets a separator
      // and gets added.
      line = line + '\n';

      int _start = 0;
      bool _quoted = false;
      bool _word = false;
      bool _escape_previous = false;
      for (int i = 0; i < line.Length; i++)
      {
        char _char = line[i];

        /* Special treatment of '\' in Altera .qsf format */
        if (_char == '\\' && !_escape_previous)
        {
          // A backslash is dropped from the scan and only marks the next character. An escaped
          // quote therefore does not open or close a quoted token, and the backslash itself
          // remains inside any substring that spans it.
          _escape_previous = true;
          continue;
        }
        if (_char == '\"' && (!_escape_previous))
        {
          if (_quoted)
          {
            _quoted = false;
            // Everything between the quotes becomes one token, including spaces. For example, "a
            // b" gives the token a b.
            _result.Add(line.Substring(_start, i - 1 - _start + 1).Trim(new[] { ' ', '\t', '\r', '\n' }));
            continue;
          }
          else
          {
            _quoted = true;
            _start = i + 1;
          }
        }
        if (!_quoted)
        {
          if ((!_word) && (!" \t\r\n".Contains(_char)))
          {
            _word = true;
            _start = i;
          }
          if (_word && " \t\r\n".Contains(_char))
          {
            _word = false;
            _result.Add(line.Substring(_start, i - _start).Trim(new[] { ' ', '\t', '\r', '\n' }));
          }
        }
        _escape_previous = false;
      }
      return _result;
    }

  }
}

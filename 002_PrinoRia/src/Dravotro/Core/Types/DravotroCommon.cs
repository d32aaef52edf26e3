/*
 * Builds naming-rule regular expressions from pattern strings, and drives symbol renaming across
 * files. A DravotroNamingTuple keeps its pattern in Value and hands it to a ReplacementAccelerator
 * when constructed. The accelerator finds the positions of the dir, spec, type and name tokens
 * once, so each GetRegex or GetHint call only splices strings. VhdlNamingTuples holds the built-in
 * VHDL entries for each category, and Merge lays user patterns over copies of them.
 * ShowRenameSymbol checks the selected symbols, collects references with V3sFindReferences and
 * shows the rename dialog; on confirmation, Rename rewrites every occurrence file by file while
 * parsing is switched off, then reparses and recolors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Schema;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Dravotro.Common;
using static Dravotro.Common.Utils;
using Dravotro.Core;
using Dravotro.Core.Language;
using Dravotro.Core.Language.Vhdl;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using PrinoRia.ProjectPackage.ToolWindows;

namespace Dravotro.Core.Types
{
    /// <summary>
    /// Naming schame that specifies valid identifiers and their case/underscore format.
    /// Only contains basic regular expressions and modifier variables to generate the
    /// associated regular expressions. This structure only defines one naming rule
    /// for one element (use VhdlNamingTuples class to collect all). Use DravotroNamingTuple.GetRegex()
    /// to convert the scheme to a regex with DravotroNamingTuple.</p> 
    ///   <p>The following modifier variables can be used in the regular expression:</p>
    ///   <list type="bullet">
    ///    <item>
    ///      <term>%xxx</term>
    ///      <description>Lower case string of current type, spec, or direction</description>
    ///    </item>
    ///    <item>
    ///      <term>%Xxx</term>
    ///      <description>Camel case string of current type, spec, or direction</description>
    ///    </item>
    ///   <item>
    ///      <term>%XXX</term>
    ///      <description>Upper case string of current type, spec, or direction</description>
    ///    </item>
    ///   <item>
    ///      <term>!xxx</term>
    ///      <description>Case insensitive string of current type, spec, or direction</description>
    ///    </item>
    ///    <item>
    ///      <term>!Xxx</term>
    ///      <description>Exact string of current type, spec, or direction</description>
    ///    </item>
    ///   
    ///  </list>
    /// </summary>
    public struct DravotroNamingTuple
    {
        /// <summary>
        /// Records where one placeholder token sits in the pattern and what replaces it. StartIndex
        /// is -1 when the token is absent. Length covers the token including its leading % or !.
        /// SortIndex selects the matching argument in ReplaceRegex: 0 dir, 1 spec, 2 type, 3 name.
        /// </summary>
        private struct Modifier
        {
            public Int32 StartIndex;
            public Int32 Length;
            public Int32 SortIndex;
            /// <summary>
            /// Set only for the name token, which is replaced by a character class instead of a
            /// caller-supplied string.
            /// </summary>
            public bool IsName;
            /// <summary>
            /// Readable placeholder (name, NAME or Name) that replaces the name token when
            /// ReplaceRegex ignores the name. It stays null when the token's spelling matches none
            /// of the recognised forms.
            /// </summary>
            public string NameHint;
            public Func<string, string> Generator;
        }


        /// <summary>
        /// Scans one pattern in advance, so each later expansion is just a few span substitutions.
        /// Only the first occurrence of each token is located and replaced.
        /// </summary>
        private class ReplacementAccelerator
        {
            private string _regex;
            private List<Modifier> _modifiers = new List<Modifier>();
            public ReplacementAccelerator(string regex)
            {
                _regex = regex;

               // The second argument indexes the args array built in ReplaceRegex, so the order
               // dir, spec, type, name must match that array.
               _modifiers.Add(CreateModifier("dir",0));
               _modifiers.Add(CreateModifier("spec", 1));
               _modifiers.Add(CreateModifier("type",2));
               _modifiers.Add(CreateModifier("name",3,true));
               // Sorting by StartIndex, highest first, makes ReplaceRegex substitute from the end
               // of the pattern backwards. A replacement of a different length then never moves
               // the start of a token still waiting to be replaced. Absent tokens (-1) sort last.
               _modifiers.Sort((a,b) => b.StartIndex.CompareTo(a.StartIndex));
            }

            private Modifier CreateModifier(string to_replace,int sortIndex, bool isName=false)
            {
                Modifier mod = default(Modifier);
                // Searching a lowercased copy finds the token in any spelling. The exact spelling
                // is then read back from the original pattern to choose the case rule.
                string regex_low = _regex.ToLowerFast();
                to_replace = to_replace.ToLowerFast();
                mod.SortIndex = sortIndex;
                // Defaults are an identity generator and a Length that covers the marker plus the
                // token word, e.g. 5 for %type.
                mod.Generator = m => m;
                mod.IsName = isName;
                mod.Length = to_replace.Length+1;
                // Default class for the name token. It is kept when the token's spelling matches
                // none of the branches below, or when the spelling is !Name.
                string name_modifier = @"[0-9A-Za-z_]*";
                // A % token takes precedence; the ! form is searched only when no % form exists.
                mod.StartIndex = regex_low.IndexOf("%" + to_replace);
                if (mod.StartIndex < 0)
                    mod.StartIndex = regex_low.IndexOf("!" + to_replace);
                if (mod.StartIndex >= 0)
                {
                    string token = _regex.Substring(mod.StartIndex, to_replace.Length + 1);
                    // Each spelling maps to a generator. For the type token with argument
                    // std_logic: %type gives std_logic, %TYPE gives STD_LOGIC, %Type gives
                    // S(?i:td_logic), !type gives (?i:std_logic), and !Type leaves std_logic
                    // unchanged. The same branch sets the name token's character class and hint.
                    if (token == ("%" + to_replace))
                    {
                        mod.Generator = m => m.ToLowerFast();
                        name_modifier = @"[0-9a-z_]*";
                        mod.NameHint = "name";
                    }
                    else if (token == ("%" + to_replace.ToUpperFast()))
                    {
                        mod.Generator = m => m.ToUpperFast();
                        name_modifier = @"[0-9A-Z_]*";
                        mod.NameHint = "NAME";
                    }
                    else if (token == ("%" + to_replace.FirstToUpper()))
                    {
                        mod.Generator = m => ToCamelCase(m);
                        name_modifier = @"[A-Z][0-9a-zA-Z_]*";
                        mod.NameHint = "Name";
                    }
                    else if (token == ("!" + to_replace))
                    {
                        mod.Generator = m => @"(?i:" + m + ")";
                        name_modifier = @"[0-9a-zA-Z_]*";
                        mod.NameHint = "name";
                    }
                    else if (token == ("!" + to_replace.FirstToUpper()))
                    {
                        mod.Generator = m => m;
                        mod.NameHint = "Name";
                    } 
                }
                // For the name token the argument is ignored and the character class chosen above
                // is inserted. The lambda captures name_modifier, which the branches have already
                // set by this point.
                if (isName)
                    mod.Generator = m => name_modifier;
                return mod;
            }

            /// <summary>
            /// Upper-cases the first character and lets the rest match in any case, e.g. data
            /// becomes D(?i:ata). A single character yields just that letter upper-cased, and empty
            /// or null input yields an empty string.
            /// </summary>
            private string ToCamelCase(string val)
            {
                if (string.IsNullOrEmpty(val))
                    return "";
                string res = val.Substring(0, 1).ToUpperFast();
                if (val.Length > 1)
                    res += @"(?i:" + val.Substring(1) + ")";
                return res;
            }

            /// <summary>
            /// Substitutes the tokens in the sorted order. The name slot in args is empty because
            /// the name generator ignores its argument. With ignoreName set, the name token becomes
            /// its NameHint, giving a readable sample instead of a regex, while dir, spec and type
            /// are still expanded.
            /// </summary>
            public string ReplaceRegex(string dir,string spec, string type,bool ignoreName)
            {
                string res = _regex;
                string[] args = {dir,spec,type,""};
                foreach (Modifier mod in _modifiers)
                {
                    // Because of the descending sort, the first absent token means every remaining
                    // token is absent too.
                    if (mod.StartIndex == -1)
                        break;
                    if (!(ignoreName && mod.IsName))
                        res = res.Replace(mod.StartIndex, mod.Length, mod.Generator(args[mod.SortIndex]));
                    else
                        res = res.Replace(mod.StartIndex, mod.Length, mod.NameHint);
                }
                return res;
            }
        }

        public string Name { get; }
        public string Description { get; }
        public string DetailedDescription { get; }
        
        public bool Predefined { get; }
        public string Value { get; }

        private ReplacementAccelerator _accelerator;


        /// <summary>
        /// The pattern is analysed once, here. Value is read-only, so using a different pattern
        /// means building a new tuple, as Clone does.
        /// </summary>
        public DravotroNamingTuple(string name,string description ="",string detailedDescription="", string value="", bool predefined=true)
        {
            Name = name;
            Description = description;
            DetailedDescription = detailedDescription;
            Predefined = predefined;
            Value = value;
            _accelerator = new ReplacementAccelerator(value);
        }
        

        /// <summary>
        /// Performs the same expansion as GetRegex but shows the name token as its hint, so the
        /// pattern %name_%dir with dir "in" gives name_in. No anchors are added, and a blank result
        /// becomes an empty string.
        /// </summary>
        public string GetHint( string dir, string spec, string type)
        {
            string res = _accelerator.ReplaceRegex(dir, spec, type, true).Trim();
            if (string.IsNullOrEmpty(res))
                return "";
            return res;
        }

        /// <summary>
        /// Wraps the expansion in ^ and $ so the whole identifier must match. Example: pattern
        /// %name_%dir with dir "in" replaces dir (index 6) first with in, then name (index 0) with
        /// [0-9a-z_]*, giving ^[0-9a-z_]*_in$. A pattern that expands to nothing or only whitespace
        /// returns an empty string rather than ^$.
        /// </summary>
        public string GetRegex(string dir, string spec, string type)
        {
            string res = _accelerator.ReplaceRegex(dir,spec,type,false).Trim();
            if (string.IsNullOrEmpty(res))
                return "";
            return "^" + res + "$";
        }

        /// <summary>
        /// Copies the name, descriptions and Predefined, and builds a fresh accelerator for the new
        /// pattern. A null newValue keeps the current pattern, while an empty string replaces it.
        /// </summary>
        public DravotroNamingTuple Clone(string newValue=null)
        {
            string val = newValue == null ? Value : newValue;
            return new DravotroNamingTuple(Name, Description, DetailedDescription, val, Predefined);
        }

        /// <summary>
        /// Reads a tuple from its pattern text; the tuple gets no name or descriptions.
        /// </summary>
        public static bool TryParse(string value, out DravotroNamingTuple tuple)
        {
            // A null value still produces a tuple, with an empty pattern and marked as not
            // predefined, but the method reports failure.
            tuple = new DravotroNamingTuple("", value: value ?? "", predefined: false);
            return value != null;
        }

    }

    /// <summary>
    /// Collection of predefined VHDL-2008 language constructs that can be used in naming schemes
    /// </summary>
    public class VhdlNamingTuples
    {
        /// <summary>
        /// Built-in entries carry names and descriptions but empty patterns. Merge fills in
        /// patterns on copies, so these shared static dictionaries are never changed.
        /// </summary>
        private readonly static Dictionary<string, DravotroNamingTuple> TYPES = new Dictionary<string, DravotroNamingTuple>()
        {
            {"bit", new DravotroNamingTuple("bit",@"","","",true)},
            {"bit_vector", new DravotroNamingTuple("bit_vector",@"","","",true)},
            {"boolean", new DravotroNamingTuple("boolean",@"","","",true)},
            {"boolean_vector", new DravotroNamingTuple("boolean_vector",@"","","",true)},
            {"integer", new DravotroNamingTuple("integer",@"","","",true)},
            {"integer_vector", new DravotroNamingTuple("integer_vector",@"","","",true)},
            {"real", new DravotroNamingTuple("real",@"","","",true)},
            {"real_vector", new DravotroNamingTuple("real_vector",@"","","",true)},
            {"character", new DravotroNamingTuple("character",@"","","",true)},
            {"natural", new DravotroNamingTuple("natural",@"","","",true)},
            {"positive", new DravotroNamingTuple("positive",@"","","",true)},
            {"string", new DravotroNamingTuple("string",@"","","",true)},
            {"time", new DravotroNamingTuple("time",@"","","",true)},
            {"unsigned", new DravotroNamingTuple("unsigned",@"","","",true)},
            {"signed", new DravotroNamingTuple("signed",@"","","",true)},
            {"std_logic", new DravotroNamingTuple("std_logic",@"","","",true)},
            {"std_logic_vector", new DravotroNamingTuple("std_logic_vector",@"","","",true)},
            {"std_ulogic", new DravotroNamingTuple("std_ulogic",@"","","",true)},
            {"std_ulogic_vector", new DravotroNamingTuple("std_ulogic_vector",@"","","",true)}
        };


        private readonly static Dictionary<string, DravotroNamingTuple> DIRECTIONS = new Dictionary<string, DravotroNamingTuple>()
        {
            {"in", new DravotroNamingTuple("in","eg, \'clk: IN std_logic;\'","","",true)},
            {"out", new DravotroNamingTuple("out","eg, \'valid: OUT std_logic;\'","","",true)},
            {"inout", new DravotroNamingTuple("inout","eg, \'reg: INOUT std_logic;\'","","",true)},
            {"linkage", new DravotroNamingTuple("linkage","eg, \'data: LINKAGE std_logic;\'","","",true)},
            {"buffer", new DravotroNamingTuple("buffer","eg, \'data: BUFFER std_logic;\'","","",true)}
        };

        private readonly static Dictionary<string, DravotroNamingTuple> SPECIFIERS = new Dictionary<string, DravotroNamingTuple>()
        {
            {"access", new DravotroNamingTuple("access","eg, 'signal data: access_type;'","","",true)},
            {"enum", new DravotroNamingTuple("enum","eg, 'signal data: enum_type;'","","",true)},
            {"record", new DravotroNamingTuple("record","eg, 'signal data: record_type;'","","",true)},
            {"array", new DravotroNamingTuple("array","eg, 'signal data: array_type;'","","",true)},
            {"file", new DravotroNamingTuple("file","eg, 'signal data: file_type;'","","",true)},
            {"units", new DravotroNamingTuple("units","eg, 'signal data: units_type;'","","",true)},
            {"range", new DravotroNamingTuple("range","eg, 'signal data: range_type;'","","",true)}

        };

        private readonly static Dictionary<string, DravotroNamingTuple> SYMBOLS = new Dictionary<string, DravotroNamingTuple>()
        {
            {"AccessType", new DravotroNamingTuple("AccessType","eg, 'type ptr_to_int is ACCESS integer;'","","",true)},
            {"ArrayType", new DravotroNamingTuple("ArrayType","eg, 'type values_t is ARRAY(0 to 3) of integer;'","","",true)},
            {"EnumType", new DravotroNamingTuple("EnumType","eg, \'type states_t is (STATE_1, STATE_2, STATE_3);\'","","",true)},
            {"RecordType", new DravotroNamingTuple("RecordType","eg, \'type bus is RECORD ... END RECORD;\'","","",true)},
            {"UnitType", new DravotroNamingTuple("UnitType","eg, \'type time is range ... UNITS ... END UNITS;\'","","",true)},
            {"Type", new DravotroNamingTuple("Type","eg, 'TYPE digit is range 0 to 9;'","","",true)},
            {"EntityPortSignal", new DravotroNamingTuple("EntityPortSignal","Input/Output signal ports of entity declarations","","",true)},
            {"SubroutinePortSignal", new DravotroNamingTuple("SubroutinePortSignal","Signal-arguments of functions/procedures","","",true)},
            {"SubroutinePortVariable", new DravotroNamingTuple("SubroutinePortVariable","Variable-arguments of functions/procedures","","",true)},
            {"Signal", new DravotroNamingTuple("Signal","eg, 'SIGNAL data_s: std_logic;'","","",true)},
            {"File", new DravotroNamingTuple("File","eg, \'FILE name: text is in ...;\'","","",true)},
            {"SharedVariable", new DravotroNamingTuple("SharedVariable","eg, SHARED VARIABLE s: integer;\'","","",true)},
            {"Variable", new DravotroNamingTuple("Variable","eg, 'VARIABLE data_v: std_logic;'","","",true)},
            {"LoopVariable", new DravotroNamingTuple("LoopVariable","eg, 'for i in 0 to 10 loop...'","","",true)},
            {"Constant", new DravotroNamingTuple("Constant","eg, 'CONSTANT MAX_CNT_C: integer := 5;'","","",true)},
            {"Generic", new DravotroNamingTuple("Generic","Generic as part of entity declarations","","",true)},
            {"RecordField", new DravotroNamingTuple("RecordField","Field names inside records","","",true)},
            {"ProcessLabel", new DravotroNamingTuple("ProcessLabel","eg, \'main_process: PROCESS (clk, rst) is ... end PROCESS;\'","","",true)},
            {"GenerateLabel", new DravotroNamingTuple("GenerateLabel","eg, \'debug_gen: if DEBUG_G = true GENERATE ... end GENERATE;\'","","",true)},
            {"InstanceLabel", new DravotroNamingTuple("InstanceLabel","eg, 'sync_inst: synchronizer port map (...);'","","",true)},
            {"BlockLabel", new DravotroNamingTuple("BlockLabel","eg, \'block_lbl: BLOCK begin ... end BLOCK;\'","","",true)},
            {"LoopLabel", new DravotroNamingTuple("LoopLabel","eg, \'loop_lbl: for i in 0 to 3 LOOP ... end LOOP;\'","","",true)},
            {"Architecture", new DravotroNamingTuple("Architecture","eg, \'ARCHITECTURE entity_arch of entity_name begin ... end ARCHITECTURE;\'","","",true)},
            {"Entity", new DravotroNamingTuple("Entity","eg, \'ENTITY sync_ent is port (...) end ENTITY;\'","","",true)},
            {"Function", new DravotroNamingTuple("Function","eg, \'FUNCTION max_f(...) return integer begin ... end FUNCTION;\'","","",true)},
            {"Procedure", new DravotroNamingTuple("Procedure","eg, \'PROCEDURE do_work_proc(...) begin ... end PROCEDURE;\'","","",true)},
            {"Package", new DravotroNamingTuple("Package","Name of package head/package body","","",true)},
            {"Enum", new DravotroNamingTuple("Enum","eg, \'type colors_t is (RED_ENUM, GREEN_ENUM, BLUE_ENUM);\'","","",true)},
            {"Attribute", new DravotroNamingTuple("Attribute","eg, \'ATTRIBUTE length_attr: integer;\'","","",true)}
        };


        /// <summary>
        /// Starts from a copy of the built-in dictionary for the category and overlays src. A key
        /// that already exists keeps its predefined name and descriptions and takes only the user's
        /// pattern via Clone. Unknown keys are added as given when allowCustom is set, and dropped
        /// otherwise. Example: src holding Signal with %name_s and an unknown key Foo, with
        /// allowCustom false, yields the built-in Signal entry with Value %name_s, and Foo is
        /// discarded.
        /// </summary>
        public static Dictionary<string, DravotroNamingTuple> Merge(Dictionary<string, DravotroNamingTuple> src, V3sNamingTupleCategory category, bool allowCustom)
        {
            Dictionary<string, DravotroNamingTuple> dst = null;
            switch (category)
            {
                case V3sNamingTupleCategory.Types:
                    dst = TYPES;
                    break;
                case V3sNamingTupleCategory.Symbols:
                    dst = SYMBOLS;
                    break;
                case V3sNamingTupleCategory.Directions:
                    dst = DIRECTIONS;
                    break;
                case V3sNamingTupleCategory.TypeSpec:
                    dst = SPECIFIERS;
                    break;
                case V3sNamingTupleCategory.IgnoredNames:
                    // IgnoredNames has no built-ins, so its result contains only custom entries,
                    // and is empty when allowCustom is false.
                    dst = new Dictionary<string, DravotroNamingTuple> {};
                    break;
            }

            // Copying keeps the static dictionaries unchanged from one call to the next.
            var res = new Dictionary<string, DravotroNamingTuple>(dst);
            foreach (KeyValuePair<string, DravotroNamingTuple> pair in src)
            {
                if (res.ContainsKey(pair.Key))
                    res[pair.Key] = res[pair.Key].Clone(pair.Value.Value);
                else if (allowCustom)
                {
                    res[pair.Key] = pair.Value;
                }
                    
            }
            return res;
        }
    }


    /// <summary>
    /// Manages local and global renaming of symbols. Only works for symbols that have been
    /// collected using the DravotroFindReferences class.
    /// </summary>
    public class DravotroRenameSymbol
    {
        private readonly string _newName;
        /// <summary>
        /// Supplies both the list of files to edit and the occurrences within each file.
        /// </summary>
        private readonly V3sFindReferences _refs;


        public DravotroRenameSymbol(V3sFindReferences refs, string newName)
        {
            _refs = refs;
            _newName = newName;
        }

        /// <summary>
        /// Iterates over all files in the search result, searches for all the occurrances
        /// and replaces them using the provieded name. Also bypasses various side-effects.
        /// </summary>
        public void Rename()
        {
            // The active document is remembered so it can be reactivated at the end, and so it is
            // never closed during the loop.
            var oldDoc = V3sCore.VsDTE.ActiveDocument;
            // Parsing is switched off while text is rewritten, and switched back on in finally
            // even after a failure.
            PrinoRia.V3sLanguageService.DisableParsing = true;
            ProgressWindow.Show("Refactoring: Renaming...", 1);
            ProgressWindow.SetProgress(0);

            try
            {
                int cnt = 0;
                
                foreach (var file in _refs.Files)
                {
                    // wasOpen records whether the file was already open before this loop opened
                    // it. That decides later whether the file may be closed again.
                    bool wasOpen = DteHelper.IsFileOpenedInEditor(file);
                    var doc = DteHelper.OpenFileInEditor(file).Document;
                    var source = V3sCore.Lang.GetOrCreateSource(file);
                    if (source != null)
                    {
                        // Occurrences are taken in reverse order. If FoundRefs lists them in file
                        // order, later ones are rewritten first, so a change in name length does
                        // not shift the column of an occurrence still to be edited on the same
                        // line.
                        var symbols = _refs.FoundRefs.Where(m => m.FullPath == file).Reverse().ToVhdlList();
                        if (symbols != null)
                        {
                            // All edits to one file form a single undo unit, so one undo reverts
                            // that file's rename.
                            var undo = new DteHelper.UndoOperation();
                            undo.Open("DravotroRenameSymbol");
                            foreach (var vhdlSymbol in symbols)
                            {
                                // Replaces exactly the old name's span on one line, from its
                                // column to that column plus the old name's length.
                                source.SetText(vhdlSymbol.Location.Line, vhdlSymbol.Location.Column,
                                    vhdlSymbol.Location.Line,vhdlSymbol.Location.Column+vhdlSymbol.Name.Length, _newName);
                            }
                            undo.Close();

                            if (oldDoc != doc)
                            {
                                // Files opened only for the rename are saved and closed, unless
                                // the user option keeps them open. The originally active document
                                // stays open either way.
                                if (!V3sCore.Settings.UserOptions.RenamingKeepFilesOpen && !wasOpen)
                                {
                                    doc.Save();
                                    doc.Close(EnvDTE.vsSaveChanges.vsSaveChangesPrompt);
                                }
                            }
                        }
                    }
                    cnt++;
                    // Integer percent of files processed, e.g. 1 of 3 files gives 33 and 3 of 3
                    // gives 100.
                    ProgressWindow.SetProgress(cnt * 100 / _refs.Files.Count);
                }
 
            }
            catch 
            {
                // Any exception stops the remaining files; edits already made stay in place.
                ProgressWindow.Close();
                ShellHelper.ShowMessageBox("Error", @"Renaming failed. I'm sorry.",
                    MessageBoxIcon.Error, MessageBoxButtons.OK);
            }
            finally
            {
                ProgressWindow.Close();
                PrinoRia.V3sLanguageService.DisableParsing = false;
            }

            // Reparsing runs whether or not renaming succeeded. Waiting for every parse job first
            // means recolorizing works on finished parse results.
            foreach (var file in _refs.Files)
                V3sCore.Lang.ParseFileAsync(file);
            V3sDispatcher.WaitAllFinished();
            V3sCore.Lang.RecolorizeAllOpenFiles();
            if (oldDoc != null)
                oldDoc.Activate();
        }

        /// <summary>
        /// Global rename entry point which is started from the form
        /// </summary>
        /// <param name="source">current source</param>
        /// <param name="references">List of symbols that correspond to the selected name</param>
        public static bool ShowRenameSymbol(V3sSource source, VhdlSymbolList references)
        {
            // Every path returns true; problems are reported only through message boxes. The
            // checks run in order: missing input, pending parse, unresolved symbol, syntax errors,
            // ambiguity, default library, then whether any references exist.
            bool allSubroutines = true;
            string warning = "";
            // Null input returns without showing any message.
            if (source == null || references == null)
                return true;

            // Renaming depends on current parse results, so a dirty source or a parser that is
            // still running blocks it.
            if (source.IsDirty || PrinoRia.V3sLanguageService.CurrentlyParsing)
            {
                ShellHelper.ShowMessageBox("Error", @"The parser is still running. You need to wait until the "+
                    @"file has been fully parsed. Try again in a couple of seconds.",
                    MessageBoxIcon.Error, MessageBoxButtons.OK);
                return true;
            }

            // Duplicates are removed before the ambiguity count below.
            var symbols = references.Distinct().ToVhdlList(); 

            if (symbols == null || symbols.Count==0 || symbols[0] == null)
            {
                ShellHelper.ShowMessageBox("Error", @"The identifier is unknown/undefined. Only defined symbols can be renamed.",
                    MessageBoxIcon.Error, MessageBoxButtons.OK);
                return true;
            }

            VhdlFileScope fileScope;
            V3sCore.ScopeTreeManager.TryGetFileScope<VhdlFileScope>(source.GetFilePath(), out fileScope);
            // A missing file scope or tree does not block renaming; only a tree with recorded
            // syntax errors does.
            if (fileScope != null && fileScope.Tree != null && fileScope.Tree.SyntaxErrors.Count > 0)
            {
                // we cannot rename stuff if the tree has errors.
                ShellHelper.ShowMessageBox("Error", @"The current file contains syntax errors. You need to correct them to enable renaming.",
                    MessageBoxIcon.Error, MessageBoxButtons.OK);
                return true;
            }
            
            
            allSubroutines = true;
            foreach (var vhd in symbols)
            {
                if (vhd.TypeId != SymbolTypeID.Subroutine)
                {
                    allSubroutines = false;
                    break;
                }
            }

            // Several definitions are accepted only when all of them are subroutines, which are
            // renamed together as overloads. Any other multiple match is rejected, and each
            // candidate is listed with its signature, file and location.
            if (symbols.Count > 1 && !allSubroutines)
            {
                ShellHelper.ShowMessageBox("Error", "The selected symbol is ambiguous. Only unqiuely defined symbols can be renamed.\n"+
                    string.Join("\n", symbols.Select(it => 
                    $"{it.ShortSignature()}: {it.Filename} {it.Location}").ToArray()),
                    MessageBoxIcon.Error, MessageBoxButtons.OK);
                return true;
            }
             // Only the first symbol is checked against the default libraries.
             if (symbols[0].IsDefaultLibSymbol)
            {
                ShellHelper.ShowMessageBox("Error", @"Renaming symbols from the default libraries is not allowed.",
                    MessageBoxIcon.Error, MessageBoxButtons.OK);
                return true;
            }
            try
            {
                // Extra warnings are chosen by the first symbol's kind: subroutines, entities or
                // components, and ports or generics whose scope is an entity or component. In
                // these cases the rename reaches beyond a single declaration.
                if (symbols[0].TypeId == SymbolTypeID.Subroutine)
                    warning = "All (overloaded) subroutines will be renamed! Check \"Review changes\" for details.";
                else if (symbols[0].TypeId == SymbolTypeID.Entity || symbols[0].TypeId == SymbolTypeID.Component)
                    warning = "All entites and components named '" + symbols[0].Name + @"' will be renamed!" +
                        " Check \"Review changes\" for details.";
                else if (symbols[0].TypeId == SymbolTypeID.Signal && (symbols[0] as SymbolSignal).IsPortOrGeneric())
                {
                    if (symbols[0].Scope !=null && (symbols[0].Scope.Type == ScopeType.Entity || symbols[0].Scope.Type == ScopeType.Component))
                    {
                        // A scope without an associated symbol shows an empty name in the message.
                        string name = symbols[0].Scope.AssociatedSymbol == null ? "" : symbols[0].Scope.AssociatedSymbol.Name.Value;
                        warning = "The ports of all entities and components named '" + name + @"' will be renamed!" +
                            " Check \"Review changes\" for details.";
                    }
                }

                // A progress value of -1 is passed while references are collected.
                ProgressWindow.Show("Assembling list of affected symbols...", -1);
                var refs = new V3sFindReferences(symbols, true, false, V3sFindReferences.SearchFlags.All);

                if (refs.FoundRefs.Count == 0 || refs.Files.Count == 0)
                {
                    ProgressWindow.Close();
                    ShellHelper.ShowMessageBox("Error", @"Found no occurrences of '" + symbols[0].Name + "'",
                    MessageBoxIcon.Error, MessageBoxButtons.OK);
                    return true;
                }

                // The ambiguity note is appended on a new line after any warning set by kind.
                if (refs.FoundAmbiguities)
                    warning = string.Join(Environment.NewLine, warning, "Found ambiguous references. Please thoroughly review the planned changes!");

                // The renaming flag stays set while the dialog is shown and the rename runs.
                PrinoRia.V3sLanguageService.CurrentlyRenaming = true;
                // The form receives the current name, the collected references and the scanner's
                // IsIdentifier check.
                var frmRename = new RenameForm(DteHelper.GetMainWindowWrapper(), symbols.First().Name,refs, 
                    V3sCore.Lang.Vhdl.Scanner.IsIdentifier);
                frmRename.SetWarning(warning);
                ProgressWindow.Close();
                // The rename runs only when the dialog is confirmed with a name different from the
                // current one.
                if (frmRename.ShowDialog() == DialogResult.OK &&  frmRename.NewName != symbols.First().Name.Value)
                {
                    var renamer = new DravotroRenameSymbol(refs, frmRename.NewName);
                    renamer.Rename();
                }
                PrinoRia.V3sLanguageService.CurrentlyRenaming = false;
            }
            finally
            {
                // Closes the progress window on every exit from the try block, including early
                // returns.
                ProgressWindow.Close();
            }
            return true;
        }
    }


}

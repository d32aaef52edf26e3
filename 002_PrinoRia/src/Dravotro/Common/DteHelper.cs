using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;
using System;
using System.Collections.Generic;
using Dravotro.Common.MPF.Automation;
using Dravotro.Core.Types;

namespace Dravotro.Common
{
    /// <summary>
    /// Static helpers over the EnvDTE automation model, reached through DravotroCore.VsDTE and
    /// DravotroCore.VsDTE2.
    /// </summary>
    internal static class DteHelper
    {
        #region Fields

        /// <summary>
        /// The window wrapper around the IVsWindow from the last call to <see cref="GetMainWindowWrapper"/>
        /// </summary>
        private static WindowWrapper _lastWrapper;

        /// <summary>
        /// A check to see if the passed file is part of the visual studio solution
        /// </summary>
        /// <param name="file">filename to check, should be full path</param>
        /// <returns>true if file is in the VS solution</returns>
        public static bool IsPartOfSolution(string file)
        {
            // FindProjectItem can also return items whose containing project has no full name, so
            // those count as outside the solution.
            EnvDTE.ProjectItem found = V3sCore.VsDTE.Solution.FindProjectItem(file);
            return found != null && !string.IsNullOrEmpty(found.ContainingProject.FullName);
        }

        /// <summary>
        /// Gets a project by its name
        /// </summary>
        /// <param name="name">The name of the project to search for</param>
        /// <returns>The project if found</returns>
        public static EnvDTE.Project GetProjectByName(string name)
        {
            // DTE collections are 1-based, so the loop runs from 1 to Count inclusive.
            for (int ctr = 1; ctr <= V3sCore.VsDTE.Solution.Projects.Count; ctr++)
            {
                if (V3sCore.VsDTE.Solution.Projects.Item(ctr).Name == name)
                {
                    return V3sCore.VsDTE.Solution.Projects.Item(ctr);
                }
            }
            return null;
        }


        /// <summary>
        /// Gets the currently active project, if any
        /// </summary>
        /// <returns>the active EnvDTE.Project, may be null</returns>
        public static EnvDTE.Project GetActiveProject()
        {
            try
            {
                // The pattern match also covers a null DTE or a non-array value, and the catch
                // turns any COM failure into a null result.
                if (V3sCore.VsDTE?.ActiveSolutionProjects is System.Array projects)
                {
                    if (projects.Length > 0)
                    {
                        // Only the first selected project is used when several are active.
                        return projects.GetValue(0) as EnvDTE.Project;
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Gets all project files from the current VS project (assumes a single project)
        /// </summary>
        /// <returns>a list of all the files</returns>
        public static List<ProjectItem> GetAllProjectFiles()
        {
            // Unlike GetActiveProject, this path has no null check or catch, so a missing VsDTE2
            // throws here.
            var projs = V3sCore.VsDTE2.ActiveSolutionProjects as Array;
            if (projs != null && projs.Length > 0)
            {
                return GetAllProjectFiles(projs.GetValue(0) as EnvDTE.Project);
            }
            return new List<ProjectItem>();
        }

        /// <summary>
        /// Gets a project file by the full file name
        /// </summary>
        /// <param name="fullpath">the path to the file</param>
        /// <returns></returns>
        public static EnvDTE.ProjectItem GetProjectFile(string fullpath)
        {
            return V3sCore.VsDTE2.Solution.FindProjectItem(fullpath);
        }

        /// <summary>
        /// Gets all the files of a particular VS project
        /// </summary>
        /// <param name="proj">The project to search</param>
        /// <returns>A list of project items of all the files in the project</returns>
        public static List<EnvDTE.ProjectItem> GetAllProjectFiles(this EnvDTE.Project proj)
        {
            var _res = new List<EnvDTE.ProjectItem>();
            // this is a bit weird, we cast the FindProjectItems(File) and FindProjectItemsFolder to these wrappers
            // idk why we just cant look for them, we gotta wrap em first
            if (proj != null)
            {
                // Folders are walked with an explicit stack rather than recursion, so deep trees
                // cannot overflow the call stack.
                Stack<EnvDTE.ProjectItems> q = new Stack<ProjectItems>();
                q.Push(proj.ProjectItems);

                while (q.Count > 0)
                {
                    var cur = q.Pop();
                    if (cur != null)
                    {
                        // Items that are neither OAFileItem nor OAFolderItem are skipped, and the
                        // match is on the exact runtime type, so subclasses are skipped too.
                        for (int ctr = 1; ctr <= cur.Count; ctr++)
                        {
                            // if its a file, add it
                            if (cur.Item(ctr).GetType() == typeof(OAFileItem))
                            {
                                _res.Add(cur.Item(ctr));
                            }
                            else if (cur.Item(ctr).GetType() == typeof(OAFolderItem))
                            {
                                // explore into the folder after adding all the current files of the folder
                                q.Push(cur.Item(ctr).ProjectItems);
                            }
                        }
                    }
                }
            }
            return _res;
        }
        /// <summary>
        /// Wraps an undo context so that nested callers do not close a context someone else opened.
        /// </summary>
        public class UndoOperation
        {
            /// <summary>
            /// Starts as true so that Close without a prior Open does nothing.
            /// </summary>
            private bool _wasOpened = true;
            public UndoOperation()
            {
            }

            public void Open(string name)
            {
                // If a context is already open, this call joins it and Close leaves it open for
                // its owner.
                _wasOpened = V3sCore.VsDTE.UndoContext.IsOpen;
                if (!_wasOpened)
                {
                    V3sCore.VsDTE.UndoContext.Open(name);
                }
            }

            public void Close()
            {
                if (!_wasOpened)
                {
                    V3sCore.VsDTE.UndoContext.Close();
                }
            }
        }
        #region Menu Commands

        /// <summary>
        /// Pairs a command bar and a command guid and id with the control found for them.
        /// </summary>
        private class CommandBarControlTuple
        {
            public string CmdBar;
            public int Id;
            public string Guid;
            public CommandBarControl Control;
        }

        private static CommandBarControlTuple[] _menuCommands = new CommandBarControlTuple[]
        {
            new CommandBarControlTuple{  CmdBar = "Solution", Id = 882, Guid = "{5EFC7975-14BC-11CF-9B2B-00AA00573819}", Control = null },
            new CommandBarControlTuple{  CmdBar = "Solution", Id = 883, Guid = "{5EFC7975-14BC-11CF-9B2B-00AA00573819}", Control = null },
            new CommandBarControlTuple{  CmdBar = "Solution", Id = 885, Guid = "{5EFC7975-14BC-11CF-9B2B-00AA00573819}", Control = null },
            new CommandBarControlTuple{  CmdBar = "Solution", Id = 891, Guid = "{5EFC7975-14BC-11CF-9B2B-00AA00573819}", Control = null },
            new CommandBarControlTuple{  CmdBar = "Solution", Id = 771, Guid = "{5EFC7975-14BC-11CF-9B2B-00AA00573819}", Control = null },
            new CommandBarControlTuple{  CmdBar = "MenuBar", Id = 1025, Guid = "{C9DD4A58-47FB-11D2-83E7-00C04F9902C1}", Control = null },
            new CommandBarControlTuple{  CmdBar = "MenuBar", Id = 140, Guid = "{D309F791-903F-11D0-9EFC-00A0C911004F}", Control = null },
        };

        // not entirely sure why/how this is supposed to work. certainly responds to calls but it only
        // works for certain parts
        private static void GetMenuCommandsList()
        {
            try
            {
                foreach (var cmd in _menuCommands)
                {
                    // A bar name that does not exist, or any other failure, ends the whole scan in
                    // the catch below.
                    CommandBar sol = ((CommandBars)V3sCore.VsDTE.CommandBars)[cmd.CmdBar];
                    for (int ctr = 1; ctr <= sol.Controls.Count; ctr++)
                    {
                        var c = sol.Controls[ctr];
                        V3sCore.VsDTE.Commands.CommandInfo(c, out string guid, out int id);
                        // A control counts as a match only when both the guid text and the id are
                        // equal; the guid comparison is ordinal and case-sensitive.
                        if (!string.IsNullOrEmpty(guid)
                            && guid == cmd.Guid
                            && id == cmd.Id
                            )
                        {
                            // Only the last matching control on the bar is kept.
                            cmd.Control = c;
                        }

                    }
                }
            }
            catch (Exception e)
            {
                V3sCore.Log.WriteDebug("Jordan Err");
                new V3sException(e.Message, e);
            }
        }
        /// <summary>
        /// prints all commands to the debug trace
        /// </summary>
        public static void EnumerateAllCommands()
        {
            var bars = (CommandBars)V3sCore.VsDTE.CommandBars;
            // Command bars, their controls and Commands are all 1-based collections.
            for(int i = 1; i <= bars.Count; i++)
            {
                var sol = bars[i];
                V3sCore.Log.WritePlain("****** " + sol.Name + Environment.NewLine);

                V3sCore.Log.WritePlain("       Name | ID | Index | UniqueID | Guid" + Environment.NewLine);
                for (int ctr = 1; ctr <= sol.Controls.Count; ctr++)
                {
                    var c = sol.Controls[ctr];
                    V3sCore.VsDTE.Commands.CommandInfo(c, out string guid, out int id);
                    V3sCore.Log.WritePlain("      " + c.get_accName(Type.Missing) + " | " + c.Id + " | " + c.Index + " | " + id + " | " + guid + Environment.NewLine);
                }
            }
            for(int i = 1; i <= V3sCore.VsDTE.Commands.Count; i++)
            {
                var c = V3sCore.VsDTE.Commands.Item(i);
                V3sCore.Log.WritePlain("-> " + c.Name + string.Format("({0}) {1}:{2}", c.LocalizedName, c.ID, c.Guid) + Environment.NewLine);
            }
        }


        #endregion
        #endregion
        #region Commands To Editor

        public static bool IsFileOpenedInEditor(string filename)
        {
            // A null DTE, an empty name or an exception from IsFileOpen all give false.
            if (V3sCore.VsDTE2 != null && !string.IsNullOrEmpty(filename))
            {
                try
                {
                    return V3sCore.VsDTE2.ItemOperations.IsFileOpen(filename);
                }
                catch { }
            }
            return false;
        }

        public static Window OpenFileInEditor(string file)
        {
            if (V3sCore.VsDTE2 != null)
            {
                // will run a IsFileOpen if that passes returns the window, else it opens it
                return V3sCore.VsDTE2.ItemOperations.OpenFile(file);
            }
            return null;
        }

        /// <summary>
        /// The line and column are 1-based, as the editor shows them; any failure, including a file
        /// that cannot be opened, is swallowed.
        /// </summary>
        public static void GotoLocation(string file, int line, int col, bool selectLine)
        {
            try
            {
                OpenFileInEditor(file);
                // we do 1 indexes cuz thats how its stored/displayed
                var selection = V3sCore.VsDTE2.Documents.Item(file).Selection as EnvDTE.TextSelection;
                selection.MoveToLineAndOffset(line, col);
                if (selectLine)
                    selection.SelectLine();
            }
            catch { }
        }

        public static void GotoLocation(this string file, SourceLocation location, bool selectLine)
        {
            // SourceLocation is 0-based, so 1 is added to both values; for example, line 0 and
            // column 4 go to editor line 1, column 5.
            GotoLocation(file, location.Line + 1, location.Column + 1, selectLine);
        }
        #endregion


        #region Window Stuff
        /// <summary>
        /// Attempts to get the window wrapper to the main window of visual studio
        /// mimicked from microsoft.visualstudio.shell.Windows.getWindow
        /// </summary>
        /// <returns>an IWin32Window* wrapper to the main window, may be null</returns>
        public static WindowWrapper GetMainWindowWrapper()
        {
            // The first wrapper is cached and never refreshed, so later calls return the same
            // handle.
            if (_lastWrapper == null)
            {
                try
                {
                    // The WPF fallback below only runs if this constructor returns null; an
                    // exception instead skips straight to the catch.
                    _lastWrapper = new WindowWrapper(V3sCore.VsDTE.MainWindow.HWnd);
                    // if null then we try wpf
                    if (_lastWrapper == null)
                    {
                        _lastWrapper = new WindowWrapper(new System.Windows.Interop.WindowInteropHelper(
                            System.Windows.Application.Current.MainWindow).Handle);
                    }
                }
                catch { }
            }
            return _lastWrapper;
        }
        /// <summary>
        /// Attempts to get the window wrapper for the currently focused window from the VS package
        /// this can be null if the visual studio main window is not focused
        /// </summary>
        /// <returns></returns>
        public static WindowWrapper GetActiveWindowWrapper()
        {
            try
            {
                IntPtr focusedWindowHandle = IntPtr.Zero;
                // If no window matches the foreground handle, the loop ends holding the handle of
                // the last window in the collection.
                foreach(var win in System.Windows.Application.Current.Windows)
                {
                    focusedWindowHandle = new System.Windows.Interop.WindowInteropHelper((System.Windows.Window)win).Handle;
                    // GetForegroundWindow is called again on each pass, so the foreground can
                    // change while the loop runs.
                    if (focusedWindowHandle == NativeMethods.GetForegroundWindow())
                        break;
                }
                // so this should get the window we are currently focused on, be it child
                // then we return a window wrapper around it

                return new WindowWrapper(focusedWindowHandle);
            }
            catch { }
            // failover
            return DteHelper.GetMainWindowWrapper();
        }

        public static bool WindowHasFocus()
        {
            // If the main window wrapper is null, reading Handle throws here.
            try { return DteHelper.GetMainWindowWrapper().Handle == NativeMethods.GetForegroundWindow() ||
                   DteHelper.GetActiveWindowWrapper().Handle == NativeMethods.GetForegroundWindow(); }
            // Seam for Mono, which has no user32 to name the foreground window: the IDE's window is taken to have the focus.
            catch (TypeLoadException) { return true; }
        }
    }
    #endregion
}

/*
 * Ties one source file's handler to its current and previous scope trees. The constructor sets
 * each tree's file scope to this object and makes each tree the other's alternate, so lookups in
 * the current tree can fall back to the last parse. Most properties forward to the file handler.
 * The VHDL and Verilog subclasses fix the tree type, and their `as` casts turn a tree of the other
 * kind into null.
 */
using System;
using System.Windows.Forms;
using Dravotro.Core.Types;
using Dravotro.Common;
using PrinoRia.LanguagePackage;
using PrinoRia.LanguagePackage.Common;

namespace Dravotro.Core.Scope
{
    public abstract class V3sFileScope<TTree> : IV3sFileScope
        where TTree : class, IV3sScopeTree
    {
        IV3sScopeTree IV3sFileScope.Tree => Tree;
        IV3sScopeTree IV3sFileScope.LastTree => LastTree;

        public TTree Tree { get; }
        public TTree LastTree { get; }
        public DravotroFileHandler FileHandler { get; }
        public bool IsDravotroLibraryFile => FileHandler.IsDravotroLibraryFile;
        public CodeStatistics CodeStats { get; set; }
        public DateTime ParseTime { get; }
        public HdlLanguageType LanguageService => FileHandler.HdlLanguage;
        public string Filename => FileHandler.Filename;
        public string FullPath => FileHandler.FullPath;
        public string Library => FileHandler.Library;
        public int ChangeCount { get; }
        public struct CodeStatistics
        {
            // The whole number of lines in the file
            public int TotalLines;

            // Number of commented lines in the file
            public int CommentLines;

            // Code lines number (without empty lines and comments)
            public int CodeLines;

            // Number of empty lines (or whitespace only)
            public int EmptyLines;
        };

        public V3sColorCache ColorCache { get; }

        public V3sFileScope(DravotroFileHandler file, TTree currentTree, TTree oldTree)
        {
            FileHandler = file;

            Tree = currentTree;
            LastTree = oldTree;

            // With no current tree, ParseTime is the zero DateTime and ChangeCount is -1, which
            // mark a file scope that has no parse result. Otherwise both values are taken from the
            // tree and the global manager at construction time.
            if (currentTree == null)
            {
                ParseTime = DateTime.FromBinary(0);
                ChangeCount = -1;
            }
            else
            {
                ParseTime = currentTree.ParseTime;
                ChangeCount = V3sCore.ScopeTreeManager.ChangeCount;
            }
            // Each non-null tree is linked to this file scope and to the other tree. Either tree
            // may be null, and the `?.` calls then skip it.
            currentTree?.SetFileScope(this);
            currentTree?.SetAlternateScopeTree(oldTree);

            oldTree?.SetFileScope(this);
            oldTree?.SetAlternateScopeTree(currentTree);

            ColorCache = new V3sColorCache();
        }

        public override string ToString()
        {
            return
                $"{Filename}@{Library} {IsDravotroLibraryFile.EitherOr("LibFile", "CodeFile")} {(Tree != null).EitherOr("HasTree", "NoTree")}";
        }

        public string GetProperty(string name)
        {
            return FileHandler.GetProperty(name);
        }
    }

    public class VhdlFileScope : V3sFileScope<VhdlScopeTree>
    {
        /// <summary>
        /// A tree that is not a VhdlScopeTree reaches the base class as null and is handled like a
        /// missing tree.
        /// </summary>
        public VhdlFileScope(DravotroFileHandler file, IV3sScopeTree currentTree, IV3sScopeTree oldTree) :
            base(file, currentTree as VhdlScopeTree, oldTree as VhdlScopeTree)
        {
        }
    }

    public class VerilogFileScope : V3sFileScope<VerilogScopeTree>
    {
        public VerilogFileScope(DravotroFileHandler file, IV3sScopeTree currentTree, IV3sScopeTree oldTree) :
            base(file, currentTree as VerilogScopeTree, oldTree as VerilogScopeTree)
        {
        }
    }
}

using Antlr4.Runtime;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;
using System.Linq;
using PrinoRia.ProjectPackage;
using PrinoRia.ProjectPackage.Preferences;
using System;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    /// <summary>
    /// This is the base class for all VHDL symbols. Any symbol extracted when parsing VHDL source code
    /// will have their own type that is derived from this class.
    /// VHDL symbols are organized in a tree structure, on the top are libraries, then entities, packages 
    /// and configurations, etc.
    /// </summary>
    public class VhdlSymbolBase : V3sSymbolBase<VhdlSymbolBase, V3sCiString, VhdlSymbolList, VhdlCodeScope>
    {
        /// <summary>
        /// Initial (null-object) constructor that constructs the <see cref="Invalid"/> symbol.
        /// </summary>
        private VhdlSymbolBase()
        {
            // Only the Invalid null-object comes through here, so no name, scope or parent is set.
            IsValid = false;
        }

        /// <summary>
        /// Base constructor for creating all specialized symbol types.
        /// </summary>
        /// <param name="location">Location where the symbol is declared. Used for navigation (Goto Definition).</param>
        /// <param name="name">Name of the symbol.</param>
        /// <param name="parent">The parent symbol in the database hierarchy, or null if none.</param>
        /// <param name="scope">The database scope in which the symbol was declared, or null if unknown or not applicable.</param>
        /// <param name="associatedScope">The database scope to which this symbol belongs, or null if unknown or not applicable.</param>
        /// <param name="isGeneric">True if the symbol is owned by a generic list.</param>
        /// <param name="codeline">The code line in which the symbol was declared.</param>
        /// <param name="treeNode">The parse tree node of the symbol.</param>
        protected VhdlSymbolBase(SourceLocation location, V3sCiString name, VhdlSymbolBase parent, VhdlCodeScope scope, VhdlCodeScope associatedScope, bool isGeneric, string codeline, V3sFlatTreeNode treeNode) :
            base(HdlLanguageType.Vhdl, location, name, parent, isGeneric, treeNode)
        {
            // The scope is set before anything reads Scope. IsDefaultLibSymbol and Library both
            // depend on it.
            SetScope(scope);
            SetCodeline(codeline);
            SetAssociatedScope(associatedScope);
            SetParent(parent);

            IsGeneric = isGeneric;
            // A name wrapped in double quotes marks an operator symbol or string literal, and a
            // name wrapped in backslashes marks an extended identifier. Both checks test only the
            // first and last characters, so a one-character name such as "\"" also matches.
            if (!Name.IsEmpty())
            {
                if (Name.Value.StartsWith("\"") && Name.Value.EndsWith("\""))
                {
                    IsStringLiteral = true;
                }
                else if (Name.Value.StartsWith("\\") && Name.Value.EndsWith("\\"))
                {
                    IsExtendedName = true;
                }
            }
        }

        public bool IsStringLiteral { get; }

        public bool IsExtendedName { get; }

        /// <summary>
        /// True only when the declaring file is the add-in's own library file. A missing scope,
        /// tree or file gives false.
        /// </summary>
        public bool IsDefaultLibSymbol
        {
            get
            {
                return Scope?.ScopeTree?.FileScope?.IsDravotroLibraryFile ?? false;
            }
        }

        public bool IsGeneric { get; }

        public V3sCiString Library => Scope?.Library;

        /// <summary>
        /// Indentation is one run of spaces as wide as the configured tab size, for example four
        /// spaces when the tab size is 4.
        /// </summary>
        protected override string Indent => "".PadLeft(V3sCore.Settings.Vhdl.TabSize);
        public override SymbolTypeID TypeId => SymbolTypeID.None;
        public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlError;

        /// <summary>
        /// The name of the symbol as it can show up in the code completion window.
        /// </summary>
        public virtual string CodeCompletionName
        {
            get
            {
                // Library symbols follow the global capitalisation setting, while user symbols
                // follow the rule of their own file. When no file handler can be reached, the name
                // is shown as defined.
                CodeFormatLibraryCapitalization cap = CodeFormatLibraryCapitalization.AsDefined;
                if (IsDefaultLibSymbol)
                {
                    cap = V3sCore.Settings.Vhdl.CodeFormattingLibraryCapitalization;
                }
                else
                {
                    cap = Scope?.ScopeTree?.FileScope?.FileHandler?.CapitalizationRule ?? CodeFormatLibraryCapitalization.AsDefined;
                }

                if (cap == CodeFormatLibraryCapitalization.UpperCase)
                {
                    return Name.Value.ToUpperFast();
                }
                else if (cap == CodeFormatLibraryCapitalization.LowerCase)
                {
                    return Name.Lower;
                }
                else if (cap == CodeFormatLibraryCapitalization.FirstCapital)
                {
                    // FirstCapital lowercases the whole name first, so "STD_LOGIC" becomes
                    // "Std_logic".
                    return Name.Lower.FirstToUpper();
                }
                else if (cap == CodeFormatLibraryCapitalization.AsDefined)
                {
                    return Name.Value;
                }
                else
                {
                    return Name.Value;
                }
            }
        }

        /// <summary>
        /// Returns a detailed multi-line description of this object.
        /// </summary>
        public virtual VhdlFormatter QuickinfoFormatter(uint options = 0)
        {
            VhdlFormatter output = new VhdlFormatter();
            output.AddAuto(HdlCode(options), this);
            return output;
        }

        /// <summary>
        /// Returns code that represents this symbol.
        /// </summary>
        public override string HdlCode(uint options = 0)
        {
            // Subclasses override HdlCode and ShortSignature; only the Invalid symbol, or an
            // unspecialised subclass, shows this text.
            return $"Invalid";
        }

        /// <summary>
        /// Returns a single line description of this object.
        /// </summary>
        public override string ShortSignature(uint options = 0)
        {
            return $"Invalid";
        }

        /// <summary>
        /// A null-object representing an invalid VHDL symbol.
        /// </summary>
        public static readonly VhdlSymbolBase Invalid = new VhdlSymbolBase();
    }
}

/*
 * Defines the symbol kinds built for Verilog source: attributes, coverage bins, enum members,
 * labels, functions and tasks, blocks, types, placeholders, primitives and modules. Each derives
 * from VerilogSymbolBase. It fixes its token colour and type id, and overrides the signature text
 * shown for it. Most kinds carry a nested V3sEnumBase category with static instances. Details such
 * as category, range, extern flag or associated block are set after construction through Update
 * methods rather than in the constructor. The module symbol builds its declaration text from its
 * child signal symbols.
 */
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell.Interop;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using System;
using Dravotro.Common;
using PrinoRia.LanguagePackage.Verilog.Misc;
using PrinoRia.LanguagePackage.Verilog.Parser;

namespace Dravotro.Core.Language.Verilog.Parsing
{
    /// <summary>
    /// Attribute symbol holding an optional value. The value passes through NullToEmpty, so
    /// HasValue and HdlCode test emptiness rather than null.
    /// </summary>
    public class VlgSymbolAttribute : VerilogSymbolBase
    {
        public VlgSymbolAttribute(SourceLocation location, V3sCsString name, V3sCsString value,
            V3sFlatTreeNode treeNode) :
            base(location, name, treeNode)
        {
            Value = value.NullToEmpty();
        }
        public bool HasValue => Value.IsNotEmpty();

        public V3sCsString Value { get; }

        public override V3sTokenColor TokenColorIndex { get; } = V3sTokenColor.VerilogAttribute;

        public override SymbolTypeID TypeId { get; } = SymbolTypeID.VlgAttribute;
        /// <summary>
        /// Wraps HdlCode in attribute delimiters. For example, name keep with value 1 gives "(*
        /// keep=1 *)", and a valueless attribute keep gives "(* keep *)".
        /// </summary>
        public override string ShortSignature(uint options = 0)
        {
            return ("(* " + HdlCode() + " *)");
        }
        /// <summary>
        /// Stays null until UpdateAssociatedBlock is called. While it is null, the quick info shows
        /// only the attribute itself.
        /// </summary>
        public VerilogSymbolBase AssociatedBlock { get; private set; }
        public override string HdlCode(uint options = 0)
        {
            if (Value.IsEmpty()) return Name;
            return $"{Name}={Value}";
        }
        /// <summary>
        /// Builds quick info as the attribute signature, then, if a block is associated, a new line
        /// and the block's own quick info indented one level.
        /// </summary>
        public override V3sFormatter QuickinfoFormatter(uint options = 0)
        {
            V3sFormatter ret = new VerilogFormatter();
            ret.Add(ShortSignature(), V3sTokenColor.VerilogAttribute);
            if (AssociatedBlock != null)
            {
                ret.AddNewLine();
                ret.IncIndent(1);
                ret.Add(AssociatedBlock.QuickinfoFormatter(options));

            }
            return ret;
        }
        public void UpdateAssociatedBlock(VerilogSymbolBase block)
        {
            AssociatedBlock = block;
        }
    }


    /// <summary>
    /// Coverage bin symbol. Its category starts as plain bins and can later be changed to illegal
    /// or ignore bins.
    /// </summary>
    public class VlgSymbolBin : VerilogSymbolBase
    {

        public BinCategory Category { get; private set; }

        public override V3sTokenColor TokenColorIndex { get; } = V3sTokenColor.VerilogBin;

        public override SymbolTypeID TypeId { get; } = SymbolTypeID.VlgBins;

        public override string ShortSignature(uint options = 0)
        {
            return ($"{Category.DisplayName} {Name}");
        }

        public VlgSymbolBin(SourceLocation location, V3sCsString name,
            V3sFlatTreeNode treeNode) :
            base(location, name, treeNode)
        {
            Category = BinCategory.Bins;
        }

        /// <summary>
        /// A category whose IsValid is false is ignored, so the previous category, by default Bins,
        /// is kept.
        /// </summary>
        public void UpdateCategory(BinCategory bin)
        {
            if (bin.IsValid)
                Category = bin;
        }

        /// <summary>
        /// The display names are the keywords that ShortSignature prints. For example, an
        /// IllegalBins bin named b shows as "illegal_bins b".
        /// </summary>
        public class BinCategory : V3sEnumBase<BinCategory>
        {
            public BinCategory()
            {
            }

            BinCategory(string name, string displayName) : base(name, displayName)
            {

            }

            public static readonly BinCategory Bins = new BinCategory("Bins", "bins");
            public static readonly BinCategory IllegalBins = new BinCategory("IllegalBins", "illegal_bins");
            public static readonly BinCategory IgnoreBins = new BinCategory("IgnoreBins", "ignore_bins");
        }

    }

    /// <summary>
    /// Enum member symbol. Its signature reads Parent.Name, so Parent must be set before
    /// ShortSignature is called.
    /// </summary>
    public class VlgSymbolEnum : VerilogSymbolBase
    {
        public override V3sTokenColor TokenColorIndex { get; } = V3sTokenColor.VerilogEnumeration;

        public override SymbolTypeID TypeId { get; } = SymbolTypeID.VlgEnum;

        public VlgSymbolEnum(SourceLocation location, V3sCsString name,
            V3sFlatTreeNode treeNode) :
            base(location, name, treeNode)
        {
        }

        /// <summary>
        /// For example, member RED whose parent is named color_t gives "RED: color_t".
        /// </summary>
        public override string ShortSignature(uint options = 0)
        {
            return ($"{Name}: {Parent.Name}");
        }
    }

    public class VlgSymbolLabel : VerilogSymbolBase
    {
        public override V3sTokenColor TokenColorIndex { get; } = V3sTokenColor.VerilogLabel;

        public override SymbolTypeID TypeId { get; } = SymbolTypeID.VlgLabel;


        public VlgSymbolLabel(SourceLocation location, V3sCsString name,
            V3sFlatTreeNode treeNode) :
            base(location, name, treeNode)
        {
        }

        /// <summary>
        /// Falls back to "unknown" when no scope has been associated with the label, so the
        /// signature never fails on a missing scope.
        /// </summary>
        public override string ShortSignature(uint options = 0)
        {
            return ($"{Name}: {AssociatedScope?.Name??"unknown"}");
        }
    }

    /// <summary>
    /// Function or task symbol. The category is fixed at construction and has no update method.
    /// </summary>
    public class VlgSymbolFunction : VerilogSymbolBase
    {
        public FunctionCategory Category { get; }

        public override V3sTokenColor TokenColorIndex { get; } = V3sTokenColor.VerilogFunction;

        public override SymbolTypeID TypeId { get; } = SymbolTypeID.VlgFunction;

        public VlgSymbolFunction(SourceLocation location, V3sCsString name, FunctionCategory category,
            V3sFlatTreeNode treeNode) :
            base(location, name, treeNode)
        {
            Category = category;
        }

        /// <summary>
        /// For example, a Task category with name run gives "task run".
        /// </summary>
        public override string ShortSignature(uint options = 0)
        {
            return ($"{Category.DisplayName} {Name}");
        }


        public class FunctionCategory : V3sEnumBase<FunctionCategory>
        {
            public FunctionCategory()
            {

            }
            FunctionCategory(string name, string displayName) : base(name, displayName)
            {

            }

            public static readonly FunctionCategory Function = new FunctionCategory("Function", "function");
            public static readonly FunctionCategory Task = new FunctionCategory("Task", "task");
        }
    }

    /// <summary>
    /// Symbol for a named construct such as a loop, always or initial block, package or covergroup.
    /// The category is fixed at construction.
    /// </summary>
    public class VlgSymbolBlock : VerilogSymbolBase
    {
        public BlockCategory Category { get; }

        public override V3sTokenColor TokenColorIndex { get; } = V3sTokenColor.VerilogHierarchy;

        public override SymbolTypeID TypeId { get; } = SymbolTypeID.VlgBlock;

        public VlgSymbolBlock(SourceLocation location, V3sCsString name, BlockCategory category, V3sFlatTreeNode treeNode) :
            base(location, name, treeNode)
        {
            Category = category;
        }

        public override string ShortSignature(uint options = 0)
        {
            // Appends the category's string form followed by "-Block" in parentheses after the
            // name.
            return ($"{Name} ({Category}-Block)");
        }

        /// <summary>
        /// Unlike the other category classes, these instances are built with a name only and are
        /// given no separate display name.
        /// </summary>
        public class BlockCategory : V3sEnumBase<BlockCategory>
        {
            public BlockCategory()
            {

            }
            BlockCategory(string name) : base(name)
            {

            }

            public static readonly BlockCategory ForLoop = new BlockCategory("ForLoop");
            public static readonly BlockCategory RepeatLoop = new BlockCategory("RepeatLoop");
            public static readonly BlockCategory ForeverLoop = new BlockCategory("ForeverLoop");
            public static readonly BlockCategory WhileLoop = new BlockCategory("WhileLoop");
            public static readonly BlockCategory DoLoop = new BlockCategory("DoLoop");
            public static readonly BlockCategory ForeachLoop = new BlockCategory("ForeachLoop");
            public static readonly BlockCategory Specify = new BlockCategory("Specify");
            public static readonly BlockCategory Checker = new BlockCategory("Checker");
            public static readonly BlockCategory Package = new BlockCategory("Package");
            public static readonly BlockCategory Config = new BlockCategory("Config");
            public static readonly BlockCategory Block = new BlockCategory("Block");
            public static readonly BlockCategory Always = new BlockCategory("Always");
            public static readonly BlockCategory Initial = new BlockCategory("Initial");
            public static readonly BlockCategory Property = new BlockCategory("Property");
            public static readonly BlockCategory Sequence = new BlockCategory("Sequence");
            public static readonly BlockCategory Covergroup = new BlockCategory("Covergroup");
            public static readonly BlockCategory CoverPoint = new BlockCategory("CoverPoint");
            public static readonly BlockCategory CoverCross = new BlockCategory("CoverCross");
            public static readonly BlockCategory Clocking = new BlockCategory("Clocking");
            public static readonly BlockCategory Generate = new BlockCategory("Generate");
            public static readonly BlockCategory Constraint = new BlockCategory("Constraint");
            public static readonly BlockCategory Let = new BlockCategory("Let");
            public static readonly BlockCategory Modport = new BlockCategory("modport");

        }




    }

    /// <summary>
    /// Type symbol, such as a class, interface, typedef, enum, struct or type parameter. Its
    /// optional details are filled in through the Update methods.
    /// </summary>
    public class VlgSymbolType : VerilogSymbolBase
    {
        public bool IsExtern { get; private set; }

        public TypeCategory Category { get; }

        /// <summary>
        /// Starts as a new VerilogRange and is replaced only by a non-null range, so it is never
        /// null.
        /// </summary>
        public VerilogRange Range { get; private set; }
        public string DefaultValue { get; private set; }

        public string ModPort { get; private set; }

        public override V3sTokenColor TokenColorIndex { get; } = V3sTokenColor.VerilogType;

        public override SymbolTypeID TypeId { get; } = SymbolTypeID.VlgType;

        public VlgSymbolType(SourceLocation location, V3sCsString name, TypeCategory category,
            V3sFlatTreeNode treeNode) :
            base(location, name, treeNode)
        {
            Category = category;
            Range = new VerilogRange();
        }

        /// <summary>
        /// Replaces name, location and tree node together, so that the symbol points at the
        /// declaration the new name came from.
        /// </summary>
        public void UpdateName(string name, SourceLocation loc, V3sFlatTreeNode node)
        {
            Name = name;
            Location = loc;
            TreeNode = node;
        }

        public void UpdateModport(string modport)
        {
            ModPort = modport;
        }

        public void UpdateExtern(bool isExtern)
        {
            IsExtern = isExtern;
        }

        public void UpdateDefaultValue(string value)
        {
            DefaultValue = value;
        }

        public void UpdateRange(VerilogRange range)
        {
            if (range != null)
                Range = range;
        }

        /// <summary>
        /// Appends the category to the base signature in parentheses.
        /// </summary>
        public override string ShortSignature(uint options = 0)
        {
            return base.ShortSignature(options) + $" ({Category})";
        }

        /// <summary>
        /// Display names are the declaration keywords. Parameter and LocalParam carry "parameter
        /// type" and "localparam type" to distinguish them from value parameters.
        /// </summary>
        public class TypeCategory : V3sEnumBase<TypeCategory>
        {
            public TypeCategory()
            {

            }
            TypeCategory(string name, string displayName) : base(name, displayName)
            {

            }

            public static readonly TypeCategory Class = new TypeCategory("Class", "class");
            public static readonly TypeCategory Interface = new TypeCategory("Interface", "interface");
            public static readonly TypeCategory Parameter = new TypeCategory("Parameter", "parameter type");
            public static readonly TypeCategory LocalParam = new TypeCategory("LocalParam", "localparam type");
            public static readonly TypeCategory Type = new TypeCategory("Type", "type");
            public static readonly TypeCategory NetType = new TypeCategory("NetType", "nettype");
            public static readonly TypeCategory Enum = new TypeCategory("Enum", "enum");
            public static readonly TypeCategory Struct = new TypeCategory("Struct", "struct");
            public static readonly TypeCategory Union = new TypeCategory("Union", "union");
            public static readonly TypeCategory CoverGroup = new TypeCategory("CoverGroup", "covergroup");
            public static readonly TypeCategory Implicit = new TypeCategory("Implicit", "implicit");
            public static readonly TypeCategory TypeReference = new TypeCategory("TypeReference", "type reference");
        }

    }


    /// <summary>
    /// Placeholder symbol with plain text colouring. It relies on the base signature and code text.
    /// </summary>
    public class VlgSymbolDummy : VerilogSymbolBase
    {
        public override V3sTokenColor TokenColorIndex { get; } = V3sTokenColor.Text;

        public override SymbolTypeID TypeId { get; } = SymbolTypeID.VlgDummy;

        public VlgSymbolDummy(SourceLocation location, V3sCsString name, V3sFlatTreeNode treeNode) :
            base(location, name, treeNode)
        {

        }
    }

    /// <summary>
    /// User-defined primitive symbol.
    /// </summary>
    public class VlgSymbolUdp : VerilogSymbolBase
    {
        public override V3sTokenColor TokenColorIndex { get; } = V3sTokenColor.VerilogHierarchy;

        public override SymbolTypeID TypeId { get; } = SymbolTypeID.VlgUdp;

        public VlgSymbolUdp(SourceLocation location, V3sCsString name,
            V3sFlatTreeNode treeNode) :
            base(location, name, treeNode)
        {
        }

        /// <summary>
        /// Returns an empty string, so no HDL code is produced for a primitive, while
        /// ShortSignature still shows "primitive" and the name.
        /// </summary>
        public override string HdlCode(uint options = 0)
        {
            return "";
        }
        public override string ShortSignature(uint options = 0)
        {
            return ($"primitive {Name}");
        }
    }

    /// <summary>
    /// Module-like symbol for a module, macromodule or program. Its HdlCode rebuilds a declaration
    /// header from its children.
    /// </summary>
    public class VlgSymbolModule : VerilogSymbolBase
    {
        public ModuleCategory Category { get; }

        public bool IsExtern { get; private set; }
        public override V3sTokenColor TokenColorIndex { get; } = V3sTokenColor.VerilogHierarchy;

        public override SymbolTypeID TypeId { get; } = SymbolTypeID.VlgModule;

        public VlgSymbolModule(SourceLocation location, V3sCsString name, ModuleCategory category,
            V3sFlatTreeNode treeNode) :
            base(location, name, treeNode)
        {
            Category = category;
        }

        public void UpdateExtern(bool isExtern)
        {
            IsExtern = isExtern;
        }

        /// <summary>
        /// Builds the header from child symbols with the signal type id. Parameters go into a #( )
        /// list and ports into a ( ) list, and each entry is followed by a comma and a newline,
        /// including the last one. For example, module m with parameter W and port clk gives
        /// "module m\n#( &lt;W code&gt;,\n)\n( &lt;clk code&gt;,\n)". A list is omitted when it has
        /// no entries.
        /// </summary>
        public override string HdlCode(uint options = 0)
        {
            string ret = $"{Category.DisplayName} {Name}";
            // The query is deferred, so it is evaluated separately for parameters and for ports,
            // each time over the current Children.
            var temp = from x in Children
                       where x.TypeId == SymbolTypeID.VlgSignal
                       select x as VlgSymbolSignal;

            List<VlgSymbolSignal> paras = (from x in temp
                                           where x.Category == VlgSymbolSignal.SignalCategory.Parameter
                                           select x).ToList();

            List<VlgSymbolSignal> ports = (from x in temp
                                           where x.Category.IsPort()
                                           select x).ToList();

            if (paras.Count > 0)
            {
                ret = $"{ret}\n#(";
                paras.ForEach(x => ret = $"{ret} {x.HdlCode()},\n");
                ret = $"{ret})";
            }

            if (ports.Count > 0)
            {
                ret = $"{ret}\n(";
                ports.ForEach(x => ret = $"{ret} {x.HdlCode()},\n");
                ret = $"{ret})";
            }

            return ret;
        }
        /// <summary>
        /// Shows only the keyword and name, for example "program top", without parameters or ports.
        /// </summary>
        public override string ShortSignature(uint options = 0)
        {
            return ($"{Category.DisplayName} {Name}");
        }

        /// <summary>
        /// The display names are the declaration keywords that HdlCode and ShortSignature print
        /// before the module name.
        /// </summary>
        public class ModuleCategory : V3sEnumBase<ModuleCategory>
        {
            public ModuleCategory()
            {
            }

            ModuleCategory(string name, string displayName) : base(name, displayName)
            {

            }

            public static readonly ModuleCategory Module = new ModuleCategory("Module", "module");
            public static readonly ModuleCategory Macromodule = new ModuleCategory("MacroModule", "macromodule");
            public static readonly ModuleCategory Program = new ModuleCategory("Program", "program");
        }
    }
}

/*
 * Defines the fixed set of scope kinds as static instances of an enum-style class built on
 * V3sEnumBase. Each instance has a name passed to the base, a language, a short debug label and a
 * flag marking it as a logical scope. Most Vhdl kinds carry labels of one to three letters, while
 * every Verilog kind, Signature and the two statement kinds have an empty label. IfStatement,
 * CaseStatement, SvConfig, SvProperty, SvSequence, SvClocking, SvSpecify, SvInitial, SvConstraint
 * and SvModport are the instances flagged as logical.
 */
using Dravotro.Core.Types;

namespace Dravotro.Core.Scope
{
    public class ScopeType : Dravotro.Common.V3sEnumBase<ScopeType>
    {
        /// <summary>
        /// An instance made here keeps the defaults: DebugString "-", IsLogicalScope false and the
        /// default Language value.
        /// </summary>
        public ScopeType()
        {
        }

        /// <summary>
        /// Being private, this constructor is the only way to set language, label and flag, so new
        /// kinds are added as static fields of this class.
        /// </summary>
        private ScopeType(string name, bool isLogicalScope, string dbgStr, HdlLanguageType lang)
            : base(name)
        {
            IsLogicalScope = isLogicalScope;
            Language = lang;
            DebugString = dbgStr;
        }

        /// <summary>
        /// The "-" initializer survives only in instances made by the public constructor; the named
        /// kinds overwrite it, so an empty label stays empty.
        /// </summary>
        public string DebugString { get; } = "-";
        public bool IsLogicalScope { get; }
        public HdlLanguageType Language { get; }

        /// <summary>
        /// Labels are case-sensitive; File "f" differs from Function "F" only by case, and Block,
        /// Record and Loop also use lowercase letters.
        /// </summary>
        public static readonly ScopeType PackageHead = new ScopeType("PackageHead", false, "Ph", HdlLanguageType.Vhdl);
        public static readonly ScopeType PackageBody = new ScopeType("PackageBody", false, "Pb", HdlLanguageType.Vhdl);
        public static readonly ScopeType Entity = new ScopeType("Entity", false, "E", HdlLanguageType.Vhdl);

        public static readonly ScopeType Configuration =
            new ScopeType("Configuration", false, "Cf", HdlLanguageType.Vhdl);

        public static readonly ScopeType Architecture = new ScopeType("Architecture", false, "A", HdlLanguageType.Vhdl);
        public static readonly ScopeType Function = new ScopeType("Function", false, "F", HdlLanguageType.Vhdl);
        public static readonly ScopeType Procedure = new ScopeType("Procedure", false, "S", HdlLanguageType.Vhdl);
        public static readonly ScopeType Process = new ScopeType("Process", false, "P", HdlLanguageType.Vhdl);
        public static readonly ScopeType File = new ScopeType("File", false, "f", HdlLanguageType.Vhdl);
        public static readonly ScopeType Loop = new ScopeType("Loop", false, "o", HdlLanguageType.Vhdl);
        public static readonly ScopeType Component = new ScopeType("Component", false, "C", HdlLanguageType.Vhdl);
        public static readonly ScopeType Generate = new ScopeType("Generate", false, "G", HdlLanguageType.Vhdl);
        public static readonly ScopeType Block = new ScopeType("Block", false, "b", HdlLanguageType.Vhdl);
        public static readonly ScopeType Instance = new ScopeType("Instance", false, "I", HdlLanguageType.Vhdl);
        public static readonly ScopeType Record = new ScopeType("Record", false, "r", HdlLanguageType.Vhdl);
        public static readonly ScopeType Context = new ScopeType("Context", false, "cx", HdlLanguageType.Vhdl);

        public static readonly ScopeType ProtectedTypeHead = new ScopeType("ProtectedTypeHead", false, "pth",
            HdlLanguageType.Vhdl);

        public static readonly ScopeType ProtectedTypeBody = new ScopeType("ProtectedTypeBody", false, "ptb",
            HdlLanguageType.Vhdl);

        public static readonly ScopeType DefaultAssignment = new ScopeType("DefaultAssignment", false, "da",
            HdlLanguageType.Vhdl);

        public static readonly ScopeType GenericMap = new ScopeType("GenericMap", false, "gm", HdlLanguageType.Vhdl);
        public static readonly ScopeType Signature = new ScopeType("Signature", false, "", HdlLanguageType.Vhdl);
        public static readonly ScopeType IfStatement = new ScopeType("IfStatement", true, "", HdlLanguageType.Vhdl);
        public static readonly ScopeType CaseStatement = new ScopeType("CaseStatement", true, "", HdlLanguageType.Vhdl);


        /// <summary>
        /// The Verilog kinds start here; their names carry an Sv prefix and none has a debug label.
        /// </summary>
        public static readonly ScopeType SvModule = new ScopeType("SvModule", false, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvInterface = new ScopeType("SvInterface", false, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvProgram = new ScopeType("SvProgram", false, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvChecker = new ScopeType("SvChecker", false, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvClass = new ScopeType("SvClass", false, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvPackage = new ScopeType("SvPackage", false, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvConfig = new ScopeType("SvConfig", true, "", HdlLanguageType.Verilog);
        /// <summary>
        /// The base receives the name "SvFunction" rather than the field name, so anything keyed by
        /// name sees SvFunction for this kind.
        /// </summary>
        public static readonly ScopeType SvSubroutine = new ScopeType("SvFunction", false, "", HdlLanguageType.Verilog);

        public static readonly ScopeType SvProperty = new ScopeType("SvProperty", true, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvSequence = new ScopeType("SvSequence", true, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvCoverGroup = new ScopeType("SvCoverGroup", false, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvCoverCross = new ScopeType("SvCoverCross", false, "", HdlLanguageType.Verilog);

        public static readonly ScopeType SvCoverPoint = new ScopeType("SvCoverPoint", false, "", HdlLanguageType.Verilog);

        public static readonly ScopeType SvGenerateBlock = new ScopeType("SvGenerateBlock", false, "",
            HdlLanguageType.Verilog);

        public static readonly ScopeType SvUdp = new ScopeType("SvUdp", false, "", HdlLanguageType.Verilog);

        public static readonly ScopeType SvBlock = new ScopeType("SvBlock", false, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvClocking = new ScopeType("SvClocking", true, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvForkJoin = new ScopeType("SvForkJoin", false, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvSpecify = new ScopeType("SvSpecify", true, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvInitial = new ScopeType("SvInitial", true, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvConstraint = new ScopeType("SvConstraint", true, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvModport = new ScopeType("SvModport", true, "", HdlLanguageType.Verilog);
        public static readonly ScopeType SvLoop = new ScopeType("SvLoop", false, "", HdlLanguageType.Verilog);
    }
}

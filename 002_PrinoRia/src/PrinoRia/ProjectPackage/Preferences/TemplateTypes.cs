/*
 * Lists ten kinds of code template as static instances of a V3sEnumBase-derived class, each
 * carrying an internal name, a display name and a longer help text. The help texts are held in
 * private static strings and passed to the private constructor when each instance is created. They
 * describe the $variable$ placeholders each template accepts and, for the snippets, the typed
 * shortcut that inserts it. Because static field initializers run in textual order, the
 * description strings must stay declared above the instances that use them.
 */
using Dravotro.Common;

namespace PrinoRia.ProjectPackage.Preferences
{
    public class TemplateTypes : V3sEnumBase<TemplateTypes>
    {
        /// <summary>
        /// Set only by the private constructor, so instances made through the public parameterless
        /// constructor leave it null.
        /// </summary>
        public string Description { get; }
        public TemplateTypes() { }
        /// <summary>
        /// Name and display name go to the base class and the description is kept here; for
        /// example, Entity gets the name "Entity", the display name "VHDL: Entity Snippet" and
        /// EntityDesc.
        /// </summary>
        private TemplateTypes(string name, string displayName, string description) : base(name, displayName) { this.Description = description; }
        /// <summary>
        /// Each description separates lines with \r\n and, after a blank line, lists one
        /// placeholder per line in the form $variable$ ... meaning.
        /// </summary>
        private static string EntityDesc = "Defines the template for inserting an entity into the source file (shortcut [e]+[tab]). Use [Ctrl]+[tab] to insert a tab character. Use the following variables:\r\n\r\n$name$ ... Name of the entity (default: filename)\r\n$end$ ... Position of the cursor after insertion\r\n$endName$ ... Name after 'end' according to formatting-settings\r\n";
        private static string ArchitectureDesc = "Defines the template for inserting an architecture into the source file (shortcut [a]+[tab]). Use [Ctrl]+[tab] to insert a tab character. Use the following variables:\r\n\r\n$name$ ... Name of the architecture (default: rtl)\r\n$entity$ ... Name of the entity (drop-down list)\r\n$end$ ... Position of the cursor after insertion\r\n$endName$ ... Name after 'end' according to formatting-settings\r\n";
        private static string EntityArchitectureDesc = "Defines the template for inserting an entity+architecture pair into the source file (shortcut [ea]+[tab]). Use [Ctrl]+[tab] to insert a tab character. Use the following variables:\r\n\r\n$arch$ ... Name of the architecture (default: rtl)\r\n$entity$ ... Name of the entity (default: filename)\r\n$end$ ... Position of the cursor after insertion\r\n$endEntity$ ... Name after 'end' according to formatting-settings for entity\r\n$endArch$ ... Name after 'end' according to formatting-settings for architecture\r\n";
        private static string PackageHeadDesc = "Defines the template for inserting package head into the source file (shortcut [ph]+[tab]). Use [Ctrl]+[tab] to insert a tab character. Use the following variables:\r\n\r\n$name$ ... Name of the package (default: filename)\r\n$end$ ... Position of the cursor after insertion\r\n$endName$ ... Name after 'end' according to formatting-settings\r\n";
        private static string PackageBodyDesc = "Defines the template for inserting package body into the source file (shortcut [pb]+[tab]). Use [Ctrl]+[tab] to insert a tab character. Use the following variables:\r\n\r\n$name$ ... Name of the package (drop-down list)\r\n$end$ ... Position of the cursor after insertion\r\n$endName$ ... Name after 'end' according to formatting-settings\r\n";
        private static string PackageHeadBodyDesc = "Defines the template for inserting package head+body pair into the source file (shortcut [phb]+[tab]). Use [Ctrl]+[tab] to insert a tab character. Use the following variables:\r\n\r\n$name$ ... Name of the package (drop-down list)\r\n$end$ ... Position of the cursor after insertion\r\n$endName$ ... Name after 'end' according to formatting-settings\r\n";
        /// <summary>
        /// Unlike the snippet texts, the testbench, new-file and process descriptions name no
        /// keyboard shortcut.
        /// </summary>
        private static string TestbenchDesc = "Defines the template for the Testbench Wizard. Use [Ctrl]+[tab] to insert a tab character. Use the following variables:\r\n\r\n$libraries$ ... Library/use clauses for referenced libraries and packages\r\n$entity$ ... name of the entity (filename)\r\n$signals$ ... Signals and constants as needed for instantiating DUT\r\n$stimuli$ ... Empty process where the test stimuli can be written\r\n$dut$ ... Inserts an instance of the DUT\r\n$clock$ ... Process that generates the clock as defined in wizard\r\n$reset$ ... Process that generates the reset as defined in wizard\r\n";
        /// <summary>
        /// Here $entity$ is taken from the file name and serves as the name for both the entity and
        /// the architecture.
        /// </summary>
        private static string NewCodeFileDesc = "Defines the template for adding a new code file to the project. Use [Ctrl]+[tab] to insert a tab character. Use the following variables:\r\n\r\n$entity$ ... Name of the name of the entity/architecture (filename)\r\n";
        private static string NewLibraryFileDesc = "Defines the template for adding a new library file to the project. Use [Ctrl]+[tab] to insert a tab character. Use the following variables:\r\n\r\n$entity$ ... Name of the name of the package (filename)\r\n";
        /// <summary>
        /// In this text $reset$ and $clock$ are the process's own reset and clock signals, while in
        /// TestbenchDesc the same names stand for generated processes.
        /// </summary>
        private static string SyncProcessDesc = "Defines the template for adding a new synchronous process to the file. Use [Ctrl]+[tab] to insert a tab character. Use the following variables:\r\n\r\n$label$ ... Label of the process\r\n$end$ ... Position of the cursor after insertion\r\n$reset$ ... Reset signal for the process\r\n$clock$ ... Clock signal for the process\r\n";

        /// <summary>
        /// These fields are initialised after the description strings above because static
        /// initializers run top to bottom; moving one above its description would pass null as its
        /// Description.
        /// </summary>
        public static readonly TemplateTypes Entity = new TemplateTypes("Entity", "VHDL: Entity Snippet", EntityDesc);
        public static readonly TemplateTypes Architecture = new TemplateTypes("Architecture", "VHDL: Architecture Snippet", ArchitectureDesc);
        public static readonly TemplateTypes EntityArchitecture = new TemplateTypes("EntityArchitecture", "VHDL: Entity+Architecture Snippet", EntityArchitectureDesc);
        public static readonly TemplateTypes PackageHead = new TemplateTypes("PackageHead", "VHDL: Package Head Snippet", PackageHeadDesc);
        public static readonly TemplateTypes PackageBody = new TemplateTypes("PackageBody", "VHDL: Package Body Snippet", PackageBodyDesc);
        public static readonly TemplateTypes PackageHeadBody = new TemplateTypes("PackageHeadBody", "VHDL: Package Head+Body Snippet", PackageHeadBodyDesc);
        /// <summary>
        /// Only the Testbench display name carries a file extension, given in parentheses.
        /// </summary>
        public static readonly TemplateTypes Testbench = new TemplateTypes("Testbench", "VHDL: Testbench Template (.vhd)", TestbenchDesc);
        public static readonly TemplateTypes NewCodeFile = new TemplateTypes("NewCodeFile", "VHDL: New Code File Template", NewCodeFileDesc);
        public static readonly TemplateTypes NewLibraryFile = new TemplateTypes("NewLibraryFile", "VHDL: New Library File Template", NewLibraryFileDesc);
        public static readonly TemplateTypes SyncProcess = new TemplateTypes("SyncProcess", "VHDL: Synchronous Process Template", SyncProcessDesc);
    }
}

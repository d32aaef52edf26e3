/*
 * Declares the wizard's steps, the kinds of project it can create and the modes for importing
 * files, plus the content type of a code file. Each ProjectType member carries a Description
 * attribute that holds its display text.
 */
using System.Linq;

namespace ProjectWizard.Source.Forms
{
    enum WizardStep { None, Basics, ProjectType, ImportType, Summary, Finished }
    enum ProjectType 
    {
        [System.ComponentModel.Description("Empty Project")]
        Empty,
        [System.ComponentModel.Description("'Hello World' Project")]
        HelloWorld,
        [System.ComponentModel.Description("Sample Project")]
        Sample,
        [System.ComponentModel.Description("Import Altera Quartus Project")]
        Altera, 
        [System.ComponentModel.Description("Import Xilinx ISE Project")]
        Xilinx, 
        [System.ComponentModel.Description("Import from File Fystem")]
        FileSystem
    }
    /// <summary>
    /// Only Automatic makes ProjectCreator.PostProcess split files into linked and internal
    /// folders.
    /// </summary>
    enum ImportType { Automatic, LinkAll, CopyAll }
}

namespace ProjectWizard.Source
{
    public enum ContentTypeProperty { Vhdl, Verilog, Text, Tcl, ProjectFile, Other, Undefined }
}

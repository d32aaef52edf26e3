using System.Windows.Forms;

namespace PrinoRia.ProjectPackage.ToolWindows
{
    /// <summary>
    /// A <see cref="DataGridView"/> column which allows to have a beginning of letters highlighted.
    /// </summary>
    public class DataGridHighlightedTextColumn : DataGridViewColumn
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public DataGridHighlightedTextColumn() 
            : base(new DataGridHighlightedTextCell())
        {
        }
    }
}

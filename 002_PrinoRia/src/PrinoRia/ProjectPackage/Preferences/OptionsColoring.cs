using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Core.Types;
using Color = System.Windows.Media.Color;

namespace PrinoRia.ProjectPackage.Preferences
{
    /// <summary>
    /// Preferences page of the code colours.
    /// </summary>
    public partial class OptionsColoring : UserControl
    {
        /// <summary>
        /// The colour table for a light editor background, one entry per V3sTokenColor in value
        /// order.
        /// </summary>
        public static List<V3sColorInformation> NormalColorPreset => CreatePreset(new Dictionary<string, string>
        {
            ["KeywordSet1"] = "0000FF", ["KeywordSet2"] = "8A2BE2", ["Comment"] = "008000", ["String"] = "A31515", ["Character"] = "A31515",
            ["Bitstring"] = "A31515", ["Number"] = "098658", ["TimeLiteral"] = "098658", ["Delay"] = "098658", ["Operator"] = "000080",
            ["Delimiter"] = "000000", ["SubroutineCall"] = "795E26", ["Function"] = "795E26", ["SystemFunction"] = "795E26",
            ["Type"] = "2B91AF", ["Enumeration"] = "6F008A", ["Attribute"] = "808080", ["Directive"] = "808080", ["Label"] = "8B4513",
            ["Signal"] = "1F377F", ["PortSignal"] = "1F377F", ["Constant"] = "6F008A", ["Generic"] = "6F008A", ["Error"] = "FF0000",
            ["IpProtection"] = "808080",
        });

        /// <summary>
        /// The colour table for a dark editor background.
        /// </summary>
        public static List<V3sColorInformation> DarkThemeColorPreset => CreatePreset(new Dictionary<string, string>
        {
            ["KeywordSet1"] = "569CD6", ["KeywordSet2"] = "C586C0", ["Comment"] = "57A64A", ["String"] = "D69D85", ["Character"] = "D69D85",
            ["Bitstring"] = "D69D85", ["Number"] = "B5CEA8", ["TimeLiteral"] = "B5CEA8", ["Delay"] = "B5CEA8", ["Operator"] = "B4B4B4",
            ["Delimiter"] = "DCDCDC", ["SubroutineCall"] = "DCDCAA", ["Function"] = "DCDCAA", ["SystemFunction"] = "DCDCAA",
            ["Type"] = "4EC9B0", ["Enumeration"] = "B8D7A3", ["Attribute"] = "9B9B9B", ["Directive"] = "9B9B9B", ["Label"] = "D7BA7D",
            ["Signal"] = "9CDCFE", ["PortSignal"] = "9CDCFE", ["Constant"] = "B8D7A3", ["Generic"] = "B8D7A3", ["Error"] = "F44747",
            ["IpProtection"] = "9B9B9B",
        });

        /// <summary>
        /// Each token colour takes the colour of its kind, the name without its language prefix;
        /// other kinds keep the editor's automatic colour. Keywords are bold.
        /// </summary>
        private static List<V3sColorInformation> CreatePreset(Dictionary<string, string> colors)
        {
            return V3sTokenColor.GetAll().OrderBy(x => x.Value).Select(token =>
            {
                string kind = token.Name.Replace("Vhdl", "").Replace("Verilog", "");
                bool known = colors.TryGetValue(kind, out string rgb);
                Color fg = known ? Color.FromRgb(System.Convert.ToByte(rgb.Substring(0, 2), 16), System.Convert.ToByte(rgb.Substring(2, 2), 16), System.Convert.ToByte(rgb.Substring(4, 2), 16)) : Color.FromRgb(0, 0, 0);
                FONTFLAGS flags = token.IsKeyword ? FONTFLAGS.FF_BOLD : FONTFLAGS.FF_DEFAULT;
                return new V3sColorInformation(token, fg, !known, Color.FromRgb(255, 255, 255), true, flags, token.DisplayName);
            }).ToList();
        }
    }
}

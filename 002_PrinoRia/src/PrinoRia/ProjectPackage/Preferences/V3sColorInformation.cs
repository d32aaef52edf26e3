/*
 * Holds one syntax-colour entry (token kind, foreground and background colour with their automatic
 * flags, font flags and preview text) and converts it between the Visual Studio font-and-colour
 * types, a binary stream form and data-contract serialization. ToColorableItem and
 * ToColorableItemInfo export an entry, FromColorableItemInfo reads one back through
 * V3sCore.FontsAndColors, and Serialize/Deserialize write and read a fixed field order. Static
 * properties lazily fetch and cache the automatic colour, the editor's plain-text colours,
 * tool-window colours and the editor font. ForceReloadColors clears those caches so that the next
 * read queries Visual Studio again.
 */
using System;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Media;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Editor;
using Dravotro.Common;
using Dravotro.Core;
using System.Drawing;
using System.IO;
using System.Text;
using Dravotro.Core.Types;
using System.Runtime.Serialization;

namespace PrinoRia.ProjectPackage.Preferences
{
    /// <summary>
    /// Only members marked DataMember are serialized, including the private _name and
    /// JsonTokenColor; ColorIndex itself is carried through JsonTokenColor.
    /// </summary>
    [DataContract]
    public class V3sColorInformation : ICloneable
    {
        [DataMember]
        private string _name;
        public V3sTokenColor ColorIndex { get; private set; }

        /// <summary>
        /// Exposes the token colour as its integer Value for serialization; setting it looks the
        /// instance up again with V3sTokenColor.Get, so ColorIndex is restored on read.
        /// </summary>
        [DataMember]
        private int JsonTokenColor { get { return ColorIndex.Value; } set { ColorIndex = V3sTokenColor.Get(value); } }
        [DataMember]
        public System.Windows.Media.Color ForeColor { get; set; }
        [DataMember]
        public System.Windows.Media.Color BackColor { get; set; }
        [DataMember]
        public bool AutomaticBg { get; set; }
        [DataMember]
        public bool AutomaticFg { get; set; }
        [DataMember]
        public FONTFLAGS FontFlags { get; set; }
        /// <summary>
        /// The setter is private, but the value is still written on deserialization because it is a
        /// DataMember.
        /// </summary>
        [DataMember]
        public string PreviewText { get; private set; }
        /// <summary>
        /// Both the display name and the item name are the stored name with a fixed "V3s - "
        /// prefix; for a VHDL token this gives "V3s - [Vhdl] " followed by the token's display
        /// name.
        /// </summary>
        public string Name { get { return "V3s - " + _name; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="V3sColorInformation"/> class.
        /// </summary>
        /// <param name="index">The syntax element.</param>
        /// <param name="fg">The front color.</param>
        /// <param name="autoFg">flag if the foreground should be determined automatically</param>
        /// <param name="bg">The back color.</param>
        /// <param name="autoBg">flag if the background should be determined automatically</param>
        /// <param name="flags">The flags.(e.g. bold)</param>
        public V3sColorInformation(V3sTokenColor index, System.Windows.Media.Color fg, bool autoFg, System.Windows.Media.Color bg, bool autoBg, FONTFLAGS flags, string preview)
        {
            ColorIndex = index;
            ForeColor = fg;
            BackColor = bg;
            AutomaticBg = autoBg;
            AutomaticFg = autoFg;
            FontFlags = flags;
            PreviewText = preview;

            // The language prefix is "[Vhdl] " or "[Vlg] "; any other language gets no prefix, so
            // _name is then the bare DisplayName.
            var lang = "";
            if(ColorIndex.Language == HdlLanguageType.Vhdl) { lang = "[Vhdl] "; }else if(ColorIndex.Language == HdlLanguageType.Verilog) { lang = "[Vlg] "; }
            _name = lang + ColorIndex.DisplayName;
        }
        public object Clone()
        {
            // Builds the copy through the constructor, so _name is recomputed from ColorIndex
            // rather than copied; the arguments follow constructor order (fg, autoFg, bg, autoBg).
            return new V3sColorInformation(ColorIndex, ForeColor, AutomaticFg, BackColor, AutomaticBg, FontFlags, PreviewText);
        }
        public override string ToString()
        {
            return Name;
        }
        public ColorableItem ToColorableItem()
        {
            // An automatic colour is handed over as System.Drawing.Color.Empty instead of the
            // stored colour; non-automatic colours are converted with ToWinColor.
            return new ColorableItem(Name, Name, COLORINDEX.CI_SYSPLAINTEXT_FG, COLORINDEX.CI_USERTEXT_BK,
                AutomaticFg ? System.Drawing.Color.Empty : ForeColor.ToWinColor(),
                AutomaticBg ? System.Drawing.Color.Empty : BackColor.ToWinColor(),
                FontFlags
                );
        }
        public ColorableItemInfo ToColorableItemInfo()
        {
            // All three parts are always marked valid. Each colour is written as a concrete RGB
            // value unless its automatic flag is set, in which case the encoded automatic value
            // is written.
            return new ColorableItemInfo
            {
                bBackgroundValid = 1,
                bFontFlagsValid = 1,
                bForegroundValid = 1,
                dwFontFlags = (uint)FontFlags,
                crForeground = ToWin32Color(ForeColor, AutomaticFg),
                crBackground = ToWin32Color(BackColor, AutomaticBg)
            };
        }
        public void FromColorableItemInfo(ColorableItemInfo info)
        {
            // Without the FontsAndColors service the method does nothing and leaves every property
            // unchanged.
            if (V3sCore.FontsAndColors != null)
            {
                int color;
                uint rgb;
                Guid editor = DefGuidList.guidTextEditorFontCategory;

                //foreground color
                V3sCore.FontsAndColors.GetColorType(info.crForeground, out color);
                // Like the background below, the colour itself is passed as the one an automatic
                // colour resolves to.
                V3sCore.FontsAndColors.GetRGBOfEncodedColor(info.crForeground, info.crForeground, ref editor, out rgb);
                // GetColorType reports whether the encoded value was an automatic colour; the RGB
                // is copied into ForeColor either way, and AutomaticFg records the type.
                var tcol = (__VSCOLORTYPE)color;
                ForeColor = rgb.ToColor(255);
                AutomaticFg = tcol == __VSCOLORTYPE.CT_AUTOMATIC;

                //background color
                V3sCore.FontsAndColors.GetColorType(info.crBackground, out color);
                V3sCore.FontsAndColors.GetRGBOfEncodedColor(info.crBackground, info.crBackground, ref editor, out rgb);
                tcol = (__VSCOLORTYPE)color;
                // The background is converted with ToColor(-1), while the foreground above uses
                // ToColor(255); the two paths differ only in this argument.
                BackColor = rgb.ToColor(-1);
                AutomaticBg = tcol == __VSCOLORTYPE.CT_AUTOMATIC;

                // Font flags are copied directly from dwFontFlags.
                FontFlags = (FONTFLAGS)info.dwFontFlags;
            }
        }
        /// <summary>
        /// The RGB conversion always runs; when auto is set its result is replaced by the cached
        /// AutomaticColor, so ColorableItemInfo gets the encoded automatic value instead of the
        /// stored colour.
        /// </summary>
        private uint ToWin32Color(System.Windows.Media.Color col, bool auto)
        {
            uint colVal = (uint)ColorTranslator.ToWin32(col.ToWinColor());
            if (auto)
            {
                colVal = AutomaticColor;
            }
            return colVal;
        }
        public void Serialize(MemoryStream stream)
        {
            // The writer leaves the stream open when disposed, so the caller can keep using it.
            // The field order must match Deserialize exactly: name, token index as int,
            // AutomaticBg, AutomaticFg, font flags as uint, then A, R, G and B of the foreground
            // and background, one byte each.
            using (BinaryWriter serializer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                // A null name is written as an empty string, so reading it back never yields null.
                serializer.Write(_name ?? string.Empty);
                serializer.Write((int)ColorIndex);
                serializer.Write(AutomaticBg);
                serializer.Write(AutomaticFg);
                serializer.Write((uint)FontFlags);
                // Eight colour bytes follow, so after the length-prefixed name each entry takes 4
                // + 1 + 1 + 4 + 8 = 18 bytes.
                serializer.Write(ForeColor.A);
                serializer.Write(ForeColor.R);
                serializer.Write(ForeColor.G);
                serializer.Write(ForeColor.B);
                serializer.Write(BackColor.A);
                serializer.Write(BackColor.R);
                serializer.Write(BackColor.G);
                serializer.Write(BackColor.B);
            }
        }
        /// <summary>
        /// Reads the fields in Serialize's order. The stored name is taken as it is rather than
        /// rebuilt from ColorIndex, and PreviewText is not part of this form, so it keeps its
        /// current value.
        /// </summary>
        public void Deserialize(MemoryStream stream)
        {
            using (BinaryReader serializer = new BinaryReader(stream, Encoding.UTF8, true))
            {
                _name = serializer.ReadString();
                ColorIndex = V3sTokenColor.Get(serializer.ReadInt32());
                AutomaticBg = serializer.ReadBoolean();
                AutomaticFg = serializer.ReadBoolean();
                FontFlags = (FONTFLAGS)serializer.ReadUInt32();
                byte fgA = serializer.ReadByte();
                byte fgR = serializer.ReadByte();
                byte fgG = serializer.ReadByte();
                byte fgB = serializer.ReadByte();
                byte bgA = serializer.ReadByte();
                byte bgR = serializer.ReadByte();
                byte bgG = serializer.ReadByte();
                byte bgB = serializer.ReadByte();
                // Both colours keep the alpha byte read from the stream.
                ForeColor = System.Windows.Media.Color.FromArgb(fgA, fgR, fgG, fgB); 
                BackColor = System.Windows.Media.Color.FromArgb(bgA, bgR, bgG, bgB); 
            }
        }
        /// <summary>
        /// Forces a reload of editor and Tooltip colors.
        /// </summary>
        static public void ForceReloadColors()
        {
            // With _automaticColor set to null, its getter must call EncodeAutomaticColor again,
            // which it does only while FontsAndColors is available.
            _automaticColor = null;
            _plainTextBgColor = null;
            _plainTextFgColor = null;
            _toolTipBgColor = null;
            _toolTipFgColor = null;
            _editorFont = null;
        }
        /// <summary>
        /// Gets the automatic color.
        /// </summary>
        /// <value>The automatic color.</value>
        static public uint AutomaticColor
        {
            get
            {
                // Fills the cache from EncodeAutomaticColor; until ForceReloadColors runs, the
                // preset initial value is returned without any call.
                if ((!_automaticColor.HasValue) && (V3sCore.FontsAndColors != null))
                {
                    uint color;
                    V3sCore.FontsAndColors.EncodeAutomaticColor(out color);
                    _automaticColor = color;
                }
                return _automaticColor.Value;
            }
        }
        /// <summary>
        /// Gets the editor background color.
        /// </summary>
        /// <value>The editor background color.</value>
        static public System.Windows.Media.Color PlainTextBgColor
        {
            get
            {
                // Read once from the DTE Text Editor "Plain Text" item and cached; any failure is
                // rethrown as V3sException with the same message.
                if (!_plainTextBgColor.HasValue)
                {
                    // The font-and-colour storage is used only for the CloseCategory call in
                    // finally, which runs after both success and failure.
                    var storage = (V3sCore.Package.V3sGetService(typeof(SVsFontAndColorStorage))) as IVsFontAndColorStorage;
                    try
                    {
                        object fontColorItems = V3sCore.VsDTE.get_Properties("FontsAndColors", "TextEditor").Item("FontsAndColorsItems").Object;
                        EnvDTE.FontsAndColorsItems colors = fontColorItems as EnvDTE.FontsAndColorsItems;

                        _plainTextBgColor = colors.Item("Plain Text").Background.ToColor();
                    }
                    catch (Exception ex)
                    {
                        throw new V3sException(ex.Message, ex);
                    }
                    finally
                    {
                        storage.CloseCategory();
                    }
                }
                return _plainTextBgColor.Value;
            }
        }
        /// <summary>
        /// Gets the editor foreground color.
        /// </summary>
        /// <value>The editor foreground color.</value>
        static public System.Windows.Media.Color PlainTextFgColor
        {
            get
            {
                if (!_plainTextFgColor.HasValue)
                {
                    // Same lookup as PlainTextBgColor, taking the Foreground of the "Plain Text"
                    // item instead.
                    var storage = (V3sCore.Package.V3sGetService(typeof(SVsFontAndColorStorage))) as IVsFontAndColorStorage;

                    try
                    {
                        object fontColorItems = V3sCore.VsDTE.get_Properties("FontsAndColors", "TextEditor").Item("FontsAndColorsItems").Object;
                        EnvDTE.FontsAndColorsItems colors = fontColorItems as EnvDTE.FontsAndColorsItems;

                        _plainTextFgColor = colors.Item("Plain Text").Foreground.ToColor();
                    }
                    catch (Exception ex)
                    {
                        throw new V3sException(ex.Message, ex);    
                    }
                    finally
                    {
                        storage.CloseCategory();
                    }
                }
                return _plainTextFgColor.Value;
            }
        }
        /// <summary>
        /// Gets the tool tip background color
        /// </summary>
        /// <value>The tool tip background color.</value>
        static public System.Windows.Media.Color ToolTipBgColor
        {
            get
            {
                if (!_toolTipBgColor.HasValue)
                {
                    // Cached after the first read; the value comes from the tool-window background
                    // colour key.
                    _toolTipBgColor = GetColorFromBrush(VsBrushes.ToolWindowBackgroundKey).ToMediaColor();
                }
                return _toolTipBgColor.Value;
            }
        }
        /// <summary>
        /// Gets the tool tip foreground color
        /// </summary>
        /// <value>The tool tip foreground color.</value>
        static public System.Windows.Media.Color ToolTipFgColor
        {
            get
            {
                if (!_toolTipFgColor.HasValue)
                {
                    // Cached in the same way, using the tool-window text colour key.
                    _toolTipFgColor = GetColorFromBrush(VsBrushes.ToolWindowTextKey).ToMediaColor();
                }
                return _toolTipFgColor.Value;
            }
        }
        /// <summary>
        /// Maps the brush key to its colour ID and asks Shell2 for the colour, then forces the
        /// alpha to 255 so the result is fully opaque. When ShellHelper.Shell2 is null, White is
        /// returned.
        /// </summary>
        static public System.Drawing.Color GetColorFromBrush(object vsBrush)
        {
            if (ShellHelper.Shell2 != null)
            {
                uint color = uint.MaxValue;
                ShellHelper.Shell2.GetVSSysColorEx(VsBrushes.GetColorID(vsBrush), out color);
                return System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb((int)color));
            }
            return System.Drawing.Color.White;
        }
        /// <summary>
        /// Gets the editor font.
        /// </summary>
        /// <value>The editor font.</value>
        static public System.Windows.Media.FontFamily EditorFont
        {
            get
            {
                // Cached until ForceReloadColors; the string form of the FontFamily property value
                // is used as the family name, and failures are rethrown as V3sException.
                if (_editorFont == null)
                {
                    var storage = (V3sCore.Package.V3sGetService(typeof(SVsFontAndColorStorage))) as IVsFontAndColorStorage;
                    try
                    {
                        object fontData = V3sCore.VsDTE.get_Properties("FontsAndColors", "TextEditor").Item("FontFamily").Value;
                        _editorFont = new System.Windows.Media.FontFamily(fontData.ToString());
                    }
                    catch (Exception ex)
                    {
                        throw new V3sException(ex.Message, ex);
                    }
                    finally
                    {
                        storage.CloseCategory();
                    }
                }
                return _editorFont;
            }
        }
        /// <summary>
        /// Starts with a preset encoded value instead of null, so AutomaticColor returns a value
        /// before FontsAndColors exists; the other caches start empty and fill on first access.
        /// </summary>
        private static uint? _automaticColor = 0x02000000;
        private static System.Windows.Media.Color? _plainTextBgColor = null;
        private static System.Windows.Media.Color? _plainTextFgColor = null;
        private static System.Windows.Media.Color? _toolTipBgColor = null;
        private static System.Windows.Media.Color? _toolTipFgColor = null;
        private static System.Windows.Media.FontFamily _editorFont = null;
    }
}

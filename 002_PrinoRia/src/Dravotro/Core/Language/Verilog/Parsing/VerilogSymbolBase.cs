/*
 * Base for Verilog symbols. On top of V3sSymbolBase with the Verilog language type, it adds an
 * ordered list of modifier keywords and a list of attribute objects. HdlCode and the default
 * quick-info both come from ShortSignature, which joins the modifiers with spaces and appends the
 * name. All modifier additions go through the virtual AddModifier, so the batch methods share its
 * filter on null and empty strings and any subclass override of it. Attributes are rendered into a
 * formatter as one (* ... *) group.
 */
using System.Collections.Generic;
using System.Linq;
using Dravotro.Core.Language.Verilog;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using Dravotro.Common;
using PrinoRia.LanguagePackage.Verilog.Misc;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.Verilog.Parser;

namespace Dravotro.Core.Language.Verilog.Parsing
{
    public abstract class VerilogSymbolBase : V3sSymbolBase<VerilogSymbolBase, V3sCsString, VerilogSymbolList, VerilogCodeScope>
    {
        protected List<VlgSymbolAttribute> _attributes = new List<VlgSymbolAttribute>();
        protected List<string> _modifiers = new List<string>();

        public IEnumerable<VlgSymbolAttribute> Attributes => _attributes;
        public IEnumerable<string> Modifiers => _modifiers;

        /// <summary>
        /// One indent is TabSize spaces from the Verilog settings.
        /// </summary>
        protected override string Indent => "".PadLeft(1 * V3sCore.Settings.Verilog.TabSize);

        protected VerilogSymbolBase(SourceLocation location, V3sCsString name, V3sFlatTreeNode treeNode) 
            : base(HdlLanguageType.Verilog, location, name, null, false, treeNode)
        {

        }

        public override string HdlCode(uint options = 0)
        {
            return ShortSignature();
        }

        public override string ShortSignature(uint options = 0U)
        {
            // Modifiers ["input","wire"] and name clk give "input wire clk". With no modifiers the
            // text starts with a space: " clk".
            return string.Join(" ", _modifiers) + string.Format(" {0}", Name);
        }

        public virtual void AddModifier(string modifier)
        {
            if (!string.IsNullOrEmpty(modifier))
            {
                _modifiers.Add(modifier);
            }
        }

        /// <summary>
        /// Copies the current list, clears it, adds the new ones and then re-adds the old ones.
        /// Existing ["reg"] with front ["output"] gives ["output","reg"].
        /// </summary>
        public void AddModifiersFront(IEnumerable<string> modifiers)
        {
            if (modifiers != null)
            {
                var currentMods = new List<string>(_modifiers);
                _modifiers.Clear();
                modifiers.ForEach(x => AddModifier(x));
                currentMods.ForEach(x => AddModifier(x));
            }
        }

        public void AddModifers(IEnumerable<string> modifiers)
        {
            if (modifiers != null)
                modifiers.ForEach(x => AddModifier(x));
        }

        /// <summary>
        /// mods must not be null here, since it is enumerated directly after the clear.
        /// </summary>
        public void UpdateModifiers(IEnumerable<string> mods)
        {
            _modifiers.Clear();
            mods.ForEach(x => AddModifier(x));
        }

        public virtual V3sFormatter QuickinfoFormatter(uint options = 0)
        {
            VerilogFormatter formatter = new VerilogFormatter();
            formatter.AddAuto(HdlCode(options), this);
            return formatter;
        }

        public void AddAttribute(VlgSymbolAttribute symbol)
        {
            _attributes.Add(symbol);
        }

        public void AddAttributes(IEnumerable<VlgSymbolAttribute> syms)
        {
            // A null sequence is ignored. Entries are not filtered, unlike modifiers.
            if (syms != null)
                _attributes.AddRange(syms);
        }

        protected void AddAttributesToFormatter(V3sFormatter formatter)
        {
            // Writes nothing when formatter is null or there are no attributes. Two attributes a
            // and b produce "(* a, b *)" in the attribute colour.
            if(formatter != null && _attributes.Count > 0)
            {
                formatter.Add("(* ", V3sTokenColor.VerilogAttribute);
                formatter.Add(string.Join(", ", _attributes.Select(x => x.HdlCode())), V3sTokenColor.VerilogAttribute);
                formatter.Add(" *)", V3sTokenColor.VerilogAttribute);
            }
        }
    }
}

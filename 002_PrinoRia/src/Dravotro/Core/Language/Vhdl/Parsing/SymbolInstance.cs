/*
 * Represents a VHDL instantiation statement tied to its label, and resolves what it instantiates.
 * The unit, a component or entity, is resolved lazily from the instance's scope. The entity and
 * architecture are then derived from that unit, each through its own lazily evaluated value, so
 * all three lookups share one unit resolution. Quick-info shows the instance text followed by the
 * quick-info of the resolved component or entity.
 */
using System;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.VHDL.Parser;
using V3sCiString = Dravotro.Common.V3sCiString;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolInstance : VhdlSymbolBase
    {
        public enum InstanceType
        {
            Component = 0,
            Entity = 1,
            Configuration = 2
        }

        #region Constructor

        /// <summary>
        /// The symbol name is the label name plus '_instance', e.g. 'u1_instance'. The label is
        /// linked back to this instance so its quick-info can show it.
        /// </summary>
        public SymbolInstance(SourceLocation location, SymbolLabel label, V3sCiString entity, V3sCiString architectoreOfEntityArch, InstanceType instType, PrinoRia.LanguagePackage.ScopeTree.V3sFlatTreeNode treeNode) : 
            base(location, label.Name + "_instance", null, null, null, false, "", treeNode)
        {
            EntityName = entity.NullToEmpty();
            ArchitectoreOfEntity = architectoreOfEntityArch.NullToEmpty();
            Label = label;
            InstType = instType;
            Label.SetAssociatedBlock(this);

            _correspondingUnit = new V3sConditional<VhdlSymbolBase>(CalculateCorrespondingUnit, () => { return null; });
            _correspondingArchitecture = new V3sConditional<SymbolArchitecture>(CalculateCorrespondingArchitecture, () => { return null; });
            _correspondingEntity = new V3sConditional<SymbolEntity>(CalculateCorrespondingEntity, () => { return null; });
        }

        #endregion

        public InstanceType InstType { get; }
        public V3sCiString ArchitectoreOfEntity { get; }

        /// <summary>
        /// Gets the name of the type of instance, usually it's a component name or entity name
        /// </summary>
        public V3sCiString EntityName { get; }
        public SymbolLabel Label { get; }

        public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlIdentifier;
        public override SymbolTypeID TypeId => SymbolTypeID.Instance;

        public override int GlyphIndex =>  (int)GlyphID.Instance;


        #region Find Component

        public SymbolComponent GetCorrespondingComponent() => GetCorrespondingUnit() as SymbolComponent;

        public VhdlSymbolBase GetCorrespondingUnit() => _correspondingUnit.Value;
        private VhdlSymbolBase CalculateCorrespondingUnit()
        {
            VhdlSymbolBase obj = null;
            // Without a scope nothing can be resolved, and the result is null.
            if (Scope != null)
            {
                // A dotted name such as 'work.adder' is resolved part by part, and the last
                // resolved element is taken.
                if (EntityName.Value.Contains("."))
                {
                    obj = VhdlSymbolProcessor.ResolveSelectedName(Scope, EntityName, Location).Last();
                }
                else
                {
                    var symb = VhdlSymbolProcessor.GetFirstElement(Scope, EntityName, true, true, Location);

                    // Workaround for custom component instantiation (custom component, not real one)
                    // Custom component instantiation do not have 'component ... entity work.' label within label declaration; MODELSIM seems that assume that it it the defualt configuration, what makes no sense!
                    // Workasync, can be several entities with the same label, eg. entity sth, lib1.sth, lib2.sth. MODELSIM do not synthetize sth in such a case, 
					// but Dravotro can't! It  means, instead it compiles the  first possible object...
                    if (symb == null && InstType == InstanceType.Entity)
                    {
                        // Searches the root scope of each VHDL file that is in this library, has
                        // no library, or is in 'work'. Each is searched locally for the entity
                        // name, and the first associated symbol found is kept, in file-scope
                        // enumeration order.
                        obj = V3sCore.ScopeTreeManager.GetAllFileScopes<VhdlFileScope>().Where(it => Library == it.Library || it.Library.IsNullOrEmpty() || it.Library == "work" )
                                                     .Select(x => x?.Tree?.Root)
                                                     .Select(scope => scope?.FindScopeByNameAndType(EntityName, InstTypeAsScopeType(), (byte)VhdlCodeScope.SearchMode.Local)?.AssociatedSymbol)
                                                     .FirstOrDefault(symbol => symbol != null);
                    }
                    else
                    {
                        obj = symb;
                    }
                }
            }
            // Whatever was found passes through InvalidToNull before being returned.
            return obj.InvalidToNull();
        }

        private ScopeType InstTypeAsScopeType()
        {
            // Configuration has no scope type of its own here and maps to Component; the only
            // caller reaches this for Entity instances.
            switch (InstType)
            {
                case InstanceType.Component: return ScopeType.Component;
                case InstanceType.Entity: return ScopeType.Entity;
                default: return ScopeType.Component;
            }
        }
        #endregion
        #region Find Architecture

        public SymbolArchitecture GetCorrespondingArchitecture() => _correspondingArchitecture.Value;
        /// <summary>
        /// With no architecture named, the entity is reached through the unit (via the component if
        /// needed); with a name, the cached entity is used. Without a name the first architecture
        /// found is returned; with a name the architecture of that name is returned.
        /// </summary>
        private SymbolArchitecture CalculateCorrespondingArchitecture()
        {
            VhdlSymbolBase obj;
            if (ArchitectoreOfEntity.IsEmpty())
            {
                obj = GetCorrespondingUnit();
                if (obj is SymbolComponent)
                {
                    obj = ((SymbolComponent)obj).GetCorrespondingEntity();
                }
            }
            else
            {
                obj = GetCorrespondingEntity();
            }
            // Anything other than an entity, including a component with no resolved entity, gives
            // no architectures and so null.
            var archs = (obj as SymbolEntity)?.GetCorrespondingArchitectures();
            if (ArchitectoreOfEntity.IsEmpty())
            {
                // Takes the first architecture in the order the scope search returned them.
                return archs?.FirstOrDefault() as SymbolArchitecture;
            }
            // Only architectures whose name equals the one given in the instantiation are
            // considered; if none matches, the result is null.
            return archs?.OfType<SymbolArchitecture>().FirstOrDefault(a => a.Name == ArchitectoreOfEntity);
        }
        #endregion

        #region Find Entity (use cached value)

        public SymbolEntity GetCorrespondingEntity() => _correspondingEntity.Value;

        private SymbolEntity CalculateCorrespondingEntity()
        {
            var unit = GetCorrespondingUnit();
            // A component is followed to its entity, and a direct entity instantiation is returned
            // as is. Anything else, or a component without an entity, gives null.
            return (unit as SymbolComponent)?.GetCorrespondingEntity() ?? unit as SymbolEntity;
        }
        #endregion


        private readonly V3sConditional<VhdlSymbolBase> _correspondingUnit;
        private readonly V3sConditional<SymbolArchitecture> _correspondingArchitecture;
        private readonly V3sConditional<SymbolEntity> _correspondingEntity;

        public override string HdlCode(uint options = 0)
        {
            // InstType.ToString() gives the capitalised enum name. With label u1, entity adder,
            // architecture rtl and type Entity this renders 'u1: Entity adder(rtl);'.
            var ret = Label.Name.Value + ": " + InstType.ToString() + " " + EntityName.Value;
            if (!string.IsNullOrEmpty(ArchitectoreOfEntity))
            {
                ret += "(" + ArchitectoreOfEntity + ")";
            }
            ret += ";";
            return ret;
        }

        public override PrinoRia.LanguagePackage.VHDL.Misc.VhdlFormatter QuickinfoFormatter(uint options = 0)
        {
            var detail = new PrinoRia.LanguagePackage.VHDL.Misc.VhdlFormatter();
            detail.AddAuto(HdlCode(options), this);
            var entityName = EntityName.Value;
            if (!string.IsNullOrEmpty(entityName))
            {
                VhdlSymbolBase corrObj = null;
                // Configuration instances and unresolved units add nothing below the instance
                // line.
                switch (InstType)
                {
                    case InstanceType.Component:
                        corrObj = GetCorrespondingComponent();
                        break;
                    case InstanceType.Entity:
                        corrObj = GetCorrespondingEntity();
                        break;
                    default:
                        break;
                }
                if (corrObj != null)
                {
                    detail.AddNewLine();
                    detail.IncIndent();
                    detail.Add(corrObj.QuickinfoFormatter(options));
                }
            }

            return detail;
        }

        public override string ShortSignature(uint options = 0)
        {
            // The instance type is lower-cased here, e.g. 'u1 (entity adder): instance'.
            return Label.Name.Value + " (" + InstType.ToStringCached().ToLowerFast() + " " + EntityName.Value + "): " + "instance";
        }
    }
}

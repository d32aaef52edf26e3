/*
 * Represents a VHDL architecture and links it to the entity it implements. QuickinfoFormatter
 * looks the entity name up in the architecture's scope and appends that entity's own quick info.
 * GetCorrespondingEntity instead searches all entity scopes through the scope tree manager, and it
 * keeps the match until the tree's change count moves on.
 */
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;
using System.Linq;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolArchitecture : VhdlSymbolBase
    {
        private readonly V3sConditional<SymbolEntity> _correspondingEntity;
        /// <summary>
        /// _lock guards the cached entity together with the change count it was computed for, so
        /// both are read and updated as a pair.
        /// </summary>
        private readonly object _lock = new object();
        private int _entityChangeCount;
        private SymbolEntity _entityCached;

        public SymbolArchitecture(SourceLocation location, V3sCiString name, V3sCiString entity, V3sFlatTreeNode treeNode) :
            base(location, name, null, null, null, false, "", treeNode)
        {
            EntityName = entity.NullToEmpty();
            _correspondingEntity = new V3sConditional<SymbolEntity>(CalculateCorrespondingEntity, () => null);
        }

        public V3sCiString EntityName { get; }

        public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlHierarchy;

        public override int GlyphIndex => (int)GlyphID.Architecture;

        public override SymbolTypeID TypeId => SymbolTypeID.Architecture;

        public override string ShortSignature(uint options = 0)
        {
            return Name.Value + " (entity " + EntityName.Value + "): architecture";
        }

        public override string HdlCode(uint options = 0)
        {
            return "architecture " + Name.Value + " of " + EntityName.Value + ";";
        }

        public override VhdlFormatter QuickinfoFormatter(uint options = 0)
        {
            VhdlFormatter output = new VhdlFormatter();
            output.AddAuto(HdlCode(options), this);

            if (!EntityName.IsEmpty())
            {
                var entity = VhdlSymbolProcessor.GetFirstElement(Scope, EntityName);
                if (entity != null)
                {
                    output.AddNewLine();
                    output.IncIndent();
                    output.Add("-- The corresponding entity definition is:", V3sTokenColor.VhdlComment);
                    output.Add(entity.QuickinfoFormatter(options));
                }
            }
            return output;
        }

        public SymbolEntity GetCorrespondingEntity()
        {
            return _correspondingEntity.Value;
        }

        private SymbolEntity CalculateCorrespondingEntity()
        {
            lock (_lock)
            {
                // The search reruns only when the scope tree manager's change count has grown past
                // the one stored at the last search; otherwise the cached entity is returned
                // unchanged.
                if (_entityChangeCount < V3sCore.ScopeTreeManager.ChangeCount)
                {
                    _entityChangeCount = V3sCore.ScopeTreeManager.ChangeCount;
                    // Candidates are entity scopes with the same name. They must also be in the
                    // same library, unless this architecture's library is empty.
                    var scopes = V3sCore.ScopeTreeManager.FindScopes(it =>
                            ((it.Type == Dravotro.Core.Scope.ScopeType.Entity)
                            && (Scope.Library.IsNullOrEmpty() || Scope.Library == it.Library)
                            && (EntityName == it.Name))).ToList();
                    if (scopes.Count == 1)
                    {
                        _entityCached = scopes.First()?.AssociatedSymbol as SymbolEntity;
                    }
                    else if (scopes.Count > 1)
                    {
                        // With several candidates, the last one declared in the same file as the
                        // architecture wins; failing that, the first candidate is used. Example:
                        // entities named "top" exist in a.vhd and b.vhd, and the architecture is
                        // in b.vhd, so the entity from b.vhd is chosen.
                        var sym = scopes.Where(it => it?.AssociatedSymbol?.Filename == this.Filename).Select(it => it.AssociatedSymbol).LastOrDefault();
                        if (sym != null)
                        {
                            _entityCached = sym as SymbolEntity;
                        }
                        else
                        {
                            _entityCached = scopes.First()?.AssociatedSymbol as SymbolEntity;
                        }
                    }
                    else
                    {
                        // When there is no candidate, the cache holds null until the next change.
                        _entityCached = null;
                    }
                }

                return _entityCached;
            }
        }
    }
}

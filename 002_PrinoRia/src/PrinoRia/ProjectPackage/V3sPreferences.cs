using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using PrinoRia.ProjectPackage.Preferences;

namespace PrinoRia.ProjectPackage
{
    /// <summary>
    /// Editor preferences of one language service, with the colour table that both services show.
    /// The table is indexed by V3sTokenColor value and kept in the editor's font and colour
    /// storage under each entry's name.
    /// </summary>
    public class V3sPreferences : LanguagePreferences
    {
        public List<V3sColorInformation> ColorTable { get; private set; } = new List<V3sColorInformation>();

        public V3sPreferences(IServiceProvider site, Guid langSvc, string name)
            : base(site, langSvc, name)
        {
        }

        /// <summary>
        /// Reads the colour table from the storage. On the first run the default preset is
        /// written there first.
        /// </summary>
        public void LoadColortable()
        {
            if (Utils.GetRegistryValue("ColorSettingsInitialized") != "True")
            {
                SetColortable(OptionsColoring.NormalColorPreset);
                return;
            }

            var table = OptionsColoring.NormalColorPreset.Select(x => (V3sColorInformation)x.Clone()).ToList();
            var storage = V3sCore.Package?.V3sGetService(typeof(SVsFontAndColorStorage)) as IVsFontAndColorStorage;
            Guid category = DefGuidList.guidTextEditorFontCategory;
            if (storage != null && storage.OpenCategory(ref category, (uint)(__FCSTORAGEFLAGS.FCSF_READONLY | __FCSTORAGEFLAGS.FCSF_LOADDEFAULTS)) == VSConstants.S_OK)
            {
                try
                {
                    var info = new ColorableItemInfo[1];
                    foreach (var entry in table)
                    {
                        if (storage.GetItem(entry.Name, info) == VSConstants.S_OK)
                            entry.FromColorableItemInfo(info[0]);
                    }
                }
                finally
                {
                    storage.CloseCategory();
                }
            }
            ColorTable = table;
        }

        /// <summary>
        /// Takes a copy of the table, stores it and recolours the open files.
        /// </summary>
        public void SetColortable(List<V3sColorInformation> table)
        {
            ColorTable = table.Select(x => (V3sColorInformation)x.Clone()).ToList();
            var storage = V3sCore.Package?.V3sGetService(typeof(SVsFontAndColorStorage)) as IVsFontAndColorStorage;
            Guid category = DefGuidList.guidTextEditorFontCategory;
            if (storage != null && storage.OpenCategory(ref category, (uint)(__FCSTORAGEFLAGS.FCSF_PROPAGATECHANGES | __FCSTORAGEFLAGS.FCSF_LOADDEFAULTS)) == VSConstants.S_OK)
            {
                try
                {
                    foreach (var entry in ColorTable)
                    {
                        storage.SetItem(entry.Name, new[] { entry.ToColorableItemInfo() });
                    }
                }
                finally
                {
                    storage.CloseCategory();
                }
            }
            Utils.SetRegistryValue("ColorSettingsInitialized", "True");
            V3sColorInformation.ForceReloadColors();
            V3sCore.Lang.RecolorizeAllOpenFiles();
        }
    }
}

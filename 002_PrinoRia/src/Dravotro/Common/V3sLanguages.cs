using System.IO;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia;

namespace Dravotro.Common
{
    /// <summary>
    /// The two language services and their line scanners, as V3sCore.Lang. Each service enters
    /// itself here when it initialises; file requests go to the service of the file's language.
    /// </summary>
    public class V3sLanguages
    {
        public class LanguageInfo
        {
            public V3sLanguageService LangService { get; set; }
            public V3sFastLineScanner Scanner { get; set; }
        }

        public LanguageInfo Vhdl { get; } = new LanguageInfo();
        public LanguageInfo Verilog { get; } = new LanguageInfo();

        /// <summary>
        /// True once both language services have loaded.
        /// </summary>
        public bool Loaded => V3sCore.Package?.LanguageServicesLoaded ?? false;

        public V3sLanguageService GetLanguageService(HdlLanguageType lang)
        {
            switch (lang)
            {
                case HdlLanguageType.Vhdl:
                    return Vhdl.LangService;
                case HdlLanguageType.Verilog:
                    return Verilog.LangService;
            }
            return null;
        }

        /// <summary>
        /// Null for a file that is neither VHDL nor Verilog by its extension.
        /// </summary>
        public V3sLanguageService GetLanguageServiceByExtension(string path)
        {
            string ext = Path.GetExtension(path ?? "");
            if (V3sConstants.FileExtensions.IsVhdlExtension(ext))
                return Vhdl.LangService;
            if (V3sConstants.FileExtensions.IsVerilogExtension(ext))
                return Verilog.LangService;
            return null;
        }

        /// <summary>
        /// A file the scope tree knows goes to the service of its language, any other by its
        /// extension.
        /// </summary>
        private V3sLanguageService GetLanguageServiceOfFile(string path)
        {
            if (V3sCore.ScopeTreeManager.TryGetFile(path, out DravotroFileHandler file) && GetLanguageService(file.HdlLanguage) is V3sLanguageService ls)
                return ls;
            return GetLanguageServiceByExtension(path);
        }

        public V3sSource GetSource(string path)
        {
            return GetLanguageServiceOfFile(path)?.GetSource(path) as V3sSource;
        }

        /// <summary>
        /// The source of the open document, or a source read from the file when none is open.
        /// </summary>
        public V3sSource GetOrCreateSource(string path)
        {
            return GetLanguageServiceOfFile(path)?.GetOrCreateSource(path);
        }

        public bool ParseFileAsync(string path)
        {
            return GetLanguageServiceOfFile(path)?.ParseFileAsync(path, null) ?? false;
        }

        public bool ParseFileSync(string path)
        {
            return GetLanguageServiceOfFile(path)?.ParseFileSync(path) ?? false;
        }

        public void RecolorizeAllOpenFiles()
        {
            Vhdl.LangService?.RecolorizeAllOpenFiles();
            Verilog.LangService?.RecolorizeAllOpenFiles();
        }

        /// <summary>
        /// Schedules a recolouring of the active view of each service.
        /// </summary>
        public void UpdateActiveView()
        {
            foreach (var ls in new[] { Vhdl.LangService, Verilog.LangService })
            {
                var source = ls?.GetActiveSource();
                if (source != null)
                    ls.ScheduleRecolorize(source, 0, source.GetLineCount() - 1);
            }
        }
    }
}

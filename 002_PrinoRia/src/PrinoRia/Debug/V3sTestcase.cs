/*
 * Base class for one release testcase: subclasses supply Execute, and Run wraps it with a start
 * banner, a stopwatch and a stop banner that reports the elapsed time. V3sReleaseTests reads
 * Prefix to set the writer's prefix before Run and reads ElapsedMs afterwards for its summary.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Dravotro.Core.Scope;
using static PrinoRia.Debug.V3sReleaseTests;

namespace PrinoRia.Debug
{
    /// <summary>
    /// Encapsulates one V3sTestcase. Construct, then execute
    /// </summary>
    abstract class V3sTestcase
    {
        public string Name { get; }
        public string Description { get; }
        public string Prefix { get; }

        /// <summary>
        /// Number of milliseconds this testcase took. Valid once executed.
        /// </summary>
        public long ElapsedMs { get; private set; }


        /// <summary>
        /// Parameter order is name, then log prefix, then description; subclasses pass e.g.
        /// ("Scope-Tests", "Scopes", ...).
        /// </summary>
        public V3sTestcase(string name, string prefix, string description)
        {
            Name = name;
            Description = description;
            Prefix = prefix;
        }

        /// <summary>
        /// Writes the header, times only Execute, and stores the result in ElapsedMs before writing
        /// the footer, so banner output is not counted.
        /// </summary>
        public void Run(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer)
        {
            Header(writer);
            Stopwatch watch = new Stopwatch();
            watch.Start();
            Execute(identifiers, writer);
            // Stays 0 until Run has been called; a testcase that returns in under a millisecond
            // also records 0.
            ElapsedMs = watch.ElapsedMilliseconds;
            Footer(writer, ElapsedMs);
        }

        protected abstract void Execute(Dictionary<DravotroFileHandler, List<TestIdentifierInfo>> identifiers, V3sTestcaseWriter writer);

        #region Private
        /// <summary>
        /// Header and footer go through WriteLine(string), so each banner line carries the writer's
        /// current prefix.
        /// </summary>
        private void Header(V3sTestcaseWriter writer)
        {
            writer.WriteLine("****************************************************************************************************************************************************************************************************************");
            writer.WriteLine("*** START[" + Name + "]: " + Description);
            writer.WriteLine(STR_HEADER);
        }

        private void Footer(V3sTestcaseWriter writer, long timeMs)
        {
            writer.WriteLine(STR_HEADER);
            // Footer line, e.g. "Scopes: *** STOP[Scope-Tests]: 42ms".
            writer.WriteLine(STR_PREFIX + $"STOP[{Name}]: {timeMs}ms");
            writer.WriteLine("****************************************************************************************************************************************************************************************************************");
            writer.WriteLine();
        }
        #endregion
    }
}

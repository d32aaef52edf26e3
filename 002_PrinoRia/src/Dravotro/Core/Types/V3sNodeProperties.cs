/*
 * Declares a fixed set of named keys as static instances of a class built on V3sEnumBase. Each key
 * is created through the private one-argument constructor, with only a name and no display name.
 * The keys are laid out in two blocks separated by a blank line, and their identity is the
 * instance itself, shared by every user of the field.
 */
using Dravotro.Common;

namespace Dravotro.Core.Types {
	public class V3sNodeProperties : V3sEnumBase<V3sNodeProperties> {
        /// <summary>
        /// The public parameterless constructor lets code outside the class create instances; the
        /// named keys below come only from the private constructors.
        /// </summary>
        public V3sNodeProperties() : base() { }
        private V3sNodeProperties(string name) : base(name) { }
		private V3sNodeProperties(string name, string displayName) : base(name, displayName) { }
		
		public static readonly V3sNodeProperties ShowInDebugWindow = new V3sNodeProperties("ShowInDebugWindow");
		public static readonly V3sNodeProperties AllowReparse = new V3sNodeProperties("AllowReparse");
		public static readonly V3sNodeProperties ContentTypeProperty = new V3sNodeProperties("ContentTypeProperty");
		public static readonly V3sNodeProperties LibraryName = new V3sNodeProperties("LibraryName");
		public static readonly V3sNodeProperties ParsingOptions = new V3sNodeProperties("ParsingOptions");
		public static readonly V3sNodeProperties NamingCheck = new V3sNodeProperties("NamingCheck");
		public static readonly V3sNodeProperties NotificationLevel = new V3sNodeProperties("NotificationLevel");
		public static readonly V3sNodeProperties IsLink = new V3sNodeProperties("IsLink");
		public static readonly V3sNodeProperties NeedsCodeFormatting = new V3sNodeProperties("NeedsCodeFormatting");

		public static readonly V3sNodeProperties NameCheckingTime = new V3sNodeProperties("NameCheckingTime");
		public static readonly V3sNodeProperties CheckingTime = new V3sNodeProperties("CheckingTime");
		public static readonly V3sNodeProperties SymbolTime = new V3sNodeProperties("SymbolTime");
		public static readonly V3sNodeProperties ParsingTime = new V3sNodeProperties("ParsingTime");
		public static readonly V3sNodeProperties LastParsed = new V3sNodeProperties("LastParsed");
		public static readonly V3sNodeProperties TotalLines = new V3sNodeProperties("TotalLines");
		public static readonly V3sNodeProperties CodeLines = new V3sNodeProperties("CodeLines");
		public static readonly V3sNodeProperties EmtyLines = new V3sNodeProperties("EmtyLines");
		public static readonly V3sNodeProperties CommentLines = new V3sNodeProperties("CommentLines");
		/// <summary>
		/// Unlike the other keys, its name string differs from the field name: it is
		/// "CapitalizationRules", plural, so code working with the name sees that spelling.
		/// </summary>
		public static readonly V3sNodeProperties CapitalizationRule = new V3sNodeProperties("CapitalizationRules");
	}
}

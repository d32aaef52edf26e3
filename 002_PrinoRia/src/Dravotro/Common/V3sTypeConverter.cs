/*
 * Declares three enumeration-like option sets; each is a V3sEnumBase subclass whose static fields
 * are its members. The TypeConverter attribute ties each set to EnumToStringUsingDescription. A
 * property grid then shows display names, offers the members as standard values and maps typed
 * text back by exact display-name match. Text that matches no member becomes InvalidNull.
 */
using System.ComponentModel;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Common;

namespace Dravotro.Common
{
	[TypeConverter(typeof(Dravotro.Common.EnumToStringUsingDescription<ContentTypeProperty>))]
	public class ContentTypeProperty : V3sEnumBase<ContentTypeProperty>
	{
		/// <summary>
		/// The public parameterless constructor meets the new() constraint that
		/// EnumToStringUsingDescription puts on its type argument. The private constructors confine
		/// members to the fields below.
		/// </summary>
		public ContentTypeProperty() { }
		private ContentTypeProperty(string name) : base(name) { }
		private ContentTypeProperty(string name, string displayName) : base(name, displayName) { }

		public static readonly ContentTypeProperty Vhdl = new ContentTypeProperty("Vhdl");
		public static readonly ContentTypeProperty Verilog = new ContentTypeProperty("Verilog");
		public static readonly ContentTypeProperty Text = new ContentTypeProperty("Text");
		public static readonly ContentTypeProperty Tcl = new ContentTypeProperty("Tcl");
		/// <summary>
		/// With a second argument the display name differs from the name. The grid therefore shows
		/// and accepts "Project File", not "ProjectFile".
		/// </summary>
		public static readonly ContentTypeProperty ProjectFile = new ContentTypeProperty("ProjectFile", "Project File");
		public static readonly ContentTypeProperty Other = new ContentTypeProperty("Other");
		public static readonly ContentTypeProperty Undefined = new ContentTypeProperty("Undefined");
	}

	[TypeConverter(typeof(Dravotro.Common.EnumToStringUsingDescription<ParsingOptionProperty>))]
	public class ParsingOptionProperty : V3sEnumBase<ParsingOptionProperty>
	{
		public ParsingOptionProperty() { }
		private ParsingOptionProperty(string name) : base(name) { }
		private ParsingOptionProperty(string name, string displayName) : base(name, displayName) { }

		/// <summary>
		/// Both members here have display names unlike their names. Text typed into the grid must
		/// match "Full Parse" or "Basic Syntax Highlighting" exactly, or it maps to InvalidNull.
		/// </summary>
		public static readonly ParsingOptionProperty FullParse = new ParsingOptionProperty("FullParse", "Full Parse");
		public static readonly ParsingOptionProperty SyntaxHighlightOnly = new ParsingOptionProperty("SyntaxHighlightOnly", "Basic Syntax Highlighting");
		public static readonly ParsingOptionProperty None = new ParsingOptionProperty("None");
	}

	[TypeConverter(typeof(Dravotro.Common.EnumToStringUsingDescription<NotificationOptionProperty>))]
	public class NotificationOptionProperty : V3sEnumBase<NotificationOptionProperty>
	{
		public NotificationOptionProperty() { }
		private NotificationOptionProperty(string name) : base(name) { }
		private NotificationOptionProperty(string name, string displayName) : base(name, displayName) { }

		public static readonly NotificationOptionProperty All = new NotificationOptionProperty("All");
		/// <summary>
		/// As with the parsing options, "Errors Only" and "Syntax Errors Only" are the accepted
		/// spellings, while All and None match their names.
		/// </summary>
		public static readonly NotificationOptionProperty ErrorsOnly = new NotificationOptionProperty("ErrorsOnly", "Errors Only");
		public static readonly NotificationOptionProperty SyntaxErrorsOnly = new NotificationOptionProperty("SyntaxErrorsOnly", "Syntax Errors Only");
		public static readonly NotificationOptionProperty None = new NotificationOptionProperty("None");
	}
}

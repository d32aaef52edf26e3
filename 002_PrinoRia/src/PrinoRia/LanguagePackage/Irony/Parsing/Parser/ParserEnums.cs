/*
 * Declares parse modes, parse option flags, parse tree status and parser states, including partial
 * acceptance and recovery.
 */
using System;

namespace PrinoRia.LanguagePackage.Irony.Parsing.Parser
{
	public enum ParseMode
	{
		File,
		VsLineScan,
		CommandLine
	}

	[Flags]
	public enum ParseOptions
	{
		Reserved = 0x01,
		AnalyzeCode = 0x10
	}

	public enum ParseTreeStatus
	{
		Parsing,
		Partial,
		Parsed,
		Error
	}

	public enum ParserStatus
	{
		Init,
		Parsing,
		Previewing,
		Recovering,
		Accepted,
		AcceptedPartial,
		Error
	}
}

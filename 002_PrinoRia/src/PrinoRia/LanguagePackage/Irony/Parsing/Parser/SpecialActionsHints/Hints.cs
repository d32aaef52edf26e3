/*
 * Declares the shift-or-reduce preference and delegate signatures for executing and previewing
 * custom parser actions.
 */
namespace PrinoRia.LanguagePackage.Irony.Parsing.Parser.SpecialActionsHints
{
	public enum PreferredActionType
	{
		Shift,
		Reduce,
	}

	public delegate void ExecuteActionMethod(ParsingContext context, CustomParserAction action);

	public delegate void PreviewActionMethod(CustomParserAction action);
}

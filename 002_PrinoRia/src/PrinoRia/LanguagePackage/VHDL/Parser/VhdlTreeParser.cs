/*
 * Turns an Irony parse tree of one VHDL file into a pre-order list of depth-tagged nodes, then
 * walks that list once to build a scope tree of symbols. Process flattens the tree, fills a
 * dispatch table from node kind to handler, pushes a file scope and runs ProcessTree. ProcessTree
 * pops the scopes the walk has left and hands each matching node to its handler. Handlers share
 * one walker and advance it through their own subtree. They add symbols to the current scope and
 * push nested scopes, each with a start position for inserted code. Pending use clauses carry over
 * to the next design unit's scope.
 */
using System;
using System.Collections.Generic;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.ProjectPackage.Preferences;
using ParseTree = Irony.Parsing.ParseTree;
using ParseTreeNode = Irony.Parsing.ParseTreeNode;
using PrinoRia.LanguagePackage.Irony.Parsing.Parser;

namespace PrinoRia.LanguagePackage.VHDL.Parser
{
	public class VhdlTreeParser
	{
		/// <summary>
		/// Use clause collected from use and context clauses that come before a design unit.
		/// Entity, architecture and package head or body handlers pass it to their new scope and
		/// reset it to null. It is also cleared once the scope tree accepts it through
		/// AddVhdlUseClauses.
		/// </summary>
		private SymbolUseClause _currentUseClause;
		/// <summary>
		/// Stack of open parenthesis groups while flattening. FlattenTreeRec pushes one group for
		/// each "(" token and pops one at ")", so the top always describes the innermost open
		/// parenthesis.
		/// </summary>
		private Stack<IdentifierGroup> _lastIdentifier = new Stack<IdentifierGroup>();
		private ParseTree _parseTree;
		/// <summary>
		/// First node of _flatTreeList, or null when the parse tree has no root; ProcessTree walks
		/// from here.
		/// </summary>
		protected V3sFlatTreeNode _flatTreeRoot;
		protected string _filename;
		/// <summary>
		/// All parse nodes in pre-order, each stored at its own index, followed by one sentinel
		/// node with level -1 that FlattenTree appends.
		/// </summary>
		protected List<V3sFlatTreeNode> _flatTreeList;
		/// <summary>
		/// Maps a node kind to its handler and the two integer modifiers passed to it. Initialize
		/// builds it, and node kinds that are not in it are stepped over without action.
		/// </summary>
		protected Dictionary<V3sNodeID, VhdlParseActionInfo> _lookup;
		protected VhdlScopeTree _scopeTree;
		/// <summary>
		/// Most recent flattened node with non-empty text. When a "(" is met it becomes the owner
		/// of the new identifier group, i.e. the token just before the parenthesis.
		/// </summary>
		private V3sFlatTreeNode _lastNode;

		//--------------------------------------------------------------------------------

		public VhdlScopeTree ScopeTree => _scopeTree;

		//--------------------------------------------------------------------------------

		public V3sFlatTreeNode FlattenedTreeRoot => _flatTreeRoot;

		//--------------------------------------------------------------------------------

		public CodeFormatKeywordStyle KeywordStyle { get; private set; }

		//--------------------------------------------------------------------------------

		public VhdlTreeParser(ParseTree parseTree, string filename)
		{
			_filename = filename;
			_currentUseClause = null;
			_parseTree = parseTree;
			// Starts with the configured style, which may be Automatic. Process replaces it with
			// the detected style only when the tree is actually walked.
			KeywordStyle = V3sCore.Settings.Vhdl.CodeFormattingKeywordStyle;
		}

		//--------------------------------------------------------------------------------

		private void Flatten()
		{
			// Flattening must come first: the scope tree is constructed from the flat root, and
			// both ProcessTree and DetermineKeywordStyle read the flat list.
			_flatTreeRoot = FlattenTree();
			_scopeTree = new VhdlScopeTree(_flatTreeRoot);
		}

		//--------------------------------------------------------------------------------

		public void Process()
		{
			Flatten();

			// Without a parse root nothing is walked: no dispatch table is built, no file scope is
			// pushed, and KeywordStyle keeps the configured value.
			if (AllowProcess() && (_flatTreeRoot != null))
			{
				// The dispatch table must exist before ProcessTree runs, because ProcessTree looks
				// up every node in it.
				Initialize();
				// The file scope sits at level 0 and encloses everything else. ProcessTree pops a
				// scope only when a node's level is below the scope's tree level, and real nodes
				// have level 0 or more, so this scope stays open for the whole walk of real nodes.
				_scopeTree.PushScope(new SourceLocation(0, 0, 0), null, _filename, ScopeType.File, 0, null, null);
				ProcessTree(_flatTreeRoot);

				// The keyword style is sampled after the walk, and it reads the flat list rather
				// than the scope tree.
				KeywordStyle = DetermineKeywordStyle();
			}
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessLibrary(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			SymbolLibrary symbol = null;

			// Each identifier under the clause becomes its own library symbol, so `library ieee,
			// work;` adds two symbols and returns the last one. ProcessTree then uses that symbol
			// as the parent for later handlers. A clause with no identifier returns null.
			while (walker.MoveNext())
			{
				if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
				{
					symbol = new SymbolLibrary(walker.Current.Span.Location, ProcessIdentifier(walker), node);
					AddSymbolToScope(symbol);
				}
				// Stops once the next node is at or above the clause's level, i.e. when the
				// clause's subtree ends. At the end of the list the sentinel's level of -1 also
				// meets this test.
				if (walker.Next.Level <= level)
				{
					break;
				}
			}
			return symbol;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessContextDeclaration(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			SymbolContext symbol = null;

			while (walker.MoveNext())
			{
				// Only the first identifier is taken, and it names the context. The symbol goes
				// into the enclosing scope, and a Context scope is pushed at the declaration's
				// level, so ProcessTree closes it when the walk leaves the declaration.
				if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
				{
					symbol = new SymbolContext(walker.Current.Span.Location, ProcessIdentifier(walker), node);
					AddSymbolToScope(symbol);
					_scopeTree.PushScope(node.Span.Location, label?.Name, symbol.Name, ScopeType.Context, level, symbol, null);
					SourceLocation location = walker.Current.Span.Location;
					// Code inserted into the context starts right after its name: an identifier at
					// column 8 named ctx gives column 11.
					location.Column += symbol.Name.Length;
					_scopeTree.Current.SetCollideStartLocation(location);
					break;
				}
				if (walker.Next.Level <= level)
				{
					break;
				}
			}
			return symbol;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessAttributeDeclaration(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			SourceLocation location = node.Span.Location;
			int level = walker.Current.Level;
			int state = 0;
			string name = "";
			string type = "";
			bool done = false;

			// Reads `attribute name : type;` with a two-state scan. The scan stops after the type,
			// at the end of the declaration's subtree, or at the end of the list.
			while (!done && walker.MoveNext() && (walker.Current.Level > level))
			{
				switch (state)
				{
					// Before the colon the name comes from an identifier, or from a node named
					// range or subtype, which is stored literally as the name. The location
					// follows whichever node supplied the name; otherwise it stays at the
					// declaration node.
					case 0:
						if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							name = ProcessIdentifier(walker);
							location = walker.Current.Span.Location;
						}
						else if (walker.Current.CheckNodeForName("range"))
						{
							name = "range";
							location = walker.Current.Span.Location;
						}
						else if (walker.Current.CheckNodeForName("subtype"))
						{
							name = "subtype";
							location = walker.Current.Span.Location;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.colon))
						{
							state = 1;
						}
						break;

					// After the colon, the first name node gives the full type text, e.g. string.
					case 1:
						if (walker.Current.CheckNodeForName(V3sNodeID.name))
						{
							type = walker.MoveAndGetFullText();
							done = true;
						}
						break;
				}
			}
			// If no name was found the name is empty and AddSymbolToScope drops the symbol,
			// although the method still returns it.
			SymbolAttribute symbol = new SymbolAttribute(location, name, type, node);
			AddSymbolToScope(symbol);

			return symbol;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessAttributeSpecification(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			SymbolDummy entityClass = null;
			List<SymbolDummy> entityType = new List<SymbolDummy>();
			V3sCiString value = V3sCiString.Empty;
			int state = 0;
			SymbolAttribute symbol = null;

			// Scans `attribute a of x, y : signal is value;` in order: the attribute name, then
			// designators up to the colon, then the entity class up to is, then the value
			// expression.
			while (walker.MoveNext() && (walker.Current.Level > level))
			{
				switch (state)
				{
					case 0:
						// The attribute name only moves the scan on to state 1; the designator
						// list comes next.
						if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							SymbolDummy attributename = new SymbolDummy(walker.Current);
							state = 1;
						}
						break;

					case 1:
						// Designators, others and all are collected alike, and each one later gets
						// its own spec symbol.
						if (walker.Current.CheckNodeForName("entity_designator"))
						{
							entityType.Add(new SymbolDummy(walker.Current));
						}
						else if (walker.Current.CheckNodeForName("others") || walker.Current.CheckNodeForName("all"))
						{
							entityType.Add(new SymbolDummy(walker.Current));
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.colon))
						{
							state = 2;
						}
						break;

					case 2:
						if (walker.Current.CheckNodeForName(V3sNodeID.entity_class))
						{
							entityClass = new SymbolDummy(walker.Current);
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID._is))
						{
							state = 3;
						}
						break;

					case 3:
						if (walker.Current.CheckNodeForName(V3sNodeID.expression))
						{
							value = walker.MoveAndGetFullText();
							state = 4;
						}
						break;

					case 4:
						// State 4 is reached only after the value expression has been read. It
						// parses the entity class text case-insensitively into the EntityClass
						// enum and builds one SymbolAttributeSpec per collected designator. Each
						// spec is bound to the current scope by SetScope rather than through
						// AddSymbolToScope, so it does not join the scope's symbol list.
						SymbolAttributeSpec.EntityClass type = (SymbolAttributeSpec.EntityClass)Enum.Parse(typeof(SymbolAttributeSpec.EntityClass), entityClass.Name.Value, true);

						foreach (SymbolDummy entity in entityType)
						{
							SymbolAttributeSpec attributeSpec = new SymbolAttributeSpec(entity.Location, entity.Name, type, value, parent, walker.Current);
							attributeSpec.SetScope(_scopeTree.Current);
						}
						break;
				}
			}
			return symbol;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessPackageDeclaration(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			// ProcessIdentifier moves the walker onto the package name. The symbol's location is
			// therefore the name's position, while the scope starts at the declaration node.
			string name = ProcessIdentifier(walker);
			SymbolPackage symbol = new SymbolPackage(walker.Current.Span.Location, name, SymbolPackage.PackageCategory.PackageHead, node);

			AddSymbolToScope(symbol);
			// The pending use clause is handed to this scope and then cleared. Use clauses before
			// a package thus apply to that package only, and later clauses start a new collection.
			_scopeTree.PushScope(node.Span.Location, null, name, ScopeType.PackageHead, level, symbol, _currentUseClause);
			_currentUseClause = null;
			// Code inserted into the package starts after the is keyword. If no is is found under
			// the declaration, no collide start is set.
			if (walker.GotoNodeWithName(V3sNodeID._is, level))
			{
				SourceLocation location = walker.Current.Span.Location;
				location.Column += "is".Length;
				_scopeTree.Current.SetCollideStartLocation(location);
			}
			return symbol;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessContextReference(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			int level = walker.Current.Level;
			int state = 0;
			string context_name;
			string base_type_name;

			// Starts a pending use clause if none is open, so consecutive use and context clauses
			// share one symbol until a design unit takes it.
			if (_currentUseClause == null)
			{
				_currentUseClause = new SymbolUseClause(walker.Current.Span.Location, walker.Current);
				AddSymbolToScope(_currentUseClause);
			}
			context_name = "";
			base_type_name = "";
			// Reads two identifiers: `context lib.ctx;` gives context_name lib and base_type_name
			// ctx. The pair is then recorded in the clause for the current scope.
			while (walker.MoveNext())
			{
				switch (state)
				{
					case 0:
						if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							context_name = ProcessIdentifier(walker);
							state = 1;
						}
						break;

					case 1:
						if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							base_type_name = ProcessIdentifier(walker);
							_currentUseClause.AddContext(context_name, base_type_name, _scopeTree.Current);
							state = 2;
						}
						break;
				}
				if (state == 2)
				{
					break;
				}
				if (walker.Next.Level <= level)
				{
					break;
				}
			}
			// Once the scope tree accepts the clause it is no longer pending, and the return value
			// is null. Otherwise the still-pending clause is returned and becomes ProcessTree's
			// parent.
			if (_scopeTree.AddVhdlUseClauses(_currentUseClause))
			{
				_currentUseClause = null;
			}
			return _currentUseClause;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessUseClause(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int state = 0;

			// An empty use clause node adds nothing and leaves any pending clause as it is.
			if (walker.Current.ChildCount == 0)
			{
				return null;
			}
			// The walk is bounded by the first child's level rather than the clause's level, so it
			// ends with that child's subtree.
			walker.MoveNext();
			int level = walker.Current.Level;

			if (_currentUseClause == null)
			{
				_currentUseClause = new SymbolUseClause(walker.Current.Span.Location, node);
				AddSymbolToScope(_currentUseClause);
			}
			string outer_name = "";
			string inner_name = "";
			string middle_name = "";
			
			// Reads up to three parts of the selected name after the selected_name node. `use
			// ieee.std_logic_1164.all;` gives outer ieee, inner std_logic_1164 and middle all.
			// `use work.all;` gives outer work, inner all and an empty middle.
			while (walker.MoveNext())
			{
				switch (state)
				{
					case 0:
						if (walker.Current.CheckNodeForName(V3sNodeID.selected_name))
						{
							state = 1;
						}
						break;

					case 1:
						if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							outer_name = ProcessIdentifier(walker);
							state = 2;
						}
						break;

					case 2:
						if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							inner_name = ProcessIdentifier(walker);
							state = 3;
						}
						else if (walker.Current.CheckNodeForName("all"))
						{
							inner_name = "all";
							state = 4;
						}
						break;

					case 3:
						if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							middle_name = ProcessIdentifier(walker);
							state = 4;
						}
						else if (walker.Current.CheckNodeForName("all"))
						{
							middle_name = "all";
							state = 4;
						}
						break;
				}
				// AddClause runs only when state 4 is reached, i.e. after a third identifier or an
				// all has been read.
				if (state == 4)
				{
					_currentUseClause.AddClause(outer_name, inner_name, middle_name, _scopeTree.Current);
					break;
				}
				if (walker.Next.Level <= level)
				{
					break;
				}
			}
			if (_scopeTree.AddVhdlUseClauses(_currentUseClause))
			{
				_currentUseClause = null;
			}
			return _currentUseClause;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessPackageBody(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			// Handled like a package head but with a PackageBody scope. The symbol goes into the
			// enclosing scope, the pending use clause moves into the new scope, and the collide
			// start is after is.
			string name = ProcessIdentifier(walker);
			SymbolPackage symbol = new SymbolPackage(walker.Current.Span.Location, name, SymbolPackage.PackageCategory.PackageBody, node);
			AddSymbolToScope(symbol);
			_scopeTree.PushScope(node.Span.Location, null, name, ScopeType.PackageBody, level, symbol, _currentUseClause);
			_currentUseClause = null;
			if (walker.GotoNodeWithName(V3sNodeID._is, level))
			{
				SourceLocation location = walker.Current.Span.Location;
				location.Column += "is".Length;
				_scopeTree.Current.SetCollideStartLocation(location);
			}
			return symbol;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessComponentDeclaration(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			string name = ProcessIdentifier(walker);
			SymbolComponent symbol = new SymbolComponent(walker.Current.Span.Location, name, node);
			AddSymbolToScope(symbol);

			// The component scope stays open until ProcessTree sees a node above the declaration's
			// level. Inserted code starts after the component name.
			_scopeTree.PushScope(node.Span.Location, null, name, ScopeType.Component, level, symbol, null);
			SourceLocation location = walker.Current.Span.Location;
			location.Column += name.Length;
			_scopeTree.Current.SetCollideStartLocation(location);
			return symbol;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessComponentInstantiation(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			string name = "";
			string architecture = "";
			SymbolInstance.InstanceType type = SymbolInstance.InstanceType.Component;

			// The do-while examines the instantiation node itself first and then its descendants,
			// remembering the last unit keyword seen. The first name node ends the scan. Without a
			// keyword the type stays Component.
			do
			{
				if (walker.Current.CheckNodeForName(V3sNodeID.name))
				{
					name = walker.MoveAndGetFullText();
					if ((type == SymbolInstance.InstanceType.Entity) && name.EndsWith(")"))
					{
						// lets see if we have something like xxx.yyy(aaa) or xxx.yyy(aaa(111))
						// with the string operations below we get xxx.yyy as name with
						// architecture aaa

						int ind = name.LastIndexOf("(");
						// For example, `entity work.cpu(rtl)` reads the name work.cpu(rtl). The
						// last ( is at index 8, so the architecture becomes rtl after the
						// parentheses are trimmed, and the name becomes work.cpu.
						if (ind >= 0)
						{
							architecture = name.Substring(ind).Trim('(', ')');
							name = name.Substring(0, ind);
						}
					}
					break;
				}
				else if (walker.Current.CheckNodeForName("entity"))
				{
					type = SymbolInstance.InstanceType.Entity;
				}
				else if (walker.Current.CheckNodeForName("component"))
				{
					type = SymbolInstance.InstanceType.Component;
				}
				else if (walker.Current.CheckNodeForName("configuration"))
				{
					type = SymbolInstance.InstanceType.Configuration;
				}
			}
			while (walker.MoveNext() && (walker.Current.Level > level));
			
			// A labelled instance scope starts at the label; an unlabelled one starts at the
			// walker's position after the scan.
			SourceLocation location = label == null ? walker.Current.Span.Location : label.Location;
			SymbolInstance symbol = new SymbolInstance(walker.Current.Span.Location, label, name, architecture, type, node);
			AddSymbolToScope(symbol);
			_scopeTree.PushScope(location, label?.Name, name, ScopeType.Instance, level, symbol, null);
			// Inserted code starts just past the walker's current node, at its start column plus
			// its span length.
			location = walker.Current.Span.Location;
			location.Column += walker.Current.Span.Length;
			_scopeTree.Current.SetCollideStartLocation(location);
			return symbol;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessGenerate(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			string name = null;
			string discreteRange = "";
			V3sFlatTreeNode parameterNode = null;

			// modifier1 is cast straight to the generate type. The generate symbol goes into the
			// enclosing scope before the Generate scope, named after the label, is pushed at the
			// statement's level.
			SymbolGenerate symbol = new SymbolGenerate(walker.Current, label, (SymbolGenerate.GenerateType)modifier1);
			AddSymbolToScope(symbol);

			_scopeTree.PushScope(label.Location, label?.Name, label?.Name, ScopeType.Generate, walker.Current.Level, symbol, null);
			// Only a for-generate declares a loop variable. The walk steps into the statement's
			// first child and scans until that child's subtree ends, taking the parameter name,
			// its node and the discrete_range text.
			if (walker.Current.CheckNodeForName(V3sNodeID.for_generate_statement))
			{
				walker.MoveNext();
				int basic_level = walker.Current.Level;
				while (walker.MoveNext())
				{
					if (walker.Current.CheckNodeForName(V3sNodeID.parameter_specification))
					{
						name = ProcessIdentifier(walker);
						parameterNode = walker.Current;
						discreteRange = walker.GotoNodeByNameAndGetText("discrete_range", level);
					}
					if (walker.Next.Level <= basic_level)
					{
						break;
					}
				}
				// The loop variable is added after the push, so it lives in the generate scope and
				// drops out of lookup outside it. No parameter name means no symbol is added.
				if (!string.IsNullOrEmpty(name))
				{
					AddSymbolToScope(new SymbolSignal(parameterNode.Span.Location, SymbolSignal.SignalCategory.LoopVariable, SymbolSignal.SignalModifier.None, name, discreteRange, "", "", null, node, false));
				}
			}

			// Inserted code starts after the generate keyword. Returning null leaves ProcessTree's
			// current parent unchanged.
			if (walker.GotoNodeWithName(V3sNodeID.generate, level))
			{
				SourceLocation location = walker.Current.Span.Location;
				location.Column += "generate".Length;
				_scopeTree.Current.SetCollideStartLocation(location);
			}
			return null;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessGenerateCase(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;

			// An unlabelled node may still carry a label of its own. A cloned walker looks for a
			// label_colon no deeper than one level below, so the real walker does not move, and a
			// label that is found is added to the current scope.
			if (label == null)
			{
				V3sFlatTreeWalker clone = walker.Clone();
				V3sFlatTreeNode node2 = clone.GetFirstChildByName("label_colon");

				if ((node2 != null) && (node2.Level <= clone.Current.Level + 1))
				{
					string name = node2.GetWalker().GotoNodeByNameAndGetText(V3sNodeID.identifier, node2.Level);
					label = new SymbolLabel(node2.Span.Location, name, node2);
					AddSymbolToScope(label);
				}
			}
			if (label == null)
			{
				label = new SymbolLabel(walker.Current.Span.Location, $"case_generate_{walker.Current.Span.Location.Line}", walker.Current);
			}
			SymbolGenerate symbol = new SymbolGenerate(walker.Current, label, SymbolGenerate.GenerateType.Case);
			AddSymbolToScope(symbol);

			SourceLocation location = walker.Current.Span.Location;
			// The statement's scope begins after generate. An alternative's scope begins after =>
			// and takes the level of the association node, so it closes once the walk rises above
			// that node's level.
			if (walker.Current.CheckNodeForName(V3sNodeID.case_generate_statement))
			{
				if (walker.GotoNodeWithName(V3sNodeID.generate, level))
				{
					location = walker.Current.Span.Location;
					location.Column += "generate".Length;
				}
			}
			else if (walker.Current.CheckNodeForName(V3sNodeID.case_generate_alternative))
			{
				if (walker.GotoNodeWithName(V3sNodeID.association, level))
				{
					level = walker.Current.Level;
					location = walker.Current.Span.Location;
					location.Column += "=>".Length;
				}
			}

			_scopeTree.PushScope(label.Location, label?.Name, label?.Name, ScopeType.Generate, level, symbol, null);
			_scopeTree.Current.SetCollideStartLocation(location);
			return null;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessGenerateIf(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;

			if (label == null)
			{
				V3sFlatTreeWalker clone = walker.Clone();
				V3sFlatTreeNode node2 = clone.GetFirstChildByName("label_colon");

				// Uses the same label search as the case form, except that the label_colon may sit
				// up to two levels below the node.
				if ((node2 != null) && (node2.Level <= clone.Current.Level + 2))
				{
					string name = node2.GetWalker().GotoNodeByNameAndGetText(V3sNodeID.identifier, node2.Level);
					label = new SymbolLabel(node2.Span.Location, name, node2);
					AddSymbolToScope(label);
				}
			}
			if (label == null)
			{
				label = new SymbolLabel(walker.Current.Span.Location, $"if_generate_{walker.Current.Span.Location.Line}", walker.Current);
			}
			SymbolGenerate symbol = new SymbolGenerate(walker.Current, label, SymbolGenerate.GenerateType.If);
			AddSymbolToScope(symbol);

			SourceLocation location = walker.Current.Span.Location;
			// For the whole if-generate, the collide start is two columns past the statement
			// start, i.e. after if.
			if (node.NodeID == V3sNodeID.if_generate_statement)
			{
				location.Column += "if".Length;
			}
			else if (walker.GotoNodeWithName(V3sNodeID.generate, level))
			{
				location = walker.Current.Span.Location;
				location.Column += "generate".Length;
				level += 1;
			}

			_scopeTree.PushScope(label.Location, label?.Name, label?.Name, ScopeType.Generate, level, symbol, null);
			_scopeTree.Current.SetCollideStartLocation(location);
			return null;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessLoopStatements(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			SymbolLoop.LoopType type = SymbolLoop.LoopType.Loop;
			string name = null;
			string range = null;
			V3sFlatTreeNode forParameter = null;

			// The first child is checked for an iteration scheme. A for scheme yields the loop
			// variable's name and node, a while scheme yields only the type, and anything else
			// leaves a plain Loop.
			walker.MoveNext();
			if (walker.Current.CheckNodeForName(V3sNodeID.iteration_scheme))
			{
				walker.MoveNext();
				if (walker.Current.CheckNodeForName(V3sNodeID._for))
				{
					name = ProcessIdentifier(walker);
					forParameter = walker.Current;
					type = SymbolLoop.LoopType.For;
				}
				else if (walker.Current.CheckNodeForName(V3sNodeID._while))
				{
					type = SymbolLoop.LoopType.While;
				}
			}
			// Without a label, the location falls back to the walker's node. The scope is named
			// from the loop type, e.g. For-Loop.
			SourceLocation location = label == null ? walker.Current.Span.Location : label.Location;
			SymbolLoop symbol = new SymbolLoop(this.ScopeTree.Current, location, label, type, node);

			_scopeTree.PushScope(location, label?.Name, type.ToString() + "-Loop", ScopeType.Loop, level, symbol, null);
			// The loop variable is added after the push, so it belongs to the loop scope. Its
			// range is the discrete_range text found under the loop.
			if ((type == SymbolLoop.LoopType.For) && !string.IsNullOrEmpty(name))
			{
				range = walker.GotoNodeByNameAndGetText("discrete_range", level);
				AddSymbolToScope(new SymbolSignal(forParameter.Span.Location, SymbolSignal.SignalCategory.LoopVariable, SymbolSignal.SignalModifier.None, name, range, "", "", null, node, false));
			}

			// Inserted code starts after the loop keyword. Null is returned, so ProcessTree keeps
			// its current parent.
			if (walker.GotoNodeWithName(V3sNodeID._loop, level))
			{
				location = walker.Current.Span.Location;
				location.Column += "loop".Length;
				_scopeTree.Current.SetCollideStartLocation(location);
			}
			return null;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessAllInterfaceElements(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;

			// Each call to ProcessInterfaceElement consumes one declaration of the list and leaves
			// the walker on that declaration's last node. The loop stops when the next node is no
			// longer inside the list. Labels are never passed on.
			do
			{
				ProcessInterfaceElement(walker, null, parent, modifier1, modifier2);
				if (walker.Next.Level <= level)
				{
					return null;
				}
			}
			while (walker.MoveNext());

			return null;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessInterfaceElement(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int basic_level = walker.Current.Level;
			int state = 1;
			List<V3sFlatTreeNode> names = new List<V3sFlatTreeNode>();
			string type_def = "";
			string base_type = "";
			string def_val = "";
			string mode_str = "";
			V3sFlatTreeNode nameNode = null;
			// Mode starts as Input, matching VHDL's default mode in. Category starts from
			// modifier1, e.g. Generic for a generic list or PortVariable for subprogram
			// parameters.
			SymbolSignal.SignalModifier mode = SymbolSignal.SignalModifier.Input;
			SymbolSignal.SignalCategory category = V3sEnumBase<SymbolSignal.SignalCategory>.Get(modifier1);
			string base_type_name = "";

			while (walker.MoveNext())
			{
				switch (state)
				{
					// State 1 picks the declaration kind and narrows basic_level to that
					// declaration node, so the end check below closes on its subtree. Object
					// declarations go to state 10; subprogram, incomplete type and package
					// declarations go to states 20, 30 and 40.
					case 1:
						if (walker.Current.CheckNodeForName(V3sNodeID.interface_default_declaration))
						{
							// hack: don't bother with default types
							basic_level = walker.Current.Level;
							state = 10;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.interface_signal_declaration))
						{
							category = SymbolSignal.SignalCategory.PortSignal;
							basic_level = walker.Current.Level;
							state = 10;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.interface_variable_declaration))
						{
							category = SymbolSignal.SignalCategory.PortVariable;
							basic_level = walker.Current.Level;
							state = 10;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.interface_constant_declaration))
						{
							category = SymbolSignal.SignalCategory.PortConstant;
							basic_level = walker.Current.Level;
							state = 10;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.interface_file_declaration))
						{
							category = SymbolSignal.SignalCategory.PortFile;
							basic_level = walker.Current.Level;
							state = 10;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.interface_subprogram_declaration))
						{
							basic_level = walker.Current.Level;
							state = 20;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.interface_incomplete_type_declaration))
						{
							basic_level = walker.Current.Level;
							state = 30;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.interface_package_declaration))
						{
							basic_level = walker.Current.Level;
							state = 40;
						}
						break;

					case 10:
						// Identifiers before the colon are the declared names, so `a, b : in bit`
						// collects a and b.
						if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							ProcessIdentifier(walker);
							names.Add(walker.Current);
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.colon))
						{
							state = 11;
						}
						break;

					case 11:
						// After the colon, a subtype, a mode and := may each appear. A mode text
						// other than the five listed leaves the mode as it was. State 13 is forced
						// when the next node leaves the declaration.
						if (walker.Current.CheckNodeForName(V3sNodeID.varAssign))
						{
							state = 12;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.subtype_indication))
						{
							ProcessSubtypeIndication(walker, out type_def, out _, out base_type);
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.mode))
						{
							mode_str = walker.MoveAndGetFullText().ToLowerInvariant();
							switch (mode_str)
							{
								case "in": mode = SymbolSignal.SignalModifier.Input; break;
								case "out": mode = SymbolSignal.SignalModifier.Output; break;
								case "inout": mode = SymbolSignal.SignalModifier.InOut; break;
								case "buffer": mode = SymbolSignal.SignalModifier.Buffer; break;
								case "linkage": mode = SymbolSignal.SignalModifier.Linkage; break;
							}
						}
						else if (walker.Next.Level <= basic_level)
						{
							state = 13;
						}
						break;

					case 12:
						// The default expression is kept as text and also recorded as a
						// DefaultAssignment scope that is pushed and popped at once. That scope
						// spans the expression from its first node to wherever MoveAndGetFullText
						// leaves the walker.
						if (walker.Current.CheckNodeForName(V3sNodeID.expression))
						{
							state = 13;
							var clone = walker.Clone();
							def_val = walker.MoveAndGetFullText();
							var defValAssign = new SymbolDefaultAssignment(base_type, walker.Current.Span.Location, category, clone.Current);
							_scopeTree.PushScope(clone.Current.Span.Location, null, "default_value_assignment", ScopeType.DefaultAssignment, clone.Current.Level, defValAssign, null);
							_scopeTree.Current.SetCollideStartLocation(null);
							_scopeTree.Pop(walker.Current.Span.Location);
						}
						break;

					case 20:
						// An interface subprogram is handed to ProcessSubroutineDeclaration with
						// modifier2 set to 1, so its scope is popped straight away.
						if (walker.Current.CheckNodeForName("interface_function_specification"))
						{
							ProcessSubroutineDeclaration(walker, label, parent, (int)SymbolSubroutine.SubroutineType.Function, 1);
						}
						else if (walker.Current.CheckNodeForName("interface_procedure_specification"))
						{
							ProcessSubroutineDeclaration(walker, label, parent, (int)SymbolSubroutine.SubroutineType.Procedure, 1);
						}
						break;

					case 30:
						// An interface incomplete type adds a type symbol named by the identifier
						// and ends the element at once.
						if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							ProcessIdentifier(walker);
							SymbolType symbol = new SymbolType(walker.Current.Span.Location, walker.Current.Text, SymbolType.TypeClassification.Type, walker.Current, true);
							AddSymbolToScope(symbol);
							return null;
						}
						break;

					case 40:
						// Handles `package p is new base generic map (...)`. The identifier before
						// is names the package, and the name after is gives the base package. The
						// generic map aspect creates the package symbol together with a GenericMap
						// scope that covers the aspect's text.
						if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							ProcessIdentifier(walker);
							nameNode = walker.Current;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID._is))
						{
							state = 41;
						}
						break;

					case 41:
						if (walker.Current.CheckNodeForName(V3sNodeID.name))
						{
							base_type_name = walker.MoveAndGetFullText();
						}
						else if (walker.Current.CheckNodeForName("interface_package_generic_map_aspect"))
						{
							V3sFlatTreeNode aspectNode = walker.Current;
							string genericMapAspect = walker.MoveAndGetFullText();
							SymbolPackage symbol = new SymbolPackage(nameNode.Span.Location, nameNode.Text, base_type_name, genericMapAspect, nameNode, true);
							AddSymbolToScope(symbol);
							_scopeTree.PushScope(aspectNode.Span.Location, null, symbol.Name + "_pkg_instantiation_generic_map", ScopeType.GenericMap, aspectNode.Level, symbol, null);
							_scopeTree.Current.SetCollideStartLocation(null);
							_scopeTree.Pop(walker.Current.Span.Location);
						}
						break;
				}
				// The element ends at state 13 or at the end of its subtree. One SymbolSignal is
				// made per collected name, sharing the type, mode, default and parent. Subprogram
				// and package kinds collect no names, so nothing is added for them here.
				if ((state == 13) || walker.Next.Level <= basic_level)
				{
					// after ":"
					foreach (V3sFlatTreeNode n in names)
					{
						SymbolSignal symbol = new SymbolSignal(n.Span.Location, category, mode, n.Text, type_def, base_type, def_val, parent, node, modifier2 == 1);
						AddSymbolToScope(symbol);
					}
					return null; // done with this
				}
			}
			return null;
		}
		

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessBlockStatement(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			SourceLocation location = label == null ? walker.Current.Span.Location : label.Location;
			SymbolBlock symbol = new SymbolBlock(this.ScopeTree.Current, location, label, node);

			SourceLocation insertLocation = walker.Current.Span.Location;
			AddSymbolToScope(symbol);
			// The block symbol goes into the enclosing scope before its own Block scope is pushed
			// at the statement's level.
			_scopeTree.PushScope(location, label?.Name, symbol.Name, ScopeType.Block, level, symbol, null);

			insertLocation = walker.Current.Span.Location;
			bool flag = false;
			// Finds where inserted code may start: after the first block keyword, or one column
			// past the start of the node that follows a guard condition. A node named is? stops
			// the scan, and so does leaving the statement's level.
			do
			{
				if (!flag && walker.Current.CheckNodeForName("block"))
				{
					insertLocation = walker.Current.Span.Location;
					insertLocation.Column += "block".Length;
					flag = true;
				}
				else if (walker.Current.CheckNodeForName(V3sNodeID.guard_condition))
				{
					walker.MoveAndGetFullText();
					walker.MoveNext();
					insertLocation = walker.Current.Span.Location;
					insertLocation.Column += 1;
					break;
				}
				else
				{
					if (walker.Current.CheckNodeForName("is?"))
					{
						break;
					}
				}
			}
			while (walker.MoveNext() && (walker.Current.Level >= level));

			_scopeTree.Current.SetCollideStartLocation(insertLocation);
			return symbol;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessProcessDeclaration(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			SourceLocation location = label == null ? walker.Current.Span.Location : label.Location;
			SymbolProcess symbol = new SymbolProcess(this.ScopeTree.Current, location, label, node);
			AddSymbolToScope(symbol);
			_scopeTree.PushScope(location, label?.Name, symbol.Name, ScopeType.Process, level, symbol, null);

			SourceLocation insertLocation = walker.Current.Span.Location;
			bool flag = false;
			// Uses the same scan as for blocks. Inserted code starts after the process keyword, or
			// one column past the start of the node that follows the sensitivity list text.
			do
			{
				if (!flag && walker.Current.CheckNodeForName("process"))
				{
					insertLocation = walker.Current.Span.Location;
					insertLocation.Column += "process".Length;
					flag = true;
				}
				else if (walker.Current.CheckNodeForName(V3sNodeID.process_sensitivity_list))
				{
					walker.MoveAndGetFullText();
					walker.MoveNext();
					insertLocation = walker.Current.Span.Location;
					insertLocation.Column += 1;
					break;
				}
				else
				{
					if (walker.Current.CheckNodeForName("is?"))
					{
						break;
					}
				}
			}
			while (walker.MoveNext() && (walker.Current.Level >= level));
			_scopeTree.Current.SetCollideStartLocation(insertLocation);
			return symbol;
		}

		//--------------------------------------------------------------------------------

		private void ProcessSubtypeIndication(V3sFlatTreeWalker walker, out string full_type_def, out string resolution, out string typename)
		{
			// MoveAndGetFullText moves the walker over the whole subtype, so the walker is put
			// back at the clone's index before the parts are read.
			V3sFlatTreeWalker revert = walker.Clone();
			full_type_def = walker.MoveAndGetFullText();
			walker.MoveToNode(revert.Index);
			int level = walker.Current.Level;
			resolution = null;
			typename = null;
			// Within the subtype, a resolution indication is kept, and the first selected name or
			// identifier becomes the type name, which ends the scan. For `std_logic_vector(7
			// downto 0)`, the full definition is the whole text and the type name is
			// std_logic_vector.
			while (walker.MoveNext())
			{
				if (walker.Current.CheckNodeForName(V3sNodeID.resolution_indication))
				{
					resolution = walker.MoveAndGetFullText();
				}
				else if (walker.Current.CheckNodeForName(V3sNodeID.selected_name))
				{
					typename = walker.MoveAndGetFullText(true);
					break;
				}
				else if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
				{
					typename = ProcessIdentifier(walker);
					break;
				}
				if (walker.Next.Level <= level)
				{
					break;
				}
			}
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessTypeDeclaration(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int state = 1;
			int basic_level = walker.Current.Level;
			int level = walker.Current.Level;

			// The type symbol goes into the enclosing scope first. modifier1 gives type or
			// subtype, and modifier2 marks an incomplete declaration.
			string name = ProcessIdentifier(walker);
			SymbolType symbol = new SymbolType(walker.Current.Span.Location, (V3sCiString)name, (SymbolType.TypeClassification)modifier1, node, false);
			AddSymbolToScope(symbol);
			symbol.SetIsForwardDeclaration(modifier2 == 1);
			SourceLocation location = walker.Current.Span.Location;
			while (walker.MoveNext())
			{
				switch (state)
				{
					// Nothing else is read until is appears. The position after is becomes the
					// start location for record and protected scopes.
					case 1:
						if (walker.Current.CheckNodeForName(V3sNodeID._is))
						{
							location = walker.Current.Span.Location;
							location.Column += "is".Length;
							state = 2;
						}
						break;

					case 2:
						if (walker.Current.CheckNodeForName(V3sNodeID.enumeration_type_definition))
						{
							symbol.SetCategory(SymbolType.TypeCategory.Enum);
							state = 10;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.record_type_definition))
						{
							// A record opens a Record scope at the definition's level, so the
							// fields added in state 20 belong to it.
							symbol.SetCategory(SymbolType.TypeCategory.Record);
							state = 20;
							this._scopeTree.PushScope(location, null, name, ScopeType.Record, walker.Current.Level, symbol, null);
							_scopeTree.Current.SetCollideStartLocation(location);
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.physical_type_definition))
						{
							symbol.SetCategory(SymbolType.TypeCategory.Units);
							state = 30;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.range_constraint))
						{
							symbol.SetCategory(SymbolType.TypeCategory.Range);
							symbol.SetTypeDefinition(walker.MoveAndGetFullText());
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.access_type_definition))
						{
							// For an access type, the clone is searched again for the first name
							// below the declaration level, which gives the designated type as the
							// base type.
							symbol.SetCategory(SymbolType.TypeCategory.Access);
							V3sFlatTreeWalker revert = walker.Clone();
							symbol.SetTypeDefinition(walker.MoveAndGetFullText());
							symbol.SetBaseTypeName(revert.GotoNodeByNameAndGetText("name", level));
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.file_type_definition))
						{
							symbol.SetCategory(SymbolType.TypeCategory.File);
							symbol.SetTypeDefinition(walker.MoveAndGetFullText());
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.protected_type_declaration))
						{
							// A protected head or body opens a scope at the declaration level.
							// State 40 then returns the type symbol on the next node, making it
							// ProcessTree's parent, while the rest of the protected type is walked
							// normally.
							symbol.SetCategory(SymbolType.TypeCategory.ProtectedHead);
							state = 40;
							this._scopeTree.PushScope(location, null, name, ScopeType.ProtectedTypeHead, level, symbol, null);
							_scopeTree.Current.SetCollideStartLocation(location);
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.protected_type_body))
						{
							symbol.SetCategory(SymbolType.TypeCategory.ProtectedBody);
							state = 40;
							this._scopeTree.PushScope(location, null, name, ScopeType.ProtectedTypeBody, level, symbol, null);
							_scopeTree.Current.SetCollideStartLocation(location);
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.unbounded_array_definition) || walker.Current.CheckNodeForName(V3sNodeID.constrained_array_definition))
						{
							// For arrays the full text is the definition, and the element
							// subtype's type name becomes the base type, so `array (0 to 7) of
							// bit` gives base type bit.
							V3sFlatTreeWalker revert = walker.Clone();
							symbol.SetCategory(SymbolType.TypeCategory.Array);
							symbol.SetTypeDefinition(walker.MoveAndGetFullText());
							int searchLevel = revert.Current.Level;
							if (revert.GotoNodeWithName(V3sNodeID.element_subtype_indication, searchLevel))
							{
								ProcessSubtypeIndication(revert, out _, out _, out var base_type);
								if (!string.IsNullOrEmpty(base_type))
								{
									symbol.SetBaseTypeName(base_type);
								}
							}
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.subtype_indication))
						{
							// A subtype definition reads its parts from a clone first, because
							// MoveAndGetFullText then moves the real walker past the whole
							// subtype.
							V3sFlatTreeWalker revert = walker.Clone();
							symbol.SetCategory(SymbolType.TypeCategory.Other);
							ProcessSubtypeIndication(revert, out _, out _, out var base_type);
							symbol.SetTypeDefinition(walker.MoveAndGetFullText());
							symbol.SetBaseTypeName(base_type);
						}
						break;

					case 10:
						// A character literal has single quotes put around its text and is stored
						// only as a child of the type. Identifier literals are also added to the
						// current scope, so they can be found by name.
						if (walker.Current.CheckNodeForName(V3sNodeID.enumeration_literal))
						{
							if (walker.Current.CheckNodeForName(V3sNodeID.character_literal))
							{
								string val = walker.MoveAndGetFullText();
								val = "'" + val + "'";
								SymbolEnum charWrapper = new SymbolEnum(walker.Current.Span.Location, symbol, val, node);
								symbol.AddChild(charWrapper);
							}
							else
							{
								SymbolEnum enumAlias = new SymbolEnum(walker.Current.Span.Location, symbol, walker.MoveAndGetFullText(), node);
								AddSymbolToScope(enumAlias);
								symbol.AddChild(enumAlias);
							}
						}
						break;

					case 20:
						// Each element declaration may name several fields. Each field becomes a
						// RecordField signal with the type symbol as parent and is placed in the
						// Record scope.
						if (walker.Current.CheckNodeForName(V3sNodeID.element_declaration))
						{
							ProcessRecordType(walker, out List<V3sFlatTreeNode> rnames, out string rtypedef, out var rbasetype);
							foreach (V3sFlatTreeNode rn in rnames)
							{
								SymbolSignal symbol2 = new SymbolSignal(rn.Span.Location, SymbolSignal.SignalCategory.RecordField, SymbolSignal.SignalModifier.None, rn.Text, rtypedef, rbasetype, null, symbol, node, false);
								AddSymbolToScope(symbol2);
							}
						}
						break;

					case 30:
						// For physical types, the range constraint becomes the definition and the
						// primary unit has no factor. A secondary unit such as `ns = 1000 ps` gets
						// name ns, factor 1000 and base ps. Units go into the scope and under the
						// type.
						SymbolUnit unit = null;
						if (walker.Current.CheckNodeForName(V3sNodeID.range_constraint))
						{
							symbol.SetTypeDefinition(walker.MoveAndGetFullText());
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.primary_unit_declaration))
						{
							walker.MoveNext();
							if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
							{
								unit = new SymbolUnit(symbol, walker.Current.Span.Location, ProcessIdentifier(walker), null, null, node);
							}
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.secondary_unit_declaration))
						{
							ProcessPhysicalUnit(walker, out string name2, out string factor, out string tobase, out SourceLocation uloc);
							unit = new SymbolUnit(symbol, uloc, name2, factor, tobase, node);
						}
						if (unit != null)
						{
							AddSymbolToScope(unit);
							symbol.AddChild(unit);
						}
						break;

					case 40:
						return symbol;
				}

				// The declaration ends when the next node leaves its subtree. Null is returned so
				// ProcessTree keeps its parent, and an open Record scope is closed later by
				// ProcessTree's level check.
				if (walker.Next.Level <= basic_level)
				{
					return null;
				}
			}
			return null;
		}

		//--------------------------------------------------------------------------------

		private void ProcessRecordType(V3sFlatTreeWalker walker, out List<V3sFlatTreeNode> names, out string type_def, out string base_type)
		{
			int level = walker.Current.Level;
			int state = 1;
			names = new List<V3sFlatTreeNode>();
			type_def = null;
			base_type = null;
			// Reads one element declaration: `a, b : integer;` gives names a and b and type
			// integer. The scan stops at the end of the element's subtree.
			while (walker.MoveNext())
			{
				switch (state)
				{
					case 1:
						if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							ProcessIdentifier(walker);
							names.Add(walker.Current);
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.colon))
						{
							state = 2;
						}
						break;

					case 2:
						if (walker.Current.CheckNodeForName(V3sNodeID.element_subtype_definition))
						{
							state = 3;
							ProcessSubtypeIndication(walker, out type_def, out string _, out base_type);
						}
						break;
				}
				if (walker.Next.Level <= level)
				{
					break;
				}
			}
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessSubprogramInstantiation(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			int state = 1;
			int level = walker.Current.Level;
			V3sFlatTreeNode node = null;
			string sel_name = "";
			string gen_map = "";
			string signature = "";
			V3sFlatTreeNode gen_node = null;
			V3sFlatTreeNode sig_start = null;
			V3sFlatTreeNode sig_end = null;
			// Reads `function f is new g [signature] generic map (...);`. The designator gives the
			// new subprogram's name node, and after new come the base name, an optional signature
			// and an optional generic map.
			while (walker.MoveNext())
			{
				switch (state)
				{
					case 1:
						if (walker.Current.CheckNodeForName(V3sNodeID.designator))
						{
							ProcessIdentifier(walker);
							node = walker.Current;
						}
						else if (walker.Current.CheckNodeForName("new"))
						{
							state = 2;
						}
						break;

					case 2:
						if (walker.Current.CheckNodeForName(V3sNodeID.selected_name))
						{
							sel_name = walker.MoveAndGetFullText();
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							sel_name = ProcessIdentifier(walker);
						}
						else if (walker.Current.CheckNodeForName("signature"))
						{
							sig_start = walker.Current;
							signature = walker.MoveAndGetFullText();
							sig_end = walker.Current;
						}
						else if (walker.Current.CheckNodeForName("generic_map_aspect"))
						{
							gen_node = walker.Current;
							gen_map = walker.MoveAndGetFullText();
							state = 10;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.semi))
						{
							state = 10;
						}
						break;
				}
				// The symbol is built once, when a generic map or the semicolon is reached, and
				// state 11 stops it from being built again. The signature and the generic map each
				// get a scope that is pushed and popped right away, covering their text.
				if (state == 10)
				{
					state = 11;
					SymbolSubroutine symbol = new SymbolSubroutine(node.Span.Location, node.Text, (SymbolSubroutine.SubroutineType)modifier1, node, gen_map, sel_name, signature);
					AddSymbolToScope(symbol);
					if (!string.IsNullOrEmpty(signature))
					{
						_scopeTree.PushScope(sig_start.Span.Location, null, symbol.Name + "_subroutine_instantiation_signature", ScopeType.Signature, sig_start.Level, symbol, null);
						_scopeTree.Current.SetCollideStartLocation(null);
						_scopeTree.Pop(sig_end.Span.Location);
					}
					if (!string.IsNullOrEmpty(gen_map))
					{
						_scopeTree.PushScope(gen_node.Span.Location, null, symbol.Name + "_subroutine_instantiation_generic_map", ScopeType.GenericMap, gen_node.Level, symbol, null);
						_scopeTree.Current.SetCollideStartLocation(null);
						_scopeTree.Pop(walker.Current.Span.Location);
					}
				}
				if (walker.Next.Level <= level)
				{
					break;
				}
			}
			return null;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessPackageInstantiation(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			// package_instantiation_declaration : PACKAGE identifier IS NEW pkg_name [GENERIC MAP (...)]  ;

			int state = 1;
			int level = walker.Current.Level;
			V3sFlatTreeNode identifierNode = null;
			string pkgBasePackage = "";
			string pkgMapping = "";
			V3sFlatTreeNode gen_node = null;
			V3sFlatTreeNode pkgHeadNode = walker.Current;
			// Uses the same scan as a subprogram instantiation. The identifier before new names
			// the instance, the name after it is the base package, and a generic map or the
			// semicolon completes it.
			while (walker.MoveNext())
			{
				switch (state)
				{
					case 1:
						if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							ProcessIdentifier(walker);
							identifierNode = walker.Current;
						}
						else if (walker.Current.CheckNodeForName("new"))
						{
							state = 2;
						}
						break;

					case 2:
						if (walker.Current.CheckNodeForName(V3sNodeID.selected_name))
						{
							pkgBasePackage = walker.MoveAndGetFullText();
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							pkgBasePackage = ProcessIdentifier(walker);
						}
						else if (walker.Current.CheckNodeForName("generic_map_aspect"))
						{
							gen_node = walker.Current;
							pkgMapping = walker.MoveAndGetFullText();
							state = 10;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.semi))
						{
							state = 10;
						}
						break;
				}
				if (state == 10)
				{
					state = 11;
					SymbolPackage symbol = new SymbolPackage(identifierNode.Span.Location, identifierNode.Text, pkgBasePackage, pkgMapping, identifierNode, false);
					AddSymbolToScope(symbol);
					// The PackageHead scope is pushed at the declaration's level and stays open
					// until ProcessTree closes it when the walk leaves the declaration. The
					// generic map scope is nested inside it and closed at once.
					_scopeTree.PushScope(pkgHeadNode.Span.Location, label?.Name, symbol.Name, ScopeType.PackageHead, pkgHeadNode.Level, symbol, null);
					if (!string.IsNullOrEmpty(pkgMapping))
					{
						_scopeTree.PushScope(gen_node.Span.Location, null, symbol.Name + "_package_instantiation_generic_map", ScopeType.GenericMap, gen_node.Level, symbol, null);
						_scopeTree.Current.SetCollideStartLocation(null);
						_scopeTree.Pop(walker.Current.Span.Location);
					}
				}
				if (walker.Next.Level <= level)
				{
					break;
				}
			}
			return null;
		}

		//--------------------------------------------------------------------------------

		private void ProcessPhysicalUnit(V3sFlatTreeWalker walker, out string name, out string factor, out string baseUnit, out SourceLocation location)
		{
			int level = walker.Current.Level;
			int state = 1;
			name = null;
			factor = null;
			baseUnit = null;
			location = new SourceLocation();
			// Reads `name = factor base;`: the identifier before =, the abstract literal after it,
			// then the base unit name. The location is that of the unit's identifier, or an empty
			// location if there is none.
			while (walker.MoveNext())
			{
				switch (state)
				{
					case 1:
						if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							name = ProcessIdentifier(walker);
							location = walker.Current.Span.Location;
						}
						else if (walker.Current.CheckNodeForName("="))
						{
							state = 2;
						}
						break;

					case 2:
						if (walker.Current.CheckNodeForName(V3sNodeID.abstract_literal))
						{
							state = 3;
							factor = walker.MoveAndGetFullText();
						}
						break;

					case 3:
						if (walker.Current.CheckNodeForName(V3sNodeID.name))
						{
							baseUnit = walker.MoveAndGetFullText();
							state = 4;
						}
						break;
				}
				if (walker.Next.Level <= level)
				{
					break;
				}
			}
		}

		//--------------------------------------------------------------------------------

		private string ProcessIdentifier(V3sFlatTreeWalker walker, int level = -10)
		{
			// A level of -10 means no level was given, so the search is bounded by the walker's
			// current node. Callers read walker.Current afterwards as the identifier's node.
			int basic_level = level == -10 ? walker.Current.Level : level;
			return walker.GotoNodeByNameAndGetText(V3sNodeID.identifier, basic_level);
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessSubroutineDeclaration(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			// The symbol's node is the parent of the specification, i.e. the enclosing declaration
			// or body, while the scope starts at the specification itself.
			V3sFlatTreeNode node = walker.Current.Parent;
			int level = walker.Current.Level;
			V3sFlatTreeNode startNode = walker.Current;
			// modifier1 is the subroutine type. The same test that later picks a Function scope
			// sets the default purity, and explicit pure or impure keywords override it.
			SymbolSubroutine.Purity purity = modifier1 == 0 ? SymbolSubroutine.Purity.Pure : SymbolSubroutine.Purity.Impure;
			SymbolSubroutine.Implementation implementation = SymbolSubroutine.Implementation.Declaration;
			string name = "";
			bool forwardDecl = modifier2 == 1;
			SymbolSubroutine symbol = null;
			int state = 1;
			string returnType = null;
			while (walker.MoveNext())
			{
				// State 1 waits for function or procedure and state 2 waits for the designator.
				// State 3 reads the name and opens the scope, state 4 reads parameters and
				// generics, and state 5 reads the return type.
				switch (state)
				{
					case 1:
						if (walker.Current.CheckNodeForName(V3sNodeID.function) || walker.Current.CheckNodeForName(V3sNodeID.procedure))
						{
							state = 2;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.impure))
						{
							purity = SymbolSubroutine.Purity.Impure;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.pure))
						{
							purity = SymbolSubroutine.Purity.Pure;
						}
						break;

					case 2:
						if (walker.Current.CheckNodeForName(V3sNodeID.designator))
						{
							state = 3;
						}
						break;

					case 3:
						// The subroutine counts as a body when any of its ancestors is a
						// subprogram body.
						if (walker.HasParentWithName(V3sNodeID.subprogram_body, int.MaxValue))
						{
							implementation = SymbolSubroutine.Implementation.Body;
						}
						name = walker.MoveAndGetFullText();
						symbol = new SymbolSubroutine(walker.Current.Span.Location, name, (SymbolSubroutine.SubroutineType)modifier1, purity, node, implementation, forwardDecl);
						AddSymbolToScope(symbol);
						_scopeTree.PushScope(startNode.Span.Location, null, name, modifier1 == 0 ? ScopeType.Function : ScopeType.Procedure, level, symbol, null);
						state = 4;
						break;

					case 4:
						// Parameters are read with category PortVariable, and generic headers with
						// category None and modifier2 set to 1. Both add their symbols into the
						// subroutine's scope, which has already been pushed.
						if (walker.Current.CheckNodeForName(V3sNodeID._return))
						{
							state = 5;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.formal_parameter_list))
						{
							ProcessAllInterfaceElements(walker, null, symbol, (int)SymbolSignal.SignalCategory.PortVariable, 0);
						}
						else if (walker.Current.CheckNodeForName("subprogram_header"))
						{
							ProcessAllInterfaceElements(walker, null, symbol, (int)SymbolSignal.SignalCategory.None, 1);
						}
						break;

					case 5:
						if (walker.Current.CheckNodeForName(V3sNodeID.name))
						{
							returnType = walker.MoveAndGetFullText();
							symbol.SetReturnType(returnType);
						}
						break;
				}
				if (walker.Next.Level <= level)
				{
					break;
				}
			}
			// After the specification, the scope is closed at once when the next node is shallower
			// than the specification (no body follows) or when modifier2 is 1. It then covers only
			// the specification. Otherwise the body follows, the scope stays open, and inserted
			// code starts after its is.
			walker.MoveNext();
			_scopeTree.Current.SetCollideStartLocation(null);
			if ((walker.Current.Level < level) || (modifier2 == 1))
			{
				_scopeTree.Pop(walker.Current.Span.Location);
			}
			else
			{
				level = walker.Current.Level;
				if (walker.GotoNodeWithName(V3sNodeID._is, level))
				{
					SourceLocation location = walker.Current.Span.Location;
					location.Column += "is".Length;
					_scopeTree.Current.SetCollideStartLocation(location);
				}
			}
			return symbol;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessArchitectureDeclaration(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			string name = ProcessIdentifier(walker);
			SourceLocation location = walker.Current.Span.Location;
			// The entity name is searched with the architecture's level, because the walker now
			// sits on the first identifier and that node's own level would limit the search to its
			// subtree. `architecture rtl of cpu` gives a scope named rtl(cpu).
			string entityName = ProcessIdentifier(walker, level);
			SymbolArchitecture symbol = new SymbolArchitecture(location, name, entityName, node);
			AddSymbolToScope(symbol);
			// The pending use clause moves into the architecture scope and is cleared, as for
			// entities and packages.
			_scopeTree.PushScope(node.Span.Location, null, name + "(" + entityName + ")", ScopeType.Architecture, level, symbol, _currentUseClause);
			_currentUseClause = null;
			if (walker.GotoNodeWithName(V3sNodeID._is, level))
			{
				location = walker.Current.Span.Location;
				location.Column += "is".Length;
				_scopeTree.Current.SetCollideStartLocation(location);
			}
			return symbol;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessEntityDeclaration(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			string name = ProcessIdentifier(walker);
			SymbolEntity symbol = new SymbolEntity(walker.Current.Span.Location, name, node);
			AddSymbolToScope(symbol);
			// As for packages, the pending use clause moves into the entity scope and is cleared.
			_scopeTree.PushScope(node.Span.Location, null, name, ScopeType.Entity, level, symbol, _currentUseClause);
			_currentUseClause = null;
			if (walker.GotoNodeWithName(V3sNodeID._is, level))
			{
				SourceLocation location = walker.Current.Span.Location;
				location.Column += "is".Length;
				_scopeTree.Current.SetCollideStartLocation(location);
			}
			return symbol;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessConfigurationDeclaration(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int level = walker.Current.Level;
			string name = ProcessIdentifier(walker);
			// The entity name is the first identifier after of, and the symbol's location is that
			// entity identifier. Unlike entities and architectures, no pending use clause is
			// handed over.
			walker.GotoNodeWithName(V3sNodeID._of, level);
			string entityName = ProcessIdentifier(walker);
			SymbolConfiguration symbol = new SymbolConfiguration(walker.Current.Span.Location, name, entityName, node);
			AddSymbolToScope(symbol);

			_scopeTree.PushScope(node.Span.Location, null, name, ScopeType.Configuration, level, symbol, null);
			if (walker.GotoNodeWithName(V3sNodeID._is, level))
			{
				SourceLocation location = walker.Current.Span.Location;
				location.Column += "is".Length;
				_scopeTree.Current.SetCollideStartLocation(location);
			}
			return symbol;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessAliasDeclaration(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int basic_level = walker.Current.Level;
			int state = 1;
			string name = "";
			string refer = "";
			string subtype = "";
			string signature = "";
			SourceLocation location = new SourceLocation();

			// State 1 reads the alias name until : or is, state 2 reads an optional subtype until
			// is, and state 3 reads the aliased name and signature.
			while (walker.MoveNext())
			{
				switch (state)
				{
					case 1:
						if (walker.Current.CheckNodeForName(V3sNodeID.colon))
						{
							state = 2;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID._is))
						{
							state = 3;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							location = walker.Current.Span.Location;
							name = ProcessIdentifier(walker);
						}
						break;

					case 2:
						if (walker.Current.CheckNodeForName(V3sNodeID._is))
						{
							state = 3;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.subtype_indication))
						{
							subtype = walker.MoveAndGetFullText();
						}
						break;

					case 3:
						if (walker.Current.CheckNodeForName(V3sNodeID.name))
						{
							refer = walker.MoveAndGetFullText(true);
							// A signature written inside the name is split off: foo[integer return
							// bit] gives refer foo and signature [integer return bit].
							int pos = refer.IndexOf('[');
							if (pos >= 0)
							{
								signature = refer.Substring(pos);
								refer = refer.Substring(0, pos);
							}
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.signature))
						{
							// A separate signature node is stored with the aliased name in front
							// of it.
							signature = refer + walker.MoveAndGetFullText();
						}
						break;
				}

				// The alias is added when the declaration ends, and only if it has a name.
				if (walker.Next.Level <= basic_level)
				{
					if (!string.IsNullOrEmpty(name))
					{
						SymbolAlias symbol = new SymbolAlias(location, name, subtype, refer, signature, node);
						AddSymbolToScope(symbol);
					}
					return null;
				}
			}
			return null;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessSignalDeclaration(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			V3sFlatTreeNode node = walker.Current;
			int state = 1;
			List<V3sFlatTreeNode> names = new List<V3sFlatTreeNode>();
			string typedef = "", basetype = "", resolution = "";

			string value = "";
			int basic_level = walker.Current.Level;
			// The category comes from modifier1 (signal, variable, constant or file) and is
			// switched to SharedVariable if shared appears.
			SymbolSignal.SignalCategory category = V3sEnumBase<SymbolSignal.SignalCategory>.Get(modifier1);

			while (walker.MoveNext())
			{
				switch (state)
				{
					case 1:
						if (walker.Current.CheckNodeForName(V3sNodeID.colon))
						{
							state = 2;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.identifier))
						{
							ProcessIdentifier(walker);
							names.Add(walker.Current);
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.shared))
						{
							category = SymbolSignal.SignalCategory.SharedVariable;
						}
						break;

					case 2:
						if (walker.Current.CheckNodeForName(V3sNodeID.varAssign))
						{
							state = 3;
						}
						else if (walker.Current.CheckNodeForName(V3sNodeID.subtype_indication))
						{
							ProcessSubtypeIndication(walker, out typedef, out resolution, out basetype);
						}
						else if (walker.Current.CheckNodeForName("file_open_information"))
						{
							// handle as value
							value = walker.MoveAndGetFullText();
						}
						break;

					case 3:
						// A default expression also gets a DefaultAssignment scope that is pushed
						// and popped at once, spanning the expression's text.
						if (walker.Current.CheckNodeForName(V3sNodeID.expression))
						{
							var clone = walker.Clone();
							value = walker.MoveAndGetFullText();
							var defValAssign = new SymbolDefaultAssignment(basetype, walker.Current.Span.Location, category, clone.Current);
							_scopeTree.PushScope(clone.Current.Span.Location, null, "default_value_assignment", ScopeType.DefaultAssignment, clone.Current.Level, defValAssign, null);
							_scopeTree.Current.SetCollideStartLocation(null);
							_scopeTree.Pop(walker.Current.Span.Location);
						}
						break;
				}
				// At the end of the declaration, one SymbolSignal per name is added with the same
				// type text and value, so `signal a, b : bit` adds a and b, both of type bit.
				if (walker.Next.Level <= basic_level)
				{
					foreach (V3sFlatTreeNode n in names)
					{
						SymbolSignal symbol = new SymbolSignal(n.Span.Location, category, SymbolSignal.SignalModifier.None, n.Text, typedef, basetype, value, null, node, false);
						AddSymbolToScope(symbol);
					}
					return null;
				}
			}
			return null;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessCaseStatement(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			int level = walker.Current.Level;
			// A dummy symbol named from the node name plus the location text gives each case
			// statement or alternative a distinct scope name.
			SymbolDummy symbol = new SymbolDummy(walker.Current, walker.Current.Name + walker.Current.Span.Location.ToString());
			SourceLocation scopeLocation = walker.Current.Span.Location;
			// For the statement, the scope takes the level of the is keyword and inserted code
			// starts after it. For an alternative, the scope takes the level of the => association
			// and starts after =>. Other nodes open no scope.
			if (walker.Current.CheckNodeForName(V3sNodeID.case_statement))
			{
				walker.GotoNodeWithName(V3sNodeID._is, level);
				level = walker.Current.Level;
				scopeLocation = walker.Current.Span.Location;
				scopeLocation.Column += "is".Length;
			}
			else if (walker.Current.CheckNodeForName(V3sNodeID.case_statement_alternative))
			{
				walker.GotoNodeWithName(V3sNodeID.association, level);
				level = walker.Current.Level;
				scopeLocation = walker.Current.Span.Location;
				scopeLocation.Column += "=>".Length;
			}
			else
			{
				return null;
			}

			// The scope is pushed at the keyword node that was reached, not at the statement
			// start.
			_scopeTree.PushScope(walker.Current.Span.Location, null, symbol.Name, ScopeType.CaseStatement, level, symbol, null);
			_scopeTree.Current.SetCollideStartLocation(scopeLocation);
			return null;
		}

		//--------------------------------------------------------------------------------

		private VhdlSymbolBase ProcessIfStatement(V3sFlatTreeWalker walker, SymbolLabel label, VhdlSymbolBase parent, int modifier1, int modifier2)
		{
			int level = walker.Current.Level;
			SymbolDummy symbol = new SymbolDummy(walker.Current, walker.Current.Name + walker.Current.Span.Location.ToString());
			SourceLocation scopeLocation = walker.Current.Span.Location;
			// For the whole if statement, inserted code starts two columns after the statement
			// start. For if and elsif branches it starts after then, and for else after else, with
			// the scope at that keyword's level. A branch scope thus closes once the walk rises
			// above the keyword's level, e.g. at the next branch.
			if (walker.Current.CheckNodeForName(V3sNodeID.if_statement))
			{
				level = walker.Current.Level;
				scopeLocation = walker.Current.Span.Location;
				scopeLocation.Column += "if".Length;
			}
			else if (walker.Current.Name.MatchesAnyOf("if_main", "if_elsif"))
			{
				walker.GotoNodeWithName("then", level);
				level = walker.Current.Level;
				scopeLocation = walker.Current.Span.Location;
				scopeLocation.Column += "then".Length;
			}
			else if (walker.Current.CheckNodeForName(V3sNodeID.if_else))
			{
				walker.GotoNodeWithName("else", level);
				level = walker.Current.Level;
				scopeLocation = walker.Current.Span.Location;
				scopeLocation.Column += "else".Length;
			}
			else
			{
				return null;
			}
			// The scope starts at the statement or branch node's location, while inserted code
			// starts after the keyword.
			_scopeTree.PushScope(symbol.Location, null, symbol.Name, ScopeType.IfStatement, level, symbol, null);
			_scopeTree.Current.SetCollideStartLocation(scopeLocation);
			return null;
		}

		//--------------------------------------------------------------------------------

		protected void ProcessTree(V3sFlatTreeNode root)
		{
			VhdlParseActionInfo pai;
			SymbolLabel currentLabel = null;
			V3sFlatTreeWalker walker = root.GetWalker();
			// Trails the main walker by one step, and its node marks where a scope ends when
			// ProcessTree pops it.
			V3sFlatTreeWalker back_upper_scope_walker = walker.Clone();
			// Result of the last handler that returned a symbol. It is passed as the parent to
			// later handlers and cleared whenever a scope is popped.
			VhdlSymbolBase newParent = null;

			while (walker.MoveNext())
			{
				currentLabel = null;

				// Closes every scope whose tree level is deeper than the current node: a node at
				// level 3 pops scopes at levels 5 and 4 but keeps one at level 3.
				while ((_scopeTree.Current != null) && (walker.Current.Level < _scopeTree.Current.TreeLevel))
				{
					if (_scopeTree.Current.Type == ScopeType.Generate)
					{
						SymbolGenerate symGenCase = _scopeTree.Current.AssociatedSymbol as SymbolGenerate;
						if (symGenCase != null)
						{
							// For case and if generate scopes, the end moves back from the
							// previous node until a node with text is found, so the scope ends on
							// a real token rather than an empty structural node. The first step
							// stays on the previous node, and each further step goes one node
							// back.
							if ((symGenCase.StatementType == SymbolGenerate.GenerateType.Case) || (symGenCase.StatementType == SymbolGenerate.GenerateType.If))
							{
								int i = 0;
								while ((i <= walker.Index) && (string.IsNullOrEmpty(back_upper_scope_walker.Current?.Text)))
								{
									i++;
									back_upper_scope_walker.MoveToNode(walker.Index - i);
								}
							}
						}
					}
					_scopeTree.Pop(back_upper_scope_walker.Current.Span.Location);
					newParent = null;
				}

				// A label node is turned into a label symbol and its subtree is skipped. The
				// walker then lands on the labelled statement, which is dispatched with this
				// label.
				if (walker.Current.NodeID == V3sNodeID.label_colon)
				{
					int level = walker.Current.Level;
					V3sFlatTreeNode labelNode = walker.Current;
					string name = walker.GotoNodeByNameAndGetText("identifier", level);
					currentLabel = new SymbolLabel(walker.Current.Span.Location, name, labelNode);
					AddSymbolToScope(currentLabel);
					while (walker.MoveNext() && (walker.Current.Level > level))
					{
						// consume remaining results
					}
				}

				// Nodes without a table entry, or with a null action, are passed over. A handler
				// may move the walker through its subtree, so the next MoveNext continues from
				// wherever the handler stopped.
				if (_lookup.TryGetValue(walker.Current.NodeID, out pai))
				{
					if (pai.Action != null)
					{
						// Handlers receive the walker positioned on the matched node, the label
						// just read (null when there is none) and the current parent.
						VhdlSymbolBase result = pai.Action(walker, currentLabel, newParent, pai.Modifier1, pai.Modifier2);
						if (result != null)
						{
							newParent = result;
						}
					}
				}
				// Keeps the trailing walker on the last node touched in this round, which is the
				// node just before the one the next MoveNext reaches.
				back_upper_scope_walker.MoveToNode(walker.Index);
			}
		}

		//--------------------------------------------------------------------------------

		private void AddSymbolToScope(VhdlSymbolBase symbol)
		{
			// Symbols without a name are dropped silently, so a handler that found no identifier
			// adds nothing.
			if ((symbol == null) || string.IsNullOrEmpty(symbol.Name))
			{
				return;
			}
			// The symbol joins the current scope and also becomes a child of that scope's own
			// symbol, if there is one. This is why handlers add a declaration before pushing its
			// scope, and add loop variables and fields after pushing it.
			symbol.SetScope(_scopeTree.Current);
			_scopeTree.Current.Symbols.Add(symbol);
			_scopeTree.Current.AssociatedSymbol?.AddChild(symbol);
		}

		//--------------------------------------------------------------------------------

		private CodeFormatKeywordStyle DetermineKeywordStyle()
		{
			// The text is inspected only in Automatic mode; any other setting is returned
			// unchanged.
			if (V3sCore.Settings.Vhdl.CodeFormattingKeywordStyle == CodeFormatKeywordStyle.Automatic)
			{
				V3sFlatTreeWalker walker = new V3sFlatTreeWalker(_flatTreeList);
				// count how many kind of keywords
				int sampleSize = 0;
				const int MAX = 10;
				int[] counts = new int[3];
				// Samples the first 10 keyword tokens of two or more characters and classes each
				// by its first two letters. DOWNTO counts as upper, downto as lower, and Downto or
				// any other mix as first capital.
				while (walker.MoveNext() && (sampleSize < MAX))
				{
					if (walker.Current.TokenColor.IsKeyword)
					{
						string x = walker.Current.Text;
						if (x.Length >= 2)
						{
							sampleSize++;
							if (x[0].IsUpperCase() && x[1].IsUpperCase())
							{
								counts[0] += 1;
							}
							else if (x[0].IsLowerCase() && x[1].IsLowerCase())
							{
								counts[1] += 1;
							}
							else
							{
								counts[2] += 1;
							}
						}
					}
				}
				// Ties go to upper case, then to lower case. Counts of 3, 5 and 2 give LowerCase,
				// and a file with no sampled keywords gives UpperCase. One of the three branches
				// always returns, since one of the counts is the largest.
				if ((counts[0] >= counts[1]) && (counts[0] >= counts[2]))
				{
					return CodeFormatKeywordStyle.UpperCase;
				}
				else if ((counts[1] >= counts[0]) && (counts[1] >= counts[2]))
				{
					return CodeFormatKeywordStyle.LowerCase;
				}
				else if ((counts[2] >= counts[1]) && (counts[2] >= counts[0]))
				{
					return CodeFormatKeywordStyle.FirstCapital;
				}
			}
			return V3sCore.Settings.Vhdl.CodeFormattingKeywordStyle;
		}

		//--------------------------------------------------------------------------------

		private class IdentifierGroup
		{
			/// <summary>
			/// Last node with text before the opening parenthesis, e.g. the name f in f(a, b).
			/// </summary>
			public V3sFlatTreeNode Node;
			/// <summary>
			/// Zero-based argument position inside the parenthesis, raised at each comma or
			/// semicolon.
			/// </summary>
			public int ParamIndex;

			public IdentifierGroup(V3sFlatTreeNode node)
			{
				Node = node;
				ParamIndex = 0;
			}
		}

		//--------------------------------------------------------------------------------

		private bool AllowProcess()
		{
			// Processing needs a parse root; without one Process only flattens.
			return _parseTree.Root != null;
		}

		//--------------------------------------------------------------------------------

		private V3sFlatTreeNode FlattenTree()
		{
			// Capacity is set from the parse tree's node count, so the list does not have to grow
			// while it is filled.
			_flatTreeList = new List<V3sFlatTreeNode>(_parseTree.TotalNodeCount);
			if (_parseTree?.Root != null)
			{
				FlattenTreeRec(_parseTree.Root, 0, null, out int c);
				// Sentinel at level -1 with an empty name and text. Handlers compare
				// walker.Next.Level with their own level, and at the last real node this -1 is
				// below every level, so each scan ends there.
				_flatTreeList.Add(new V3sFlatTreeNode(_flatTreeList, -1, null, _flatTreeList.Count, V3sNodeID.None, "", "", new SourceSpan(), V3sTokenColor.Text, null, 0));
				// because enumeration is working with offset in lists, the last element must be empty
				if (_flatTreeList.Count > 0)
				{
					return _flatTreeList[0];
				}
			}
			return null;
		}

		//--------------------------------------------------------------------------------

		private string GetTextOfNode(ParseTreeNode node)
		{
			if (node != null)
			{
				// Only tokens carry text. Non-terminal nodes and empty tokens give an empty
				// string, which tells structural nodes apart from tokens when flattening.
				if (node.Token?.Text.Length > 0)
				{
					return node.Token.Text;
				}
			}
			return "";
		}

		//--------------------------------------------------------------------------------

		static private string GetNameOfNode(ParseTreeNode node)
		{
			// Returns the grammar term name that handlers compare against, e.g. identifier or
			// comma, or an empty string when there is no term.
			if (!string.IsNullOrEmpty(node?.Term?.Name))
			{
				return node.Term.Name;
			}
			return "";
		}

		//--------------------------------------------------------------------------------

		private V3sFlatTreeNode FlattenTreeRec(ParseTreeNode tree, int level, V3sFlatTreeNode parent, out int childCount)
		{
			childCount = 0;

			if (tree == null)
			{
				return null;
			}

			//  -  -  -  -  -  -  -  -  -  -  -  -  
			string text = GetTextOfNode(tree);

			string nodeName = GetNameOfNode(tree);
			// The group is pushed before the "(" node is built. The parenthesis itself therefore
			// belongs to the new group, whose owner is the last node with text before it.
			if (text == "(")
			{
				IdentifierGroup idGroup = new IdentifierGroup(_lastNode);
				_lastIdentifier.Push(idGroup);
			}
			IdentifierGroup currentGroup = _lastIdentifier.Count > 0 ? _lastIdentifier.Peek() : null;

			//  -  -  -  -  -  -  -  -  -  -  -  -  
			V3sFlatTreeNode flatNode = new V3sFlatTreeNode(_flatTreeList, level, parent, _flatTreeList.Count, tree?.Term?.NodeID ?? default(V3sNodeID), nodeName, text, tree.Span.ToV3s(), VhdlGrammar.ColorOf(tree?.Token), currentGroup?.Node, currentGroup?.ParamIndex ?? 0);

			//  -  -  -  -  -  -  -  -  -  -  -  -  
			if (text == ")")
			{
				// The closing parenthesis is still stamped with its group, which is popped
				// afterwards. A ")" with no open group leaves the stack unchanged.
				if (_lastIdentifier.Count > 0)
				{
					_lastIdentifier.Pop();
				}
			}
			else if (currentGroup != null)
			{
				// A comma or semicolon is stamped with the current index and then raises it. In
				// f(a, b), a and the comma get 0, and b and ) get 1.
				if (nodeName.MatchesAnyOf("comma", "semi"))
				{
					currentGroup.ParamIndex++;
				}
			}

			//  -  -  -  -  -  -  -  -  -  -  -  -  
			if (!string.IsNullOrEmpty(text))
			{
				// _lastNode is updated after stamping, so a later "(" sees this token as its
				// owner.
				_lastNode = flatNode;
			}
			// childCount counts this node plus all its descendants, so a node with two leaf
			// children gets 3 and is told it has 2 descendants.
			childCount++;
			// A parent is added before its children, which gives pre-order indexes: a node's
			// descendants occupy the indexes right after it.
			_flatTreeList.Add(flatNode);

			//  -  -  -  -  -  -  -  -  -  -  -  -  
			// iterate through all children
			List<V3sFlatTreeNode> flatList = new List<V3sFlatTreeNode>();
			if (tree.ChildNodes != null)
			{
				foreach (ParseTreeNode child in tree.ChildNodes)
				{
					// Children are one level deeper and point to this node as their parent; null
					// children are left out of the list.
					V3sFlatTreeNode n = FlattenTreeRec(child, level + 1, flatNode, out int rec_childs);
					childCount += rec_childs;
					if (n != null)
					{
						flatList.Add(n);
					}
				}
				flatNode.SetChildren(flatList, childCount - 1);
			}

			return flatNode;
		}

		//--------------------------------------------------------------------------------

		private void Initialize()
		{
			// Modifiers mean different things per handler. For types they carry the classification
			// and a forward flag, for declarations and interface lists the signal category, and
			// for subprograms the subroutine type. Entries without modifiers use the defaults of
			// VhdlParseActionInfo. The statement formatting entries only open scopes that hold
			// dummy symbols.
			_lookup = new Dictionary<V3sNodeID, VhdlParseActionInfo>()
			{
				// supported types
				{ V3sNodeID.entity_declaration, new VhdlParseActionInfo(ProcessEntityDeclaration,0) },
				{ V3sNodeID.configuration_declaration, new VhdlParseActionInfo(ProcessConfigurationDeclaration,0) },
				{ V3sNodeID.architecture_body, new VhdlParseActionInfo(ProcessArchitectureDeclaration,0) },
				{ V3sNodeID.full_type_declaration, new VhdlParseActionInfo(ProcessTypeDeclaration,(int)SymbolType.TypeClassification.Type,0) },
				{ V3sNodeID.package_declaration, new VhdlParseActionInfo(ProcessPackageDeclaration,0) },
				{ V3sNodeID.package_body, new VhdlParseActionInfo(ProcessPackageBody,0) },
				{ V3sNodeID.incomplete_type_declaration, new VhdlParseActionInfo(ProcessTypeDeclaration,(int)SymbolType.TypeClassification.Type,1) },
				
				{ V3sNodeID.component_declaration, new VhdlParseActionInfo(ProcessComponentDeclaration,0) }, 
				{ V3sNodeID.component_instantiation_statement, new VhdlParseActionInfo(ProcessComponentInstantiation,0) },
				{ V3sNodeID.subtype_declaration, new VhdlParseActionInfo(ProcessTypeDeclaration,(int)SymbolType.TypeClassification.Subtype) }, 
				{ V3sNodeID.function_specification, new VhdlParseActionInfo(ProcessSubroutineDeclaration, (int)SymbolSubroutine.SubroutineType.Function,0) },
				{ V3sNodeID.if_generate_statement, new VhdlParseActionInfo(ProcessGenerateIf) }, 
				{ V3sNodeID.if_generate_statement_if_body, new VhdlParseActionInfo(ProcessGenerateIf) },
				{ V3sNodeID.if_generate_statement_elsif_body, new VhdlParseActionInfo(ProcessGenerateIf) }, 
				{ V3sNodeID.if_generate_statement_else_body, new VhdlParseActionInfo(ProcessGenerateIf) }, 
				{ V3sNodeID.for_generate_statement, new VhdlParseActionInfo(ProcessGenerate) }, 
				{ V3sNodeID.case_generate_statement, new VhdlParseActionInfo(ProcessGenerateCase) }, 
				{ V3sNodeID.case_generate_alternative, new VhdlParseActionInfo(ProcessGenerateCase) }, 
				{ V3sNodeID.procedure_specification, new VhdlParseActionInfo(ProcessSubroutineDeclaration,(int)SymbolSubroutine.SubroutineType.Procedure) },
				{ V3sNodeID.process_statement, new VhdlParseActionInfo(ProcessProcessDeclaration) },
				{ V3sNodeID.signal_declaration, new VhdlParseActionInfo(ProcessSignalDeclaration,(int)SymbolSignal.SignalCategory.Signal,0) }, 
				{ V3sNodeID.variable_declaration, new VhdlParseActionInfo(ProcessSignalDeclaration,(int)SymbolSignal.SignalCategory.Variable,0) }, 
				{ V3sNodeID.constant_declaration, new VhdlParseActionInfo(ProcessSignalDeclaration,(int)SymbolSignal.SignalCategory.Constant,0) }, 
				{ V3sNodeID.file_declaration, new VhdlParseActionInfo(ProcessSignalDeclaration,(int)SymbolSignal.SignalCategory.File,0) }, 
				{ V3sNodeID.generic_list, new VhdlParseActionInfo(ProcessAllInterfaceElements,(int)SymbolSignal.SignalCategory.Generic, 1) }, 
				{ V3sNodeID.port_list, new VhdlParseActionInfo(ProcessAllInterfaceElements,(int)SymbolSignal.SignalCategory.PortSignal,0) }, 
				{ V3sNodeID.loop_statement, new VhdlParseActionInfo(ProcessLoopStatements) }, 
				{ V3sNodeID.alias_declaration, new VhdlParseActionInfo(ProcessAliasDeclaration) }, 
				{ V3sNodeID.attribute_declaration, new VhdlParseActionInfo(ProcessAttributeDeclaration) }, 
				{ V3sNodeID.attribute_specification, new VhdlParseActionInfo(ProcessAttributeSpecification) }, 
				{ V3sNodeID.block_statement, new VhdlParseActionInfo(ProcessBlockStatement) }, 
				{ V3sNodeID.use_clause, new VhdlParseActionInfo(ProcessUseClause) },
				{ V3sNodeID.library_clause, new VhdlParseActionInfo(ProcessLibrary) },
				{ V3sNodeID.context_declaration, new VhdlParseActionInfo(ProcessContextDeclaration) }, 
				{ V3sNodeID.procedure_instantiation_declaration, new VhdlParseActionInfo(ProcessSubprogramInstantiation, (int)SymbolSubroutine.SubroutineType.Procedure, 0) },
				{ V3sNodeID.function_instantiation_declaration, new VhdlParseActionInfo(ProcessSubprogramInstantiation) },
				{ V3sNodeID.package_instantiation_declaration, new VhdlParseActionInfo(ProcessPackageInstantiation) },
				{ V3sNodeID.context_reference, new VhdlParseActionInfo(ProcessContextReference) }, 

				// statement formating
				{ V3sNodeID.case_statement, new VhdlParseActionInfo(ProcessCaseStatement) }, 
				{ V3sNodeID.case_statement_alternative, new VhdlParseActionInfo(ProcessCaseStatement) }, 
				{ V3sNodeID.if_statement, new VhdlParseActionInfo(ProcessIfStatement) }, 
				{ V3sNodeID.if_main, new VhdlParseActionInfo(ProcessIfStatement) }, 
				{ V3sNodeID.if_elsif, new VhdlParseActionInfo(ProcessIfStatement) }, 
				{ V3sNodeID.if_else, new VhdlParseActionInfo(ProcessIfStatement) }, 
			};
		}
	}
}

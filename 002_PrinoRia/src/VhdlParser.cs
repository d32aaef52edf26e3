using PrinoRia.LanguagePackage.VHDL.Lexer;
using PrinoRia.LanguagePackage.VHDL.Parser;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Antlr4;
using Antlr4.Runtime;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Scope;
using Compiler = LanguagePackage.VHDL.Lexer.Compiler;
using Thread = System.Threading.Thread;

using VS = Microsoft.VisualStudio.TextManager.Interop;
using SC = System.ComponentModel.Design;
using System.Diagnostics.Contracts;

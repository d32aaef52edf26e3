/*
 * Narrows a VhdlSymbolList by symbol kind. Each method runs a LINQ Where predicate over the input
 * and copies the survivors, in their original order, into a new list with ToVhdlList. The filters
 * do not depend on each other and can be chained in any order.
 */
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Types;

namespace PrinoRia.LanguagePackage.VHDL.Misc
{
    static class SymbolListFilter
    {
        /// <summary>
        /// Keeps symbols whose TypeId is in type_list, so an empty type_list yields an empty list.
        /// </summary>
        public static VhdlSymbolList FilterByType(VhdlSymbolList list, List<SymbolTypeID> type_list)
        {
            var res = list.Where(
                (el) =>
                {
                    return type_list.Contains(el.TypeId);
                });
            return res.ToVhdlList();
        }
        public static VhdlSymbolList FilterOutOperators(VhdlSymbolList list)
        {
            var res = list.Where(
                   (m) =>
                   {
                       // Only subroutine symbols are checked, and those flagged as operators are
                       // dropped.
                       if (m.TypeId == SymbolTypeID.Subroutine)
                       {
                           if ((m as SymbolSubroutine).IsOperator)
                           {
                               return false;
                           }
                       }
                       return true;
                   });
            return res.ToVhdlList();
        }
        public static VhdlSymbolList FilterOutCharacterEnums(VhdlSymbolList list)
        {
            var res = list.Where(
                  (m) =>
                  {
                      // Enumeration literals written in single quotes, like 'a' or '1', are
                      // character literals and are removed.
                      if (m.TypeId == SymbolTypeID.Enum && m.Name.Value.StartsWith("'") && m.Name.Value.EndsWith("'"))
                          return false;

                      return true;
                  });
            return res.ToVhdlList();
        }
        public static VhdlSymbolList FilterOutStandardEnums(VhdlSymbolList list)
        {
            var res = list.Where(
                 (m) =>
                 {
                     // Only default-library symbols can be removed. Every enum from a default
                     // library returns false in each branch, so the ieee and work checks all lead
                     // to removal. Units are removed only when their parent is named time, and any
                     // other symbol is kept.
                     if (m.IsDefaultLibSymbol)
                     {
                         if (m.TypeId == SymbolTypeID.Enum)
                         {
                             if (m.Library.Lower == "ieee")
                             {
                                 if (m.Parent != null && m.Parent.Name.Lower == "std_ulogic")
                                     return false;

                                 if (m.Name.Lower == "copyrightnotice")
                                     return false;

                                 return false;
                             }
                             else if (m.Library.Lower == "work" && m.Parent != null)
                             {
                                 if (m.Parent.Name.Lower == "character")
                                     return false;
                                 if (m.Parent.Name.Lower == "bit")
                                     return false;

                                 return false;
                             }
                             return false;
                         }
                         else if (m.TypeId == SymbolTypeID.Unit)
                         {
                             if (m.Parent != null && m.Parent.Name.Lower == "time")
                                 return false;

                         }
                     }
                     return true;
                 });
            return res.ToVhdlList();
        }
    }
}

/*
 * Names the VHDL snippet files and pairs each one with the template type it is registered under.
 * The provider adds only the index file name and the SnippetFiles table to
 * DravotroSnippetProvider, which receives the Source passed to the constructor. Most entries carry
 * V3sEnumBase<TemplateTypes>.InvalidNull, which marks a snippet that is tied to no template type.
 */
using Dravotro.Common;
using Dravotro.Core.Types;

using Microsoft.VisualStudio.Package;

namespace PrinoRia.LanguagePackage.VHDL.Features
{
    using PrinoRia.ProjectPackage.Preferences;

    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Takes the editor Source through the primary constructor and passes it straight on to the
    /// base class; everything VHDL-specific here is the static data below.
    /// </summary>
    public class VhdlSnippetProvider(Source src) : DravotroSnippetProvider(src)
    {
        /// <summary>
        /// Declared with new, so it hides the base class member of the same name; code that reaches
        /// this member through the base type still gets the base value.
        /// </summary>
        public new const string IndexFile = "VhdlSnippetIndex.xml";

        /// <summary>
        /// Holds 41 pairs: the index file first, then 40 snippet files. Only seven files carry a
        /// real template type: Architecture, Entity, EntityArchitecture, PackageHeadBody,
        /// PackageBody, PackageHead and SyncProcess. No type other than InvalidNull appears twice,
        /// so each real type maps to exactly one file. The type names do not always match the file
        /// names: VhdlPackage.snippet is PackageHeadBody, and VhdlProcess.snippet is SyncProcess,
        /// while VhdlProcessAsyn.snippet and VhdlSimpleProcess.snippet carry none. A new snippet
        /// needs an entry here, with InvalidNull unless it stands for a template.
        /// </summary>
        public static readonly List<Tuple<string, TemplateTypes>> SnippetFiles = new List<Tuple<string, TemplateTypes>>()
        {
            new Tuple<string, TemplateTypes>(IndexFile, V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlArchitecture.snippet", TemplateTypes.Architecture),
            new Tuple<string, TemplateTypes>("VhdlAssert.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlCase.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlComponent.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlConstant.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlEntity.snippet", TemplateTypes.Entity),
            new Tuple<string, TemplateTypes>("VhdlEntityArchitecture.snippet", TemplateTypes.EntityArchitecture),
            new Tuple<string, TemplateTypes>("VhdlForDownto.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlForRange.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlForTo.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlFunction.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlIf.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlIfElse.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlIfElsif.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlInstance.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlOthers.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlOthersGeneral.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlPackage.snippet", TemplateTypes.PackageHeadBody),
            new Tuple<string, TemplateTypes>("VhdlPackageBody.snippet", TemplateTypes.PackageBody),
            new Tuple<string, TemplateTypes>("VhdlPackageHead.snippet", TemplateTypes.PackageHead),
            new Tuple<string, TemplateTypes>("VhdlProcedure.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlProcess.snippet", TemplateTypes.SyncProcess),
            new Tuple<string, TemplateTypes>("VhdlProcessAsyn.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlRec.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlReport.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlSignal.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlSignalSlv.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlSigned.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlSimpleProcess.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlStdLogic.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlStdLogicVector.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlToSigned.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlToUnsigned.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlUnsigned.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlVariable.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlVariableSlv.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlWhile.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlIfGenerate.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlForGenerate.snippet", V3sEnumBase<TemplateTypes>.InvalidNull),
            new Tuple<string, TemplateTypes>("VhdlCaseGenerate.snippet", V3sEnumBase<TemplateTypes>.InvalidNull)

        };
    }
}

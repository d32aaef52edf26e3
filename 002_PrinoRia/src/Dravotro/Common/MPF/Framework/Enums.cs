// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// State of a command on a node; the values are the OLECMDF flags the shell expects.
    /// </summary>
    [Flags]
    public enum QueryStatusResult
    {
        NOTSUPPORTED = 0,
        SUPPORTED = 0x01,
        ENABLED = 0x02,
        INVISIBLE = 0x10,
    }

    /// <summary>
    /// Outcome of an MSBuild run of the project.
    /// </summary>
    public enum MSBuildResult
    {
        Failed,
        Successful,
    }

    /// <summary>
    /// Whether a build submission is waited for or runs in the background.
    /// </summary>
    public enum BuildKind
    {
        Sync,
        Async,
    }

    /// <summary>
    /// Item types a file can have in the project file; the names are the MSBuild item types.
    /// </summary>
    public enum BuildAction
    {
        None,
        Content,
    }

    /// <summary>
    /// Parts of a node that Solution Explorer is told to draw again.
    /// </summary>
    [Flags]
    public enum UIHierarchyElement
    {
        Icon = 1,
        Caption = 2,
    }

    /// <summary>
    /// Kind of data offered by a drag-and-drop source.
    /// </summary>
    public enum DropDataType
    {
        None,
        Shell,
    }

    /// <summary>
    /// Events the project raises while it changes; loading switches them off.
    /// </summary>
    [Flags]
    public enum EventTriggering
    {
        TriggerAll = 0,
        DoNotTriggerHierarchyEvents = 1,
        DoNotTriggerTrackerEvents = 2,
    }

    /// <summary>
    /// Positions in the image list of the project. The list has 57 places, because the project's
    /// nodes also ask for 52/53 (virtual folders) and 55/56 (linked folders) by number; nested
    /// linked folders use the Folder pair.
    /// </summary>
    public enum ImageName
    {
        File = 6,
        Folder = 7,
        OpenFolder = 8,
        ReferenceFolder = 9,
        OpenReferenceFolder = 10,
        Count = 57,
    }
}

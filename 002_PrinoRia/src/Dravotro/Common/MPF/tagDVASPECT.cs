/*
 * Names four OLE drawing aspects, each a distinct single-bit value.
 */
namespace Dravotro.Common.MPF
{
    internal enum tagDVASPECT
    {
        DVASPECT_CONTENT = 1,
        DVASPECT_THUMBNAIL = 2,
        DVASPECT_ICON = 4,
        DVASPECT_DOCPRINT = 8,
    }
}

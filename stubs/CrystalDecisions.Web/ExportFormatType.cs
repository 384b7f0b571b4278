// Stand-in for the Crystal Reports runtime: the one export format the page uses.
namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        PortableDocFormat
    }
}

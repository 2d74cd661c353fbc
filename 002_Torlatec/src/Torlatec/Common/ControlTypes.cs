/*
 * Kinds of control or command; ReportPreview is 0 and the default.
 */
namespace Torlatec.Common {
    public enum ControlTypes {
        ReportPreview,
        UserDefinedTableControl,
        ExportControl,
        ImportControl,
        ExternalCommand,
        Plugin,
        Form
    }
}

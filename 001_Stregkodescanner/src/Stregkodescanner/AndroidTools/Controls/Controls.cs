// Imported by HardwareScanFragment and FragmentAmount; no type of it is used.
namespace Stregkodescanner.AndroidTools.Controls
{
}

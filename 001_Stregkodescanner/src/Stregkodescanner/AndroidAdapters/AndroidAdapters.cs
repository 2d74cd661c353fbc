// Imported by CustomerSelection, HardwareScanFragment and FragmentAmount; no type of it is used.
namespace Stregkodescanner.AndroidAdapters
{
}

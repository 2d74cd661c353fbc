using System.Threading.Tasks;

namespace Stregkodescanner
{
    /// <summary>
    /// The camera scanner. The decoded text goes into Common.ScanResult; a cancelled scan leaves
    /// it null. The label over the camera tells whether an item or a location is to be scanned.
    /// </summary>
    class ScanOverlay
    {
        ZXing.Mobile.MobileBarcodeScanner scanner = new ZXing.Mobile.MobileBarcodeScanner();

        public async Task ScanAsync(Android.Content.Context context, bool showScanLocationLabel)
        {
            scanner.TopText = context.Resources.GetString(showScanLocationLabel ? Resource.String.scanLocation_Title : Resource.String.scanTitle);

            var result = await scanner.Scan();
            Common.ScanResult = result?.Text;
        }
    }
}

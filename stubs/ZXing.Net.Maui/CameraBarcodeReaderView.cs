// Stand-in for the barcode scanner's camera view (a device): there is no camera on plain
// net10.0, so the phone host puts a code in front of it with ShowCode; it is reported through
// BarcodesDetected only while IsDetecting.
using Microsoft.Maui.Hosting;
using ZXing.Net.Maui;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui/barcodes", "ZXing.Net.Maui.Controls")]

namespace ZXing.Net.Maui
{
    public enum BarcodeFormats { All }

    public class BarcodeReaderOptions
    {
        public BarcodeFormats Formats { get; set; }
        public bool AutoRotate { get; set; }
        public bool Multiple { get; set; }
    }

    public class BarcodeResult
    {
        public string Value { get; init; }
    }

    public class BarcodeDetectionEventArgs : EventArgs
    {
        public BarcodeDetectionEventArgs(BarcodeResult[] results) => Results = results;
        public BarcodeResult[] Results { get; }
    }

    public static class BarcodeReaderHostBuilderExtensions
    {
        public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
    }
}

namespace ZXing.Net.Maui.Controls
{
    public class CameraBarcodeReaderView : View
    {
        public static readonly BindableProperty IsDetectingProperty = BindableProperty.Create(nameof(IsDetecting), typeof(bool), typeof(CameraBarcodeReaderView), true);
        public static readonly BindableProperty IsTorchOnProperty = BindableProperty.Create(nameof(IsTorchOn), typeof(bool), typeof(CameraBarcodeReaderView), false);

        public BarcodeReaderOptions Options { get; set; } = new();
        public bool IsDetecting { get => (bool)GetValue(IsDetectingProperty); set => SetValue(IsDetectingProperty, value); }
        public bool IsTorchOn { get => (bool)GetValue(IsTorchOnProperty); set => SetValue(IsTorchOnProperty, value); }

        public event EventHandler<BarcodeDetectionEventArgs> BarcodesDetected;

        /// <summary>The camera sees a code: it is reported only while detecting.</summary>
        public bool ShowCode(string value)
        {
            if (!IsDetecting)
                return false;
            BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs(new[] { new BarcodeResult { Value = value } }));
            return true;
        }
    }
}

// Stand-in for ZXing.Net.MAUI.Controls (not served here): CameraBarcodeReaderView. There is no camera;
// Scan(text) is the code held in front of it: a detecting view reports it through BarcodesDetected.
using Microsoft.Maui.Controls;

namespace ZXing.Net.Maui.Controls;

public class CameraBarcodeReaderView : ContentView
{
	public static readonly BindableProperty IsDetectingProperty =
		BindableProperty.Create(nameof(IsDetecting), typeof(bool), typeof(CameraBarcodeReaderView), true, propertyChanged: (b, _, _) => ((CameraBarcodeReaderView)b).Refresh());

	public static readonly BindableProperty IsTorchOnProperty =
		BindableProperty.Create(nameof(IsTorchOn), typeof(bool), typeof(CameraBarcodeReaderView), false, propertyChanged: (b, _, _) => ((CameraBarcodeReaderView)b).Refresh());

	public static readonly BindableProperty CameraLocationProperty =
		BindableProperty.Create(nameof(CameraLocation), typeof(CameraLocation), typeof(CameraBarcodeReaderView), CameraLocation.Rear, propertyChanged: (b, _, _) => ((CameraBarcodeReaderView)b).Refresh());

	readonly Label _label = new();

	public CameraBarcodeReaderView()
	{
		Content = _label;
		Refresh();
	}

	public event EventHandler<BarcodeDetectionEventArgs>? BarcodesDetected;

	public bool IsDetecting { get => (bool)GetValue(IsDetectingProperty); set => SetValue(IsDetectingProperty, value); }
	public bool IsTorchOn { get => (bool)GetValue(IsTorchOnProperty); set => SetValue(IsTorchOnProperty, value); }
	public CameraLocation CameraLocation { get => (CameraLocation)GetValue(CameraLocationProperty); set => SetValue(CameraLocationProperty, value); }

	/// <summary>Reports a QR code with the given text when the view is detecting; returns whether it did.</summary>
	public bool Scan(string text)
	{
		if (!IsDetecting)
			return false;
		BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs([new BarcodeResult(text, BarcodeFormat.QR_CODE)]));
		return true;
	}

	void Refresh() =>
		_label.Text = $"Camera ({CameraLocation}{(IsTorchOn ? ", torch on" : "")}): {(IsDetecting ? "detecting, scan a code" : "not detecting")}";
}

/*
 * Code-behind for a QR check-in page. It binds the injected view model and sets its ScanQr flag
 * while the scan page is shown. It flips the camera location on appearing or when the camera
 * becomes visible, and loops a scan-line animation while that line is visible.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Platform;
using GarreRex.ViewModels.Pages;
using ZXing.Net.Maui.Controls;

namespace GarreRex.Pages;

public partial class CheckinPage : ContentPage
{
    private readonly CheckinViewModel _viewModel;
    /// <summary>
    /// Keeps a visibility change in the middle of a cycle from starting a second animation loop.
    /// </summary>
    private bool _scanAnimationRunning;

    public CheckinPage(CheckinViewModel viewModel)
    {
        InitializeComponent();

        _viewModel = viewModel;

        BindingContext = viewModel;

        AnimateScanLine();
    }

    //barcodereader ha egyszerre jelenitheti csak meg a kamerat,
    //ezert visszainicializaljuk egy kicsit, hogy lehessen kozben vakura kapcsolni
    private void CameraWayAround()
    {
        Camera.CameraLocation = CameraLocation.Front;
        Camera.CameraLocation = CameraLocation.Rear;

        // Passes the scan page's current width to the view model.
        _viewModel.Width = ScannPage.Width;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        CameraWayAround();
    }

    private void camera_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if(e.PropertyName == "IsVisible")
        {
            if(Camera.IsVisible)
            {
                CameraWayAround();
            }
        }
    }

    private void scannPage_Appearing(object sender, EventArgs e)
    {
        _viewModel.ScanQr = true;
    }

    private void scannPage_Disappearing(object sender, EventArgs e)
    {
        _viewModel.ScanQr = false;
    }

    private async void AnimateScanLine()
    {
        // Each pass moves the line down 500 units over 5 seconds and back over 5 seconds. A call
        // made while a pass is running returns at once.
        while (ScanLine.IsVisible && !_scanAnimationRunning)
        {
            _scanAnimationRunning = true;
            await ScanLine.TranslateTo(0, 500, 5000);
            await ScanLine.TranslateTo(0, 0, 5000);
            _scanAnimationRunning = false;
        }
    }

    private void scanLine_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "IsVisible")
        {
            if (ScanLine.IsVisible)
            {
                AnimateScanLine();
            }
        }
    }

    private void CheckinPage_OnUnloaded(object? sender, EventArgs e)
    {
        // Releases the native camera when the page unloads.
        Camera.Handler?.DisconnectHandler();
    }
}

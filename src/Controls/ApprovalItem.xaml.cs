/*
 * MAUI content view whose constructor only builds its layout from the paired XAML markup.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Platform;
using GarreRex.API.DataModels.Requests;
using GarreRex.ViewModels.Controls;

namespace GarreRex.Controls;

public partial class ApprovalItem : ContentView
{
    public ApprovalItem()
    {
        InitializeComponent();
    }
}

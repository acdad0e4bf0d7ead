/*
 * A content view whose item detail OK button takes input focus off its date range editors and its
 * description editor.
 */
using GarreRex.API.Services;
using System;
using System.Resources;
using GarreRex.APP.DataModels.Requests;
using GarreRex.Controls;
using GarreRex.API.DataModels.Requests;
using GarreRex.Resources;

namespace GarreRex.Pages.AdHoc;

public partial class AdHocRemoteDetail : ContentView
{
    public AdHocRemoteDetail()
	{
		InitializeComponent();
    }

    private void unfocusDateTimeElements()
    {
        // Each null-conditional call skips an editor that is null, so a missing element throws no
        // exception.
        RemoteDateFromEdit?.Unfocus();
        RemoteDateToEdit?.Unfocus();
        RemoteDescriptionAsInfoRow2ToEdit?.Unfocus();
    }

    private void itemDetailOkButton_Clicked(object sender, EventArgs e)
    {
        unfocusDateTimeElements();
    }
}

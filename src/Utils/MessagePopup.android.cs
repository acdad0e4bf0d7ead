using DevExpress.Maui.Editors;

namespace GarreRex.Utils;

public class MessagePopup
{
    /// <summary>
    /// Show ok popup with title and message
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public static Task ShowOkMessage(string title, string message)
    {
        Page mainPage = AppShell.Current;

        mainPage.Dispatcher.Dispatch(async () => { await mainPage.DisplayAlert(title, message, "OK").ConfigureAwait(false); });

        return Task.CompletedTask;
    }

    /// <summary>
    /// Show yes/no options for action
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="yes"></param>
    /// <param name="no"></param>
    /// <returns></returns>
    public static async Task<bool> ShowYesNoMessage(string title, string message, string yes, string no)
    {
        bool res = false;
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            res = await AppShell.Current.DisplayAlert(title, message, yes, no);
        });

        return res;

    }
}

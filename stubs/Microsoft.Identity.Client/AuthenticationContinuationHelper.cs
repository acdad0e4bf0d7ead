// Stand-in for Microsoft.Identity.Client's Android part: the activity result of an interactive
// sign-in is handed back here. The stand-in's interactive sign-in finishes without starting an
// activity, so there is never a pending sign-in to continue and the result is not needed.
namespace Microsoft.Identity.Client;

public static class AuthenticationContinuationHelper
{
    public static void SetAuthenticationContinuationEventArgs(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
    {
    }
}

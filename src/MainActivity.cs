/*
 * Android launcher activity that asks for notification permission and points the MSAL settings at
 * itself and its redirect URI. It then hands any launch link to the app, passes intents to
 * Firebase messaging and creates the notification channel. Activity results go to MSAL so a
 * sign-in can finish.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using GarreRex.Extentions;
using GarreRex.MsalClient;
using Microsoft.Identity.Client;
using Plugin.Firebase.CloudMessaging;
using Application = Microsoft.Maui.Controls.Application;

namespace GarreRex
{
    /// <summary>
    /// The listed changes, such as rotation or a dark-mode switch, are handled without recreating
    /// the activity, so OnCreate does not run again for them.
    /// </summary>
    [Activity(Name = "GarreRex.MainActivity", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
        private const string AndroidRedirectURI = "GarreRex://auth";

        /// <summary>
        /// Declared async void because the override cannot return a Task; the steps after the
        /// awaited link handling run only once that await resumes.
        /// </summary>
        protected override async void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Request notification permission (Android 13+)
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.PostNotifications) != Permission.Granted)
            {
              // Request code 1 only tags the permission result; no request is made once permission
              // is already granted.
              ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.PostNotifications }, 1);
            }

            // Set before any sign-in, so MSAL interactive flows have a redirect URI and a parent
            // activity to return to.
            PlatformConfig.Instance.RedirectUri = AndroidRedirectURI;
            PlatformConfig.Instance.ParentWindow = this;

            // MSAL for non-broker user flow
            if (Intent?.Data != null)
            {
                await ((Application.Current as App)!).OpenFromLink(Intent.DataString!);
            }
            
            HandleIntent(Intent!); 
            
            CreateNotificationChannelIfNeeded();
        }
        
        void CreateNotificationChannelIfNeeded()
        {
            // Notification channels exist from API level 26 (Android 8.0); on older versions this
            // step is skipped.
            if ((int)Build.VERSION.SdkInt >= 26)
                CreateNotificationChannel();
        }

        void CreateNotificationChannel()
        {
            // Without Firebase registration no channel is created and the Firebase channel id
            // stays unset.
            if (!FirebaseExtetion.FireBaseRegistred) return;

            // Package name plus ".general", e.g. a package a.b gives a.b.general; the same id is
            // handed to Firebase below.
            var channelId = $"{PackageName}.general";
            var notificationManager = (NotificationManager)GetSystemService(NotificationService)!;
            var channel = new NotificationChannel(channelId, "General", NotificationImportance.High);
            notificationManager.CreateNotificationChannel(channel);
            FirebaseCloudMessagingImplementation.ChannelId = channelId;

            FirebaseCloudMessagingImplementation.SmallIconRef = Resource.Mipmap.appicon;
        }

        // Cuando se hace clic en una notificación con la app cerrada (no se recibe el método OnMessageReceived)
        protected override void OnNewIntent(Intent? intent)
        {
            base.OnNewIntent(intent);
            HandleIntent(intent!);
        }

        static void HandleIntent(Intent intent) => FirebaseCloudMessagingImplementation.OnNewIntent(intent);

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Hands the sign-in activity's result to MSAL so a pending interactive login can
            // complete.
            AuthenticationContinuationHelper.SetAuthenticationContinuationEventArgs(requestCode, resultCode, data!);
        }
    }
}

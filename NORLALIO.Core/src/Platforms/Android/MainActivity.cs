/*
 * The Android launcher activity. It listens for scanner broadcasts only while in the foreground,
 * registering the receiver on resume and removing it on pause.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace NORLALIO.Core;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop,
    ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode |
                           ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{
    private readonly ScanReceiver scanReceiver = new();

    protected override void OnResume()
    {
        base.OnResume();
        // Exported, so that broadcasts sent by other apps can reach the receiver.
        RegisterReceiver(scanReceiver, new IntentFilter(ScanReceiver.ScanAction), ReceiverFlags.Exported);
    }

    protected override void OnPause()
    {
        UnregisterReceiver(scanReceiver);
        base.OnPause();
    }
}

using Android.Content;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;

namespace NORLALIO.Core;

/// <summary>
/// Receives the scanner's intent (a DataWedge profile with intent output to ScanAction, broadcast)
/// and hands the scan to the pages through the ScanMessenger.
/// </summary>
[BroadcastReceiver(Enabled = true, Exported = true)]
public class ScanReceiver : BroadcastReceiver
{
    /// <summary>
    /// Must equal the action set in the scanner profile; MainActivity filters on it.
    /// </summary>
    public const string ScanAction = "nl.norlalio.core.SCAN";

    public override void OnReceive(Context? context, Intent? intent)
    {
        // A null intent or a missing extra still sends a scan, with Raw or Type null.
        ScanMessenger.SendScan(new Scan
        {
            Raw = intent?.GetStringExtra("com.symbol.datawedge.data_string"),
            Type = intent?.GetStringExtra("com.symbol.datawedge.label_type")
        });
    }
}

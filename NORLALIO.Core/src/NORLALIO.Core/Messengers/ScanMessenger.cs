/*
 * A single shared instance passes scans and barcode-activation toggles to the handlers in its two
 * public delegate fields. Static helpers raise these on that instance.
 */
using NORLALIO.Core.Models;

namespace NORLALIO.Core.Messengers;

public class ScanMessenger
{
    public static ScanMessenger Instance { get; } = new ScanMessenger();
    private ScanMessenger() { }
    public static void ToggleScan(string identifier)
    {
        // If no handler is attached, the null-conditional call does nothing and the toggle is
        // dropped.
        Instance.barcodeActivated?.Invoke(Instance, new BarcodeActivated(identifier));
    }

    public static void SendScan(Scan scan)
    {
        Instance.ScanDataReceived?.Invoke(Instance, scan);
    }

    public EventHandler<Scan>? ScanDataReceived;
    public EventHandler<BarcodeActivated>? barcodeActivated;

}

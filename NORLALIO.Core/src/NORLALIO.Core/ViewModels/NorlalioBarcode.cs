/*
 * Splits a raw scan on "##" into a barcode and an optional serial number. HasSerial reports
 * whether a serial was found.
 */
using NORLALIO.Core.Models;

namespace NORLALIO.Core.ViewModels;

public class NorlalioBarcode
{
    public NorlalioBarcode(Scan scan)
    {
        // Empty pieces are dropped, so "ABC##" and "##ABC" both give only Barcode ABC. Three or
        // more pieces, or none, leave both properties null.
        var barcodeSplit = scan.Raw.Split("##", StringSplitOptions.RemoveEmptyEntries);

        if (barcodeSplit.Length == 1)
        {
            Barcode = barcodeSplit[0];
        }
        else if (barcodeSplit.Length == 2)
        {
            Barcode = barcodeSplit[0];
            SerialNumber = barcodeSplit[1];
        }
        
    }
    public string Barcode { get; set; }
    public string SerialNumber { get; set; }

    public bool HasSerial
    {
        get
        {
            return !string.IsNullOrEmpty(SerialNumber);
        }
    }
}

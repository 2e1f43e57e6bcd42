/*
 * A single scan sent as one record. ScanProcess names the kind of work, and the other fields carry
 * the item and quantity, location and bin, the source document and receipt or pick it belongs to,
 * a serial, a new location and bin, flags and a message.
 */
namespace NORLALIO.Api.Models
{
    public class ApiScanLine
    {
        public string ScanProcess { get; set; }

        public string Status { get; set; }

        public string ItemNo { get; set; }

        /// <summary>
        /// Whole units here, unlike the decimal quantities of the receipt and activity lines.
        /// </summary>
        public int Quantity { get; set; }

        public string LocationCode { get; set; }

        public string BinCode { get; set; }

        public string WhseReceiptNo { get; set; }

        public string SourceID { get; set; }

        public string SourceDocumentType { get; set; }

        public string SourceDocumentNo { get; set; }

        public int SourceDocumentLineNo { get; set; }

        public int SourceRefNo { get; set; }

        public string SourceSubtype { get; set; }

        public int SourceType { get; set; }

        public string SerialNo { get; set; }

        public string PickNo { get; set; }

        public int PickQuantity { get; set; }

        public string NewLocationCode { get; set; }

        public string NewBinCode { get; set; }

        public bool SkipScanPost { get; set; }

        public string Message { get; set; }

        public bool PackingListMisMatch { get; set; }

        public string NORLALIOUserNameScanner { get; set; }
    }
}

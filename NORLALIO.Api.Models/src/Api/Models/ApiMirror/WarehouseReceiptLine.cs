/*
 * One line of a warehouse receipt: the item and the vendor's item number, the quantities
 * outstanding and received, the source document and the item card, plus a delivery state derived
 * from the two quantities.
 */
namespace NORLALIO.Api.Models
{
    public class ApiWarehouseReceiptLine
    {
        public string ItemNo { get; set; }

        public string LVSVendorItemNo { get; set; }

        public string Description { get; set; }

        public decimal QtyOutstanding { get; set; }

        public int QtyReceived { get; set; }

        public string UnitOfMeasureCode { get; set; }

        public string SourceDocument { get; set; }

        public string SourceNo { get; set; }

        public int LVSLineNo { get; set; }

        public ApiItemCard ItemCard { get; set; }

        /// <summary>
        /// 0: nothing received yet, 1: partly received, 2: nothing outstanding.
        /// </summary>
        public int DeliveredState
        {
            get
            {
                // Outstanding is checked first, so a line with 0 outstanding and 0 received gives
                // 2, and a negative outstanding quantity also counts as done.
                if (QtyOutstanding <= 0)
                    return 2;
                else if (QtyReceived > 0)
                    return 1;
                else
                    return 0;
            }
        }
    }
}

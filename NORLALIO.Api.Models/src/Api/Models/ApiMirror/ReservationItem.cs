/*
 * Holds one reservation row: several entry numbers, the item, bin, project and customer, and an
 * integer amount and source type.
 */
namespace NORLALIO.Api.Models
{
    public class ApiReservationItem
    {
        public int EntryNoPurchase { get; set; }

        public int EntryNoOnSourceRef32 { get; set; }

        public int EntryNoNotPositive { get; set; }

        public int JobContractEntryNo { get; set; }

        public string ItemNo { get; set; }

        public string BinCode { get; set; }

        public string Project { get; set; }

        public int Amount { get; set; }

        /// <summary>
        /// SourceType is a bare int, and no named values for it are defined here.
        /// </summary>
        public int SourceType { get; set; }

        public string Customer { get; set; }
    }
}

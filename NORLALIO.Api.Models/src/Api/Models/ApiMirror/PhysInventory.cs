/*
 * One line of a physical inventory journal batch: an item in a bin at a location, with the
 * quantity calculated and the quantity counted.
 */
namespace NORLALIO.Api.Models
{
    public class ApiPhysInventory
    {
        public string LocationCode { get; set; }

        public string JournalBatchName { get; set; }

        public int LineNo { get; set; }

        public string ItemNo { get; set; }

        public string Description { get; set; }

        public string BinCode { get; set; }

        public decimal QtyCalculated { get; set; }

        public decimal LVSCountedQtyPhysInvt { get; set; }
    }
}

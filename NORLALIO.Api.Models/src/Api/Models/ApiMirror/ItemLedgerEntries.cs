/*
 * Holds one item ledger entry as received: identifiers, dates, quantities, and cost and sales
 * amounts. It has no logic of its own and no rule linking quantities or amounts to each other.
 */
namespace NORLALIO.Api.Models
{
    public class ApiItemLedgerEntries
    {
        public int EntryNo { get; set; }

        public string EntryType { get; set; }

        public string ItemNo { get; set; }

        public string ItemReferenceNo { get; set; }

        public string LotNo { get; set; }

        public string ItemCategoryCode { get; set; }

        /// <summary>
        /// Dates are kept as strings, so any date comparison needs parsing first. Nothing here
        /// validates the format.
        /// </summary>
        public string PostingDate { get; set; }

        public string ExpirationDate { get; set; }

        public string WarrantyDate { get; set; }

        public string DocumentDate { get; set; }

        public string DocumentNo { get; set; }

        public string DocumentType { get; set; }

        public string LocationCode { get; set; }

        public string JobNo { get; set; }

        public string JobTaskNo { get; set; }

        public bool Open { get; set; }

        /// <summary>
        /// Quantity is decimal while RemainingQuantity and InvoicedQuantity are int. Because int
        /// converts to decimal implicitly, Quantity - RemainingQuantity compiles and yields a
        /// decimal.
        /// </summary>
        public decimal Quantity { get; set; }

        public string UnitOfMeasureCode { get; set; }

        public int QtyPerUnitOfMeasure { get; set; }

        public int RemainingQuantity { get; set; }

        public int InvoicedQuantity { get; set; }

        public int DimensionSetID { get; set; }

        public double CostAmountExpected { get; set; }

        public double CostAmountActual { get; set; }

        public int CostAmountNonInvtbl { get; set; }

        public double PurchaseAmountExpected { get; set; }

        public int PurchaseAmountActual { get; set; }

        public double SalesAmountExpected { get; set; }

        public double SalesAmountActual { get; set; }

        public string ItemDescription { get; set; }

        public string AuxiliaryIndex1 { get; set; }

    }
}

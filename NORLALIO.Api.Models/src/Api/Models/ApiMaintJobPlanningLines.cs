/*
 * Carries one job planning line as a flat record: job and task keys, line type, planning and
 * delivery dates, the item or resource and its quantities, costs and prices in document and local
 * currency, posting and invoicing progress, tracking codes and linked order numbers. No property
 * computes or validates another, so totals, remaining amounts and quantities are only as
 * consistent as the data assigned to them. No serialization attributes are applied, so any mapping
 * to payload fields goes by these property names, and renaming one changes that mapping.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace NORLALIO.Api.Models
{
    public class ApiJobPlanningLines
    {
        public string JobNo { get; set; }

        public string JobTaskNo { get; set; }

        /// <summary>
        /// If never assigned, int fields such as this one read 0 and bools read false, which cannot
        /// be told apart from a real 0 or false. String fields read null.
        /// </summary>
        public int LineNo { get; set; }

        public string LVSJobChangeOrderNo { get; set; }

        public string LVSValueAddJobBreakdown1 { get; set; }

        public string LVSValueAddJobBreakdown2 { get; set; }

        public string LVSPositionNo { get; set; }

        public string LineType { get; set; }

        public bool LVSForecastLine { get; set; }

        public bool UsageLink { get; set; }

        public int LVSOutsourcingJobPlanLine { get; set; }

        /// <summary>
        /// These four dates are plain strings, so any comparison or arithmetic on them needs
        /// parsing first. Nothing here checks their format.
        /// </summary>
        public string PlanningDate { get; set; }

        public string NETVJSPlannedEndDate { get; set; }

        public string PlannedDeliveryDate { get; set; }

        public string CurrencyDate { get; set; }

        public string DocumentNo { get; set; }

        public string Type { get; set; }

        public string No { get; set; }

        public string Description { get; set; }

        public string LVSDescription2 { get; set; }

        public bool LVSAssemblyBOM { get; set; }

        public bool LVSAssemblyItem { get; set; }

        public string PriceCalculationMethod { get; set; }

        public string CostCalculationMethod { get; set; }

        public string GenBusPostingGroup { get; set; }

        public string GenProdPostingGroup { get; set; }

        public string VariantCode { get; set; }

        public string LVSSupplyFrom { get; set; }

        public string LVSVendorNo { get; set; }

        public string LVSVendorName { get; set; }

        public string LVSVendorItemNo { get; set; }

        public string LocationCode { get; set; }

        /// <summary>
        /// Quantity and the other quantity fields are int, so they carry whole numbers only, unlike
        /// the cost and price fields, which are double.
        /// </summary>
        public int Quantity { get; set; }

        public int LVSQuantityOrderUoM { get; set; }

        public string LVSCalculationFormula { get; set; }

        /// <summary>
        /// Length, width and depth are int, like the order-unit quantity and the calculation
        /// factor. The calculation formula beside them is kept as text, and nothing here applies
        /// it.
        /// </summary>
        public int LVSLength { get; set; }

        public int LVSWidth { get; set; }

        public int LVSDepth { get; set; }

        public int LVSCalcFactorOrderUoM { get; set; }

        public string LVSOrderUnitOfMeasureCode { get; set; }

        public string BinCode { get; set; }

        public string WorkTypeCode { get; set; }

        public string UnitOfMeasureCode { get; set; }

        public bool LVSCancelledOriginalLine { get; set; }

        public string LVSResourceGroupNo { get; set; }

        public string ReserveName { get; set; }

        public int ReservedQuantity { get; set; }

        public int QuantityBase { get; set; }

        public int RemainingQty { get; set; }

        /// <summary>
        /// Cost, price and amount fields are double, so summing many of them can build up binary
        /// rounding error. For example, 0.1 + 0.2 gives 0.30000000000000004, so round before
        /// comparing totals.
        /// </summary>
        public double DirectUnitCostLCY { get; set; }

        public double UnitCost {get; set;}

        public double UnitCostLCY { get; set; }

        public double TotalCost { get; set; }

        public double RemainingTotalCost { get; set; }

        public double TotalCostLCY { get; set; }

        public double RemainingTotalCostLCY { get; set; }

        public double UnitPrice { get; set; }

        public double UnitPriceLCY { get; set; }

        public double LineAmount { get; set; }

        public double RemainingLineAmount { get; set; }

        public double LineAmountLCY { get; set; }

        public double RemainingLineAmountLCY { get; set; }

        /// <summary>
        /// LineDiscountAmount is int while LineDiscountPercent is double, and mixing them in
        /// arithmetic promotes the int to double implicitly.
        /// </summary>
        public int LineDiscountAmount { get; set; }

        public double LineDiscountPercent { get; set; }

        public double TotalPrice { get; set; }
        public double TotalPriceLCY { get; set; }

        public int LVSUnitCustomsValue { get; set; }

        public int QtyPosted { get; set; }

        public int QtyToTransferToJournal { get; set; }

        public int LVSQtyInJobDelivReturn { get; set; }

        public double PostedTotalCost { get; set; }

        public double PostedTotalCostLCY { get; set; }

        /// <summary>
        /// PostedLineAmount and its LCY twin are int while PostedTotalCost is double, so the
        /// amounts in this group are not all the same numeric type.
        /// </summary>
        public int PostedLineAmount { get; set; }

        public int PostedLineAmountLCY { get; set; }

        public string LVSInvoiceCode { get; set; }

        public string LVSGroupingCode { get; set; }

        public string LVSGroupingDescription { get; set; }

        public string LVSBillToCustomerNo { get; set; }

        public string LVSVATBusPostingGroup { get; set; }

        public int QtyTransferredToInvoice { get; set; }

        public int QtyToTransferToInvoice { get; set; }

        public int QtyInvoiced { get; set; }

        public int QtyToInvoice { get; set; }

        public int InvoicedAmountLCY { get; set; }

        public int InvoicedCostAmountLCY { get; set; }

        public string UserID { get; set; }

        public string SerialNo { get; set; }

        public string LotNo { get; set; }

        public string LVSPurchaseOrderNo { get; set; }

        public int LVSPurchaseOrderLineNo { get; set; }

        public string LVSTransferOrderNo { get; set; }

        public int LVSTransferOrderLineNo { get; set; }

        public string LVSAssemblyOrderNo { get; set; }

        public int LVSOutstandingQtyBase { get; set; }

        public int JobContractEntryNo { get; set; }

        public string LedgerEntryType { get; set; }

        public int LedgerEntryNo { get; set; }

        public bool SystemCreatedEntry { get; set; }

        public bool Overdue { get; set; }

        public string LVSDocumentStatus { get; set; }

        public string LVSRequesterID { get; set; }

        public bool LVSCritical { get; set; }

        public string LVSCriticalLeadTime { get; set; }

        public string LVSLagToJobTaskStartDate { get; set; }

        public string LVSLatestOrderDate { get; set; }

        public string LVSMainEntity { get; set; }

        public string LVSMainEntityDescription { get; set; }

        public string LVSComponentNo { get; set; }

        public string LVSComponentDescription { get; set; }

        public string LVSWorkOrderNo { get; set; }

        public bool LVSHideOnWOServiceReport { get; set; }

        public string LVSContractNo { get; set; }

        /// <summary>
        /// These two long property names are kept as they stand. Each holds a string, and renaming
        /// either changes how it binds to a payload field.
        /// </summary>
        public string LVSGcuBLOBMemoMgtGetMemoTextGrecContractHeaderX002CGrecContractHeaderFIELDNOMemo { get; set; }

        public string LVSGcuBLOBMemoMgtGetMemoTextGrecCustomerX002CGrecCustomerFIELDNOLVSMemo { get; set; }

        /// <summary>
        /// QtyPicked and QtyPickedBase are separate ints, and nothing here converts between them.
        /// </summary>
        public int QtyPicked { get; set; }

        public int QtyPickedBase { get; set; }

    }
}

/*
 * Carries one purchase order line as a flat record: document keys, line type and number, posting
 * groups, location and bin, order-unit measurements, quantities, costs, discounts and tax
 * settings, prepayment and invoicing progress, links to jobs, transfers, production and blanket
 * orders, dates, dimension codes, weights and document totals. Nothing here computes, validates or
 * links one property to another. The numeric fields mix int, double and decimal, which matters as
 * soon as code combines them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace NORLALIO.Api.Models
{
    public class ApiPurchaseOrderSubform
    {
        public string DocumentType { get; set; }

        public string DocumentNo { get; set; }

        /// <summary>
        /// LineNo defaults to 0 when never assigned, as do the other int fields. Bools default to
        /// false and strings to null, so an omitted value looks the same as a real zero or false.
        /// </summary>
        public int LineNo { get; set; }

        public string Type { get; set; }

        public string FilteredTypeField { get; set; }

        public string LVSPurchasingCode { get; set; }

        public string No { get; set; }

        public string ItemReferenceNo { get; set; }

        public string ICPartnerCode { get; set; }

        public string ICPartnerRefType { get; set; }

        public string ICPartnerReference { get; set; }

        public string VariantCode { get; set; }

        public bool Nonstock { get; set; }

        public string GenBusPostingGroup { get; set; }

        public string GenProdPostingGroup { get; set; }

        public string VATBusPostingGroup { get; set; }

        public string VATProdPostingGroup { get; set; }

        public string Description { get; set; }

        public string LVSVendorItemNo { get; set; }

        public string Description2 { get; set; }

        public bool DropShipment { get; set; }

        public string ReturnReasonCode { get; set; }

        public string LocationCode { get; set; }

        public string BinCode { get; set; }

        public int LVSQuantityOrderUoM { get; set; }

        public string LVSCalculationFormula { get; set; }

        public int LVSLength { get; set; }

        public int LVSWidth { get; set; }

        public int LVSDepth { get; set; }

        public int LVSCalcFactorOrderUOM { get; set; }

        public string LVSOrderUnitOfMeasureCode { get; set; }

        public int LVSQtyPerOrderUOM { get; set; }

        /// <summary>
        /// Quantity is int while QtyToReceive, QuantityReceived and the invoicing quantities are
        /// decimal. Quantity - QuantityReceived compiles because int widens to decimal implicitly
        /// and yields a decimal, e.g. 10 - 4.5 gives 5.5.
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// ReservedQuantity is double, so combining it with the decimal quantities needs an
        /// explicit cast in either direction. C# has no implicit conversion between double and
        /// decimal.
        /// </summary>
        public double ReservedQuantity { get; set; }

        public int JobRemainingQty { get; set; }

        public string UnitOfMeasureCode { get; set; }

        public string UnitOfMeasure { get; set; }

        /// <summary>
        /// DirectUnitCost and the other cost and amount fields here are double. Multiplying one by
        /// QtyToReceive, which is decimal, does not compile without a cast, and casting to decimal
        /// first keeps the arithmetic in decimal.
        /// </summary>
        public double DirectUnitCost { get; set; }

        public int IndirectCostPercent { get; set; }

        public double UnitCostLCY { get; set; }

        public double UnitPriceLCY { get; set; }

        public bool TaxLiable { get; set; }

        public string TaxAreaCode { get; set; }

        public string TaxGroupCode { get; set; }

        public bool UseTax { get; set; }

        /// <summary>
        /// LineDiscountPercent is int while LineDiscountAmount is double, so the percent holds
        /// whole numbers only.
        /// </summary>
        public int LineDiscountPercent { get; set; }

        public double LineAmount { get; set; }

        public double LineDiscountAmount { get; set; }

        public string LVSPaymentTermsCode { get; set; }

        public string LVSInstallmentNo { get; set; }

        /// <summary>
        /// Invoice and receipt dates in this class are plain strings, so comparing or shifting them
        /// needs parsing first. Nothing here checks the format.
        /// </summary>
        public string LVSPlannedInvoiceDate { get; set; }

        public string LVSOriginalPlannedInvDate { get; set; }

        public int NonDeductibleVATBase { get; set; }

        public int NonDeductibleVATAmount { get; set; }

        /// <summary>
        /// The prepayment percent, prepayment line amount and prepayment amount invoiced are int.
        /// The amounts to deduct and deducted are decimal.
        /// </summary>
        public int PrepaymentPercent { get; set; }

        public int PrepmtLineAmount { get; set; }

        public int PrepmtAmtInv { get; set; }

        public bool AllowInvoiceDisc { get; set; }

        public decimal InvDiscountAmount { get; set; }

        public decimal InvDiscAmountToInvoice { get; set; }

        public decimal QtyToReceive { get; set; }

        public decimal QuantityReceived { get; set; }

        public decimal QtyToInvoice { get; set; }

        public decimal QuantityInvoiced { get; set; }

        public decimal PrepmtAmtToDeduct { get; set; }

        public decimal PrepmtAmtDeducted { get; set; }

        public bool AllowItemChargeAssignment { get; set; }

        public double LVSRemainingAmountLCY { get; set; }

        public decimal QtyToAssign { get; set; }

        public decimal ItemChargeQtyToHandle { get; set; }

        public decimal QtyAssigned { get; set; }

        /// <summary>
        /// JobNo, JobTaskNo and JobPlanningLineNo have the same types as JobNo, JobTaskNo and
        /// LineNo on ApiJobPlanningLines, so they can be compared directly without conversion.
        /// </summary>
        public string JobNo { get; set; }

        public string JobTaskNo { get; set; }

        public int LVSJobContractEntryNo { get; set; }

        public string LVSMainEntity { get; set; }

        public string LVSMainEntityDescription { get; set; }

        public string LVSSubEntity { get; set; }

        public string LVSSubEntityDescription { get; set; }

        public string LVSCreateComponent { get; set; }

        public string LVSComponentNo { get; set; }

        public string LVSComponentDescription { get; set; }

        public string LVSContractNo { get; set; }

        public string LVSJobChangeOrderNo { get; set; }

        public string LVSValueAddJobBreakdown1 { get; set; }

        public string LVSValueAddJobBreakdown2 { get; set; }

        public string LVSMemoPurchase { get; set; }

        public string LVSMemoLogistics { get; set; }

        public bool LVSEmailAttachments { get; set; }

        public string LVSRequesterID { get; set; }

        public bool LVSHideOnDocument { get; set; }

        public int LVSMeasuredNetWeight { get; set; }

        public string LVSPositionNo { get; set; }

        public int JobPlanningLineNo { get; set; }

        public string JobLineType { get; set; }

        /// <summary>
        /// Job price fields are double, except JobLineDiscountAmount, JobLineDiscountPercent and
        /// JobLineDiscAmountLCY, which are int.
        /// </summary>
        public double JobUnitPrice { get; set; }

        public double JobLineAmount { get; set; }

        public int JobLineDiscountAmount { get; set; }

        public int JobLineDiscountPercent { get; set; }

        public double JobTotalPrice { get; set; }

        public double JobUnitPriceLCY { get; set; }

        public double JobTotalPriceLCY { get; set; }

        public double JobLineAmountLCY { get; set; }

        public int JobLineDiscAmountLCY { get; set; }

        public int LVSQtyToReceiveOrdrUOM { get; set; }

        public int LVSQtyReceivedOrderUOM { get; set; }

        public string RequestedReceiptDate { get; set; }

        public string PromisedReceiptDate { get; set; }

        public string PlannedReceiptDate { get; set; }

        public string ExpectedReceiptDate { get; set; }

        public string OrderDate { get; set; }

        public string LVSExFactoryDate { get; set; }

        public string LVSDateOnBoard { get; set; }

        public string LVSOutsourcingTONoOutbnd { get; set; }

        public int LVSOutsrcTOLineNoOutbnd { get; set; }

        public string LVSOutsourcingTONoInbound { get; set; }

        public int LVSOutsrcTOLineNoInbnd { get; set; }

        public string LVSOutsrcAssemblyOrderNo { get; set; }

        public string LeadTimeCalculation { get; set; }

        public string PlanningFlexibility { get; set; }

        public string ProdOrderNo { get; set; }

        public int ProdOrderLineNo { get; set; }

        public string LVSSpecialOrderSalesNo { get; set; }

        public int LVSSpecialOrderSalesLineNo { get; set; }

        public string OperationNo { get; set; }

        public string WorkCenterNo { get; set; }

        public bool Finished { get; set; }

        public decimal WhseOutstandingQtyBase { get; set; }

        public string InboundWhseHandlingTime { get; set; }

        public string BlanketOrderNo { get; set; }

        public int BlanketOrderLineNo { get; set; }

        public int ApplToItemEntry { get; set; }

        public string DeferralCode { get; set; }

        /// <summary>
        /// The first two dimension codes are named ShortcutDimension1Code and
        /// ShortcutDimension2Code, and the next six ShortcutDimCode3 to ShortcutDimCode8. Code that
        /// reaches them by name has to handle both patterns.
        /// </summary>
        public string ShortcutDimension1Code { get; set; }

        public string ShortcutDimension2Code { get; set; }

        public string ShortcutDimCode3 { get; set; }

        public string ShortcutDimCode4 { get; set; }

        public string ShortcutDimCode5 { get; set; }

        public string ShortcutDimCode6 { get; set; }

        public string ShortcutDimCode7 { get; set; }

        public string ShortcutDimCode8 { get; set; }

        /// <summary>
        /// OverReceiptQuantity is decimal and OverReceiptCode is free text. Nothing here relates
        /// either one to Quantity.
        /// </summary>
        public decimal OverReceiptQuantity { get; set; }

        public string OverReceiptCode { get; set; }

        public double GrossWeight { get; set; }

        public double NetWeight { get; set; }

        public double UnitVolume { get; set; }

        public int UnitsPerParcel { get; set; }

        public string FAPostingDate { get; set; }

        public int AttachedToLineNo { get; set; }

        public int AttachedLinesCount { get; set; }

        /// <summary>
        /// AmountBeforeDiscount, InvoiceDiscountAmount and InvoiceDiscPct are int, while the three
        /// totals below are decimal. None is computed from the lines, so each is only as current as
        /// what was assigned.
        /// </summary>
        public int AmountBeforeDiscount { get; set; }

        public int InvoiceDiscountAmount { get; set; }

        public int InvoiceDiscPct { get; set; }

        public decimal TotalAmountExclVAT { get; set; }

        public decimal TotalVATAmount { get; set; }

        public decimal TotalAmountInclVAT { get; set; }
    }
}

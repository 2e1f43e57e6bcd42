/*
 * One line of a warehouse activity document, keyed by No and LineNo, with its item, serial, bin
 * and outstanding quantity in a unit of measure.
 */
namespace NORLALIO.Api.Models
{
    public class ApiWarehouseActivityLine
    {
        public string No { get; set; }

        public int LineNo { get; set; }

        public string ItemNo { get; set; }

        public string Description { get; set; }

        public string SerialNo { get; set; }

        public string BinCode { get; set; }

        public decimal QtyOutstanding { get; set; }

        public int QtyPerUnitOfMeasure { get; set; }

        public string UnitOfMeasureCode { get; set; }

        /// <summary>
        /// For example, 12 and PCS give "12 PCS"; a null unit code leaves a trailing space.
        /// </summary>
        public string QtyOutstandingWithUom
        {
            get
            {
                return QtyOutstanding + " " + UnitOfMeasureCode;
            }
        }
    }
}

/*
 * Describes item stock held in one bin, with a derived quantity that switches between the serial
 * total and the base total.
 */
namespace NORLALIO.Api.Models
{
    public class ApiItemBinContents
    {
        public string LocationCode { get; set; }

        public string BinCode { get; set; }

        public string SerialNo { get; set; }

        public string ItemNo { get; set; }

        public string UnitofMeasureCode { get; set; }

        public int QuantityBase { get; set; }

        public string BinTypeCode { get; set; }

        public bool Default { get; set; }

        public int SerialSumQtyBase { get; set; }

        /// <summary>
        /// Read-only and derived. A non-blank SerialNo selects SerialSumQtyBase, while a null,
        /// empty or whitespace SerialNo selects QuantityBase. For example, SerialNo " " with
        /// QuantityBase 5 yields 5.
        /// </summary>
        public int Quantity { 
            get 
            {
                if (!string.IsNullOrWhiteSpace(SerialNo))
                    return SerialSumQtyBase;
                else
                    return QuantityBase;
            } 
        }
    }
}

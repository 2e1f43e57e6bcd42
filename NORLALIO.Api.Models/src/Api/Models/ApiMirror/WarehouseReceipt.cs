/*
 * A warehouse receipt header with vendor, source document, handling unit, location and bin; Lines
 * holds its lines and is null until set.
 */
using System.Collections.Generic;

namespace NORLALIO.Api.Models
{
    public class ApiWarehouseReceipt
    {
        public string No { get; set; }

        public string NORLALIO_Vendor_Name { get; set; }

        public string LVS_Source_Document_No { get; set; }

        public string NORLALIO_Handling_Unit { get; set; }

        public string Vendor_Shipment_No { get; set; }

        public string Location_Code { get; set; }

        public string Bin_Code { get; set; }

        public List<ApiWarehouseReceiptLine> Lines { get; set; }
    }
}

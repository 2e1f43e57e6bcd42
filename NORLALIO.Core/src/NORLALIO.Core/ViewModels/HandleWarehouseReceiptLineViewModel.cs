/*
 * Extends a receipt line with a delivered count, which is null until set, and the serial scanned
 * for it.
 */
using System;
using NORLALIO.Api.Models;

namespace NORLALIO.Core.ViewModels;

public class HandleWarehouseReceiptLineViewModel : ApiWarehouseReceiptLine
{
    public int? Delivered { get; set; }
    
    public String ScannedSerialNumber { get; set; }
}

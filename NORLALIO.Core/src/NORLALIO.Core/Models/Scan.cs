/*
 * Mutable pair of raw scanned text and its type label.
 */
namespace NORLALIO.Core.Models;

public class Scan
{
    public string? Raw { get; set; }
    public string? Type { get; set; }
}

/*
 * Immutable holder for the identifier passed to a barcode toggle.
 */
namespace NORLALIO.Core.Models;

public class BarcodeActivated(string identifier)
{
    public string Identifier { get; } = identifier;
}

/*
 * Turns an integer source-type code into its display title through a fixed lookup.
 */
namespace NORLALIO.Core.Extentions;

public static class SourceTypeExtentions
{
    public static string? SourceTypeToTitle(this int sourceType)
    {
        // Unknown codes return an empty string, not null.
        return sourceType switch
        {
            37 => "Verkooporder",
            39 => "Voorraad",
            901 => "Assemblage",
            1003 => "Project",
            5740 => "Transferorder",
            _ => ""
        };
    }
}

using NORLALIO.Core.ViewModels;

namespace NORLALIO.Core.Caches;

/// <summary>
/// The items picked up to be moved, until they are placed in their new bin.
/// </summary>
public class ToMoveCache
{
    /// <summary>
    /// One instance per process. The list lives only in memory and is empty after a restart.
    /// </summary>
    public static ToMoveCache Instance { get; } = new ToMoveCache();

    private ToMoveCache() { }

    public List<ToMoveViewModel> Items { get; } = new();

    public void Add(ToMoveViewModel item)
    {
        Items.Add(item);
    }

    public void Remove(ToMoveViewModel item)
    {
        Items.Remove(item);
    }

    public ToMoveViewModel? FindWithItemNoOrSerial(string itemNo, string serial)
    {
        // With a serial, only the serial is matched, so the same item number with another serial
        // is a separate entry.
        if (!string.IsNullOrWhiteSpace(serial))
            return Items.Find(x => serial.Equals(x.PickedSerial));

        // Without a serial, the first entry with this item number matches, whatever its serial.
        return Items.Find(x => x.ItemCard?.No == itemNo);
    }
}

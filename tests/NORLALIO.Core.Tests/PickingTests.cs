/*
 * Tests the picking flow: a warehouse pick is opened from the Magazijnpick list, its lines are
 * picked by scanning or by selecting, and the test checks the Pick scan lines and labels left in
 * the store. AtPick opens WP-0001 for JAN and answers the alert to take a new box for PRJ-001, so
 * the tests that use it start on the open pick list.
 */
namespace NORLALIO.Core.Tests;

/// <summary>Picks and pick lines.</summary>
public class PickingTests
{
    /// <summary>Logged in as JAN, pick WP-0001 opened and its new-box alert answered.</summary>
    private static Phone AtPick()
    {
        var phone = Phone.LoggedIn();
        phone.Open("Magazijnpick", "WP-0001");
        phone.Device.Select(1);
        phone.Device.Press("Pick lijst openen");
        // Opening the pick first asks for a new box for its project bin, and the next test polls
        // for that box's label.
        phone.Answer("Voor de locatie(s): PRJ-001 een nieuwe bak pakken", "Ok");
        return phone;
    }

    [Fact]
    public void Picks_lists_the_users_picks_grouped_and_filters_them()
    {
        using var phone = Phone.LoggedIn();

        // Only JAN's picks are listed, grouped under his name, and WP-0002 is left out.
        phone.Open("Magazijnpick", "-- JAN --\n  1. WP-0001 | VO-3001\n  2. WP-0003 | VO-3003");
        Assert.DoesNotContain("WP-0002", phone.Device.Show());

        // The search also matches the order number and ignores case, so "vo-3003" leaves only
        // WP-0003.
        phone.Device.Type("Zoeken naar...", "vo-3003");
        Assert.DoesNotContain("WP-0001", phone.Device.Show());
        phone.Device.Select(1);
        phone.Device.Press("Pick lijst openen");
        phone.See("Kabelbinder 200 mm | 3000 | 100 STK | A-01-01 | PRJ-002");
    }

    [Fact]
    public void Picking_a_scanned_item_posts_the_pick_prints_the_amount_and_reloads_what_is_left()
    {
        using var phone = AtPick();
        // The box label is printed without waiting, so the test polls for it instead of checking
        // at once.
        Phone.Eventually(() => phone.Store.Prints.Any(p => p.Values["no"] == "PRJ-001" && p.Values["description"] == "Projectlocatie"), "the project box label");

        phone.Device.Scan("1000");
        phone.Answer("Hoeveel wil je pakken van 1000?", "4");
        phone.Answer("Wil je een sticker met het aantal 4 printen?", "Ja");

        phone.See("Kabelgoot 60x100 mm | 1000 | 2 STK | A-01-01 | PRJ-001");
        var line = Assert.Single(phone.Store.ScanLines);
        Assert.Equal(("Pick", "1000", 4, "WP-0001", 10000, "A-01-01"), (line.ScanProcess, line.ItemNo, line.Quantity, line.PickNo, line.SourceRefNo, line.BinCode));
        // The amount sticker joins the quantity and the unit as "4STK".
        Assert.Contains(phone.Store.Prints, p => p.Label == "PrintForArticleWithAmount" && p.Values["amount"] == "4STK");
    }

    [Fact]
    public void A_serial_item_needs_its_serial_more_than_outstanding_is_refused_and_an_unknown_item_is_not_found()
    {
        using var phone = AtPick();

        // A serial item scanned without its serial is refused, and the unknown 9999 is reported as
        // not found.
        phone.Device.Scan("2000");
        phone.Answer("Scan het serie nummer voor dit artikel", "OK");
        phone.Device.Scan("9999");
        phone.Answer("Item niet gevonden", "OK");
        phone.Device.Scan("1000");
        // 7 is more than the 6 outstanding, and "abc" posts nothing, so there is still no scan
        // line.
        phone.Answer("Hoeveel wil je pakken van 1000?", "7");
        phone.Answer("Aantal is groter dan de openstaande hoeveelheid", "OK");
        phone.Device.Scan("1000");
        phone.Answer("Hoeveel wil je pakken van 1000?", "abc");
        Assert.Empty(phone.Store.ScanLines);

        // With item##serial, answering OK posts quantity 1 with that serial, and the reload drops
        // the line.
        phone.Device.Scan("2000##SN-2000-01");
        phone.Answer("Hoeveel wil je pakken van 2000?", "OK");
        phone.Answer("Wil je een sticker", "Nee");

        Phone.Eventually(() => !phone.Device.Show().Contains("Frequentieregelaar"), "the picked serial line gone after the reload");
        Assert.Equal((1, "SN-2000-01"), (phone.Store.ScanLines[0].Quantity, phone.Store.ScanLines[0].SerialNo));
    }

    [Fact]
    public void A_selected_line_is_posted_after_two_confirmations_and_the_order_label_is_printed()
    {
        using var phone = AtPick();
        phone.Device.Select(1);

        // Posting a selected line asks for two confirmations, and OK at the amount prompt then
        // posts the full 6.
        phone.Device.Press("Regel boeken");
        phone.Answer("Wil je het artikel 1000 pakken?", "Ja");
        phone.Answer("Weet je het echt zeker?", "Ja");
        phone.Answer("Hoeveel wil je pakken van 1000?", "OK");
        phone.Answer("Wil je een sticker", "Nee");
        // Label prints the order label for VO-3001 with the description Klant order.
        phone.Device.Press("Label");
        phone.Answer("Sticker is geprint voor nummer VO-3001", "Ok");

        Assert.Equal(6, Assert.Single(phone.Store.ScanLines).Quantity);
        Assert.Contains(phone.Store.Prints, p => p.Values["no"] == "VO-3001" && p.Values["description"] == "Klant order");
    }
}

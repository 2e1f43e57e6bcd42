/*
 * Tests receiving: the receipt list, the pallet list, opening a receipt and processing one of its
 * lines, together with the Whse. Receipt scan lines, prints and item references that this leaves
 * in the store. AtLine opens a receipt through a search, then scans an item code to open that
 * item's line. On the lists, a scanned item code opens the receipt or pallet that holds the item;
 * inside a receipt, it opens the item's line.
 */
namespace NORLALIO.Core.Tests;

/// <summary>Receipts, pallets, receipt lines and bar codes.</summary>
public class ReceivingTests
{
    /// <summary>Logged in, the receipt opened from the list, and the line of the scanned item opened.</summary>
    private static Phone AtLine(string receipt, string scan)
    {
        var phone = Phone.LoggedIn();
        phone.Open("Magazijn ontvangst", receipt);
        // Searching by the receipt number makes it row 1, so Bon openen opens it.
        phone.Device.Type("Zoeken naar...", receipt);
        phone.Device.Select(1);
        phone.Device.Press("Bon openen");
        phone.See("Magazijn ontvangt\n" + receipt);
        phone.Device.Scan(scan);
        phone.See("Voorsorteren");
        return phone;
    }

    [Fact]
    public void Receipts_lists_those_without_a_handling_unit_filters_and_opens_a_scanned_one()
    {
        using var phone = Phone.LoggedIn();
        phone.Open("Magazijn ontvangst", "WO-0002");
        // Only receipts without a handling unit are listed, so WO-0003, which belongs to pallet
        // PAL-0001, is missing.
        Assert.DoesNotContain("WO-0003", phone.Device.Show());

        // The search matches more than the number: "bevestiging" keeps WO-0002 and drops WO-0001.
        phone.Device.Type("Zoeken naar...", "bevestiging");
        Assert.DoesNotContain("WO-0001", phone.Device.Show());
        phone.Device.Select(1);
        phone.Device.Press("Bon openen");
        phone.See("Magazijn ontvangt\nWO-0002");
        phone.Device.Back();

        // Back on the list, a scanned item code opens the receipt that holds the item.
        phone.Device.Scan("KG-60100");
        phone.See("Magazijn ontvangt\nWO-0001");
    }

    [Fact]
    public void Pallets_lists_those_with_a_handling_unit_at_the_location_and_opens_a_scanned_one()
    {
        using var phone = Phone.LoggedIn();
        phone.Open("Pallet ontvangst", "PAL-0001 | WO-0003 | VZ-5502");
        // PAL-0002 is not listed at the chosen location.
        Assert.DoesNotContain("PAL-0002", phone.Device.Show());
        phone.Device.Type("Zoeken naar...", "wo-0001");
        Assert.DoesNotContain("PAL-0001", phone.Device.Show());

        phone.Device.Scan("MR-200");

        phone.See("Pallet ontvangst");
        phone.See("Pallet box\nPAL-0001");
    }

    [Fact]
    public void Receipts_and_pallets_stay_usable_when_the_server_fails()
    {
        using var phone = Phone.LoggedIn();
        phone.Open("Magazijn ontvangst", "WO-0002");
        // From here on, every request under /AppWarehouseReceipt gets a 500.
        phone.Failing = "/AppWarehouseReceipt";

        phone.Device.Scan("KG-60100");
        // The failed lookup shows an empty list, with no busy marker and the open button still
        // there.
        Phone.Eventually(() => phone.Device.Show() is var screen && !screen.Contains("WO-0002") && !screen.Contains("(bezig...)")
                               && screen.Contains("<Bon openen>"), "the failed search shown as no receipts");
        // Searching and opening pallets must still work afterwards, and Dispose then finds no
        // device errors.
        phone.Device.Type("Zoeken naar...", "WO");
        phone.Device.Back();
        phone.Open("Pallet ontvangst", "== PalletsPage");
        phone.Device.Type("Zoeken naar...", "PAL");
    }

    [Fact]
    public void Receiving_a_line_posts_the_scan_line_and_the_receipt_resorts_its_lines()
    {
        using var phone = Phone.LoggedIn();
        phone.Open("Magazijn ontvangst", "WO-0001");
        phone.Device.Scan("KG-60100");
        phone.See("1. Kabelgoot 60x100 mm | 1000 | 20 | STK");
        // A bar code of the item opens its line, which shows where the quantity is reserved: 5 for
        // a sales order and 3 for project bin PRJ-002.
        phone.Device.Scan("8712345000017");
        phone.See("Verkooporder (5st) Bouwbedrijf De Vries VERZ, Project (3st) Zonnepark Houten PRJ-002");

        // Receiving all 20 posts one line and sets QtyReceived to 20. The finished line is sorted
        // below the open one and shown green with 0 left.
        phone.Device.Type("deliveredEntry", "20");
        phone.Device.Press("Artikel verwerken");
        phone.Answer("Goederen zijn verwerkt", "OK");

        phone.See("1. Frequentieregelaar 4 kW | 2000 | 2 | STK\n  2. Kabelgoot 60x100 mm | 1000 | 0 | STK (LightGreen)");
        var line = Assert.Single(phone.Store.ScanLines);
        Assert.Equal(("Whse. Receipt", "1000", 20, "WO-0001", 10000, false),
            (line.ScanProcess, line.ItemNo, line.Quantity, line.WhseReceiptNo, line.SourceRefNo, line.PackingListMisMatch));
        Assert.Equal(20, phone.Store.Receipts[0].Lines[0].QtyReceived);
    }

    [Fact]
    public void A_line_shows_what_was_scanned_before_and_stock_when_nothing_is_reserved()
    {
        using var phone = AtLine("WO-0002", "KB-200");
        // The KB-200 line has no reservations, so it shows stock instead.
        phone.See("Voorraad");
        phone.Device.Type("deliveredEntry", "50");
        phone.Device.Press("Artikel verwerken");
        phone.Answer("Goederen zijn verwerkt", "OK");

        // Scanning the item again shows the 50 already received.
        phone.Device.Scan("KB-200");

        phone.See("Reeds gescand\n50");
    }

    [Fact]
    public void More_than_outstanding_is_refused_and_a_smaller_amount_not_on_the_packing_list_is_flagged()
    {
        using var phone = AtLine("WO-0001", "KG-60100");

        // 21 is more than the 20 outstanding, so nothing is posted.
        phone.Device.Type("deliveredEntry", "21");
        phone.Device.Press("Artikel verwerken");
        phone.Answer("niet hoger zijn dan het aantal openstaand", "OK");
        Assert.Empty(phone.Store.ScanLines);

        phone.Device.Type("deliveredEntry", "8");
        phone.Device.Press("Artikel verwerken");
        // A smaller amount asks whether it matches the packing list. Nee sets PackingListMisMatch,
        // asks to put the packing list in the box, and writes the expected amount, the delivered
        // amount and the user into Message.
        phone.Answer("Klopt het aantal 8 met de pakbon?", "Nee");
        phone.Answer("pakbon in de bak leggen", "Oke");
        phone.Answer("Goederen zijn verwerkt", "OK");

        var line = Assert.Single(phone.Store.ScanLines);
        Assert.True(line.PackingListMisMatch);
        Assert.Equal("Verwacht aantal: 20, geleverd: 8. Verwerkt door: JAN", line.Message);
    }

    [Fact]
    public void A_serial_item_is_received_one_at_a_time_with_its_scanned_serial_and_its_label()
    {
        using var phone = AtLine("WO-0001", "FR-4000");
        phone.See("Scan serie nummer");
        // Barcode koppelen opens a page with our item number, and Back returns to the line.
        phone.Device.Press("Barcode koppelen");
        phone.See("Ons artikelnummer\n2000");
        phone.Device.Back();
        phone.See("== ReceiptLinePage");

        // The scanned serial is used for both the label and the scan line, which is posted as
        // quantity 1.
        phone.Device.Scan("SN-NIEUW-1");
        phone.Device.Press("Label printen");
        phone.Answer("Het label met barcode is afgedrukt", "OK");
        phone.Device.Press("Artikel verwerken");
        phone.Answer("Goederen zijn verwerkt", "OK");

        var line = Assert.Single(phone.Store.ScanLines);
        Assert.Equal((1, "SN-NIEUW-1"), (line.Quantity, line.SerialNo));
        var print = Assert.Single(phone.Store.Prints);
        Assert.Equal(("PrintForArticleWithBarcode", "2000", "SN-NIEUW-1"), (print.Label, print.Values["no"], print.Values["barcode"]));
    }

    [Fact]
    public void A_label_per_piece_is_printed_for_the_number_asked()
    {
        using var phone = AtLine("WO-0002", "KB-200");
        phone.Device.Type("deliveredEntry", "50");

        // Without a serial, Label printen asks how many labels, then prints one PrintForArticle
        // per label.
        phone.Device.Press("Label printen");
        phone.Answer("Hoeveel labels wil je afdrukken?", "3");
        phone.Answer("Het label is afgedrukt", "OK");

        Assert.Equal(3, phone.Store.Prints.Count(p => p.Label == "PrintForArticle" && p.Values["no"] == "3000"));
    }

    [Fact]
    public void A_scanned_bar_code_is_saved_as_the_items_reference()
    {
        using var phone = AtLine("WO-0002", "KB-200");
        phone.Device.Press("Barcode koppelen");
        phone.See("Ons artikelnummer\n3000");

        // The scan on the Barcode koppelen page is saved as a Bar Code reference of 3000, and
        // saving returns to the line.
        phone.Device.Scan("8790000000001");
        phone.Device.Press("Barcode opslaan");

        phone.See("Ontvangst verwerken");
        Assert.Contains(phone.Store.ItemReferences, r => r.ItemNo == "3000" && r.ReferenceNo == "8790000000001" && r.ReferenceType == "Bar Code");
    }
}

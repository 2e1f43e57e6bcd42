using NORLALIO.Core.Caches;

namespace NORLALIO.Core.Tests;

/// <summary>Article search and detail, picking an item up to move and placing it.</summary>
public class ArticleTests
{
    /// <summary>Logged in, the article found by the term and its detail opened.</summary>
    private static Phone AtArticle(string term, string shown, string user = "JAN", string password = "welkom01")
    {
        // The defaults log in as JAN; the counting test passes PIET to check a user who is not
        // offered counting.
        var phone = Phone.LoggedIn(user, password);
        phone.Open("Artikel zoeken", "Artikel zoeken");
        phone.Device.Type("searchEntry", term);
        // Waits until the first hit is marked selected with "> 1.", so pressing Artikel bekijken
        // opens that first hit.
        phone.See("> 1.");
        phone.Device.Press("Artikel bekijken");
        // The expected text, such as a bin code or a serial, confirms that the detail has loaded
        // before the caller goes on.
        phone.See(shown);
        return phone;
    }

    [Fact]
    public void Search_lists_by_term_bar_code_or_serial_and_says_when_nothing_is_found()
    {
        // Disposing the Phone stops its API and fails the test if the device logged errors, so
        // every test holds it in a using.
        using var phone = Phone.LoggedIn();
        phone.Open("Artikel zoeken", "Artikel zoeken");

        // "kabel" lists both matching items, numbered in order, each with its item number.
        phone.Device.Type("searchEntry", "kabel");
        phone.See("1. Kabelgoot 60x100 mm | 1000\n  2. Kabelbinder 200 mm | 3000");
        phone.Device.Type("searchEntry", "bestaatniet");
        // A term with no match gives an alert instead of an empty list.
        phone.Answer("Geen artikelen gevonden", "Oke");
        // A scanned bar code selects the item it is bound to, here 2000.
        phone.Device.Scan("8712345000024");
        phone.See("> 1. Frequentieregelaar 4 kW | 2000");
        // For a scan of the form item##serial, the item is found by the part before ##, here 1000.
        phone.Device.Scan("1000##SN-X");
        phone.See("> 1. Kabelgoot 60x100 mm | 1000");

        phone.Device.Press("Artikel bekijken");
        // The detail shows the default bin and, per bin, the quantity and unit.
        phone.See("Standaard locatie\nA-01-01");
        phone.See("1. A-01-01 | 40 | STK");
        Assert.DoesNotContain("N-01", phone.Device.Show());
    }

    [Fact]
    public void A_sticker_is_printed_in_copies_or_for_the_selected_serial_on_the_chosen_printer()
    {
        using var phone = AtArticle("kabelgoot", "A-01-01");
        phone.Device.Press("i");
        phone.Answer("Options", "Print sticker");
        // An item without serials asks for a copy count, and 3 becomes the copies value of its
        // PrintForArticle print.
        phone.Answer("Voer het aantal kopieën in", "3");
        phone.Answer("Sticker is geprint voor artikel 1000", "Ok");
        phone.Device.Back();
        phone.Device.Type("searchEntry", "frequentie");
        phone.See("> 1. Frequentieregelaar");
        phone.Device.Press("Artikel bekijken");
        phone.See("SN-2000-02");

        phone.Device.Press("i");
        phone.Answer("Options", "Print sticker");
        // Item 2000 needs a serial, so the print is refused until row 2, which holds SN-2000-02,
        // is selected.
        phone.Answer("Serie nummer verplicht voor dit artikel", "Ok");
        phone.Device.Select(2);
        phone.Device.Press("i");
        phone.Answer("Options", "Print sticker");
        // A4 is the printer chosen for the serial print, and it is sent as printer value "2".
        phone.Answer("Kies een printer", "A4");
        phone.Answer("Sticker is geprint met serie nummer SN-2000-02", "Ok");

        // The serial sticker goes out as PrintForArticleWithBarcode with one copy.
        Assert.Equal([("PrintForArticle", "1000", "3"), ("PrintForArticleWithBarcode", "2000", "1")],
            phone.Store.Prints.Select(p => (p.Label, p.Values["no"], p.Values["copies"])));
        Assert.Equal("2", phone.Store.Prints[1].Values["printer"]);
    }

    [Fact]
    public void The_card_stays_when_the_reload_no_longer_finds_the_item()
    {
        using var phone = AtArticle("montagerail", "A-01-02");
        // Item 1001 is removed from the store after its detail is open, so any later reload of it
        // finds nothing.
        phone.Store.Items.RemoveAll(i => i.No == "1001");
        phone.Device.Press("i");
        phone.Answer("Options", "Verplaatsen");
        phone.See("Artikel herindelen");
        phone.Device.Back();
        // Settle lets the work started by going back finish before the options are opened again.
        phone.Device.Settle();

        phone.Device.Press("i");
        phone.Answer("Options", "Print sticker");
        phone.Answer("Voer het aantal kopieën in", "2");
        // The print still names 1001, which shows that the page kept the card it had loaded
        // before.
        phone.Answer("Sticker is geprint voor artikel 1001", "Ok");
    }

    [Fact]
    public void The_next_scan_is_bound_as_the_items_bar_code()
    {
        using var phone = AtArticle("montagerail", "A-01-02");
        phone.Device.Press("i");
        phone.Answer("Options", "Barcode koppelen");
        // Answering the prompt makes the page take the next scan as the bar code to bind, not as a
        // search.
        phone.Answer("Scan het artikel", "Ik ga nu scannen");

        phone.Device.Scan("8790000000002");

        phone.Answer("Barcode is gekoppeld aan item 1001", "Ok");
        Assert.Contains(phone.Store.ItemReferences, r => r.ItemNo == "1001" && r.ReferenceNo == "8790000000002");
    }

    [Fact]
    public void Counting_posts_the_selected_rows_count_and_is_only_offered_to_a_user_allowed_to_count()
    {
        // PIET's options dialog lacks Inventarisatie, and Cancel closes it before his Phone is
        // disposed.
        using (var piet = AtArticle("montagerail", "A-01-02", "PIET", "welkom02"))
        {
            piet.Device.Press("i");
            piet.See("Options");
            Assert.DoesNotContain("Inventarisatie", piet.Device.Dialog!.ToString());
            piet.Device.Answer("Cancel");
        }
        using var phone = AtArticle("montagerail", "A-01-02");
        // The count applies to the selected bin row, A-01-02, whose current quantity is 25.
        phone.Device.Select(1);

        phone.Device.Press("i");
        phone.Answer("Options", "Inventarisatie");
        // Answering 23 posts one Phys. Inventory scan line for that bin, and the row then shows
        // 23.
        phone.Answer("Het huidige aantal is 25", "23");
        phone.Answer("Artikel is bijgewerkt", "OK");

        phone.See("1. A-01-02 | 23 | STK");
        var line = Assert.Single(phone.Store.ScanLines);
        Assert.Equal(("Phys. Inventory", "1001", 23, "A-01-02"), (line.ScanProcess, line.ItemNo, line.Quantity, line.BinCode));
    }

    [Fact]
    public void Picking_up_puts_the_item_on_the_to_move_list_once()
    {
        // Item 2000 is a serial item, so Verplaatsen first asks for a serial scan.
        using var phone = AtArticle("frequentie", "SN-2000-02");
        phone.Device.Press("i");
        phone.Answer("Options", "Verplaatsen");
        phone.Answer("Scan een serienummer voor dit artikel", "OK");
        phone.Device.Scan("SN-2000-02");
        phone.See("Serie nummer\nSN-2000-02");

        // Bins are checked in two ways: Z-99 is no bin at all, and A-01-01 does not hold this
        // item. Only B-02-01 is taken, and it prefills the amount with 1.
        phone.Device.Scan("Z-99");
        phone.Answer("Locatie is niet gevonden", "OK");
        phone.Device.Scan("A-01-01");
        phone.Answer("Artikel niet gevonden op de locatie A-01-01", "OK");
        phone.Device.Scan("B-02-01");
        phone.See("[amountToMoveEntry: 1]");
        // An amount that is not a number is refused with the same alert as an empty one.
        phone.Device.Type("amountToMoveEntry", "abc");
        phone.Device.Press("Op de lijst zetten");
        phone.Answer("Geen aantal ingevuld", "OK");
        phone.Device.Type("amountToMoveEntry", "1");
        phone.Device.Press("Op de lijst zetten");
        phone.See("Artikel details");

        // The pick-up lands in the static ToMoveCache, not in the store.
        var moving = Assert.Single(ToMoveCache.Instance.Items);
        Assert.Equal(("2000", "SN-2000-02", 1m, "B-02-01"), (moving.ItemCard!.No, moving.PickedSerial, moving.AmountPicked, moving.FromLocation));
        // Picking up the same item again from row 2 is refused, so the list holds it only once.
        phone.Device.Select(2);
        phone.Device.Press("i");
        phone.Answer("Options", "Verplaatsen");
        phone.Answer("Item is al toegevoegd", "OK");
    }

    /// <summary>Item 1000 picked up from A-01-01, 5 of them, and chosen on the dashboard to place.</summary>
    private static Phone AtPlacing()
    {
        // Item 1000 has no serials, so Verplaatsen goes straight to the bin scan.
        var phone = AtArticle("kabelgoot", "A-01-01");
        phone.Device.Press("i");
        phone.Answer("Options", "Verplaatsen");
        phone.See("Artikel herindelen");
        phone.Device.Scan("A-01-01");
        phone.See("Scan de locatie: (Orange)\nA-01-01");
        phone.Device.Type("amountToMoveEntry", "5");
        phone.Device.Press("Op de lijst zetten");
        // Sluiten and Back return to the dashboard, where Verplaatsen offers each to-move entry as
        // item, amount and source bin.
        phone.Device.Press("Sluiten");
        phone.Device.Back();
        phone.Device.Press("Verplaatsen");
        phone.Answer("Kies een artikel", "1000  (5 uit A-01-01)");
        phone.See("Aantal gepakt\n5");
        return phone;
    }

    [Fact]
    public void Placing_posts_the_reclass_moves_the_bin_content_and_takes_the_item_off_the_list()
    {
        using var phone = AtPlacing();

        phone.Device.Scan("A-01-02");
        phone.See("A-01-02 (#037034)");
        // The amount must be above zero and no more than the 5 picked, so 0 and 6 are refused
        // before anything is posted.
        phone.Device.Type("amountToMoveEntry", "0");
        phone.Device.Press("Artikel plaatsen");
        phone.Answer("Geen aantal ingevuld", "OK");
        phone.Device.Type("amountToMoveEntry", "6");
        phone.Device.Press("Artikel plaatsen");
        phone.Answer("Aantal is groter dan de hoeveelheid die gepicked is", "OK");
        phone.Device.Type("amountToMoveEntry", "5");
        phone.Device.Press("Artikel plaatsen");
        phone.Answer("Artikel is verplaatst", "OK");

        phone.See("Dashboard");
        Assert.Empty(ToMoveCache.Instance.Items);
        var line = Assert.Single(phone.Store.ScanLines);
        // The reclass moves the item from A-01-01 to A-01-02 at HOOFD, the location chosen at
        // login.
        Assert.Equal(("Item Reclass.", "A-01-01", "HOOFD", "A-01-02", 5), (line.ScanProcess, line.BinCode, line.NewLocationCode, line.NewBinCode, line.Quantity));
        var contents = phone.Store.Item("1000").ItemBinContents;
        // The store moves the stock too: 40 minus 5 leaves 35 in A-01-01, and 5 appear in A-01-02.
        Assert.Equal((35, 5), (contents.Single(c => c.BinCode == "A-01-01").Quantity, contents.Single(c => c.BinCode == "A-01-02").Quantity));
    }

    [Fact]
    public void An_unknown_bin_is_not_taken_and_an_item_to_place_is_removed_after_confirmation()
    {
        using var phone = AtPlacing();
        phone.Device.Type("amountToMoveEntry", "5");
        // Z-99 is scanned after the amount is typed, and Settle waits for its lookup, so placing
        // finds no bin taken.
        phone.Device.Scan("Z-99");
        phone.Device.Settle();
        phone.Device.Press("Artikel plaatsen");
        phone.Answer("Geen locatie ingevuld", "OK");

        // After Ja, Verwijderen drops the entry from the to-move list without posting any scan
        // line.
        phone.Device.Press("Verwijderen");
        phone.Answer("Wil je 1000 verwijderen?", "Ja");

        phone.See("Dashboard");
        Assert.Empty(ToMoveCache.Instance.Items);
        Assert.Empty(phone.Store.ScanLines);
    }
}

/*
 * Tests put-away lines opened from Opslag, counting a journal chosen from Inventarisatie, and the
 * two bar code listener classes on their own. The put-away and journal tests go through Phone and
 * check Put Away scan lines, bin contents and journal counts in the store. The listener tests
 * build no Phone. They send scans straight through ScanMessenger and collect what each listener
 * raises, showing that only a listener set active takes them.
 */
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;
using NORLALIO.Core.ViewModels;

namespace NORLALIO.Core.Tests;

/// <summary>Put-away, counting a journal, and the scan listeners.</summary>
public class PutawayCountingTests
{
    /// <summary>
    /// The line text is the choice shown under Kies een regel: order, line number, item and target
    /// bin.
    /// </summary>
    private static Phone AtPutaway(string line)
    {
        var phone = Phone.LoggedIn();
        phone.Device.Press("Opslag");
        phone.Answer("Kies een regel", line);
        phone.See("Opslag verwerken");
        return phone;
    }

    [Fact]
    public void Putting_away_a_serial_needs_the_right_serial_and_a_known_bin_and_no_more_than_outstanding()
    {
        using var phone = AtPutaway("OP-0001 40000: 2000 naar B-02-01");
        // A serial line asks at once for the serial it expects, SN-2000-03.
        phone.Answer("Scan het serie nummer SN-2000-03", "OK");

        // A wrong serial is refused whether it is scanned bare, as item##serial, or with an extra
        // ## part.
        phone.Device.Scan("SN-FOUT");
        phone.Answer("Het serie nummer SN-FOUT is niet correct", "OK");
        phone.Device.Scan("2000##SN-FOUT");
        phone.Answer("Het serie nummer SN-FOUT is niet correct", "OK");
        phone.Device.Scan("2000##SN-FOUT##X");
        phone.Answer("Het serie nummer SN-FOUT is niet correct", "OK");
        // Processing needs the serial first and then a bin, and each missing one gets its own
        // alert.
        phone.Device.Press("Opslag verwerken");
        phone.Answer("Het serie nummer is niet gescand", "OK");
        phone.Device.Scan("2000##SN-2000-03");
        phone.See("[serialEntry: SN-2000-03] (#037034)");
        phone.Device.Press("Opslag verwerken");
        phone.Answer("Scan eerst een locatie", "OK");
        // An unknown bin leaves locationEntry empty and marks it Crimson.
        phone.Device.Scan("Z-99");
        phone.See("[locationEntry: ] (Crimson)");
        phone.Device.Scan("B-02-01");
        phone.See("[locationEntry: B-02-01] (#037034)");
        phone.Device.Press("Opslag verwerken");
        // Only 1 is outstanding, so 2 is refused and nothing is posted; the next try with 1 posts
        // and returns to the dashboard.
        phone.Answer("Hoeveel wil je verplaatsen?", "2");
        phone.Answer("Verplaatsing is groter dan de hoeveelheid", "OK");
        Assert.Empty(phone.Store.ScanLines);

        phone.Device.Press("Opslag verwerken");
        phone.Answer("Hoeveel wil je verplaatsen?", "1");
        phone.Answer("Verplaatsing is verwerkt", "OK");

        phone.See("Dashboard");
        var line = Assert.Single(phone.Store.ScanLines);
        Assert.Equal(("Put Away", "2000", 1, "B-02-01", "SN-2000-03", "OP-0001", 40000),
            (line.ScanProcess, line.ItemNo, line.Quantity, line.BinCode, line.SerialNo, line.SourceID, line.SourceRefNo));
    }

    [Fact]
    public void Putting_away_posts_the_quantity_in_base_units()
    {
        // On this line of item 3000, an amount of 2 is posted as 200 base units, and A-01-02 then
        // holds 200.
        using var phone = AtPutaway("OP-0001 80000: 3000 naar A-01-02");
        phone.Device.Scan("A-01-02");
        phone.See("[locationEntry: A-01-02] (#037034)");

        phone.Device.Press("Opslag verwerken");
        phone.Answer("Hoeveel wil je verplaatsen?", "2");
        phone.Answer("Verplaatsing is verwerkt", "OK");

        Assert.Equal(200, Assert.Single(phone.Store.ScanLines).Quantity);
        Assert.Equal(200, phone.Store.Item("3000").ItemBinContents.Single(c => c.BinCode == "A-01-02").Quantity);
    }

    [Fact]
    public void A_place_in_an_empty_project_bin_asks_for_a_new_box_and_prints_its_label()
    {
        using var phone = AtPutaway("OP-0001 60000: 1001 naar PRJ-003");

        // PRJ-003 is an empty project bin, so the line asks for a new box and prints one
        // Projectlocatie label for it.
        phone.Answer("Pak een nieuwe project bak voor PRJ-003", "OK");

        phone.See("Pak een nieuwe project bak.");
        var print = Assert.Single(phone.Store.Prints);
        Assert.Equal(("PRJ-003", "Projectlocatie"), (print.Values["no"], print.Values["description"]));
    }

    [Fact]
    public void Counting_a_journal_line_posts_the_count_and_sorts_it_down()
    {
        using var phone = Phone.LoggedIn();
        phone.Device.Press("Inventarisatie");
        phone.Answer("Kies een lijst", "TELLING-A");
        phone.See("== InventoryForJournalPage");
        // A first scan of 1001 leaves the 1000 line on top, and a second scan selects the 1001
        // line as row 2.
        phone.Device.Scan("1001");
        phone.See("1. Kabelgoot 60x100 mm | 1000 | A-01-01 | 40 | [invoer: 0]");

        phone.Device.Scan("1001");
        phone.See("> 2. Montagerail 2 m");
        phone.Device.Type("row1", "38");

        phone.See("3. Kabelgoot 60x100 mm | 1000 | A-01-01 | 40 | [invoer: 38] (LightGreen)");
        Assert.Equal(38, phone.Store.PhysInventory.Single(p => p.JournalBatchName == "TELLING-A" && p.LineNo == 10000).LVSCountedQtyPhysInvt);
        // The options act on the still selected 1001 row, so the detail opens for 1001.
        phone.Device.Press("i");
        phone.Answer("Options", "Artikel bekijken");
        phone.See("Item nr.\n1001");
    }

    [Fact]
    public void A_count_that_the_server_refuses_gives_the_alert()
    {
        using var phone = Phone.LoggedIn();
        phone.Device.Press("Inventarisatie");
        phone.Answer("Kies een lijst", "TELLING-B");
        phone.See("1. Frequentieregelaar 4 kW");
        // The batch is removed from the store after the list has loaded, so saving the typed count
        // fails.
        phone.Store.PhysInventory.RemoveAll(p => p.JournalBatchName == "TELLING-B");

        phone.Device.Type("row1", "2");

        phone.Answer("Failed to save", "OK");
        // A refused count is not shown as saved.
        Assert.DoesNotContain("LightGreen", phone.Device.Show());
    }

    [Fact]
    public void Only_the_active_listener_takes_scans_and_a_scan_without_its_identifier_is_reported()
    {
        // Each listener takes only scans that start with its own identifier.
        var gtin = new BarcodeListner("(01)");
        var serial = new BarcodeListner("(21)");
        var taken = new List<string>();
        var errors = new List<string>();
        gtin.InputValid += (_, code) => taken.Add("gtin " + code);
        serial.InputValid += (_, code) => taken.Add("serial " + code);
        gtin.OnError += (_, error) => errors.Add(error);

        // This scan is sent before any listener is active, so neither one takes it.
        ScanMessenger.SendScan(new Scan { Raw = "(01)8712345000017" });
        gtin.SetActive();
        ScanMessenger.SendScan(new Scan { Raw = "(01)8712345000017" });
        // While gtin is active, a serial scan goes to gtin's OnError and is not taken.
        ScanMessenger.SendScan(new Scan { Raw = "(21)SN-1" });
        // Once serial is set active, it takes the serial scan, and gtin ends inactive.
        serial.SetActive();
        ScanMessenger.SendScan(new Scan { Raw = "(21)SN-1" });
        ScanMessenger.ToggleScan("");

        Assert.Equal(["gtin (01)8712345000017", "serial (21)SN-1"], taken);
        Assert.Equal(["(21)SN-1 does not start with ((01))"], errors);
        Assert.False(gtin.IsActive);
    }

    [Fact]
    public void The_multiple_listener_reports_the_parts_joined_once_all_are_scanned()
    {
        // Parts arrive in any order and are raised once, joined with ## in the order of the
        // identifiers.
        var listener = new MultipleBarcodesListner(["(01)", "(21)"]);
        var taken = new List<string>();
        var errors = new List<string>();
        listener.InputValid += (_, code) => taken.Add(code);
        listener.OnError += (_, error) => errors.Add(error);
        listener.SetActive();

        ScanMessenger.SendScan(new Scan { Raw = "(21)SN-1" });
        // An identifier that matches neither part raises the only error and adds nothing.
        ScanMessenger.SendScan(new Scan { Raw = "(99)X" });
        Assert.Empty(taken);
        ScanMessenger.SendScan(new Scan { Raw = "(01)8712345000017" });
        // Reset runs between the first and second pair, before the next two parts are scanned.
        listener.Reset();
        ScanMessenger.SendScan(new Scan { Raw = "(21)SN-2" });
        ScanMessenger.SendScan(new Scan { Raw = "(01)8712345000024" });
        ScanMessenger.ToggleScan("");

        Assert.Equal(["(01)8712345000017##(21)SN-1", "(01)8712345000024##(21)SN-2"], taken);
        Assert.Single(errors);
    }
}

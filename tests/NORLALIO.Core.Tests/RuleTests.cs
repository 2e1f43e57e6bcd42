/*
 * Checks the model, cache, extension and converter rules the screens rely on, building inputs in
 * memory and asserting each derived value. The to-move test uses the process-wide ToMoveCache
 * singleton. The mapper test builds the whole app, so the AutoMapper profile the app registers is
 * the one checked.
 */
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Graphics;
using NORLALIO.Api.Models;
using NORLALIO.Core.Caches;
using NORLALIO.Core.Converters;
using NORLALIO.Core.Extentions;
using NORLALIO.Core.Models;
using NORLALIO.Core.ViewModels;

namespace NORLALIO.Core.Tests;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// A raw scan splits on "##". Without it, the whole text is the barcode and there is no serial.
    /// One separator gives barcode then serial. Two, as in "a##b##c", give neither. HasSerial
    /// follows whether a serial came out.
    /// </summary>
    [Theory]
    [InlineData("1000", "1000", null)]
    [InlineData("2000##SN-1", "2000", "SN-1")]
    [InlineData("a##b##c", null, null)]
    public void A_scan_splits_into_item_and_serial(string raw, string? barcode, string? serial)
    {
        var scanned = new NorlalioBarcode(new Scan { Raw = raw });

        Assert.Equal(barcode, scanned.Barcode);
        Assert.Equal(serial, scanned.SerialNumber);
        Assert.Equal(serial != null, scanned.HasSerial);
    }

    [Fact]
    public void An_item_card_knows_its_default_bin_and_whether_it_is_serial_tracked()
    {
        // Only the second bin is flagged Default, so it must win over the first bin in the list.
        var bins = new List<ApiItemBinContents> { new() { BinCode = "A" }, new() { BinCode = "B", Default = true } };

        Assert.Equal("B", new ApiItemCard { ItemBinContents = bins }.DefaultLocation);
        // With no bin flagged default, or no bins at all, the fallback text is expected rather
        // than null.
        Assert.Equal("niet bekend", new ApiItemCard { ItemBinContents = [bins[0]] }.DefaultLocation);
        Assert.Equal("niet bekend", new ApiItemCard().DefaultLocation);
        // Serial scanning is expected for "SNALL" only, not for "LOTALL" or a missing code.
        Assert.True(new ApiItemCard { ItemTrackingCode = "SNALL" }.ScanSerial);
        Assert.False(new ApiItemCard { ItemTrackingCode = "LOTALL" }.ScanSerial);
        Assert.False(new ApiItemCard().ScanSerial);
    }

    [Fact]
    public void Bin_content_counts_the_serial_sum_for_a_serial_and_the_base_quantity_otherwise()
    {
        // A non-empty serial makes Quantity the serial sum (1). An empty one falls back to the
        // base quantity (7).
        Assert.Equal(1, new ApiItemBinContents { SerialNo = "SN-1", SerialSumQtyBase = 1, QuantityBase = 7 }.Quantity);
        Assert.Equal(7, new ApiItemBinContents { SerialNo = "", SerialSumQtyBase = 1, QuantityBase = 7 }.Quantity);
    }

    /// <summary>
    /// The state is 0 when nothing is received, 1 when some is in and some still open (5 open, 2
    /// in), and 2 when nothing is outstanding.
    /// </summary>
    [Theory]
    [InlineData(5, 0, 0)]
    [InlineData(5, 2, 1)]
    [InlineData(0, 7, 2)]
    public void A_receipt_line_is_delivered_by_what_is_received_and_outstanding(int outstanding, int received, int state)
    {
        Assert.Equal(state, new ApiWarehouseReceiptLine { QtyOutstanding = outstanding, QtyReceived = received }.DeliveredState);
    }

    [Fact]
    public void The_to_move_list_finds_by_serial_when_one_is_given_else_by_item()
    {
        var item = new ApiItemCard { No = "2000" };
        var serialOne = new ToMoveViewModel { ItemCard = item, PickedSerial = "SN-1" };
        // The shared singleton is emptied first, so lines added by other tests cannot answer these
        // lookups.
        ToMoveCache.Instance.Items.Clear();
        ToMoveCache.Instance.Add(serialOne);

        Assert.Same(serialOne, ToMoveCache.Instance.FindWithItemNoOrSerial("2000", "SN-1"));
        // A given serial must match, so the same item with another serial finds nothing. An empty
        // serial matches on item number alone.
        Assert.Null(ToMoveCache.Instance.FindWithItemNoOrSerial("2000", "SN-2"));
        Assert.Same(serialOne, ToMoveCache.Instance.FindWithItemNoOrSerial("2000", ""));
        ToMoveCache.Instance.Remove(serialOne);
        Assert.Null(ToMoveCache.Instance.FindWithItemNoOrSerial("2000", ""));
    }

    [Fact]
    public void A_reservation_source_type_has_a_title()
    {
        // Types without a title, such as 1, give an empty string, not null.
        Assert.Equal("Verkooporder", 37.SourceTypeToTitle());
        Assert.Equal("Project", 1003.SourceTypeToTitle());
        Assert.Equal("", 1.SourceTypeToTitle());
    }

    [Fact]
    public void Rows_are_coloured_by_delivered_state_and_by_picked()
    {
        var delivered = new DeliveredColorChangedConverter();
        var picked = new PickedColorChangedConverter();

        // DeliveredState values 0, 1 and 2 become white, light blue and light green. For picked,
        // true is green and false is white.
        Assert.Equal(Colors.White, delivered.Convert(0, typeof(Color), null!, null!));
        Assert.Equal(Colors.LightBlue, delivered.Convert(1, typeof(Color), null!, null!));
        Assert.Equal(Colors.LightGreen, delivered.Convert(2, typeof(Color), null!, null!));
        Assert.Equal(Colors.LightGreen, picked.Convert(true, typeof(Color), null!, null!));
        Assert.Equal(Colors.White, picked.Convert(false, typeof(Color), null!, null!));
    }

    [Fact]
    public void The_mapper_of_the_app_keeps_a_receipt_lines_fields_to_its_view_model_and_back()
    {
        var mapper = MauiProgram.CreateMauiApp().Services.GetRequiredService<IMapper>();
        var line = new ApiWarehouseReceiptLine
        {
            ItemNo = "1000", LVSVendorItemNo = "KG", Description = "Kabelgoot", QtyOutstanding = 3, QtyReceived = 2,
            UnitOfMeasureCode = "STK", SourceDocument = "Purchase Order", SourceNo = "IO-1", LVSLineNo = 10000,
            ItemCard = new ApiItemCard { No = "1000" }
        };

        var model = mapper.Map<HandleWarehouseReceiptLineViewModel>(line);
        var back = mapper.Map<ApiWarehouseReceiptLine>(model);

        // Assert.Equivalent compares member by member, so every field set on the line, the nested
        // ItemCard included, must survive the trip to the view model and back.
        Assert.Equivalent(line, model);
        Assert.Equivalent(line, back);
        // Combined pick rows map to picked-line view models, carrying the nested Take line across.
        Assert.Equal("Kabelgoot", mapper.Map<List<WarehousePickedLineViewModel>>(
            new List<ApiWhsePickSubformCombined> { new() { Take = new ApiWarehouseActivityLine { Description = "Kabelgoot" } } })[0].Take.Description);
    }
}

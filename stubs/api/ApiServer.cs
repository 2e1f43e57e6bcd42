// Stand-in for the NORLALIO API server: a minimal API with every route that NORLALIO.Core's services call,
// answering from the in-memory Store. Start: dotnet run --project stubs/api --urls http://127.0.0.1:5080
// The seed file is the setting Seed (default: data.json beside the server).
using System.Text.Json;
using NORLALIO.Api.Models;

namespace NORLALIO.Api.StandIn;

public static class ApiServer
{
    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var store = Store.Load(builder.Configuration["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
        builder.Services.AddSingleton(store);
        var app = builder.Build();
        var gate = new SemaphoreSlim(1);
        app.Use(async (context, next) =>
        {
            await gate.WaitAsync();
            try { await next(context); }
            finally { gate.Release(); }
        });

        app.MapPost("AppUsers/Authenticate", (ApiAuthenticateRequest request) => Posted("AppUsers/Authenticate", store.Authenticate(request.Username, request.Password)));
        app.MapPost("Log", (ApiAuthenticateRequest request) => Posted("Log", store.Authenticate(request.Username, request.Password)));
        app.MapGet("AppLocations", () => store.Locations);

        app.MapGet("AppItemCard/Find", (string itemNo, string locationCode, string serial) =>
            store.Items.Where(i => Store.Same(i.No, itemNo))
                .Select(i => Store.WithContents(i, c => Store.Same(c.LocationCode, locationCode)
                                                        && (string.IsNullOrEmpty(serial) || Store.Same(c.SerialNo, serial)))));
        app.MapGet("AppItemCard/Search", (string term) =>
            store.Items.Where(i => i.No.Contains(term, StringComparison.OrdinalIgnoreCase)
                                   || i.Description.Contains(term, StringComparison.OrdinalIgnoreCase)
                                   || i.VendorItemNo.Contains(term, StringComparison.OrdinalIgnoreCase)
                                   || store.ItemReferences.Any(r => Store.Same(r.ReferenceNo, term) && Store.Same(r.ItemNo, i.No))));
        app.MapGet("AppItemCard/FindByLocation", (string location, string code) =>
        {
            bool there(ApiItemBinContents c) => Store.Same(c.LocationCode, location) && Store.Same(c.BinCode, code);
            return store.Items.Where(i => i.ItemBinContents.Any(there)).Select(i => Store.WithContents(i, there));
        });

        app.MapGet("AppItemReferences/FindItemByReference/{term}", (string term) =>
            store.ItemReferences.Where(r => Store.Same(r.ReferenceNo, term)));
        app.MapPost("AppItemReferences", (ApiItemReferences reference) =>
        {
            store.ItemReferences.Add(reference);
            return Posted("AppItemReferences", reference);
        });

        app.MapGet("AppBinList/FindByBranchAndCode", (string branch, string code) =>
            store.Bin(branch, code) is { } bin
                ? Results.Ok(new ApiBinList { LocationCode = bin.LocationCode, Code = bin.Code, Empty = store.IsEmpty(branch, code) })
                : Results.NotFound());
        app.MapGet("AppBins/FindByBranchAndCode", (string branch, string code) =>
            store.Bin(branch, code) is { } bin ? Results.Ok(bin) : Results.NotFound());

        app.MapGet("AppPhysInventory/FindUniqueJournalBatchNames", (string location) =>
            store.PhysInventory.Where(p => Store.Same(p.LocationCode, location)).Select(p => p.JournalBatchName).Distinct());
        app.MapGet("AppPhysInventory/FindByLocationAndJournal", (string location, string journal) =>
            store.PhysInventory.Where(p => Store.Same(p.LocationCode, location) && p.JournalBatchName == journal));
        app.MapPost("AppPhysInventory", (ApiPhysInventory counted) =>
        {
            var line = store.PhysInventory.Find(p => Store.Same(p.LocationCode, counted.LocationCode)
                                                     && p.JournalBatchName == counted.JournalBatchName && p.LineNo == counted.LineNo);
            if (line == null) return Results.NotFound();
            line.LVSCountedQtyPhysInvt = counted.LVSCountedQtyPhysInvt;
            return Posted("AppPhysInventory", line);
        });

        app.MapPost("AppScanLines", (ApiScanLine line) =>
        {
            store.Post(line);
            return Posted("AppScanLines", line);
        });
        app.MapGet("AppScanLines/FindByReceiptAndItem", (string whse_Receipt_No, string item_No) =>
            store.ScanLines.Where(l => l.WhseReceiptNo == whse_Receipt_No && Store.Same(l.ItemNo, item_No)));

        app.MapGet("AppWarehousePicks/AssignedForUser", (string user) =>
            store.Picks.Where(p => Store.Same(p.Assigned_User_ID, user)));
        app.MapGet("AppWhsePickSubform/FindByNo", (string no) =>
            store.PickLines.Where(p => p.Take.No == no && p.Take.QtyOutstanding > 0));
        app.MapGet("AppWhsePutawaySubform/Inbound", () =>
            store.PutawayLines.Where(p => p.Take.QtyOutstanding > 0));

        foreach (var label in new[] { "PrintForArticle", "PrintForArticleWithBarcode", "PrintForArticleWithAmount" })
            app.MapPost("Label/" + label, (HttpRequest request) =>
            {
                var print = new LabelPrint(label, request.Query.ToDictionary(q => q.Key, q => q.Value.ToString()));
                store.Prints.Add(print);
                return Posted("Label/" + label, new ApiResult { Success = true, ResultMessage = "" }, print.Values);
            });

        app.MapGet("ApiReservationItem/FindForItemNo", (string no) =>
            store.Reservations.Where(r => Store.Same(r.ItemNo, no)));
        app.MapGet("ApiReservationItem/FindReservationForPoByItemNo", (string no, string po) =>
            store.Reservations.Where(r => Store.Same(r.ItemNo, no) && Store.Same(r.PurchaseOrderNo, po)));

        app.MapGet("AppWarehouseReceipt", () => store.Receipts);
        app.MapGet("AppWarehouseReceipt/{no}", (string no) =>
            store.Receipts.Find(r => Store.Same(r.No, no)) is { } receipt ? Results.Ok(receipt) : Results.NotFound());
        app.MapGet("AppWarehouseReceipt/FindByLocationCode/{code}", (string code) =>
            store.Receipts.Where(r => Store.Same(r.Location_Code, code)));
        app.MapGet("AppWarehouseReceipt/FindByTermInLine/{term}", (string term, string locationcode) =>
            store.Receipts.Where(r => Store.Same(r.Location_Code, locationcode) && r.Lines.Any(l =>
                Store.Same(l.ItemNo, term) || Store.Same(l.LVSVendorItemNo, term)
                || store.ItemReferences.Any(x => Store.Same(x.ReferenceNo, term) && Store.Same(x.ItemNo, l.ItemNo)))));

        return app;
    }

    /// <summary>Each POST is written to the console.</summary>
    private static IResult Posted(string route, object answer, object posted = null)
    {
        Console.WriteLine($"POST {route}: {JsonSerializer.Serialize(posted ?? answer)}");
        return Results.Ok(answer);
    }
}

// Stand-in for the NORLALIO API server: its in-memory store, loaded from the JSON seed file, and the
// server's work on it. The models of NORLALIO.Api.Models are the wire format; SeedUser and SeedReservation hold
// the fields that only the seed has.
using System.Text.Json;
using NORLALIO.Api.Models;

namespace NORLALIO.Api.StandIn;

public class SeedUser
{
    public string Username { get; set; }
    public string Password { get; set; }
    public bool PostPhysInventoryAllowed { get; set; }
}

public class SeedReservation : ApiReservationItem
{
    public string PurchaseOrderNo { get; set; }
}

public record LabelPrint(string Label, Dictionary<string, string> Values);

public class Store
{
    public List<SeedUser> Users { get; set; } = [];
    public List<ApiLocation> Locations { get; set; } = [];
    public List<ApiAppBins> Bins { get; set; } = [];
    public List<ApiItemCard> Items { get; set; } = [];
    public List<ApiItemReferences> ItemReferences { get; set; } = [];
    public List<ApiWarehouseReceipt> Receipts { get; set; } = [];
    public List<SeedReservation> Reservations { get; set; } = [];
    public List<ApiWarehousePicks> Picks { get; set; } = [];
    public List<ApiWhsePickSubformCombined> PickLines { get; set; } = [];
    public List<ApiWhsePutawaySubformCombined> PutawayLines { get; set; } = [];
    public List<ApiPhysInventory> PhysInventory { get; set; } = [];

    public List<ApiScanLine> ScanLines { get; } = [];
    public List<LabelPrint> Prints { get; } = [];
    public List<string> Logins { get; } = [];

    public static Store Load(string path)
    {
        var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip });
        store.EmptyTextAsEmptyString(store);
        foreach (var line in store.Receipts.SelectMany(r => r.Lines))
            line.ItemCard = store.Item(line.ItemNo);
        foreach (var line in store.PickLines)
            line.ItemCard = store.Item(line.No);
        return store;
    }

    public ApiItemCard Item(string no) => Items.Find(i => Same(i.No, no));

    public ApiAppBins Bin(string location, string code) => Bins.Find(b => Same(b.LocationCode, location) && Same(b.Code, code));

    public static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    public ApiAuthenticateResult Authenticate(string username, string password)
    {
        var user = Users.Find(u => Same(u.Username, username) && u.Password == password);
        Logins.Add($"{username}: {(user != null ? "gelukt" : "mislukt")}");
        return new ApiAuthenticateResult
        {
            Success = user != null,
            ResultMessage = user != null ? "" : "Onbekende gebruiker of verkeerd wachtwoord",
            PostPhysInventoryAllowed = user?.PostPhysInventoryAllowed ?? false
        };
    }

    /// <summary>The item with only the bin contents that match.</summary>
    public static ApiItemCard WithContents(ApiItemCard item, Func<ApiItemBinContents, bool> match) => new()
    {
        No = item.No,
        Description = item.Description,
        BaseUnitOfMeasure = item.BaseUnitOfMeasure,
        VendorItemNo = item.VendorItemNo,
        ItemTrackingCode = item.ItemTrackingCode,
        Safety_Stock_Quantity = item.Safety_Stock_Quantity,
        ItemBinContents = item.ItemBinContents.Where(match).ToList()
    };

    public bool IsEmpty(string location, string bin)
        => !Items.SelectMany(i => i.ItemBinContents).Any(c => Same(c.LocationCode, location) && Same(c.BinCode, bin) && c.Quantity > 0);

    /// <summary>Stores a scan line and does its work: receipt, pick and put-away lines lose the quantity from
    /// what is outstanding and the goods move; a reclass moves bin content; a count sets it.</summary>
    public void Post(ApiScanLine line)
    {
        ScanLines.Add(line);
        switch (line.ScanProcess)
        {
            case "Whse. Receipt":
                var receiptLine = Receipts.Find(r => r.No == line.WhseReceiptNo)?.Lines
                    .Find(l => l.LVSLineNo == line.SourceRefNo && Same(l.ItemNo, line.ItemNo));
                if (receiptLine == null) break;
                receiptLine.QtyOutstanding -= line.Quantity;
                receiptLine.QtyReceived += line.Quantity;
                break;
            case "Pick":
                var pick = PickLines.Find(p => p.Take.No == line.PickNo && p.Take.LineNo == line.SourceRefNo);
                if (pick == null) break;
                pick.Take.QtyOutstanding -= line.Quantity;
                pick.Place.QtyOutstanding -= line.Quantity;
                Move(line.ItemNo, line.LocationCode, pick.Take.BinCode, line.LocationCode, pick.Place.BinCode, line.SerialNo, line.Quantity);
                break;
            case "Put Away":
                var putaway = PutawayLines.Find(p => p.Take.No == line.SourceID && p.Place.LineNo == line.SourceRefNo);
                if (putaway == null) break;
                putaway.Take.QtyOutstanding -= line.Quantity / Math.Max(1, putaway.Take.QtyPerUnitOfMeasure);
                putaway.Place.QtyOutstanding = putaway.Take.QtyOutstanding;
                Move(line.ItemNo, line.LocationCode, putaway.Take.BinCode, line.LocationCode, line.BinCode, line.SerialNo, line.Quantity);
                break;
            case "Item Reclass.":
                Move(line.ItemNo, line.LocationCode, line.BinCode, line.NewLocationCode, line.NewBinCode, line.SerialNo, line.Quantity);
                break;
            case "Phys. Inventory":
                var counted = Content(line.ItemNo, line.LocationCode, line.BinCode, line.SerialNo);
                Add(counted, line.Quantity - counted.Quantity);
                break;
        }
    }

    private void Move(string itemNo, string from, string fromBin, string to, string toBin, string serial, int quantity)
    {
        Add(Content(itemNo, from, fromBin, serial), -quantity);
        Add(Content(itemNo, to, toBin, serial), quantity);
    }

    private ApiItemBinContents Content(string itemNo, string location, string bin, string serial)
    {
        var item = Item(itemNo);
        var content = item.ItemBinContents.Find(c => Same(c.LocationCode, location) && Same(c.BinCode, bin) && (c.SerialNo ?? "") == (serial ?? ""));
        if (content != null) return content;
        content = new ApiItemBinContents
        {
            ItemNo = item.No, LocationCode = location, BinCode = bin, SerialNo = serial ?? "",
            UnitofMeasureCode = item.BaseUnitOfMeasure, BinTypeCode = ""
        };
        item.ItemBinContents.Add(content);
        return content;
    }

    private static void Add(ApiItemBinContents content, int quantity)
    {
        content.QuantityBase += quantity;
        if (!string.IsNullOrWhiteSpace(content.SerialNo)) content.SerialSumQtyBase += quantity;
    }

    /// <summary>The API sends "" for empty text: no text field of the seed stays null.</summary>
    private void EmptyTextAsEmptyString(object value)
    {
        if (value is System.Collections.IEnumerable list and not string)
        {
            foreach (var element in list) EmptyTextAsEmptyString(element);
            return;
        }
        if (value == null || value.GetType().Namespace == "System") return;
        foreach (var property in value.GetType().GetProperties().Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
        {
            if (property.PropertyType == typeof(string)) property.SetValue(value, property.GetValue(value) ?? "");
            else EmptyTextAsEmptyString(property.GetValue(value));
        }
    }
}

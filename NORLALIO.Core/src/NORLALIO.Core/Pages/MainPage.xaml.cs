/*
 * The main menu. Four buttons open their pages directly, while inventory, storage and move first
 * offer a choice and open a page for the chosen entry. That choice is built from the journals of
 * the saved location, the inbound put-away lines, or the items in ToMoveCache.
 */
using NORLALIO.Core.Caches;
using NORLALIO.Core.Services;

namespace NORLALIO.Core.Pages;

public partial class MainPage : ContentPage
{
    public MainPage()
    {
        InitializeComponent();
    }

    private void ReceiptsButton_OnPressed(object sender, EventArgs e) => Navigation.PushAsync(new ReceiptsPage());

    private void PalletsButton_OnPressed(object sender, EventArgs e) => Navigation.PushAsync(new PalletsPage());

    private void PicksButton_OnPressed(object sender, EventArgs e) => Navigation.PushAsync(new WarehousePicksPage());

    private void ArticleSearchButton_OnPressed(object sender, EventArgs e) => Navigation.PushAsync(new ArticleSearchPage());

    private void InventoryButton_OnPressed(object sender, EventArgs e)
    {
        Task.Run(async () =>
        {
            // The fetch runs off the main thread, and the sheet is then shown on it; a null answer
            // gives a sheet with only Cancel.
            var journals = await AppPhysInventoryService.Journals(await SecureStorage.Default.GetAsync("Location_Code"));
            MainThread.BeginInvokeOnMainThread(async () =>
                await choose("Kies een lijst", (journals ?? []).ToDictionary(x => x), x => new InventoryForJournalPage(x)));
        });
    }

    private void StorageButton_OnPressed(object sender, EventArgs e)
    {
        Task.Run(async () =>
        {
            var lines = await AppWhsePutawaySubformService.Inbound();
            // Each entry reads as take number, place line number, item and target bin; for
            // example, PA001, 20, 1000 and B-01 give "PA001 20: 1000 naar B-01".
            MainThread.BeginInvokeOnMainThread(async () =>
                await choose("Kies een regel",
                    (lines ?? []).ToDictionary(x => $"{x.Take.No} {x.Place.LineNo}: {x.Take.ItemNo} naar {x.Place.BinCode}"),
                    x => new StorageLinePage(x)));
        });
    }

    private async void MoveButton_OnPressed(object sender, EventArgs e)
    {
        // Read straight from the cache on the calling thread, since no server call is needed.
        await choose("Kies een artikel",
            ToMoveCache.Instance.Items.ToDictionary(x => $"{x.ItemCard.No} {x.PickedSerial} ({x.AmountPicked} uit {x.FromLocation})"),
            x => new MovePlacePage(x));
    }

    private async Task choose<T>(string title, Dictionary<string, T> choices, Func<T, Page> open)
    {
        var choice = await DisplayActionSheet(title, "Cancel", null, choices.Keys.ToArray());
        // The null check is needed because a Dictionary lookup throws on a null key; Cancel
        // matches no entry.
        if (choice != null && choices.TryGetValue(choice, out var chosen))
            await Navigation.PushAsync(open(chosen));
    }
}

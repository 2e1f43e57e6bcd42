/*
 * Shows the physical inventory lines of one journal at the stored location and lets the user enter
 * counted quantities. It also scrolls to and selects a line when a scanned barcode matches its
 * item number. OnAppearing subscribes to scans and loads the lines on a background task, then maps
 * and binds them on the dispatcher. OnDisappearing removes the subscription. Each saved quantity
 * re-sorts the list so that uncounted lines come first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NORLALIO.Api.Models;
using NORLALIO.Core.Caches;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;
using NORLALIO.Core.Services;
using NORLALIO.Core.ViewModels;
using Microsoft.Maui.Storage;

namespace NORLALIO.Core.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InventoryForJournalPage : ContentPage
{
    private readonly string journalCode;
    private List<InventoryLineViewModel> lineViewModels;

    public InventoryForJournalPage(string journalCode)
    {
        this.journalCode = journalCode;
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        ScanMessenger.Instance.ScanDataReceived += ScanDataReceived;
        activityIndicator.IsVisible = true;
        activityIndicator.IsRunning = true;
        Task.Run(async () =>
        {
            await Task.Delay(200);
            var location = await SecureStorage.Default.GetAsync("Location_Code");
            var journals = await AppPhysInventoryService.FindByLocationAndJournal(location, journalCode);
            // The mapping and binding are dispatched because they touch controls, which this
            // background task must not do directly.
            Dispatcher.Dispatch(() =>
            {
                lineViewModels = CoreApp.Mapper.Map<List<InventoryLineViewModel>>(journals);
                journalListView.ItemsSource = lineViewModels;
                activityIndicator.IsRunning = false;
                activityIndicator.IsVisible = false;
            });
        });
    }

    private void ScanDataReceived(object sender, Scan e)
    {
        var barcode = new NorlalioBarcode(e);
        // lineViewModels stays null until loading finishes, so scans that arrive earlier match
        // nothing. Both sides are upper-cased, but only the barcode is trimmed.
        var line = lineViewModels?.FirstOrDefault(x => x.ItemNo.ToUpper() == barcode.Barcode.ToUpper().Trim());
        if (line != null)
        {
            journalListView.ScrollTo(line, ScrollToPosition.Center, true);
            journalListView.SelectedItem = line;
        }
    }

    protected override void OnDisappearing()
    {
        // This pairs with the subscription in OnAppearing, so each appearance adds exactly one
        // handler and a hidden page ignores scans.
        ScanMessenger.Instance.ScanDataReceived -= ScanDataReceived;
        base.OnDisappearing();
    }

    private async void Entry_OnCompleted(object sender, EventArgs e)
    {
        var context = (InventoryLineViewModel)((Entry)sender).BindingContext;
        var lineToSave = await AppPhysInventoryService.Post(context);
        if (lineToSave != null)
        {
            context.LVSCountedQtyPhysInvt = lineToSave.LVSCountedQtyPhysInvt;
            context.Counted = true;
            // OrderBy on the bool puts false before true, so counted lines move below the ones
            // still to count.
            journalListView.ItemsSource = lineViewModels.OrderBy(x => x.Counted);
        }

        else
        {
            await DisplayAlert("Error", "Failed to save", "OK");
        }
    }

    private async void NorlalioHeader_OnOptionsClicked(object sender, EventArgs e)
    {
        // With no selected line, the options button does nothing.
        if (journalListView.SelectedItem == null)
            return;
        var options = new List<string>();
        options.Add("Artikel bekijken");
        var result = await DisplayActionSheet("Options", "Cancel", null, options.ToArray());
        if (!string.IsNullOrWhiteSpace(result))
        {
            if (result.Equals("Artikel bekijken"))
            {
                var item = new ApiItemCard();
                item.No = ((ApiPhysInventory)journalListView.SelectedItem).ItemNo;
                await Navigation.PushAsync(new ArticleDetailPage(item, null), true);
            }
        }
    }
}

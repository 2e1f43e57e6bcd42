/*
 * Lets the user look up item cards by typing a term or by scanning a barcode, lists the results
 * and opens a detail page for the chosen card. Scans arrive through the shared scan messenger only
 * between appearing and disappearing. Both lookups fetch on a background task and hand the list
 * back to the UI dispatcher. The last scan is kept so the detail page can receive its serial
 * number; a typed search clears it.
 */
using NORLALIO.Core.Controls;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;
using NORLALIO.Core.Services;
using NORLALIO.Core.ViewModels;
using NORLALIO.Api.Models;

namespace NORLALIO.Core.Pages;

public partial class ArticleSearchPage : ContentPage {
    /// <summary>
    /// Last scan, or null after a typed search; Button_OnPressed reads it to pick the value passed
    /// on.
    /// </summary>
    private NorlalioBarcode barcode;

    public ArticleSearchPage() {
        InitializeComponent();
        searchEntry.Completed += SearchEntry_OnCompleted;
    }

    protected override void OnAppearing() {
        ScanMessenger.Instance.ScanDataReceived += ScanDataReceived;
    }

    protected override void OnDisappearing() {
        ScanMessenger.Instance.ScanDataReceived -= ScanDataReceived;
        base.OnDisappearing();
    }

    private async void ScanDataReceived(object sender, Scan e) {
        barcode = new NorlalioBarcode(e);
        // Clears typed text so the entry does not show a term unrelated to the scanned result.
        searchEntry.Text = "";

        if (!barcode.HasSerial) {
            await findByTerm(barcode.Barcode);
        } else {
            await findBySerial(barcode);
        }
    }

    private async void SearchEntry_OnCompleted(object sender, EventArgs e) {
        if (!string.IsNullOrEmpty(searchEntry.Text)) {
            barcode = null;
            await findByTerm(searchEntry.Text);
        }
    }

    private async Task findByTerm(string term) {
        await Task.Run(async () => {
            var entries = await AppItemCardService.Search(term);
            loadListView(entries);
        });
    }

    private async Task findBySerial(NorlalioBarcode barcode) {
        await Task.Run(async () => {
            var entries = await AppItemCardService.Find(barcode.Barcode, barcode.SerialNumber);
            loadListView(entries);
        });
    }

    private void loadListView(List<ApiItemCard> entries) {
        // A null result leaves the current list untouched; one entry is auto-selected so the
        // button opens it directly.
        if (entries != null) {
            Dispatcher.Dispatch(() => {
                listView.ItemsSource = null;
                listView.ItemsSource = entries;
                if (entries.Count == 1) {
                    listView.SelectedItem = entries[0];
                } else if (entries.Count == 0) {
                    DisplayAlert("Geen resultaten", "Geen artikelen gevonden", "Oke");
                }
            });
        }
    }

    private async void Button_OnPressed(object sender, EventArgs e) {
        if (listView.SelectedItem == null) {
            return;
        }

        // A scan with a serial passes SerialNumber, a scan without one passes Barcode, and a typed
        // search passes null.
        var serial = barcode != null ? barcode.HasSerial ? barcode.SerialNumber : barcode.Barcode : null;
        await Navigation.PushAsync(new ArticleDetailPage((ApiItemCard)listView.SelectedItem, serial));
    }
}

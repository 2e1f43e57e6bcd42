/*
 * Lists the warehouse receipts for the location code kept in secure storage, and lets the user
 * filter them by text, open a selected one, or find one by scanning. Loading and scan handling run
 * on background tasks and hand every UI change to the main thread. The receipts field is shared:
 * loading on appear and each scan replace it, and the text filter reads it. Opening a receipt
 * fetches it again by its number before pushing a detail page.
 */
using NORLALIO.Api.Models;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;
using NORLALIO.Core.Services;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

namespace NORLALIO.Core.Pages;

public partial class PalletsPage : ContentPage
{
    /// <summary>
    /// Last loaded or scanned result set, so after a scan the text filter narrows the scan results,
    /// not the full location list.
    /// </summary>
    private List<ApiWarehouseReceipt> receipts = null !;

    public PalletsPage()
    {
        InitializeComponent();

        // The page binds to itself.
        BindingContext = this;
    }

    protected override void OnAppearing()
    {
        // Attached on each appearance and removed in OnDisappearing, so scans are handled only
        // while the page is shown.
        ScanMessenger.Instance.ScanDataReceived += ScanDataReceived;

        Task.Run( async () =>
        {
            String locationCode = await SecureStorage.Default.GetAsync("Location_Code");

            List<ApiWarehouseReceipt> receipts = await WarehouseReceiptService.FindByLocationCode(locationCode);
            // Keeps receipts whose handling unit is not blank; if the service returns null, the
            // field stays null.
            this.receipts = receipts?.FindAll(x => !String.IsNullOrWhiteSpace(x.NORLALIO_Handling_Unit));
            
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Clearing first makes the list rebind even when it is given the same list
                // instance again.
                warehousereceiptsListView.ItemsSource = null;
                warehousereceiptsListView.ItemsSource = this.receipts;
                warehousereceiptsListView.SelectedItem = null;
            });
        } );
    }

    private void ScanDataReceived(object? sender, Scan e)
    {
        Task.Run( async () =>
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                openButton.IsVisible = false;
                activityIndicator.IsVisible = true;
                activityIndicator.IsRunning = true;
            });

            // Keeps the last non-empty segment between "##" separators, so "A##B##C" gives "C"; a
            // value without "##" is used whole.
            string barcode = e.Raw.Split( "##", StringSplitOptions.RemoveEmptyEntries ).LastOrDefault();

            string locationCode = await SecureStorage.Default.GetAsync("Location_Code");

            this.receipts = await NORLALIO.Core.Services.WarehouseReceiptService.FindByTermAndLocationCode( barcode, locationCode);
            
            // Exactly one hit opens its detail page after fetching it by number; zero or several
            // hits, or a null result, are shown in the list instead.
            if(this.receipts?.Count == 1)
            {
                ApiWarehouseReceipt selectedReceipt = WarehouseReceiptService.FindByNo(this.receipts.First().No).Result;
                if(selectedReceipt != null)
                {
                    MainThread.BeginInvokeOnMainThread(() => Navigation.PushAsync(new ReceiptDetailPage(selectedReceipt), true));
                }
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(() => warehousereceiptsListView.ItemsSource = this.receipts);
            }

            MainThread.BeginInvokeOnMainThread(() =>
            {
                openButton.IsVisible = true;
                activityIndicator.IsVisible = false;
                activityIndicator.IsRunning = false;
            });
        } );
    }

    protected override void OnDisappearing()
    {
        ScanMessenger.Instance.ScanDataReceived -= ScanDataReceived;
    }

    private void Button_OnPressed(object sender, EventArgs e)
    {
        // Nothing happens without a selection.
        if (warehousereceiptsListView.SelectedItem == null)
        {
            return;
        }

        openButton.IsVisible = false;
        activityIndicator.IsVisible = true;
        activityIndicator.IsRunning = true;

        Task.Run( async () =>
        {
            // The selected row is cast back to the receipt type and only its number is used to
            // load fresh data.
            ApiWarehouseReceipt? selectedReceipt = await WarehouseReceiptService.FindByNo(
                ((ApiWarehouseReceipt)warehousereceiptsListView.SelectedItem).No );

            MainThread.BeginInvokeOnMainThread(() =>
            {
                openButton.IsVisible = true;
                activityIndicator.IsVisible = false;
            });

            if (selectedReceipt != null)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                    Navigation.PushAsync(new ReceiptDetailPage(selectedReceipt), true));
            }
        } );
    }

    private async void Entry_OnCompleted(object? sender, EventArgs e)
    {
        string? term = ((Entry)sender)?.Text;

        // Blank input restores the whole current receipts list.
        if (String.IsNullOrWhiteSpace(term))
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                warehousereceiptsListView.ItemsSource = null;
                warehousereceiptsListView.ItemsSource = receipts;
                warehousereceiptsListView.SelectedItem = null;
            });

            return;
        }

        // A receipt matches if the term appears, ignoring case, in its number, source document,
        // vendor name or handling unit.
        var filteredReceipts = receipts?.FindAll(x =>
            x.No.Contains(term, StringComparison.OrdinalIgnoreCase)
            || x.LVS_Source_Document_No.Contains(term, StringComparison.OrdinalIgnoreCase)
            || x.NORLALIO_Vendor_Name.Contains(term, StringComparison.OrdinalIgnoreCase)
            || x.NORLALIO_Handling_Unit.Contains( term, StringComparison.OrdinalIgnoreCase)
        );

        MainThread.BeginInvokeOnMainThread(() =>
        {
            warehousereceiptsListView.ItemsSource = null;
            warehousereceiptsListView.ItemsSource = filteredReceipts;
            warehousereceiptsListView.SelectedItem = null;
        });
    }
}

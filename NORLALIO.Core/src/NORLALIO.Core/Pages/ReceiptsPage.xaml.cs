/*
 * Lists warehouse receipts that have no handling unit, lets the user narrow them by typed text or
 * by a scanned barcode, and opens a detail page for the chosen receipt. OnAppearing subscribes to
 * scan events and loads the list in the background, and OnDisappearing unsubscribes. The receipts
 * field is the base set that both loading and scanning replace and that text filtering reads.
 * Service calls run off the UI thread, and control updates are posted back to the main thread.
 */
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;
using NORLALIO.Core.Services;

namespace NORLALIO.Core.Pages;

using NORLALIO.Api.Models;

public partial class ReceiptsPage : ContentPage
{
    /// <summary>
    /// Null until the first load completes, or whenever the service returns null.
    /// </summary>
    private List<ApiWarehouseReceipt>? receipts;

    public ReceiptsPage()
    {
        InitializeComponent();
        // Bindings in the XAML resolve against the page itself.
        BindingContext = this;
    }

    protected override void OnAppearing()
    {
        ScanMessenger.Instance.ScanDataReceived += ScanDataReceived;

        Task.Run(async () =>
        {
            
            var data = await WarehouseReceiptService.GetAll();
            // Keeps only receipts whose handling unit is null, empty or whitespace; a null result
            // leaves receipts null.
            receipts = data?.FindAll(x => string.IsNullOrWhiteSpace(x.NORLALIO_Handling_Unit));
            
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Clearing first makes the list take the new source even if the same list object
                // is assigned again.
                warehousereceiptsListView.ItemsSource = null;
                warehousereceiptsListView.ItemsSource = receipts;
                warehousereceiptsListView.SelectedItem = null;
            });
        }).ConfigureAwait(false);
    }

    private void ScanDataReceived(object? sender, Scan e)
    {
        Task.Run(async () =>
        {
            MainThread.BeginInvokeOnMainThread((() =>
            {    
                openButton.IsVisible = false;
                activityIndicator.IsVisible = true;
                activityIndicator.IsRunning = true;
            }));
            
            // Uses the last non-empty segment after splitting on "##": "A##B##" gives "B", a value
            // without "##" is used whole, and an all-empty split gives null.
            var barcode = e.Raw.Split("##", StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
            
            // Limits the search to the location code kept in secure storage.
            var locationCode = await SecureStorage.Default.GetAsync("Location_Code");
            var data = await WarehouseReceiptService.FindByTermAndLocationCode(barcode, locationCode);
            receipts = data?.FindAll(x => string.IsNullOrWhiteSpace(x.NORLALIO_Handling_Unit));

            // Exactly one match opens its full record directly; zero or several matches, or a null
            // result, replace the list instead.
            if (receipts?.Count == 1)
            {
                var selectedReceipt = WarehouseReceiptService.FindByNo(receipts.First().No).Result;

                if (selectedReceipt is not null)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PushAsync(new ReceiptDetailPage(selectedReceipt));
                    });
                }
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    warehousereceiptsListView.ItemsSource = receipts;
                });
            }
            
            // Runs after either branch, so the button returns even when a detail page is being
            // pushed.
            MainThread.BeginInvokeOnMainThread((() =>
            {    
                openButton.IsVisible = true;
                activityIndicator.IsVisible = false;
                activityIndicator.IsRunning = false;
            }));
        });
    }

    protected override void OnDisappearing()
    {
        // Stops scans from reaching this page while another page, such as the pushed detail page,
        // is shown.
        ScanMessenger.Instance.ScanDataReceived -= ScanDataReceived;
    }

    private void Button_OnPressed(object? sender, EventArgs e)
    {
        if (warehousereceiptsListView.SelectedItem is null) return;

        openButton.IsVisible = false;
        activityIndicator.IsVisible = true;
        activityIndicator.IsRunning = true;
        
        Task.Run(async () =>
        {
            // Fetches the complete receipt by the selected item's number before navigating.
            var selectedReceipt = await WarehouseReceiptService.FindByNo(((ApiWarehouseReceipt)warehousereceiptsListView.SelectedItem).No);
            
            MainThread.BeginInvokeOnMainThread(() =>
            {
                openButton.IsVisible = true;
                activityIndicator.IsVisible = false;
            });
            
            // On a null lookup the button is restored and nothing opens.
            if (selectedReceipt is not null)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PushAsync(new ReceiptDetailPage(selectedReceipt));
                });
            }
        });
    }

    private async void Entry_OnCompleted(object? sender, EventArgs e)
    {
        var text = ((Entry)sender!).Text;
           
        // Blank text restores the whole current base set.
        if (string.IsNullOrWhiteSpace(text))
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                warehousereceiptsListView.ItemsSource = null;
                warehousereceiptsListView.ItemsSource = receipts;
                warehousereceiptsListView.SelectedItem = null;
            });

            return;
        }
            
        // Case-insensitive substring match on number, source document number or vendor name, so
        // "abc" matches vendor "ABC Ltd"; a null base set clears the list.
        var filteredReceipts = receipts?.FindAll(
            x => 
                x.No.Contains(text, StringComparison.OrdinalIgnoreCase) ||
                x.LVS_Source_Document_No.Contains(text, StringComparison.OrdinalIgnoreCase) ||
                x.NORLALIO_Vendor_Name.Contains(text, StringComparison.OrdinalIgnoreCase)
        );
        
        MainThread.BeginInvokeOnMainThread(() =>
        {
            warehousereceiptsListView.ItemsSource = null;
            warehousereceiptsListView.ItemsSource = filteredReceipts;
            warehousereceiptsListView.SelectedItem = null;
        });
    }
}

/*
 * Handles receiving one warehouse receipt line: it shows what was already scanned and any
 * reservations, takes a delivered quantity or a scanned serial number, posts a scan line, and
 * prints labels. The view model passed to the constructor seeds maxOutstanding. The first
 * OnAppearing chooses serial mode and loads earlier scan lines in the background, which lowers
 * maxOutstanding and fills scanned. Saving validates, posts, and writes the new totals into the
 * view model and the receipt's matching line before going back. Scanner events are subscribed only
 * in serial mode, and only while the page is visible.
 */
using NORLALIO.Api.Models;
using NORLALIO.Core.Extentions;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;
using NORLALIO.Core.Services;
using NORLALIO.Core.ViewModels;

namespace NORLALIO.Core.Pages;

public partial class ReceiptLinePage : ContentPage
{
    public static readonly BindableProperty WarehouseReceiptProperty = BindableProperty.Create(
        nameof(WarehouseReceipt),
        typeof(ApiWarehouseReceipt),
        typeof(ReceiptLinePage));

    public static readonly BindableProperty HandleWarehouseReceiptLineViewModelProperty = BindableProperty.Create(
        nameof(HandleWarehouseReceiptLineViewModel),
        typeof(HandleWarehouseReceiptLineViewModel),
        typeof(ReceiptLinePage));

    /// <summary>
    /// Set once on first appearance, from whether the item has a tracking code; it decides both the
    /// input mode and the scanner subscription.
    /// </summary>
    private bool scanSerialNumber;
    /// <summary>
    /// Starts as the line's QtyOutstanding, is lowered by earlier scans, and never drops below
    /// zero; it drives the packing-list question.
    /// </summary>
    private decimal maxOutstanding;
    /// <summary>
    /// Sum of quantities from earlier scan lines for this receipt and item; it is added to each new
    /// post.
    /// </summary>
    private int scanned;
    /// <summary>
    /// Keeps the one-time setup from running again when the page reappears, for example after
    /// returning from the barcode page.
    /// </summary>
    private bool isAppeared;

    public ReceiptLinePage(HandleWarehouseReceiptLineViewModel viewModel)
    {
        // The page is its own binding context, so the XAML binds to WarehouseReceipt and
        // HandleWarehouseReceiptLineViewModel on this page.
        BindingContext = this;
        // Goes through the CLR setter so maxOutstanding is seeded; the setter reads
        // value.QtyOutstanding, so viewModel must not be null.
        HandleWarehouseReceiptLineViewModel = viewModel;
        InitializeComponent();
    }

    public ApiWarehouseReceipt WarehouseReceipt
    {
        get => (ApiWarehouseReceipt)GetValue(WarehouseReceiptProperty);
        set => SetValue(WarehouseReceiptProperty, value);
    }

    public HandleWarehouseReceiptLineViewModel HandleWarehouseReceiptLineViewModel
    {
        get => (HandleWarehouseReceiptLineViewModel)GetValue(HandleWarehouseReceiptLineViewModelProperty);
        set
        {
            SetValue(HandleWarehouseReceiptLineViewModelProperty, value);
            this.maxOutstanding = value.QtyOutstanding;
        }
    }

    protected override void OnAppearing()
    {
        // OnDisappearing unsubscribes, so later appearances only need to resubscribe in serial
        // mode.
        if (this.isAppeared)
        {
            if (this.scanSerialNumber)
                ScanMessenger.Instance.ScanDataReceived += ScanDataReceived;
            return;
        }
        this.isAppeared = true;

        if (HandleWarehouseReceiptLineViewModel?.ItemCard != null)
        {
            scanSerialNumber = !string.IsNullOrWhiteSpace(HandleWarehouseReceiptLineViewModel?.ItemCard.ItemTrackingCode);
            serialEntry.IsVisible = this.scanSerialNumber;
            deliveredEntry.IsVisible = !serialEntry.IsVisible;
            // Each serial-tracked unit counts as one, so the hidden delivered entry is fixed at 1.
            if (scanSerialNumber)
                deliveredEntry.Text = "1";
        }

        // Not awaited, so OnAppearing goes on at once; label updates are marshalled back to the UI
        // thread with Dispatcher.
        Task.Run(async() =>
        {
            var scanLines = await AppScanLinesService.FindByReceiptAndItem(WarehouseReceipt!.No,HandleWarehouseReceiptLineViewModel.ItemNo);
            if (scanLines != null)
            {
                this.scanned = scanLines.Sum(x => x.Quantity);
                var scannedText = scanned.ToString();
                Dispatcher.Dispatch(() => processedLabel.Text = scannedText);
                // Example: QtyOutstanding 10 and scanned 4 gives maxOutstanding 6. With scanned 12
                // it clamps to 0 and QtyReceived becomes 12.
                this.maxOutstanding -= this.scanned;
                if (this.maxOutstanding <= 0)
                {
                    this.maxOutstanding = 0;
                    HandleWarehouseReceiptLineViewModel.QtyReceived = this.scanned;
                }
            }
            var reservations = await ReservationService.FindReservationForPoByItemNo(HandleWarehouseReceiptLineViewModel.ItemNo, HandleWarehouseReceiptLineViewModel.SourceNo);
            if (reservations != null && reservations.Any())
            {
                Dispatcher.Dispatch(() =>
                {
                    // Each reservation becomes its source type title, its amount with "st", the
                    // customer and the bin code, trimmed and joined with commas.
                    sortLabel.Text =  $"{string.Join(", ", reservations.Select(x => $"{x.SourceType.SourceTypeToTitle()} ({x.Amount}st) {x.Customer} {x.BinCode}".Trim()))}";
                });
            }
            else
            {
                Dispatcher.Dispatch(() =>
                {
                    // Shown when the lookup returns null or an empty list.
                    sortLabel.Text =  $"Voorraad";
                });
            }
        });

        if (this.scanSerialNumber)
        {
            ScanMessenger.Instance.ScanDataReceived += ScanDataReceived;
        }
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        if (this.scanSerialNumber)
        {
            ScanMessenger.Instance.ScanDataReceived -= ScanDataReceived;
        }
        base.OnDisappearing();
    }

    private void ScanDataReceived(object? sender, Scan e)
    {
        // The raw scan value replaces any earlier serial in both the view model and the visible
        // entry.
        HandleWarehouseReceiptLineViewModel.ScannedSerialNumber = e.Raw;
        this.serialEntry.Text = e.Raw;
    }

    private async void SaveLineButton_OnPressed(object sender, EventArgs e)
    {
        // Validate
        if (HandleWarehouseReceiptLineViewModel.Delivered == null)
            return;
        // Checks against the line's original QtyOutstanding, not the maxOutstanding that earlier
        // scans have lowered.
        if (HandleWarehouseReceiptLineViewModel.Delivered > HandleWarehouseReceiptLineViewModel.QtyOutstanding)
        {
            await DisplayAlert("Error", "Aantal geleverd mag niet hoger zijn dan het aantal openstaand, Informeer inkoop. Plaats artikelen apart", "OK");
            return;
        }

        // Posting line
        saveLineButton.IsEnabled = false;
        // The button is disabled above to block double posting; it is enabled again after the
        // post, whether it succeeds or fails.
        var apiScanLine = new ApiScanLine();
        // Only short, non-serial deliveries are checked. Example: maxOutstanding 6 and delivered 4
        // triggers the question. Answering "Nee" flags a packing-list mismatch with the expected
        // and delivered amounts and the stored user name.
        if (HandleWarehouseReceiptLineViewModel.Delivered < this.maxOutstanding && scanSerialNumber == false)
        {
            var result = await DisplayAlert("Aantal controleren", $"Klopt het aantal {HandleWarehouseReceiptLineViewModel.Delivered} met de pakbon?", "Ja", "Nee");
            if (result == false)
            {
                await DisplayAlert("Afkeuren","Graag na het scannen de pakbon in de bak leggen om te laten controleren", "Oke");
                apiScanLine.PackingListMisMatch = true;
                apiScanLine.Message = $"Verwacht aantal: {this.maxOutstanding}, geleverd: {HandleWarehouseReceiptLineViewModel.Delivered}. Verwerkt door: {await SecureStorage.Default.GetAsync("UserName")}";
            }
        }
        apiScanLine.ScanProcess = "Whse. Receipt";
        apiScanLine.Status = "Processed";
        apiScanLine.ItemNo = HandleWarehouseReceiptLineViewModel.ItemNo;
        apiScanLine.Quantity = HandleWarehouseReceiptLineViewModel.Delivered!.Value; 
        apiScanLine.LocationCode = WarehouseReceipt!.Location_Code;
        apiScanLine.BinCode = WarehouseReceipt.Bin_Code;
        apiScanLine.WhseReceiptNo = WarehouseReceipt.No;
        apiScanLine.SourceID = WarehouseReceipt.No;
        apiScanLine.SourceDocumentType = HandleWarehouseReceiptLineViewModel.SourceDocument;
        apiScanLine.SourceDocumentNo = HandleWarehouseReceiptLineViewModel.SourceNo;
        apiScanLine.SourceDocumentLineNo = HandleWarehouseReceiptLineViewModel.LVSLineNo;
        apiScanLine.SourceRefNo = HandleWarehouseReceiptLineViewModel.LVSLineNo;
        apiScanLine.SourceSubtype = "0";
        apiScanLine.SourceType = 7317; //whse receipt line
        // Sends an empty string when no serial number was scanned.
        apiScanLine.SerialNo = HandleWarehouseReceiptLineViewModel.ScannedSerialNumber ?? ""; 
        apiScanLine.PickNo = "";
        apiScanLine.PickQuantity = 0;
        apiScanLine.NewLocationCode = "";
        apiScanLine.NewBinCode = "";

         if (await AppScanLinesService.Post(apiScanLine) != null)
         {
             await DisplayAlert("Success", "Goederen zijn verwerkt", "OK");
             // Example: 4 posted now plus 4 scanned before gives QtyReceived 8.
             HandleWarehouseReceiptLineViewModel.QtyReceived = apiScanLine.Quantity + this.scanned;

             // The receipt's line is found by item number and line number, and its in-memory
             // totals are updated to match what was just posted.
             var whse = WarehouseReceipt.Lines.Find(x => x.ItemNo == HandleWarehouseReceiptLineViewModel.ItemNo && x.LVSLineNo == HandleWarehouseReceiptLineViewModel.LVSLineNo);
             whse.QtyReceived = HandleWarehouseReceiptLineViewModel.QtyReceived; 
             whse.QtyOutstanding -= apiScanLine.Quantity;
             await Navigation.PopAsync();
         }
         else
         {
             await DisplayAlert("Error", "Verwerken van de goederen is mislukt", "OK");
         }
         saveLineButton.IsEnabled = true;
    }

    private async void BindToBarcodeButton_OnPressed(object sender, EventArgs e)
    {
        // Returning from this page does not reload the scan totals, because isAppeared is already
        // set.
        await Navigation.PushAsync(new AddBarcodeToArticlePage(HandleWarehouseReceiptLineViewModel.ItemNo));
    }

    private async void PrintLabelButton_OnPressed(object sender, EventArgs e)
    {
        // A scanned serial number takes priority and prints one barcode label; nothing is shown
        // when printing fails.
        if (!string.IsNullOrWhiteSpace(HandleWarehouseReceiptLineViewModel.ScannedSerialNumber))
        {
            var succeeded =
                await LabelService.PrintForArticleWithBarcode(HandleWarehouseReceiptLineViewModel.ItemNo, HandleWarehouseReceiptLineViewModel.ScannedSerialNumber);
            if (succeeded)
                await DisplayAlert("Gelukt", "Het label met barcode is afgedrukt", "OK");
            return;
        }
        
        // Without a delivered value, no labels are printed.
        if (HandleWarehouseReceiptLineViewModel.Delivered.HasValue)
        {
            var amountToPrint = await DisplayPromptAsync("Hoeveel?", "Hoeveel labels wil je afdrukken?",
                accept: "OK", cancel: "Annuleren",
                placeholder: HandleWarehouseReceiptLineViewModel.Delivered.Value.ToString(), keyboard: Keyboard.Numeric);
            if (string.IsNullOrWhiteSpace(amountToPrint))
                return;

            // An empty or non-numeric answer cancels. Zero or a negative number prints nothing,
            // but the success alert still appears.
            if (!int.TryParse(amountToPrint, out var amount))
                return;
            for (var i = 0; i < amount; i++)
            {
                // Labels are printed one at a time, each awaited before the next.
                await LabelService.PrintForArticle(HandleWarehouseReceiptLineViewModel.ItemNo,HandleWarehouseReceiptLineViewModel.Description);
            }
            await DisplayAlert("Gelukt", "Het label is afgedrukt", "OK");
        }
    }
}

/*
 * Shows one item card and offers actions on it from an options sheet: printing labels, queuing a
 * move, binding a scanned barcode and posting a physical inventory count. The card lives in a
 * bindable property, with the page itself as binding context. It is refetched from
 * AppItemCardService each time the page appears and after a successful count. Scan events from
 * ScanMessenger are subscribed on appearing and unsubscribed on disappearing. A scan only has an
 * effect after the "Barcode koppelen" option sets a one-shot flag, which makes the next scan post
 * a bar code reference for the item.
 */
using NORLALIO.Api.Models;
using NORLALIO.Core.Caches;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;
using NORLALIO.Core.Services;
using NORLALIO.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace NORLALIO.Core.Pages;

public partial class ArticleDetailPage : ContentPage
{
    /// <summary>
    /// Two-way bindable property backing ApiItemCard, so replacing the card, as reloadItemCard
    /// does, updates every control bound to it.
    /// </summary>
    public static readonly BindableProperty ApiItemCardProperty =
        BindableProperty.Create(nameof(ApiItemCard), typeof(ApiItemCard), typeof(ArticleDetailPage), null, BindingMode.TwoWay);

    private string serial;

    /// <summary>
    /// One-shot flag: set by the "Barcode koppelen" option and cleared by the next scan before
    /// posting, so only one scan is bound per selection.
    /// </summary>
    private bool bindBarcode = false;

    /// <summary>
    /// Page for viewing item information. Optionally a serial code can be given.
    /// </summary>
    /// <param name="apiItemCard"></param>
    /// <param name="serial"></param>
    public ArticleDetailPage(ApiItemCard apiItemCard, string serial = null)
    {
        InitializeComponent();
        // Binding to the page itself lets the XAML bind directly to ApiItemCard.
        BindingContext = this;
        ApiItemCard = apiItemCard;
        this.serial = serial;
    }

    public ApiItemCard ApiItemCard
    {
        get { return (ApiItemCard) GetValue(ApiItemCardProperty); }
        set { SetValue(ApiItemCardProperty, value); }
    }

    protected override void OnAppearing()
    {
        // The refresh runs on every appearance, including when returning from pages pushed from
        // here, such as MovePickPage.
        reloadItemCard();
        
        ScanMessenger.Instance.ScanDataReceived += ScanDataReceived;
    }

    private void reloadItemCard( )
    {
        // The lookup runs off the UI thread and the task is discarded, so callers return
        // immediately and never wait for the refresh.
        _ = Task.Run(async () =>
        {
            if (ApiItemCard != null)
            {
                // The first match replaces the current card; a null or empty response leaves the
                // card as it was. The assignment is marshalled to the main thread because it
                // drives bound UI.
                var response = await AppItemCardService.Find(ApiItemCard.No, null);
                if (response?.FirstOrDefault() is { } itemCard)
                    MainThread.BeginInvokeOnMainThread(() => ApiItemCard = itemCard);
            }
        });        
    }

    protected override void OnDisappearing()
    {
        // Pairs with the subscription in OnAppearing, so scans stop reaching this page while
        // another page is on top.
        ScanMessenger.Instance.ScanDataReceived -= ScanDataReceived;
        base.OnDisappearing();
    }

    private void ScanDataReceived(object sender, Scan e)
    {
        // Scans arriving while the flag is false are ignored.
        if (bindBarcode)
        {
            // Cleared before the post starts, so a second scan arriving while the post is pending
            // is not bound as well.
            bindBarcode = false;
            _ = Task.Run(async () => {
                // Registers the raw scanned value as a "PCS" bar code reference for the item; a
                // null response shows no confirmation.
                var response = await AppItemReferenceService.Post(new ApiItemReferences()
                {
                    ItemNo = ApiItemCard.No,
                    ReferenceNo = e.Raw,
                    UnitOfMeasure = "PCS",
                    ReferenceType = "Bar Code",
                    Description = "",
                    Description2 = ""
                });
                if (response != null)
                {
                    // This runs inside Task.Run, so the alert is dispatched back to the UI thread.
                    Dispatcher.Dispatch(() => { DisplayAlert("Koppelen", "Barcode is gekoppeld aan item " + ApiItemCard.No, "Ok"); });
                }
            });
        }
    }

    private void closeButton_OnPressed(object sender, EventArgs e)
    {
        Navigation.PopAsync(true);
    }

    private async void NorlalioHeader_OnOptionsClicked(object sender, EventArgs e)
    {
        var options = new List<string>(); 
        options.Add("Print sticker");
        options.Add("Verplaatsen");
        options.Add("Barcode koppelen");
            
        // The inventory option is offered only when the stored value is exactly "true"; a missing
        // value hides it.
        if (await SecureStorage.Default.GetAsync("PostPhysInventoryAllowed") == "true")
        {
            options.Add("Inventarisatie");
        }

        var action = await DisplayActionSheet("Options", "Cancel", null,
            options.ToArray());
        // A cancelled sheet returns "Cancel" or null, and neither matches any branch below, so
        // nothing happens.
        if (!string.IsNullOrWhiteSpace(action))
        {
            if (action.Equals("Print sticker"))
            {
                // Serial-tracked items need a selected bin contents row, whose SerialNo is printed
                // on the label.
                if (ApiItemCard.ScanSerial)
                {
                    if (listView.SelectedItem != null)
                    {
                        var selectedSerial = (ApiItemBinContents)listView.SelectedItem;
                        // Printer code 1 means the sticker printer; choosing "A4" gives 2, and any
                        // other answer, including cancel, keeps 1.
                        var printer = 1;
                        var printerAction = await this.DisplayActionSheet("Kies een printer", "Cancel", null,
                            new []{"Sticker", "A4"});
                        if (!string.IsNullOrWhiteSpace(printerAction) && printerAction == "A4")
                            printer = 2;
                        
                        await LabelService.PrintForArticleWithBarcode(ApiItemCard.No,selectedSerial.SerialNo, printer);
                        await DisplayAlert("Printen", "Sticker is geprint met serie nummer " + selectedSerial.SerialNo,
                            "Ok");
                    }
                    else
                    {
                        await DisplayAlert("Printen", "Serie nummer verplicht voor dit artikel",
                            "Ok");
                    }
                }
                else
                {
                    var numberOfCopies = 1;
                    var numberOfCopiesAction = await DisplayPromptAsync("Aantal kopieën",
                        "Voer het aantal kopieën in", "Ok", "Annuleren", "Aantal", 16, Keyboard.Telephone);
                    // An empty or cancelled prompt keeps the default of one copy, and non-numeric
                    // input aborts printing. For example, "3" prints three copies and "abc" prints
                    // nothing.
                    if (!string.IsNullOrWhiteSpace(numberOfCopiesAction))
                    {
                        if (!int.TryParse(numberOfCopiesAction, out numberOfCopies)) return;
                    }

                    await LabelService.PrintForArticle(ApiItemCard.No, ApiItemCard.Description, 1, numberOfCopies);
                    await DisplayAlert("Printen", "Sticker is geprint voor artikel " + ApiItemCard.No,
                        "Ok");
                }
            }

            if (action.Equals("Verplaatsen"))
            {
                // For non-serial items, or when no row is selected, the empty serial is passed to
                // both the cache lookup and the view model.
                var serialCode = "";
                if (ApiItemCard.ScanSerial && listView.SelectedItem != null)
                {
                    serialCode = ((ApiItemBinContents)listView.SelectedItem).SerialNo;
                }
            
                // Blocks adding the same item or serial to the move list twice.
                var existingItem = ToMoveCache.Instance.FindWithItemNoOrSerial(ApiItemCard.No, serialCode);
                if (existingItem == null)
                {
                    await Navigation.PushAsync(new MovePickPage(new ToMoveViewModel()
                    {
                        ItemCard = ApiItemCard,
                        PickedSerial = serialCode
                    }));
                }
                else
                {
                    await DisplayAlert("Error", "Item is al toegevoegd", "OK");
                }
            }

            if (action.Equals("Barcode koppelen"))
            {
                await DisplayAlert("Koppelen","Scan het artikel zodat de barcode gekoppeld kan worden.", "Ik ga nu scannen");
                // Set only after the alert is dismissed, so scans made while it is open are
                // ignored.
                bindBarcode = true;
            }

            // With no row selected, the inventory option does nothing.
            if (action.Equals("Inventarisatie") && listView.SelectedItem != null)
            {
                var selectedSerial = (ApiItemBinContents)listView.SelectedItem;
                await Task.Yield();
                var scannedAmount = await DisplayPromptAsync("Hoeveelheid?", $"Het huidige aantal is {selectedSerial.Quantity}, voer het getelde aantal in.",
                    "Ok", "Annuleren", "Aantal", 16, Keyboard.Telephone);
                if (!string.IsNullOrWhiteSpace(scannedAmount))
                {
                    // A failed parse leaves amount at 0, so non-numeric input, zero and negative
                    // counts post nothing.
                    int.TryParse(scannedAmount, out var amount);
                    // The counted amount is posted as an already processed "Phys. Inventory" scan
                    // line for the selected row's bin and serial, with the location read from
                    // secure storage.
                    if (amount > 0)
                    {
                        //Post to Phys. Inventory
                        var response = await AppScanLinesService.Post(new ApiScanLine
                        {
                            ScanProcess = "Phys. Inventory",
                            Status = "Processed",
                            ItemNo = ApiItemCard.No,
                            Quantity = amount,
                            LocationCode = await SecureStorage.Default.GetAsync("Location_Code"),
                            BinCode = selectedSerial.BinCode,
                            WhseReceiptNo = "",
                            SourceID = "",
                            SourceDocumentType = "",
                            SourceDocumentNo = "",
                            SourceDocumentLineNo = 0,
                            SourceRefNo = 0,
                            SourceSubtype = "0",
                            SourceType = 81,
                            SerialNo = selectedSerial.SerialNo ?? "",
                            PickNo = "",
                            PickQuantity = 0,
                            NewLocationCode ="",
                            NewBinCode = "",
                            SkipScanPost = false
                        });
                        if (response != null)
                        {
                            await DisplayAlert("Success", "Artikel is bijgewerkt", "OK");
                            // After a successful post, the card is reloaded after a half-second
                            // pause so the shown bin contents are refetched.
                            await Task.Delay(500);
                            reloadItemCard();
                        }
                    }
                }

            }
        }
    }
}

/*
 * Drives the picking of one warehouse pick. The constructor maps the pick's lines into view
 * models, and the XAML binds to them through two bindable properties. While the page is visible it
 * listens for scans. A scan is matched to a line by serial number or item number and then posted
 * through postLine, which asks for a quantity, checks it, posts a scan line, can print a sticker,
 * and reloads the lines. On appearing it also prints labels for project bins (bin codes containing
 * PRJ) that are reported empty, and buttons allow manual posting and a customer order label.
 */
using NORLALIO.Api.Models;
using NORLALIO.Core.Caches;
using NORLALIO.Core.Converters;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;
using NORLALIO.Core.Services;
using NORLALIO.Core.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Dispatching;

namespace NORLALIO.Core.Pages;

public partial class WarehouseDetailPickPage : ContentPage
{
    /// <summary>
    /// Set by ListView_OnItemSelected and read by Button_OnPressed; while it is null, the manual
    /// post button does nothing.
    /// </summary>
    WarehousePickedLineViewModel selectedLine = null;

    public static readonly BindableProperty ApiWarehousePicksProperty =
        BindableProperty.Create(nameof(ApiWarehousePicks), typeof(ApiWarehousePicks), typeof(WarehouseDetailPickPage),
            null);

    public static readonly BindableProperty LinesProperty = BindableProperty.Create(nameof(Lines),
        typeof(List<WarehousePickedLineViewModel>),
        typeof(WarehouseDetailPickPage),
        null);

    public WarehouseDetailPickPage(ApiWarehousePicks pick, List<ApiWhsePickSubformCombined> lines)
    {
        // The page is its own binding context, and both properties are assigned before
        // InitializeComponent, so the XAML bindings find their values already set.
        BindingContext = this;
        ApiWarehousePicks = pick;
        Lines = CoreApp.Mapper.Map<List<WarehousePickedLineViewModel>>(lines);
        InitializeComponent();
    }

    public ApiWarehousePicks ApiWarehousePicks
    {
        get => (ApiWarehousePicks)GetValue(ApiWarehousePicksProperty);
        set => SetValue(ApiWarehousePicksProperty, value);
    }

    public List<WarehousePickedLineViewModel> Lines
    {
        get => (List<WarehousePickedLineViewModel>)GetValue(LinesProperty);
        set => SetValue(LinesProperty, value);
    }

    protected override void OnAppearing()
    {
        // Subscribed here and removed in OnDisappearing so only the visible page reacts to scans;
        // without the removal, each reappearance would add another handler.
        ScanMessenger.Instance.ScanDataReceived += ScanDataReceived;

        if (Lines is not null)
            Task.Run(async () =>
            {
                // ToUpper makes the PRJ match case-insensitive, but Distinct compares the original
                // codes, so "prj1" and "PRJ1" are both checked.
                var uniqueBakCodes = Lines
                    .Where(x => x.Place.BinCode.ToUpper().Contains("PRJ"))
                    .Select(x => x.Place.BinCode)
                    .Distinct()
                    .ToList();
                List<string> newLabels = new();
                foreach (var place in uniqueBakCodes)
                {
                    var binCheck = await AppBinListService.FindByBranchAndLocation(
                        await SecureStorage.Default.GetAsync("Location_Code"), place);
                    // The property pattern skips null results and keeps only bins whose Empty flag
                    // is true.
                    if (binCheck is { Empty: true })
                    {
                        newLabels.Add(binCheck.Code);
                    }
                }

                if (newLabels.Any())
                {
                    // The alert goes through the dispatcher because this code runs on a background
                    // thread; DisplayAlert is not awaited, so printing starts without waiting for
                    // Ok.
                    await Dispatcher.DispatchAsync(() =>
                    {
                        DisplayAlert("Nieuwe project bakken pakken",
                            "Voor de locatie(s): " + string.Join(",", newLabels) +
                            " een nieuwe bak pakken, de label(s) komen op de printer", "Ok");
                    });
                    foreach (var newLabel in newLabels)
                    {
                        // Prints one label per empty bin, using the bin code as the label text.
                        await LabelService.PrintForArticle(newLabel, "Projectlocatie", 1, 1);
                    }
                }
            });
    }

    protected override void OnDisappearing()
    {
        ScanMessenger.Instance.ScanDataReceived -= ScanDataReceived;
    }

    /// <summary>
    /// Scan serial number or Barcode
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void ScanDataReceived(object? sender, Scan e)
    {
        NorlalioBarcode norlalioBarcode = new(e);
        WarehousePickedLineViewModel pickedLineViewModel = null;

        // A serial scan matches Take.SerialNo and copies the serial onto the line, which satisfies
        // the ScanSerial check in postLine.
        if (norlalioBarcode.HasSerial)
        {
            pickedLineViewModel = Lines
                .FirstOrDefault(x => x.Take.SerialNo.Equals(norlalioBarcode.SerialNumber));
            if (pickedLineViewModel != null)
                pickedLineViewModel.SerialNumber = norlalioBarcode.SerialNumber;
        }
        else
        {
            // Without a serial, the barcode is compared with the item number; if several lines
            // share it, the first one is always used.
            pickedLineViewModel = Lines
                .FirstOrDefault(x => x.No.Equals(norlalioBarcode.Barcode));
        }

        if (pickedLineViewModel != null)
        {
            await postLine(pickedLineViewModel);
        }
        else
        {
            await DisplayAlert("Error", "Item niet gevonden", "OK");
        }
    }

    private async Task postLine(WarehousePickedLineViewModel line)
    {
        var picked = 0;
        // Lines that require a serial get SerialNumber only from a serial scan, so posting them
        // from the button stops here unless a scan set it earlier.
        if (line.ItemCard.ScanSerial)
        {
            if (string.IsNullOrWhiteSpace(line.SerialNumber))
            {
                await DisplayAlert("Serie nummer", "Scan het serie nummer voor dit artikel", "OK");
                return;
            }
        }

        var input = await DisplayPromptAsync(
            "Pakken",
            "Hoeveel wil je pakken van " + line.No + "?",
            "OK",
            "Annuleren",
            initialValue: line.Take.QtyOutstanding.ToString(),
            keyboard: Keyboard.Numeric);

        // Cancel or empty input returns silently, and so does non-numeric, zero or negative input:
        // "abc", "0" and "-2" all end here.
        if (string.IsNullOrWhiteSpace(input))
        {
            return;
        }
        else if (!int.TryParse(input, out picked) || picked <= 0)
        {
            return;
        }

        // With 5 outstanding, entering 7 shows this error, while entering 5 continues.
        if (picked > line.Take.QtyOutstanding)
        {
            await DisplayAlert("Error", "Aantal is groter dan de openstaande hoeveelheid", "OK");
            return;
        }

        // Both SourceID and PickNo carry the pick number, and SourceRefNo links the post to the
        // pick line's LineNo.
        ApiScanLine scanLine = new ApiScanLine
        {
            ScanProcess = "Pick",
            Status = "Processed",
            ItemNo = line.No,
            Quantity = picked,
            LocationCode = await SecureStorage.Default.GetAsync("Location_Code"),
            BinCode = line.Take.BinCode,
            WhseReceiptNo = "",
            SourceID = ApiWarehousePicks.No,
            SourceDocumentType = "",
            SourceDocumentNo = "",
            SourceDocumentLineNo = 0,
            SourceRefNo = line.Take.LineNo,
            SourceSubtype = "0",
            SourceType = 5767,
            SerialNo = line.Take.SerialNo,
            PickNo = ApiWarehousePicks.No,
            PickQuantity = picked,
            NewLocationCode = "",
            NewBinCode = ""
        };

        var response = await AppScanLinesService.Post(scanLine);
        // Any non-null response counts as success.
        if (response != null)
        {
            line.Picked = true;
            var printsticker = await DisplayAlert("Printen?",
                $"Wil je een sticker met het aantal {scanLine.Quantity} printen?",
                "Ja", "Nee");
            if (printsticker)
            {
                // The sticker text is the quantity followed by the unit code, for example 3 with
                // PCS gives "3PCS".
                await LabelService.PrintForArticleWithAmount(scanLine.ItemNo,
                    $"{scanLine.Quantity}{line.Take.UnitOfMeasureCode}",
                    line.Take.Description, 1, 1);
            }

            // Replaces Lines with a freshly loaded list, so older view models, including
            // selectedLine and any serial copied onto them, no longer belong to Lines.
            await Task.Run(async () =>
            {
                var lines = await AppWarehousePicksService.GetPickLinesByNo(ApiWarehousePicks.No);
                Lines = CoreApp.Mapper.Map<List<WarehousePickedLineViewModel>>(lines);
                OnPropertyChanged(nameof(Lines));
            });
        }
        else
        {
            await DisplayAlert("Error", "Pakken van het artikel is mislukt", "OK");
        }
    }

    private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // When the selection is cleared, SelectedItem is null and the cast leaves selectedLine
        // null.
        selectedLine = (WarehousePickedLineViewModel)e.SelectedItem;
    }

    /// <summary>
    /// Buttons void for manual posting a line
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void Button_OnPressed(object sender, EventArgs e)
    {
        // Manual posting needs two confirmations before it reaches the same postLine path that
        // scans use.
        if (selectedLine is not null)
        {
            var confirm = await DisplayAlert("Pakken", "Wil je het artikel " + selectedLine.No + " pakken?", "Ja",
                "Nee");
            if (confirm)
            {
                var sure = await DisplayAlert("Pakken", "Weet je het echt zeker? je kan in het vervolg ook het artikel scannen.", "Ja",
                    "Nee");
                if(sure)
                    await postLine(selectedLine);
            }
        }
    }

    private async void printPressed(object? sender, EventArgs e)
    {
        // Prints one label for the pick's source document number and confirms only after the print
        // call has returned.
        await LabelService.PrintForArticle(ApiWarehousePicks.LVS_Source_Document_No,
            "Klant order", 1, 1);
        await DisplayAlert("Printen", "Sticker is geprint voor nummer " + ApiWarehousePicks.LVS_Source_Document_No,
            "Ok");
    }
}

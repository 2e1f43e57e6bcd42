/*
 * Shows one warehouse putaway line and drives its handling from scans. The constructor maps the
 * line into a view model, which the page exposes as a bindable property. While the page is
 * visible, scanner events arrive in ScanDataReceived. That method first collects the serial number
 * if the line has one, and then treats scans as destination bins. The save handler checks that
 * both scans are present and asks for a quantity. It then posts one processed "Put Away" scan line
 * through the API and closes the page.
 */
using NORLALIO.Api.Models;
using NORLALIO.Core.ViewModels;

namespace NORLALIO.Core.Pages;

public partial class StorageLinePage : ContentPage
{
    /// <summary>
    /// Backing bindable property so XAML bindings can reach the mapped view model through the page
    /// itself.
    /// </summary>
    public static readonly BindableProperty HandleWhsePutawaySubformViewModelProperty = BindableProperty.Create(
        nameof(HandleWhsePutawaySubformViewModel), typeof(HandleWhsePutawaySubformViewModel),
        typeof(StorageLinePage));
    
    public HandleWhsePutawaySubformViewModel HandleWhsePutawaySubformViewModel
    {
        get => (HandleWhsePutawaySubformViewModel)GetValue(HandleWhsePutawaySubformViewModelProperty);
        set => SetValue(HandleWhsePutawaySubformViewModelProperty, value);
    }

    private ApiWhsePutawaySubformCombined subForm;
    private bool printLabelForLocation = false;

    public StorageLinePage(ApiWhsePutawaySubformCombined subForm)
    {
        InitializeComponent();
        // The page is its own binding context, so bindings resolve against
        // HandleWhsePutawaySubformViewModel on this instance.
        BindingContext = this;
        
        // The unmapped line is kept because SaveLineButton_OnPressed reads its serial number
        // rather than the view model's copy.
        this.subForm = subForm;
        
        HandleWhsePutawaySubformViewModel = Caches.CoreApp.Mapper.Map<HandleWhsePutawaySubformViewModel>(subForm);

        // The serial field is shown and prefilled only for lines that carry a serial number;
        // otherwise it stays hidden.
        if (!string.IsNullOrWhiteSpace(subForm.Take.SerialNo))
        {
            serialEntry.IsVisible = true;
            serialEntry.Text = subForm.Take.SerialNo;
        }
    }

    protected override void OnAppearing()
    {
        // Subscribing here and unsubscribing in OnDisappearing limits scan delivery to the visible
        // page. Without the pair, scans would keep reaching this page after navigation.
        Messengers.ScanMessenger.Instance.ScanDataReceived += ScanDataReceived;

        if (!string.IsNullOrWhiteSpace(HandleWhsePutawaySubformViewModel.Take.SerialNo))
        {
            // The reminder is raised from a background task after a one-second wait. The alert
            // itself is marshalled to the main thread because UI calls must run there. It repeats
            // each time the page appears.
            Task.Run(async () =>
            {
                await Task.Delay(1000);
                
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Serie nummer", $"Scan het serie nummer { HandleWhsePutawaySubformViewModel.Take.SerialNo }", "OK");
                });
            });
        }

        // Case-insensitive match: a bin code such as "prj-04" also counts as a project bin.
        if (HandleWhsePutawaySubformViewModel.Place.BinCode.ToUpper().Contains("PRJ"))
        {
            Task.Run(async () =>
            {
                ApiBinList? remoteLocation = await Services.AppBinListService.FindByBranchAndLocation(
                    await SecureStorage.Default.GetAsync("Location_Code"),
                    HandleWhsePutawaySubformViewModel.Place.BinCode);

                // A label is printed and the user told to fetch a new bin only when the lookup
                // found the bin and flags it empty. A null result does nothing.
                if (remoteLocation != null && remoteLocation.Empty == true)
                {
                    await Services.LabelService.PrintForArticle(HandleWhsePutawaySubformViewModel.Place.BinCode,
                        "Projectlocatie", 1);

                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        locationMessageLabel.Text = "Pak een nieuwe project bak.";

                        await DisplayAlert("Nieuwe project bak",
                            $"Pak een nieuwe project bak voor {HandleWhsePutawaySubformViewModel.Place.BinCode}, er komt een label uit de printer",
                            "OK");
                    });
                }
            });
        }
    }

    protected override void OnDisappearing()
    {
        Messengers.ScanMessenger.Instance.ScanDataReceived -= ScanDataReceived;
    }

    private void ScanDataReceived(object? sender, Models.Scan e)
    {
        // Scans are treated as bin locations when the line has no serial number or the serial is
        // already scanned. Until then, every scan is checked as a serial number.
        if (string.IsNullOrWhiteSpace(HandleWhsePutawaySubformViewModel.Take.SerialNo) || (!string.IsNullOrWhiteSpace(HandleWhsePutawaySubformViewModel.Take.SerialNo) && !string.IsNullOrWhiteSpace(HandleWhsePutawaySubformViewModel.ScannedSerialNumber)))
        {
            Task.Run(async () =>
            {
                ApiAppBins? remoteLocation = await Services.AppBinsService.FindByBranchAndLocation(
                    await SecureStorage.Default.GetAsync("Location_Code"),
                    e.Raw);

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // Only bins known for the stored Location_Code are accepted and shown in
                    // green. An unknown scan turns the text crimson but leaves any earlier valid
                    // ScannedLocation in place.
                    if (remoteLocation != null)
                    {
                        HandleWhsePutawaySubformViewModel.ScannedLocation = e.Raw;
                        locationEntry.Text = HandleWhsePutawaySubformViewModel.ScannedLocation;
                        locationEntry.TextColor = Color.FromRgb(3, 112, 52);
                    }
                    else
                    {
                        locationEntry.TextColor = Colors.Crimson;
                    }
                });
            });
            
            return;
        }
        
        // A serial scan may carry a prefix: "ABC##SN1" splits to ["ABC","SN1"] and the second part
        // is compared. A plain "SN1" is compared whole.
        var serialSplits = e.Raw.Split("##", StringSplitOptions.RemoveEmptyEntries);

        if (serialSplits.Length == 1 && !HandleWhsePutawaySubformViewModel.Take.SerialNo.Equals(e.Raw))
        {
            DisplayAlert("Serie nummer", $"Het serie nummer {serialSplits[0]} is niet correct", "OK");
            return;
        }
        
        if (serialSplits.Length >= 2 && !HandleWhsePutawaySubformViewModel.Take.SerialNo.Equals(serialSplits[1]))
        {
            DisplayAlert("Serie nummer", $"Het serie nummer {serialSplits[1]} is niet correct", "OK");
            return;
        }
            
        // The accepted part becomes the scanned serial, which also switches later scans over to
        // location handling.
        HandleWhsePutawaySubformViewModel.ScannedSerialNumber = serialSplits.Length == 1 ? serialSplits[0] : serialSplits[1];
        serialEntry.Text = HandleWhsePutawaySubformViewModel.ScannedSerialNumber;
        serialEntry.TextColor = Color.FromRgb(3, 112, 52);
    }

    private async void SaveLineButton_OnPressed(object? sender, EventArgs e)
    {
        // The serial scan is required only when the line has a serial number. The location scan is
        // always required.
        if (!string.IsNullOrWhiteSpace(subForm.Take.SerialNo))
        {
            if (string.IsNullOrWhiteSpace(HandleWhsePutawaySubformViewModel.ScannedSerialNumber))
            {
                await DisplayAlert("Serie nummer", "Het serie nummer is niet gescand", "OK");
                return;
            }
        }

        if (string.IsNullOrWhiteSpace(HandleWhsePutawaySubformViewModel.ScannedLocation))
        {
            await DisplayAlert("Geen locatie", "Scan eerst een locatie", "OK");
            return;
        }

        string? result = await DisplayPromptAsync(title: "Verplaatsen", message: "Hoeveel wil je verplaatsen?", accept: "OK", cancel: "Annuleren", placeholder: "1", maxLength: 1000, keyboard:Keyboard.Numeric);

        int resultInt = 0;

        // Cancelling the prompt or entering something that is not an integer returns without a
        // message.
        if (string.IsNullOrWhiteSpace(result)) return;

        if (!int.TryParse(result, out resultInt)) return;
        
        // The entered value is compared with QtyOutstanding before conversion. A value of zero or
        // below passes this check, but the Moved > 0 guard then skips posting.
        if (resultInt > HandleWhsePutawaySubformViewModel.Take.QtyOutstanding)
        {
            await DisplayAlert("Error", "Verplaatsing is groter dan de hoeveelheid", "OK");
            return;
        }
        
        HandleWhsePutawaySubformViewModel.Moved = resultInt;

        if (HandleWhsePutawaySubformViewModel.Moved > 0)
        {
            // Quantity is converted by QtyPerUnitOfMeasure: moving 3 with 12 per unit posts 36.
            // The bin is the scanned location, and the serial is empty when none was scanned.
            ApiScanLine newScanLine = new()
            {
                ScanProcess = "Put Away",
                Status = "Processed",
                ItemNo = HandleWhsePutawaySubformViewModel.Take.ItemNo,
                Quantity = HandleWhsePutawaySubformViewModel.Moved *
                           HandleWhsePutawaySubformViewModel.Take.QtyPerUnitOfMeasure,
                LocationCode = await SecureStorage.Default.GetAsync("Location_Code"),
                BinCode = HandleWhsePutawaySubformViewModel.ScannedLocation,
                SourceID = HandleWhsePutawaySubformViewModel.Take.No,
                SourceRefNo = HandleWhsePutawaySubformViewModel.Place.LineNo,
                SourceSubtype = "0",
                SourceType = 5767,
                SerialNo = HandleWhsePutawaySubformViewModel.ScannedSerialNumber ?? "",
                WhseReceiptNo = "",
                SourceDocumentNo = "",
                SourceDocumentType = "",
                PickNo = "",
                PickQuantity = 0,
                NewLocationCode = "",
                NewBinCode = "",
            };

            // A null result is treated as a failed post. The page then stays open so the user can
            // retry.
            ApiScanLine? postedScanLine = await Services.AppScanLinesService.Post(newScanLine);

            // Als 1 regel is verwerkt, toon een success message en pop de huidige pagina
            if (postedScanLine != null)
            {
                await DisplayAlert("Success", "Verplaatsing is verwerkt", "OK");

                if (printLabelForLocation)
                {
                    await Services.LabelService.PrintForArticle(newScanLine.BinCode, "Projectlocatie", 1);
                }
                
                // Popping the page triggers OnDisappearing, which detaches the scan handler.
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("Error", "Verwerken van verplaatsing is mislukt", "OK");
            }
        }
    }
}

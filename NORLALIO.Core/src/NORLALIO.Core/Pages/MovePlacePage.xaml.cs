/*
 * Moves an item that was picked earlier to a new bin. The page receives a ToMoveViewModel and
 * exposes it and its item card as bindable properties. While the page is visible, each scan is
 * looked up as a bin in the branch stored under "Location_Code", and a match becomes the target
 * shown in locationLabel. The confirm button checks the amount against what was picked, then posts
 * an "Item Reclass." scan line from the old bin to the scanned one. After that it lowers the
 * picked amount and removes the entry from ToMoveCache once nothing is left. The remove button
 * drops the entry without posting anything.
 */
using NORLALIO.Api.Models;
using NORLALIO.Core.Caches;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;
using NORLALIO.Core.Services;
using NORLALIO.Core.ViewModels;

namespace NORLALIO.Core.Pages;

public partial class MovePlacePage
{
    #region

    public static readonly BindableProperty ToMoveViewModelProperty = BindableProperty.Create(
        propertyName: "ToMoveViewModel",
        returnType: typeof(ToMoveViewModel),
        declaringType: typeof(MovePlacePage));

    public ToMoveViewModel ToMoveViewModel
    {
        get { return (ToMoveViewModel)GetValue(ToMoveViewModelProperty);  }
        set { SetValue(ToMoveViewModelProperty, value); }
    }
    
    public static readonly BindableProperty ApiItemCardProperty = BindableProperty.Create(
        propertyName: "ApiItemCard",
        returnType: typeof(ApiItemCard),
        declaringType: typeof(MovePlacePage));

    public ApiItemCard ApiItemCard
    {
        get { return (ApiItemCard)GetValue(ApiItemCardProperty); }
        set { SetValue(ApiItemCardProperty, value); }
    }
    #endregion

    public MovePlacePage(ToMoveViewModel viewModel)
    {
        // The binding context is the page itself, so XAML bindings to ToMoveViewModel and
        // ApiItemCard resolve against the properties above.
        BindingContext = this;
        InitializeComponent();

        ToMoveViewModel = viewModel;
        ApiItemCard = ToMoveViewModel.ItemCard;

        // For items tracked by serial scan, the amount field is prefilled with 1.
        if (ToMoveViewModel.ItemCard.ScanSerial)
        {
            amountToMoveEntry.Text = "1";
        }
    }

    protected override void OnAppearing()
    {
        // Subscribing here and unsubscribing in OnDisappearing routes scans only to the visible
        // page and keeps the singleton messenger from holding a reference to the page.
        ScanMessenger.Instance.ScanDataReceived += ScanDataReceived;
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        ScanMessenger.Instance.ScanDataReceived -= ScanDataReceived;
        base.OnDisappearing();
    }

    private void ScanDataReceived(object? sender, Scan e)
    {
        // The lookup runs off the UI thread and is not awaited, so an exception thrown inside it
        // is never observed; the result is applied to the labels on the main thread.
        _ = Task.Run(async () =>
        {
            var remoteLocation = await AppBinsService.FindByBranchAndLocation(
                        branch: await SecureStorage.Default.GetAsync(key: "Location_Code"),
                        location: e.Raw);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (remoteLocation != null)
                {
                    locationLabel.Text = remoteLocation.Code;
                    locationLabel.TextColor = Color.FromRgb(red: 3, green: 112, blue: 52);
                    amountToMoveEntry.Focus();
                }
                else
                {
                    // On a miss the label keeps its previous text and only changes colour, and the
                    // confirm button checks the text alone.
                    locationLabel.TextColor = Colors.Crimson;
                }            
            });
        });
    }

    private async void Button_OnPressed(object? sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(amountToMoveEntry.Text))
        {
            await DisplayAlert("Error", "Geen aantal ingevuld", "OK");
            return;
        }

        if (string.IsNullOrWhiteSpace(locationLabel.Text))
        {
            await DisplayAlert("Error", "Geen locatie ingevuld", "OK");
            return;
        }

        // For example, "3" passes, while "0", "-2" or "abc" are rejected with the same message as
        // an empty field.
        if (!int.TryParse(amountToMoveEntry.Text, out var amountToMove) || amountToMove <= 0)
        {
            await DisplayAlert("Error", "Geen aantal ingevuld", "OK");
            return;
        }

        // If 5 were picked, entering 6 is refused here.
        if (amountToMove > ToMoveViewModel.AmountPicked)
        {
            await DisplayAlert("Error", "Aantal is groter dan de hoeveelheid die gepicked is", "OK");
            return;
        }

        var newScanLine = new ApiScanLine
        {
            ScanProcess = "Item Reclass.",
            Status = "Processed",
            ItemNo = ToMoveViewModel.ItemCard.No,
            Quantity = amountToMove,
            LocationCode = await SecureStorage.Default.GetAsync("Location_Code"),
            BinCode = ToMoveViewModel.FromLocation,
            WhseReceiptNo = "",
            SourceID = "",
            SourceDocumentType = "",
            SourceDocumentNo = "",
            SourceDocumentLineNo = 0,
            SourceRefNo = 0,
            SourceSubtype = "0",
            SourceType = 81,
            SerialNo = ToMoveViewModel.PickedSerial ?? "",
            PickNo = "",
            PickQuantity = 0,
            NewBinCode = locationLabel.Text
        };
        // The target location is the same as the source, so the move only changes the bin within
        // one location.
        newScanLine.NewLocationCode = newScanLine.LocationCode;

        var result = await AppScanLinesService.Post(newScanLine);
        // A null result counts as failure; the page stays open so the move can be tried again.
        if (result != null)
        {
            await DisplayAlert("Success", "Artikel is verplaatst", "OK");

            // If 5 were picked and 3 moved, 2 remain and the entry stays in the cache; moving all
            // 5 leaves 0 and the entry is removed.
            ToMoveViewModel.AmountPicked -= newScanLine.Quantity;
            if (ToMoveViewModel.AmountPicked <= 0)
            {
                ToMoveCache.Instance.Remove(ToMoveViewModel);
            }

            await Navigation.PopAsync(animated: true);
        }
        else
        {
            await DisplayAlert("Error", "Verplaatsen van de goederen is mislukt", "OK");
        }
        return;
    }

    private async void RemoveButton_OnPressed(object? sender, EventArgs e)
    {
        if (await DisplayAlert("Verwijderen", "Wil je " + ApiItemCard.No + " verwijderen?", "Ja", "Nee"))
        {
            ToMoveCache.Instance.Remove(ToMoveViewModel);
            await Navigation.PopAsync(animated: true);
        }
    }
}

/*
 * Collects the source bin and quantity for one stock move, using the page itself as binding
 * context for the injected view model and its item card. While the page is visible it listens for
 * scans. If a serial is required and none is set yet, a scan fills the serial. Other scans are
 * looked up as bins at the location code kept in secure storage, and the list shows the card's
 * contents for that bin. The move button checks the quantity and bin, copies them into the view
 * model, adds it to the move cache and closes the page.
 */
using NORLALIO.Api.Models;
using NORLALIO.Core.Caches;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;
using NORLALIO.Core.Services;
using NORLALIO.Core.ViewModels;

namespace NORLALIO.Core.Pages;

public partial class MovePickPage
{
	public static readonly BindableProperty ToMoveViewModelProperty =
		BindableProperty.Create(
			propertyName: "ToMoveViewModel",
			returnType: typeof(ToMoveViewModel),
			declaringType: typeof(MovePickPage),
			defaultValue: null,
			defaultBindingMode: BindingMode.OneWay);
    
	public static readonly BindableProperty ApiItemCardProperty =
		BindableProperty.Create(
			propertyName: "ApiItemCard",
			returnType: typeof(ApiItemCard),
			declaringType: typeof(MovePickPage),
			defaultValue: null,
			defaultBindingMode: BindingMode.OneWay);
    
	public MovePickPage(ToMoveViewModel viewModel)
	{
		// Bindings resolve against this page, so the XAML reaches the view model and item card
		// through these two bindable properties.
		BindingContext = this;
		// Set before InitializeComponent, so bindings created there already find a view model.
		ToMoveViewModel = viewModel;
		InitializeComponent();
		ApiItemCard = ToMoveViewModel.ItemCard;
		// Whether a serial must be scanned comes from the item card's ScanSerial flag.
		viewModel.SerialNeeded = ToMoveViewModel.ItemCard.ScanSerial;
	}
    
	public ToMoveViewModel ToMoveViewModel
	{
		get => (ToMoveViewModel)GetValue(ToMoveViewModelProperty);
		set => SetValue(ToMoveViewModelProperty, value);
	}
    
	public ApiItemCard ApiItemCard
	{
		get => (ApiItemCard)GetValue(ApiItemCardProperty);
		set => SetValue(ApiItemCardProperty, value);
	}

	protected override void OnAppearing()
	{
		// Removed again in OnDisappearing, so scans reach this page only while it is shown.
		ScanMessenger.Instance.ScanDataReceived += ScanDataReceived;

		Task.Run(async () =>
		{
			// The reminder check runs half a second after the page appears, on a background task,
			// and the alert is marshalled back to the main thread.
			await Task.Delay(500);
			if (ToMoveViewModel.SerialNeeded && string.IsNullOrWhiteSpace(ToMoveViewModel.PickedSerial))
			{
				MainThread.BeginInvokeOnMainThread(() => { DisplayAlert("Serienummer", "Scan een serienummer voor dit artikel", "OK"); });
			}
		});
	
		base.OnAppearing();
	}

	protected override void OnDisappearing()
	{
		ScanMessenger.Instance.ScanDataReceived -= ScanDataReceived;
		
		base.OnDisappearing();
	}

	private void ScanDataReceived(object sender, Scan e)
	{
		var barcode = new NorlalioBarcode(e);

		// While a serial is required but still empty, the scan is taken as the serial and no bin
		// lookup happens. The parsed serial is used if the barcode has one, otherwise the whole
		// barcode text.
		if (ToMoveViewModel.SerialNeeded && string.IsNullOrWhiteSpace(ToMoveViewModel.PickedSerial))
		{
			MainThread.BeginInvokeOnMainThread(() =>
			{
				ToMoveViewModel.PickedSerial = barcode.HasSerial ? barcode.SerialNumber : barcode.Barcode;
				serialEntry.Text = ToMoveViewModel.PickedSerial;
				OnPropertyChanged(nameof(ToMoveViewModel));
			});
			return;
		}
		
		Task.Run(async () =>
		{
			var location = await Microsoft.Maui.Storage.SecureStorage.Default.GetAsync("Location_Code");
			// The raw scan text is treated as a bin code within the stored location.
			var binResult = await AppBinsService.FindByBranchAndLocation(location, e.Raw);

			MainThread.BeginInvokeOnMainThread(() =>
			{
				if (binResult == null)
				{
					DisplayAlert("Error", "Locatie is niet gevonden", "OK");
					locationLabel.TextColor = Colors.Crimson;
					return;
				}

				locationLabel.Text = binResult.Code;
				locationLabel.TextColor = Color.FromRgb(3, 112, 52);

				listView.BeginRefresh();
				// Only entries whose BinCode exactly equals the found bin's code are kept.
				var binContents = ApiItemCard.ItemBinContents.FindAll(x => x.BinCode.Equals(binResult.Code));
				
				listView.ItemsSource = null;
				if (ToMoveViewModel.SerialNeeded && !string.IsNullOrWhiteSpace(ToMoveViewModel.PickedSerial) && binContents.Any())
				{
					// The picked serial is written onto the first matching entry only.
					binContents.FirstOrDefault().SerialNo = ToMoveViewModel.PickedSerial;
				}
				listView.ItemsSource = binContents;
				listView.EndRefresh();

				if (binContents.Any())
				{
					// With a serial picked, the quantity defaults to 1; otherwise it is left blank
					// for entry.
					amountToMoveEntry.Text = !string.IsNullOrWhiteSpace(ToMoveViewModel.PickedSerial) ? "1" : "";
					amountToMoveEntry.Focus();
				}
				else
				{
					DisplayAlert("Error", $"Artikel niet gevonden op de locatie {binResult.Code}", "OK");
				}
			});
		});

	}

	private void button_Move(object sender, EventArgs e)
	{
		// The quantity is checked first, then the bin, and the first failure stops the move.
		if (!decimal.TryParse(amountToMoveEntry.Text, out var amountPicked))
		{
			DisplayAlert("Error", "Geen aantal ingevuld", "OK");
			return;
		}

		if (string.IsNullOrWhiteSpace(locationLabel.Text))
		{
			DisplayAlert("Error", "Geen locatie ingevuld", "OK");
			return;
		}
		
		ToMoveViewModel.ItemCard = ApiItemCard;
		ToMoveViewModel.AmountPicked = amountPicked;
		ToMoveViewModel.FromLocation = locationLabel.Text;

		// The filled view model goes into the shared move cache before the page is popped.
		ToMoveCache.Instance.Add(ToMoveViewModel);

		Navigation.PopAsync(true);
	}
}

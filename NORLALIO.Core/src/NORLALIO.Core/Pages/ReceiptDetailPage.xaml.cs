/*
 * Shows one warehouse receipt's lines and opens a line-handling page for the line picked in the
 * list or found by a scan. While the page is visible it listens to the shared scan messenger, and
 * it stops listening when it disappears. A scan first matches a line by item number or vendor item
 * number. If nothing matches, it tries item references from the reference service. Both the scan
 * path and the button use the same selectedLine field, so a scan replaces whatever the list had
 * selected.
 */
using NORLALIO.Api.Models;
using NORLALIO.Core.Caches;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Services;
using NORLALIO.Core.ViewModels;

namespace NORLALIO.Core.Pages;

public partial class ReceiptDetailPage : ContentPage
{
	public static readonly BindableProperty WarehouseReceiptProperty =
	BindableProperty.Create(
		"WarehouseReceipt",
		typeof(ApiWarehouseReceipt),
		typeof(ReceiptDetailPage),
		null,
		defaultBindingMode: BindingMode.OneWay
	);

	private ApiWarehouseReceiptLine selectedLine;

	public ReceiptDetailPage(ApiWarehouseReceipt warehouseReceipt)
	{
		// The page is its own binding context, so the XAML binds to WarehouseReceipt; this is set
		// before InitializeComponent builds the bindings.
		BindingContext = this;
		WarehouseReceipt = warehouseReceipt;
		InitializeComponent();
	}

	protected override void OnAppearing()
	{
		ScanMessenger.Instance.ScanDataReceived += ScanDataReceived;

		if (WarehouseReceipt != null && WarehouseReceipt.Lines != null)
		{
			setUIOptions();

			sortLines();
			// When there is only one line it is preselected, so the button can act on it without a
			// tap.
			if (WarehouseReceipt.Lines.Count == 1)
			{
				listView.SelectedItem = WarehouseReceipt.Lines.FirstOrDefault();
			}
		}
	}

	protected override void OnDisappearing()
	{
		ScanMessenger.Instance.ScanDataReceived -= ScanDataReceived;
	}

	private async void ScanDataReceived(object sender, NORLALIO.Core.Models.Scan e)
	{
		// Matching ignores case, and the first line in sorted order wins. A failed match sets
		// selectedLine to null, which also clears the button's target.
		selectedLine = WarehouseReceipt.Lines.Find(x => x.ItemNo.Equals(e.Raw, StringComparison.OrdinalIgnoreCase) || x.LVSVendorItemNo.Equals(e.Raw, StringComparison.OrdinalIgnoreCase));

		// Scans of one character skip the reference lookup. The first reference that matches any
		// line wins.
		if (selectedLine == null && e.Raw.Length > 1)
		{
			foreach (var item in await AppItemReferenceService.FindItemNoByReference(e.Raw))
			{
				selectedLine = WarehouseReceipt.Lines.Find(x => x.ItemNo.Equals(item.ItemNo, StringComparison.OrdinalIgnoreCase) || x.LVSVendorItemNo.Equals(item.ItemNo, StringComparison.OrdinalIgnoreCase));
				if (selectedLine != null)
				{
					break;
				}
			}
		}

		if (selectedLine != null)
		{
			var model = CoreApp.Mapper.Map<HandleWarehouseReceiptLineViewModel>(selectedLine);
			await Navigation.PushAsync(new ReceiptLinePage(model) { WarehouseReceipt = WarehouseReceipt });
		}
	}


	public ApiWarehouseReceipt WarehouseReceipt
	{
		get => (ApiWarehouseReceipt)GetValue(WarehouseReceiptProperty);
		set => SetValue(WarehouseReceiptProperty, value);
	}


	private void setUIOptions()
	{
		// Any non-blank handling unit switches the page to the pallet layout and title.
		if (!string.IsNullOrWhiteSpace(WarehouseReceipt.NORLALIO_Handling_Unit))
		{
			supplierInfoLayout.IsVisible = false;
			palletBoxInfoLayout.IsVisible = true;

			pageTitleLabel.HeaderTitle = "Pallet ontvangst";
		}
	}

	private void sortLines()
	{
		listView.ItemsSource = null;
		// Lines is replaced by a new list sorted by DeliveredState, with ties broken by ItemNo.
		// ItemsSource is cleared first and then pointed at the new list.
		WarehouseReceipt.Lines = WarehouseReceipt.Lines
			.OrderBy(x => x.DeliveredState)
			.ThenBy(x => x.ItemNo)
			.ToList();
		listView.ItemsSource = WarehouseReceipt.Lines;
	}

	private void Button_OnPressed(object sender, EventArgs e)
	{
		if (selectedLine != null)
		{
			var page = new ReceiptLinePage(CoreApp.Mapper.Map<HandleWarehouseReceiptLineViewModel>(selectedLine))
			{
				WarehouseReceipt = this.WarehouseReceipt
			};
			// After the line page closes, the selection is cleared and the lines are re-sorted.
			// This lets the list show any change made on that page.
			page.Disappearing += (o, args) =>
			{
				listView.SelectedItem = null;
				sortLines();
			};
			Navigation.PushAsync(page);
		}
	}

	private void ListView_OnItemSelected(object? sender, SelectedItemChangedEventArgs e)
	{
		selectedLine = (ApiWarehouseReceiptLine)e.SelectedItem;
	}
}

/*
 * Attaches a scanned barcode to the item passed in. While the page is visible it takes scan events
 * and keeps the latest raw value. On save it posts that value as a bar code reference and leaves
 * the page if the post succeeds.
 */
using NORLALIO.Core.Controls;
using NORLALIO.Core.Services;
using Microsoft.Maui;

namespace NORLALIO.Core.Pages;

public partial class AddBarcodeToArticlePage : ContentPage
{
	private string itemNo;
	private string barcode;
	
	
	public AddBarcodeToArticlePage(string itemNo)
	{
		InitializeComponent();
		this.itemNo = itemNo;
		ItemNoLabel.Text = itemNo;

	}


	protected override void OnAppearing()
	{
		// Pairing this with the unsubscribe in OnDisappearing means scans only reach this page
		// while it is shown.
		Messengers.ScanMessenger.Instance.ScanDataReceived += ScanDataReceived;

	}

	protected override void OnDisappearing()
	{
		Messengers.ScanMessenger.Instance.ScanDataReceived -= ScanDataReceived;
	}


	private  void ScanDataReceived(object? sender, Models.Scan e)
	{


		barcode = e.Raw;
		// Only scanned values are saved, because text typed into barcodeEntry is never copied back
		// into barcode.
		barcodeEntry.Text = barcode;
	}

	private async void SaveLineButton_OnPressed(object? sender, EventArgs e)
	{
		// If nothing has been scanned yet, pressing save does nothing and shows no message.
		if (!String.IsNullOrWhiteSpace(itemNo) && !String.IsNullOrWhiteSpace(barcode))
		{
			var ok =
				await AppItemReferenceService.Post(new NORLALIO.Api.Models.ApiItemReferences()
				{
					ItemNo = itemNo,
					ReferenceNo = barcode,
					UnitOfMeasure = "PCS",
					ReferenceType = "Bar Code",
					Description = "",
					Description2 = ""
				});
			// A null result from Post counts as failure.
			if (ok != null)
			{
				await Navigation.PopAsync();
			}
			else
			{
				await DisplayAlert("Error", "Verwerken van de barcode is mislukt", "OK");
			}
		}

	}
}

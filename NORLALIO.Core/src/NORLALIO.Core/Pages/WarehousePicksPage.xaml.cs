/*
 * Shows the warehouse picks assigned to the signed-in user, grouped by assigned user ID, and lets
 * the user search them or open one. Each time the page appears, a background task reloads the
 * shared warehousePicks field and then rebinds the list on the UI thread. The search entry filters
 * that cached list locally. The button loads the selected pick's lines before pushing the detail
 * page.
 */
using NORLALIO.Api;
using NORLALIO.Core;
using NORLALIO.Core.Services;
using NORLALIO.Core.Controls;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;
using NORLALIO.Api.Models;

namespace NORLALIO.Core.Pages
{
    public partial class WarehousePicksPage : ContentPage
    {
        /// <summary>
        /// Cache of the last loaded picks. It stays empty until the first load finishes, so a
        /// search run before then shows no results.
        /// </summary>
        private List<ApiWarehousePicks> warehousePicks = [];

        public WarehousePicksPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            Task.Run(async () =>
            {
                await Task.Delay(200);
                // The user name is read from secure storage under the "UserName" key, and the
                // result replaces the whole cache.
                warehousePicks = await AppWarehousePicksService.AssignedForUser(await SecureStorage.Default.GetAsync("UserName"));

                // This code runs on a thread-pool thread, so ItemsSource is set through the
                // dispatcher.
                this.Dispatcher.Dispatch(() =>
                {
                    this.listView.ItemsSource = warehousePicks.GroupBy(x => x.Assigned_User_ID);
                });
            });
        }

        private void Button_OnPressed(object sender, EventArgs e)
        {
            // Nothing happens when no pick is selected.
            if (listView.SelectedItem != null)
            {
                var selectedItem = (ApiWarehousePicks)listView.SelectedItem;

                Task.Run(async () =>
                {
                    var pickLines = await AppWarehousePicksService.GetPickLinesByNo(selectedItem.No);

                    this.Dispatcher.Dispatch(() =>
                    {
                        this.Navigation.PushAsync(new WarehouseDetailPickPage(selectedItem, pickLines), true);
                    });
                });
            }
        }

        private void Entry_OnCompleted(object sender, EventArgs e)
        {
            var val = ((Entry)sender).Text;

            // A blank search restores the full cached list.
            if (string.IsNullOrWhiteSpace(val))
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    this.listView.ItemsSource = null;
                    this.listView.ItemsSource = warehousePicks.GroupBy(x => x.Assigned_User_ID);
                    // Clearing the selection stops a pick that is no longer shown from being
                    // opened by the button.
                    this.listView.SelectedItem = null;
                });
            }
            else
            {
                // A pick is kept when either its No or its source document number contains the
                // text, ignoring case. For example, "ab" matches "XAB-1".
                var filtered = warehousePicks.FindAll(x => x.No.Contains(val, StringComparison.OrdinalIgnoreCase) ||
                                                           x.LVS_Source_Document_No.Contains(val, StringComparison.OrdinalIgnoreCase));

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    this.listView.ItemsSource = null;
                    this.listView.ItemsSource = filtered.GroupBy(x => x.Assigned_User_ID);
                    this.listView.SelectedItem = null;
                });
            }
        }
    }
}

/*
 * Signs the user in: checks both fields, authenticates on a background thread and fetches
 * locations only on success. It then asks for a location and saves the user name, location code
 * and inventory-posting permission to SecureStorage before opening MainPage.
 */
using NORLALIO.Core.Services;

namespace NORLALIO.Core.Pages;

public partial class LoginPage : ContentPage
{
    public LoginPage()
    {
        InitializeComponent();
    }

    private void LoginButton_OnPressed(object sender, EventArgs e)
    {
        var userName = userNameEntry.Text;
        var password = passwordEntry.Text;
        if (string.IsNullOrWhiteSpace(userName) || string.IsNullOrWhiteSpace(password))
        {
            DisplayAlert("Inloggen", "Vul je gebruikersnaam en wachtwoord in", "OK");
            return;
        }

        // The button stays hidden while the request runs, so a second press cannot start another
        // login.
        loginButton.IsVisible = false;
        activityIndicator.IsVisible = true;
        activityIndicator.IsRunning = true;

        Task.Run(async () =>
        {
            var result = await AppUserService.Authenticate(userName, password);
            var locations = result is { Success: true } ? await AppLocationservice.Locations() : null;

            // Dialogs and view changes belong on the main thread, so the results are handed back
            // here; the button comes back whatever the outcome.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                loginButton.IsVisible = true;
                activityIndicator.IsVisible = false;
                activityIndicator.IsRunning = false;

                // A null result counts as a failure, and so does a failed location fetch.
                if (result is not { Success: true } || locations == null)
                {
                    await DisplayAlert("Inloggen", "Inloggen is mislukt, controleer je gebruikersnaam en wachtwoord", "OK");
                    return;
                }

                var location = await DisplayActionSheet("Kies een locatie", "Cancel", null,
                    locations.Select(x => x.Code).ToArray());
                // Cancel, or any answer that is not one of the codes, saves nothing and leaves the
                // user on this page.
                if (locations.Any(x => x.Code == location))
                {
                    await SecureStorage.Default.SetAsync("UserName", userName);
                    await SecureStorage.Default.SetAsync("Location_Code", location);
                    await SecureStorage.Default.SetAsync("PostPhysInventoryAllowed", result.PostPhysInventoryAllowed ? "true" : "false");
                    await Navigation.PushAsync(new MainPage());
                }
            });
        });
    }
}

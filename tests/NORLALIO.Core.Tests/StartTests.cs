/*
 * Drives the app through a simulated device. Text is typed into named entries, buttons are pressed
 * by caption, and alerts and choosers are answered by title and chosen text. The login outcome is
 * then read back from SecureStorage.
 */
using NORLALIO.Core.Caches;
using Microsoft.Maui.Storage;
using NORLALIO.Core.ViewModels;

namespace NORLALIO.Core.Tests;

/// <summary>Logging in and the dashboard's choosers.</summary>
public class StartTests
{
    [Fact]
    public async Task A_wrong_password_gives_an_alert_and_stores_nothing()
    {
        using var phone = new Phone();
        phone.Device.Type("userNameEntry", "JAN");
        phone.Device.Type("passwordEntry", "fout");
        phone.Device.Press("Inloggen");

        // After the alert is dismissed, the login page must still be shown and no key written.
        phone.Answer("Inloggen is mislukt", "OK");

        Assert.Contains("LoginPage", phone.Device.Show());
        Assert.Null(await SecureStorage.Default.GetAsync("UserName"));
        Assert.Null(await SecureStorage.Default.GetAsync("Location_Code"));
    }

    [Fact]
    public async Task Logging_in_stores_the_user_the_location_and_the_count_permission()
    {
        using var phone = Phone.LoggedIn("PIET", "welkom02", "NOORD");

        Assert.Equal("PIET", await SecureStorage.Default.GetAsync("UserName"));
        Assert.Equal("NOORD", await SecureStorage.Default.GetAsync("Location_Code"));
        // The count permission is stored as the text "false", not left as a missing key.
        Assert.Equal("false", await SecureStorage.Default.GetAsync("PostPhysInventoryAllowed"));
        Assert.Contains("Magazijnpick", phone.Device.Show());
    }

    [Fact]
    public void The_dashboard_opens_the_chosen_journal()
    {
        using var phone = Phone.LoggedIn();
        phone.Device.Press("Inventarisatie");

        phone.Answer("Kies een lijst", "TELLING-B");

        phone.See("Frequentieregelaar 4 kW | 2000 | B-02-01 | 2");
        // An item outside the chosen journal must not appear.
        Assert.DoesNotContain("Kabelgoot", phone.Device.Show());
    }

    [Fact]
    public void The_dashboard_opens_the_chosen_putaway_line()
    {
        using var phone = Phone.LoggedIn();
        phone.Device.Press("Opslag");

        phone.Answer("Kies een regel", "OP-0001 20000: 1000 naar A-01-01");

        phone.See("Opslag verwerken");
        phone.See("Kabelgoot 60x100 mm");
    }

    [Fact]
    public void The_dashboard_opens_the_chosen_item_to_place()
    {
        using var phone = Phone.LoggedIn();
        // The item goes into the shared to-move cache before the dashboard opens, so the chooser
        // can offer it. Its text "1001  (2 uit A-01-02)" comes from the item number, AmountPicked
        // and FromLocation.
        ToMoveCache.Instance.Add(new ToMoveViewModel
        {
            ItemCard = phone.Store.Item("1001"), FromLocation = "A-01-02", PickedSerial = "", AmountPicked = 2
        });
        phone.Device.Press("Verplaatsen");

        phone.Answer("Kies een artikel", "1001  (2 uit A-01-02)");

        phone.See("Artikel plaatsen");
        phone.See("Montagerail 2 m");
    }
}

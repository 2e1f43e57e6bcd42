/*
 * Calls the services directly, with no page in between, while a Phone is alive for the test.
 * Phone.LoggedIn is used where a call needs the stored location.
 */
using NORLALIO.Core.Services;

namespace NORLALIO.Core.Tests;

/// <summary>The service calls that no page makes, and NorlalioHttpClient's error path, against the API replacement.</summary>
public class ServiceTests
{
    [Fact]
    public async Task LogService_authenticates_and_the_attempt_is_recorded()
    {
        using var phone = new Phone();

        // Every attempt, right or wrong, is expected in the store's login record, in call order,
        // with its outcome.
        Assert.True(await LogService.Authenticate("JAN", "welkom01"));
        Assert.False(await LogService.Authenticate("JAN", "fout"));
        Assert.False(await LogService.Authenticate("ONBEKEND", "welkom01"));
        Assert.Equal(["JAN: gelukt", "JAN: mislukt", "ONBEKEND: mislukt"], phone.Store.Logins);
    }

    [Fact]
    public async Task FindOnLocation_gives_the_items_in_a_bin_at_the_users_location()
    {
        using var phone = Phone.LoggedIn();

        // Only the bin at the user's location is searched, giving one item with one bin content of
        // 4.
        var items = await AppItemCardService.FindOnLocation("PRJ-002");

        var item = Assert.Single(items!);
        Assert.Equal("1001", item.No);
        Assert.Equal(4, Assert.Single(item.ItemBinContents).Quantity);
    }

    [Fact]
    public async Task ReservationService_searches_the_reservations_of_an_item()
    {
        using var phone = new Phone();

        var reservations = await ReservationService.Search("1000");

        Assert.Equal(["Bouwbedrijf De Vries", "Zonnepark Houten", "Installatiebedrijf Bakker"], reservations!.Select(r => r.Customer));
        // An item without reservations gives an empty list, not null.
        Assert.Empty((await ReservationService.Search("1001"))!);
    }

    [Fact]
    public async Task A_single_that_is_not_found_gives_null()
    {
        using var phone = new Phone();

        // A number the API does not know gives null instead of throwing.
        Assert.Null(await WarehouseReceiptService.FindByNo("WO-9999"));
        Assert.Equal("WO-0001", (await WarehouseReceiptService.FindByNo("WO-0001"))!.No);
    }
}

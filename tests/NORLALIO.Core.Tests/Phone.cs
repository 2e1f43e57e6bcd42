using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.StandIn;
using NORLALIO.Api.StandIn;
using NORLALIO.Core.Caches;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NORLALIO.Core.Tests;

/// <summary>
/// The app as the phone runs it: MauiProgram on the MAUI stand-in's device, against the API replacement
/// on a free loopback port with a fresh store from the seed.
/// </summary>
public sealed class Phone : IDisposable
{
    private readonly WebApplication api;

    public Phone()
    {
        // Port 0 lets the system pick a free port. The listener is stopped again so that the API
        // can bind that port.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        var url = $"http://127.0.0.1:{((System.Net.IPEndPoint)listener.LocalEndpoint).Port}/";
        listener.Stop();
        api = ApiServer.Build(["--urls", url]);
        // This is added before StartAsync. A path under Failing gets 500 without reaching the
        // API's handlers.
        api.Use(async (context, next) =>
        {
            if (Failing != null && context.Request.Path.StartsWithSegments(Failing)) context.Response.StatusCode = 500;
            else await next(context);
        });
        api.StartAsync().GetAwaiter().GetResult();
        Store = api.Services.GetRequiredService<Store>();
        // This is set before the app is built below, so it is in place when
        // MauiProgram.CreateMauiApp runs.
        Environment.SetEnvironmentVariable("NORLALIO_API_URL", url);
        // ToMoveCache is a static singleton, so items picked up in an earlier test would otherwise
        // still be there.
        ToMoveCache.Instance.Items.Clear();
        Device = new StandInDevice(MauiProgram.CreateMauiApp(), raw => ScanMessenger.SendScan(new Scan { Raw = raw }));
    }

    public Store Store { get; }

    /// <summary>The API answers a server error to the requests under this path.</summary>
    public string? Failing { get; set; }

    public StandInDevice Device { get; }

    public static Phone LoggedIn(string user = "JAN", string password = "welkom01", string location = "HOOFD")
    {
        var phone = new Phone();
        phone.Device.Type("userNameEntry", user);
        phone.Device.Type("passwordEntry", password);
        phone.Device.Press("Inloggen");
        phone.Answer("Kies een locatie", location);
        phone.See("Dashboard");
        return phone;
    }

    /// <summary>Waits until the screen shows the text.</summary>
    public void See(string text) => Assert.True(Device.WaitFor(text), $"'{text}' not shown on:\n{Device.Show()}");

    /// <summary>Waits for the dialog that shows the text, then answers it.</summary>
    public void Answer(string dialogText, string answer)
    {
        // WaitFor looks at the whole screen, so the text could be on the page itself. The Dialog
        // check makes sure a dialog is really open.
        Assert.True(Device.WaitFor(dialogText) && Device.Dialog != null, $"No dialog '{dialogText}' on:\n{Device.Show()}");
        Device.Answer(answer);
    }

    /// <summary>Opens a page from the dashboard and waits for a text on it.</summary>
    public void Open(string button, string text)
    {
        Device.Press(button);
        See(text);
    }

    /// <summary>
    /// This is for state the screen does not show, such as the store. It polls every 50 ms and
    /// fails after 5 s.
    /// </summary>
    public static void Eventually(Func<bool> condition, string what)
    {
        var until = DateTime.Now.AddSeconds(5);
        while (!condition())
        {
            Assert.True(DateTime.Now < until, "Not reached: " + what);
            Thread.Sleep(50);
        }
    }

    public void Dispose()
    {
        // Settling first lets pending main-thread work finish and report its errors. The error
        // check comes last, so the device and the API are still stopped when it fails.
        Device.Settle(1);
        Device.Dispose();
        api.StopAsync().GetAwaiter().GetResult();
        Assert.Empty(Device.Errors);
    }
}

/*
 * Builds the app with App as its application and the AMProfile mappings, and sets the API base
 * address.
 */
using Microsoft.Extensions.DependencyInjection;
using NORLALIO.Core.Api;
using NORLALIO.Core.Profiles;

namespace NORLALIO.Core;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();
        builder.Services.AddAutoMapper(cfg => cfg.AddProfile<AMProfile>());

        // Relative urls resolve against this, so a base path needs a trailing slash to keep its
        // last segment.
        NorlalioHttpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("NORLALIO_API_URL") ?? "http://127.0.0.1:5080/");

        return builder.Build();
    }
}

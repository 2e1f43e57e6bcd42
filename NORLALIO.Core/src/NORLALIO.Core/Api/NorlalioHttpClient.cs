using System.Net.Http.Json;
using System.Text.Json;

namespace NORLALIO.Core.Api;

/// <summary>
/// JSON over HTTP to the NORLALIO API server. Urls are relative to <see cref="BaseAddress"/>,
/// which MauiProgram sets from the setting NORLALIO_API_URL. A non-success answer gives null.
/// </summary>
public static class NorlalioHttpClient
{
    /// <summary>
    /// One client is shared for the app's lifetime, so every call reuses its connections.
    /// </summary>
    private static readonly HttpClient client = new();
    /// <summary>
    /// Case-insensitive, so camelCase JSON binds to PascalCase properties.
    /// </summary>
    private static readonly JsonSerializerOptions options = new() { PropertyNameCaseInsensitive = true };

    public static Uri BaseAddress { get; set; } = null!;

    public static async Task<T?> GetSingleAsync<T>(string url)
    {
        // The url is resolved against the base under normal Uri rules. A leading slash replaces
        // the base path, and a base without a trailing slash loses its last segment.
        using var response = await client.GetAsync(new Uri(BaseAddress, url));
        return await read<T>(response);
    }

    public static async Task<List<T>?> GetMultipleAsync<T>(string url)
    {
        return await GetSingleAsync<List<T>>(url);
    }

    public static async Task<T?> Post<T>(string url, object? body = null)
    {
        using var response = await client.PostAsJsonAsync(new Uri(BaseAddress, url), body, options);
        return await read<T>(response);
    }

    private static async Task<T?> read<T>(HttpResponseMessage response)
    {
        // Failure returns default. That is null for classes, but 0 or false for value types.
        if (!response.IsSuccessStatusCode)
            return default;

        // A success answer whose body is not JSON throws here instead of returning null.
        return await response.Content.ReadFromJsonAsync<T>(options);
    }
}

// Stand-in for MAUI's secure storage: the values are kept in memory for as long as the app runs.
using System.Collections.Concurrent;

namespace Microsoft.Maui.Storage;

public interface ISecureStorage
{
    Task<string?> GetAsync(string key);
    Task SetAsync(string key, string value);
}

public static class SecureStorage
{
    public static ISecureStorage Default { get; } = new MemoryStorage();

    internal sealed class MemoryStorage : ISecureStorage
    {
        public readonly ConcurrentDictionary<string, string> Values = new();

        public Task<string?> GetAsync(string key) => Task.FromResult(Values.TryGetValue(key, out var v) ? v : null);

        /// <summary>
        /// Unlike MAUI's SecureStorage, this takes a blank key or a null value without throwing.
        /// </summary>
        public Task SetAsync(string key, string value)
        {
            Values[key] = value;
            return Task.CompletedTask;
        }
    }
}

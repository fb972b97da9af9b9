using System.Text.Json;
using Microsoft.JSInterop;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    /// <summary>
    /// The browser's side of JS interop: a local storage that keeps what is written, and a record
    /// of every other call.
    /// </summary>
    public class FakeBrowser : IJSRuntime
    {
        public Dictionary<string, string> LocalStorage { get; } = new Dictionary<string, string>();
        public List<string> Calls { get; } = new List<string>();

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args)
        {
            return InvokeAsync<TValue>(identifier, CancellationToken.None, args);
        }

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args)
        {
            Calls.Add(identifier);
            object result = null;
            switch (identifier)
            {
                case "localStorage.getItem":
                    result = LocalStorage.GetValueOrDefault((string)args[0]);
                    break;
                case "localStorage.setItem":
                    LocalStorage[(string)args[0]] = (string)args[1];
                    break;
                case "localStorage.removeItem":
                    LocalStorage.Remove((string)args[0]);
                    break;
                case "localStorage.clear":
                    LocalStorage.Clear();
                    break;
            }
            return new ValueTask<TValue>(result is TValue value ? value : default);
        }

        /// <summary>
        /// A stored value as the client wrote it (Blazored stores JSON).
        /// </summary>
        public T Stored<T>(string key)
        {
            return LocalStorage.TryGetValue(key, out var json) ? JsonSerializer.Deserialize<T>(json) : default;
        }
    }
}

/*
 * Implements the browser service interface as a thin HTTP proxy. Every method posts a
 * BrowserApiRequest as JSON to a fixed relative path and unwraps the result from a
 * BrowserApiResponse envelope. All calls go through PostAsync, which turns an unsuccessful
 * envelope into an exception and a null result into the type's default. The paths resolve against
 * the HttpClient base address configured in Program.
 */
using System.Text;
using System.Text.Json;
using CyneRex.AI.MCP.Browser.Abstractions.DTOs;
using CyneRex.AI.MCP.Browser.Abstractions.Interfaces;

namespace CyneRex.AI.MCP.Browser.Services;

/// <summary>
/// HTTP client that implements <see cref="IBrowserService"/> by forwarding calls to BrowserService via HTTP.
/// </summary>
public class HttpBrowserServiceClient : IBrowserService
{
    /// <summary>
    /// Used only when reading responses: case-insensitive matching lets camelCase JSON bind to the
    /// PascalCase properties. Requests are serialized with default options and keep their C#
    /// property names.
    /// </summary>
    private static readonly JsonSerializerOptions _jsonOptions = new()
    {
        PropertyNameCaseInsensitive = true
    };
    private readonly HttpClient _httpClient;

    public HttpBrowserServiceClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    // ── Helper ────────────────────────────────────────────────────────────────

    private async Task<T?> PostAsync<T>(string path, BrowserApiRequest? request = null)
    {
        // A null request is replaced by an empty one, so the body is always a JSON object.
        var json = JsonSerializer.Serialize(request ?? new BrowserApiRequest());
        using var content = new StringContent(json, Encoding.UTF8, "application/json");
        using var httpResponse = await _httpClient.PostAsync(path, content);
        // The status code is not consulted. Success depends only on the envelope's Success flag,
        // and a body that is not valid JSON makes Deserialize throw JsonException.
        var raw = await httpResponse.Content.ReadAsStringAsync();

        var response = JsonSerializer.Deserialize<BrowserApiResponse<JsonElement>>(raw, _jsonOptions);
        if (response is null || !response.Success)
            throw new InvalidOperationException(response?.Error ?? "Unknown error from browser service.");

        // A null or absent result gives default(T). That is null for the DTO and string calls, but
        // false for bool and 0 for int, so a missing value looks the same as a real false or 0.
        if (response.Result.ValueKind is JsonValueKind.Undefined or JsonValueKind.Null)
            return default;

        return JsonSerializer.Deserialize<T>(response.Result, _jsonOptions);
    }

    public Task<bool> StartBrowserAsync() =>
        PostAsync<bool>("/api/browser/start");

    public Task<MetadataDto?> GetMetadataAsync() =>
        PostAsync<MetadataDto>("/api/browser/metadata", new BrowserApiRequest());

    public Task<int> NewTabAsync(string tabName) =>
        PostAsync<int>("/api/browser/newtab", new BrowserApiRequest { TabName = tabName });

    public Task<bool> ActivateTabAsync(string tabName) =>
        PostAsync<bool>("/api/browser/activatetab", new BrowserApiRequest { TabName = tabName });

    public Task<bool> CloseTabAsync(string tabName) =>
        PostAsync<bool>("/api/browser/closetab", new BrowserApiRequest { TabName = tabName });

    public Task<List<TabDto>?> GetAllTabsAsync() =>
        PostAsync<List<TabDto>>("/api/browser/tabs", new BrowserApiRequest());

    public Task<bool> NavigateToUrlAsync(int tabId, string url, int timeout) =>
        PostAsync<bool>("/api/browser/navigate", new BrowserApiRequest { TabId = tabId, Url = url, Timeout = timeout });

    public Task<string?> GetDomTextAsync(int tabId, string tagFilter) =>
        PostAsync<string>("/api/browser/domtext", new BrowserApiRequest { TabId = tabId, TagFilter = tagFilter });

    public Task<string?> TakeScreenshotAsync(int tabId) =>
        PostAsync<string>("/api/browser/screenshot", new BrowserApiRequest { TabId = tabId });

    public Task<string?> GetAttributeAsync(int tabId, string xpath, string attributeName) =>
        PostAsync<string>("/api/element/getattribute", new BrowserApiRequest { TabId = tabId, XPath = xpath, AttributeName = attributeName });

    public Task<bool> SetAttributeAsync(int tabId, string xpath, string attributeName, string value) =>
        PostAsync<bool>("/api/element/setattribute", new BrowserApiRequest { TabId = tabId, XPath = xpath, AttributeName = attributeName, AttributeValue = value });

    public Task<bool> RaiseEventAsync(int tabId, string xpath, string eventName) =>
        PostAsync<bool>("/api/element/raiseevent", new BrowserApiRequest { TabId = tabId, XPath = xpath, EventName = eventName });
}

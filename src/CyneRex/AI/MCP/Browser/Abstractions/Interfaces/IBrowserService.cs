/*
 * Declares the browser operations as awaitable calls: starting the browser and reading its
 * metadata, opening, activating, closing and listing tabs by name, and then page and element work
 * addressed by tab id and, for elements, an XPath.
 */
using CyneRex.AI.MCP.Browser.Abstractions.DTOs;

namespace CyneRex.AI.MCP.Browser.Abstractions.Interfaces;

/// <summary>
/// The browser operations the tool classes call; tabId 0 selects the active tab.
/// </summary>
public interface IBrowserService
{
    Task<bool> StartBrowserAsync();

    Task<MetadataDto?> GetMetadataAsync();

    Task<int> NewTabAsync(string tabName);

    Task<bool> ActivateTabAsync(string tabName);

    Task<bool> CloseTabAsync(string tabName);

    Task<List<TabDto>?> GetAllTabsAsync();

    Task<bool> NavigateToUrlAsync(int tabId, string url, int timeout);

    Task<string?> GetDomTextAsync(int tabId, string tagFilter);

    Task<string?> GetAttributeAsync(int tabId, string xpath, string attributeName);

    Task<bool> SetAttributeAsync(int tabId, string xpath, string attributeName, string value);

    Task<bool> RaiseEventAsync(int tabId, string xpath, string eventName);
}

/*
 * Exposes browser-level MCP tools: starting the browser, reading its metadata, and creating,
 * activating, closing and listing tabs. Each tool forwards to the browser service through
 * InvokeAsync with no extra logic. Tabs are addressed by name here, while the page and element
 * tools take the numeric id listed by GetAllTabs.
 */
using System.ComponentModel;
using Microsoft.Extensions.Logging;
using ModelContextProtocol.Server;
using CyneRex.AI.MCP.Browser.Abstractions.DTOs;
using CyneRex.AI.MCP.Browser.Abstractions.Interfaces;
using CyneRex.AI.MCP.Browser.McpTools.Abstraction;

namespace CyneRex.AI.MCP.Browser.McpTools;

[McpServerToolType]
public class InstanceTools : BaseTools
{
    public InstanceTools(IBrowserService browserService, ILogger<InstanceTools> logger)
        : base(browserService, logger) { }

    /// <summary>
    /// Takes no arguments, so the log line shows only the tool name.
    /// </summary>
    [McpServerTool]
    [Description("Starts a browser instance.")]
    public Task<bool> StartBrowser()
        => InvokeAsync(nameof(StartBrowser), () => _browserService.StartBrowserAsync());

    [McpServerTool]
    [Description("Gets metadata information about a browser instance.")]
    public Task<MetadataDto?> GetMetadata()
        => InvokeAsync(nameof(GetMetadata), () => _browserService.GetMetadataAsync());

    /// <summary>
    /// Returns the service's int result. A null or missing result arrives as 0, which the tool
    /// descriptions elsewhere treat as meaning the active tab.
    /// </summary>
    [McpServerTool]
    [Description("Creates a new tab in the browser instance.")]
    public Task<int> NewTab(
        [Description("Name for the new tab.")] string tabName)
        => InvokeAsync(nameof(NewTab), () => _browserService.NewTabAsync(tabName), $"tabName={tabName}");

    [McpServerTool]
    [Description("Activates a tab by name in the browser instance.")]
    public Task<bool> ActivateTab(
        [Description("Name of the tab to activate.")] string tabName)
        => InvokeAsync(nameof(ActivateTab), () => _browserService.ActivateTabAsync(tabName), $"tabName={tabName}");

    [McpServerTool]
    [Description("Closes a tab by name in the browser instance.")]
    public Task<bool> CloseTab(
        [Description("Name of the tab to close.")] string tabName)
        => InvokeAsync(nameof(CloseTab), () => _browserService.CloseTabAsync(tabName), $"tabName={tabName}");

    /// <summary>
    /// Yields null rather than an empty list when the service sends no result.
    /// </summary>
    [McpServerTool]
    [Description("Gets all tabs from the browser instance. Returns tab names and IDs. Use the returned tab ID in all other tools that require a tabId parameter.")]
    public Task<List<TabDto>?> GetAllTabs()
        => InvokeAsync(nameof(GetAllTabs), () => _browserService.GetAllTabsAsync());
}

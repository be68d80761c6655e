/*
 * Exposes two page-level MCP tools: navigating a tab to a URL and reading its DOM text. GetDomText
 * fetches the whole text from the browser service on every call and slices it locally. Pagination
 * is therefore stateless: the caller supplies the offset and each page is cut from a fresh fetch,
 * so the text can shift between pages if the page itself changes. The truncation note gives the
 * model the exact next offset to use.
 */
using System.ComponentModel;
using Microsoft.Extensions.Logging;
using ModelContextProtocol.Server;
using CyneRex.AI.MCP.Browser.Abstractions.Interfaces;
using CyneRex.AI.MCP.Browser.McpTools.Abstraction;

namespace CyneRex.AI.MCP.Browser.McpTools;

[McpServerToolType]
public class TabTools : BaseTools
{
    /// <summary>
    /// Default page size for GetDomText. The parameter description advertises the same figure, so
    /// changing one without the other leaves the model with a wrong figure.
    /// </summary>
    private const int DefaultMaxCharacters = 10000;

    public TabTools(IBrowserService browserService, ILogger<TabTools> logger)
        : base(browserService, logger) { }

    /// <summary>
    /// The timeout is sent to the service in seconds. The 120-second HttpClient limit set in
    /// Program still bounds the whole request.
    /// </summary>
    [McpServerTool]
    [Description(
        "Navigates a tab directly to a URL. " +
        "Use ONLY for opening a page by its address (e.g., a homepage or a direct link). " +
        "Do NOT use this to perform searches or submit forms — " +
        "instead locate the search input with GetDomText, type into it using SetAttribute('value') " +
        "followed by RaiseEvent('input') and RaiseEvent('change'), then click the submit button via RaiseEvent('click')."
    )]
    public Task<bool> NavigateToUrl(
        [Description("ID of the tab to navigate. Pass 0 to target the currently active tab (recommended for single-tab flows); otherwise use a tabId returned by GetAllTabs.")] int tabId,
        [Description("URL to navigate to.")] string url,
        [Description("Navigation timeout in seconds.")] int timeout = 5)
        => InvokeAsync(nameof(NavigateToUrl), () => _browserService.NavigateToUrlAsync(tabId, url, timeout),
            $"tabId={tabId}, url={url}, timeout={timeout}");

    [McpServerTool]
    [Description(
        "Gets the DOM text content of a tab, optionally filtered by HTML tags. " +
        "Always use tag filter so that only relevant elements are included. " +
        "Use this to inspect the page structure and discover XPath selectors for inputs, buttons, links, and forms " +
        "before interacting with them. " +
        "To find interactive elements quickly, filter by relevant tags such as 'input;textarea;button;form;a'. " +
        "The result is paginated — if it is truncated, increase startIndex by the returned chunk length to fetch the next portion."
    )]
    public async Task<string?> GetDomText(
        [Description("ID of the tab. Pass 0 to target the currently active tab (recommended for single-tab flows); otherwise use a tabId returned by GetAllTabs.")] int tabId,
        [Description("Semicolon-separated list of HTML tags to filter (e.g., 'input;button;form'). Leave empty for full DOM.")] string tagFilter = "",
        [Description("Character offset to start reading from. Use 0 for the beginning. Increase to paginate through large DOM content.")] int startIndex = 0,
        [Description("Maximum number of characters to return. Defaults to 10000. Lower this value if you encounter token limit errors.")] int maxCharacters = DefaultMaxCharacters)
    {
        // Example with 25000 characters, startIndex 0 and maxCharacters 10000. The 25000 remaining
        // exceed 10000, so characters 0 to 9999 are returned with nextIndex 10000 and 15000
        // remaining. A call with 10000 does the same and reports nextIndex 20000 with 5000
        // remaining. A call with 20000 returns the last 5000 characters with no note, and a call
        // with 25000 gets the end marker.
        return await InvokeAsync(nameof(GetDomText), async () =>
        {
            // A null result from the service is treated as empty text, which always takes the
            // end-of-content branch below.
            var fullText = await _browserService.GetDomTextAsync(tabId, tagFilter).ConfigureAwait(false) ?? "";
            // An offset at or past the end, or no text at all, gives a fixed marker string instead
            // of an empty result, so the model knows to stop.
            if (startIndex >= fullText.Length)
                return "[No more content. The DOM text has been fully read.]";
            var totalRemaining = fullText.Length - startIndex;
            // When the rest fits, it is returned bare with no trailing note, so a reply without a
            // TRUNCATED note is the last page.
            if (totalRemaining <= maxCharacters)
                return fullText[startIndex..];
            var chunk = fullText.Substring(startIndex, maxCharacters);
            var nextIndex = startIndex + maxCharacters;
            var remaining = fullText.Length - nextIndex;
            return $"{chunk}\n\n[TRUNCATED — {remaining} characters remaining. " +
                   $"Call GetDomText again with startIndex={nextIndex} to continue, " +
                   $"or use a more specific tagFilter to reduce the output size.]";
        }, $"tabId={tabId}, tagFilter={tagFilter}, startIndex={startIndex}, maxCharacters={maxCharacters}");
    }

}

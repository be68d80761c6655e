/*
 * Loads the form page with tabId 0 and checks GetDomText's output with and without a tag filter,
 * and its paging by start index and length.
 */
using Xunit;

namespace CyneRex.AI.MCP.Browser.Tests;

/// <summary>
/// Jobs 7 and 8, and the paging that GetDomText does on the service's text.
/// </summary>
[Collection("browser")]
public class TabToolsTests(BrowserServiceFixture browser)
{
    [Fact]
    public async Task NavigateToUrl_OpensThePageInTheActiveTab()
    {
        Assert.True(await browser.Tabs.NavigateToUrl(0, browser.PageUrl));
        Assert.Contains("<form", await browser.Tabs.GetDomText(0));
    }

    [Fact]
    public async Task GetDomText_GivesTheFilteredTagsInDocumentOrder()
    {
        await browser.Tabs.NavigateToUrl(0, browser.PageUrl);
        // Tags are separated by semicolons and each matching element's markup is one line, so two
        // lines mean just the input and the button.
        var lines = (await browser.Tabs.GetDomText(0, "input;button"))!.Split('\n');
        Assert.Equal(2, lines.Length);
        Assert.StartsWith("<input", lines[0]);
        Assert.StartsWith("<button", lines[1]);
    }

    [Fact]
    public async Task GetDomText_PagesTheText()
    {
        await browser.Tabs.NavigateToUrl(0, browser.PageUrl);
        var full = (await browser.Tabs.GetDomText(0, "input;button"))!;

        Assert.StartsWith("[No more content.", await browser.Tabs.GetDomText(0, "input;button", full.Length));
        Assert.Equal(full[^5..], await browser.Tabs.GetDomText(0, "input;button", full.Length - 5, 10));
        // Start 10 with length 10 gives characters 10 to 19 and a note naming what is left,
        // full.Length - 20, and the next start, 20.
        Assert.Equal(full[10..20] + $"\n\n[TRUNCATED — {full.Length - 20} characters remaining. " +
                     "Call GetDomText again with startIndex=20 to continue, " +
                     "or use a more specific tagFilter to reduce the output size.]",
            await browser.Tabs.GetDomText(0, "input;button", 10, 10));
    }
}

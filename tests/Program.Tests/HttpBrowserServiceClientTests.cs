/*
 * Calls the client and tools against the live service to check the screenshot bytes and the
 * exceptions that failed requests turn into.
 */
using Xunit;

namespace CyneRex.AI.MCP.Browser.Tests;

/// <summary>
/// Job 12, the client's screenshot call, and how the service's failures reach a tool's caller.
/// </summary>
[Collection("browser")]
public class HttpBrowserServiceClientTests(BrowserServiceFixture browser)
{
    [Fact]
    public async Task TakeScreenshotAsync_GivesPngBytes()
    {
        await browser.Tabs.NavigateToUrl(0, browser.PageUrl);
        var png = Convert.FromBase64String((await browser.Client.TakeScreenshotAsync(0))!);
        // Every PNG file begins with the byte 0x89 and the letters PNG, so the decoded base64 must
        // start that way.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
    }

    [Fact]
    public async Task ServiceFailures_ReachTheCallerAsInvalidOperationException()
    {
        await browser.Tabs.NavigateToUrl(0, browser.PageUrl);
        var noTab = await Assert.ThrowsAsync<InvalidOperationException>(() => browser.Instance.ActivateTab("no such tab"));
        Assert.Contains("no such tab", noTab.Message);
        // An XPath that matches no element fails too, and the message names the XPath.
        var noElement = await Assert.ThrowsAsync<InvalidOperationException>(() => browser.Elements.GetAttribute(0, "//table", "id"));
        Assert.Contains("//table", noElement.Message);
    }
}

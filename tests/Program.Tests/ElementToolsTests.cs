/*
 * Runs the element tools on the form page, reloading it in the active tab, tabId 0, at the start
 * of each test.
 */
using Xunit;

namespace CyneRex.AI.MCP.Browser.Tests;

/// <summary>
/// Jobs 9-11 on the form page: reading, typing and events that the page's own script sees.
/// </summary>
[Collection("browser")]
public class ElementToolsTests(BrowserServiceFixture browser)
{
    [Fact]
    public async Task GetAttribute_GivesTheAttributeOrNull()
    {
        await browser.Tabs.NavigateToUrl(0, browser.PageUrl);
        Assert.Equal("search", await browser.Elements.GetAttribute(0, "//input", "data-role"));
        // An attribute the element lacks must come back as null, not as an empty string.
        Assert.Null(await browser.Elements.GetAttribute(0, "//input", "data-none"));
    }

    [Fact]
    public async Task SetAttribute_TypesIntoTheField()
    {
        await browser.Tabs.NavigateToUrl(0, browser.PageUrl);
        Assert.True(await browser.Elements.SetAttribute(0, "//input", "value", "typed"));
        Assert.Equal("typed", await browser.Elements.GetAttribute(0, "//input", "value"));
    }

    [Fact]
    public async Task RaiseEvent_ReachesThePageScript()
    {
        await browser.Tabs.NavigateToUrl(0, browser.PageUrl);
        await browser.Elements.SetAttribute(0, "//input", "value", "hello");
        // Setting value fires no input event, so one is raised to run the page's oninput; the
        // click then submits the form, whose handler writes #sent.
        Assert.True(await browser.Elements.RaiseEvent(0, "//input", "input"));
        Assert.True(await browser.Elements.RaiseEvent(0, "//button", "click"));
        Assert.Equal("hello", await browser.Elements.GetAttribute(0, "//p[@id='echo']", "textContent"));
        Assert.Equal("sent hello", await browser.Elements.GetAttribute(0, "//p[@id='sent']", "textContent"));
    }
}

/*
 * Checks starting the browser and opening, activating, closing and listing named tabs; since all
 * tests share the fixture's browser, each closes the tabs it opens.
 */
using Xunit;

namespace CyneRex.AI.MCP.Browser.Tests;

/// <summary>
/// Jobs 1-6: the browser and its tabs by name.
/// </summary>
[Collection("browser")]
public class InstanceToolsTests(BrowserServiceFixture browser)
{
    [Fact]
    public async Task StartBrowser_GivesTrueAndAMainTab()
    {
        // The fixture has already started the browser, so a second start must still give true and
        // keep the main tab.
        Assert.True(await browser.Instance.StartBrowser());
        Assert.Contains(await browser.Instance.GetAllTabs() ?? [], t => t.Name == "main");
    }

    [Fact]
    public async Task GetMetadata_GivesTheBrowserVersionAndTabCount()
    {
        var metadata = await browser.Instance.GetMetadata();
        Assert.Contains("Chrome", metadata?.Version);
        Assert.Equal((await browser.Instance.GetAllTabs())?.Count, metadata?.TabCount);
    }

    [Fact]
    public async Task NewTab_GivesTheIdOfANewActiveTab()
    {
        var id = await browser.Instance.NewTab("fresh");
        // The tab is addressed by its id here, then read with tabId 0, which passes only if the
        // new tab is the active one.
        await browser.Tabs.NavigateToUrl(id, browser.PageUrl);
        Assert.Contains("<input", await browser.Tabs.GetDomText(0, "input"));
        await browser.Instance.CloseTab("fresh");
    }

    [Fact]
    public async Task ActivateTab_MakesTheNamedTabTheActiveOne()
    {
        await browser.Instance.NewTab("form");
        await browser.Tabs.NavigateToUrl(0, browser.PageUrl);
        await browser.Instance.NewTab("blank");
        // Opening blank made it active, so the form page is read only if ActivateTab switched back
        // to form.
        Assert.True(await browser.Instance.ActivateTab("form"));
        Assert.Contains("<input", await browser.Tabs.GetDomText(0, "input"));
        await browser.Instance.CloseTab("form");
        await browser.Instance.CloseTab("blank");
    }

    [Fact]
    public async Task CloseTab_RemovesTheTabAndLeavesAnotherActive()
    {
        await browser.Instance.NewTab("gone");
        Assert.True(await browser.Instance.CloseTab("gone"));
        Assert.DoesNotContain(await browser.Instance.GetAllTabs() ?? [], t => t.Name == "gone");
        // Closing the active tab must leave another tab active, or a call with tabId 0 would fail.
        Assert.True(await browser.Tabs.NavigateToUrl(0, browser.PageUrl));
    }

    [Fact]
    public async Task GetAllTabs_ListsNamesAndIds()
    {
        var id = await browser.Instance.NewTab("listed");
        var tabs = await browser.Instance.GetAllTabs();
        Assert.Contains(tabs ?? [], t => t.Id == id && t.Name == "listed");
        Assert.Contains(tabs ?? [], t => t.Id != id && t.Name == "main");
        await browser.Instance.CloseTab("listed");
    }
}

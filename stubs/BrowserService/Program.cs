// Stand-in for the BrowserService, the separate program that drives a real browser for the MCP
// server; it is not part of the product. It serves the endpoints that HttpBrowserServiceClient
// calls and hands the work to Debian's Chromium, headless, through PuppeteerSharp.
using CyneRex.AI.MCP.Browser.Abstractions.DTOs;
using PuppeteerSharp;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://localhost:7891");
var chromiumPath = builder.Configuration["Chromium:Path"] ?? "/usr/bin/chromium";
var app = builder.Build();

// One request at a time works on the browser and the tab table.
var gate = new SemaphoreSlim(1);
IBrowser? browser = null;
var tabs = new Dictionary<int, (string Name, IPage Page)>();
int activeId = 0, lastId = 0;
app.Lifetime.ApplicationStopping.Register(() => browser?.CloseAsync().Wait());

IBrowser Started() => browser ?? throw new InvalidOperationException("The browser is not started.");

IPage PageOf(int tabId)
{
    Started();
    var id = tabId == 0 ? activeId : tabId;
    return tabs.TryGetValue(id, out var tab) ? tab.Page : throw new InvalidOperationException($"No tab has the id {id}.");
}

int IdOf(string? tabName)
{
    Started();
    foreach (var (id, tab) in tabs)
        if (tab.Name == tabName)
            return id;
    throw new InvalidOperationException($"No tab is named '{tabName}'.");
}

async Task<IElementHandle> ElementAt(BrowserApiRequest request) =>
    await PageOf(request.TabId).QuerySelectorAsync("xpath/" + request.XPath)
        ?? throw new InvalidOperationException($"No element matches the XPath '{request.XPath}'.");

void Post(string path, Func<BrowserApiRequest, Task<object?>> action) =>
    app.MapPost(path, async (BrowserApiRequest request) =>
    {
        await gate.WaitAsync();
        try
        {
            return new BrowserApiResponse<object?> { Success = true, Result = await action(request) };
        }
        catch (Exception ex)
        {
            return new BrowserApiResponse<object?> { Error = ex.Message };
        }
        finally
        {
            gate.Release();
        }
    });

Post("/api/browser/start", async _ =>
{
    if (browser is null)
    {
        browser = await Puppeteer.LaunchAsync(new LaunchOptions
        {
            ExecutablePath = chromiumPath,
            Headless = true,
            Args = ["--no-sandbox", "--disable-gpu", "--no-first-run", "--disable-background-networking",
                "--disable-component-update", "--disable-sync"],
        });
        activeId = ++lastId;
        tabs[activeId] = ("main", (await browser.PagesAsync())[0]);
    }
    return true;
});

Post("/api/browser/metadata", async _ =>
    new MetadataDto { Version = await Started().GetVersionAsync(), TabCount = tabs.Count });

Post("/api/browser/newtab", async request =>
{
    var page = await Started().NewPageAsync();
    activeId = ++lastId;
    tabs[activeId] = (request.TabName ?? "", page);
    return activeId;
});

Post("/api/browser/activatetab", async request =>
{
    var id = IdOf(request.TabName);
    await tabs[id].Page.BringToFrontAsync();
    activeId = id;
    return true;
});

Post("/api/browser/closetab", async request =>
{
    var id = IdOf(request.TabName);
    await tabs[id].Page.CloseAsync();
    tabs.Remove(id);
    if (activeId == id)
        activeId = tabs.Keys.LastOrDefault();
    return true;
});

Post("/api/browser/tabs", _ =>
    Task.FromResult<object?>(tabs.Select(t => new TabDto { Id = t.Key, Name = t.Value.Name }).ToList()));

Post("/api/browser/navigate", async request =>
{
    await PageOf(request.TabId).GoToAsync(request.Url, request.Timeout * 1000);
    return true;
});

// With no filter the whole document; else each element whose tag is listed, in document order.
Post("/api/browser/domtext", async request =>
    string.IsNullOrEmpty(request.TagFilter)
        ? await PageOf(request.TabId).EvaluateExpressionAsync<string>("document.documentElement.outerHTML")
        : await PageOf(request.TabId).EvaluateFunctionAsync<string>(
            """
            filter => {
                const tags = filter.toLowerCase().split(';').map(t => t.trim());
                return [...document.querySelectorAll('*')].filter(e => tags.includes(e.localName))
                    .map(e => e.outerHTML).join('\n');
            }
            """, request.TagFilter));

Post("/api/browser/screenshot", async request => await PageOf(request.TabId).ScreenshotBase64Async());

// A live property (value, checked) gives the current state; otherwise the attribute.
Post("/api/element/getattribute", async request =>
{
    await using var element = await ElementAt(request);
    return await element.EvaluateFunctionAsync<string?>(
        "(e, name) => name in e ? (e[name] == null ? null : String(e[name])) : e.getAttribute(name)",
        request.AttributeName);
});

Post("/api/element/setattribute", async request =>
{
    await using var element = await ElementAt(request);
    await element.EvaluateFunctionAsync(
        "(e, name, value) => { if (name in e) e[name] = value; else e.setAttribute(name, value); }",
        request.AttributeName, request.AttributeValue);
    return true;
});

Post("/api/element/raiseevent", async request =>
{
    await using var element = await ElementAt(request);
    await element.EvaluateFunctionAsync(
        """
        (e, name) => {
            if (name === 'click') e.click();
            else if (name === 'focus') e.focus();
            else if (name === 'submit' && e instanceof HTMLFormElement) e.requestSubmit();
            else if (name === 'keydown' || name === 'keyup')
                e.dispatchEvent(new KeyboardEvent(name, { key: 'Enter', bubbles: true }));
            else e.dispatchEvent(new Event(name, { bubbles: true }));
        }
        """, request.EventName);
    return true;
});

app.Run();

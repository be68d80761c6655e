using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.Logging.Abstractions;
using CyneRex.AI.MCP.Browser.McpTools;
using CyneRex.AI.MCP.Browser.Services;
using Xunit;

namespace CyneRex.AI.MCP.Browser.Tests;

/// <summary>
/// Starts the stand-in BrowserService on a free port of 127.0.0.1, joins the tool classes to it as
/// Program.cs does, starts the browser and writes the form page the tests open.
/// </summary>
public sealed class BrowserServiceFixture : IAsyncLifetime
{
    private readonly string _folder = Directory.CreateTempSubdirectory("browser-tests").FullName;
    private Process? _service;

    public HttpBrowserServiceClient Client { get; private set; } = null!;
    public InstanceTools Instance { get; private set; } = null!;
    public TabTools Tabs { get; private set; } = null!;
    public ElementTools Elements { get; private set; } = null!;
    public string PageUrl { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        // Port 0 makes the OS choose a free port; the listener is stopped so the service can bind
        // that port itself.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        // Climbs from the test binaries to the folder holding Program.slnx, where the stubs folder
        // is found.
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Program.slnx")))
            root = Path.GetDirectoryName(root)!;
        // After --, the arguments become the stub's configuration: urls sets its address and the
        // log level quiets its console.
        _service = Process.Start("dotnet", ["run", "--project", Path.Combine(root, "stubs", "BrowserService"), "--",
            "--urls", $"http://127.0.0.1:{port}", "--Logging:LogLevel:Default", "Warning"]);

        var http = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}"), Timeout = TimeSpan.FromSeconds(120) };
        Client = new HttpBrowserServiceClient(http);
        Instance = new InstanceTools(Client, NullLogger<InstanceTools>.Instance);
        Tabs = new TabTools(Client, NullLogger<TabTools>.Instance);
        Elements = new ElementTools(Client, NullLogger<ElementTools>.Instance);

        // Polls every 500 ms while dotnet run builds and starts the stub; once two minutes pass or
        // the process exits, the HttpRequestException is no longer caught and setup fails.
        for (var deadline = DateTime.UtcNow.AddMinutes(2); ; await Task.Delay(500))
        {
            try
            {
                await Client.GetAllTabsAsync();
                break;
            }
            catch (HttpRequestException) when (DateTime.UtcNow < deadline && !_service.HasExited)
            {
            }
        }
        await Instance.StartBrowser();

        var page = Path.Combine(_folder, "form.html");
        // The oninput handler copies the field into #echo, and the submit handler, with navigation
        // prevented, writes 'sent ' and the field into #sent.
        File.WriteAllText(page, """
            <html><body>
            <form onsubmit="event.preventDefault(); document.getElementById('sent').textContent = 'sent ' + this.q.value">
            <input name="q" data-role="search" oninput="document.getElementById('echo').textContent = this.value">
            <button type="submit">Go</button>
            </form>
            <p id="echo"></p><p id="sent"></p>
            </body></html>
            """);
        PageUrl = new Uri(page).AbsoluteUri;
    }

    public Task DisposeAsync()
    {
        // Killing the whole tree also stops the app that dotnet run started as its child.
        _service?.Kill(entireProcessTree: true);
        Directory.Delete(_folder, recursive: true);
        return Task.CompletedTask;
    }
}

/// <summary>
/// The tests share one service and browser, so they run one after another.
/// </summary>
[CollectionDefinition("browser")]
public class BrowserCollection : ICollectionFixture<BrowserServiceFixture>;

/*
 * Builds a web host that serves an MCP endpoint over HTTP and answers each tool call by forwarding
 * it to a separate browser service. The target URL comes from the McpService:BaseUrl setting and
 * falls back to localhost on port 7891 when unset.
 */
using System.Net.Http;
using CyneRex.AI.MCP.Browser.Abstractions.Interfaces;
using CyneRex.AI.MCP.Browser.McpTools;
using CyneRex.AI.MCP.Browser.Services;

internal class Program
{
    private static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);

        string mcpServiceBaseUrl = builder.Configuration["McpService:BaseUrl"] ?? "http://localhost:7891";

        // HTTP client pointing to BrowserService
        builder.Services.AddSingleton(_ => new HttpClient
        {
            BaseAddress = new Uri(mcpServiceBaseUrl),
            Timeout = TimeSpan.FromSeconds(120),
        });

        // IBrowserService proxy
        builder.Services.AddSingleton<IBrowserService, HttpBrowserServiceClient>();

        // MCP Server
        builder.Services.AddMcpServer()
            .WithHttpTransport()
            .WithTools<InstanceTools>()
            .WithTools<TabTools>()
            .WithTools<ElementTools>();

        var app = builder.Build();
        // Exposes the registered MCP server's endpoints on the app before Run starts listening.
        app.MapMcp();
        app.Run();
    }
}

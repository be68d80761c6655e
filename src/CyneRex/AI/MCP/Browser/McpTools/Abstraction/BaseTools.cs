/*
 * Shared base for the MCP tool classes. It holds the browser service and logger that each subclass
 * passes in, and wraps every tool call so that its start, its duration, the length of its result
 * and any failure are logged.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using CyneRex.AI.MCP.Browser.Abstractions.Interfaces;

namespace CyneRex.AI.MCP.Browser.McpTools.Abstraction;

public abstract class BaseTools
{
    protected readonly IBrowserService _browserService;
    protected readonly ILogger _logger;

    protected BaseTools(IBrowserService browserService, ILogger logger)
    {
        _browserService = browserService;
        _logger = logger;
    }

    /// <summary>
    /// Logs the call and awaits the action. It then logs the elapsed time and the length of the
    /// result's ToString, which is 0 for a null result. On failure it logs the exception with the
    /// elapsed time and rethrows it unchanged, so the MCP caller still gets the original error.
    /// </summary>
    protected async Task<T> InvokeAsync<T>(string toolName, Func<Task<T>> action, string? parameters = null)
    {
        _logger.LogInformation("[McpTool] {ToolName} invoked{Params}", toolName, parameters != null ? " with: " + parameters : "");
        var sw = Stopwatch.StartNew();
        try
        {
            var result = await action().ConfigureAwait(false);
            sw.Stop();
            var resultStr = result?.ToString();
            var size = resultStr?.Length ?? 0;
            _logger.LogInformation("[McpTool] {ToolName} completed in {ElapsedMs}ms, result size: {ResultSize} chars",
                toolName, sw.ElapsedMilliseconds, size);
            return result;
        }
        catch (Exception ex)
        {
            sw.Stop();
            _logger.LogError(ex, "[McpTool] {ToolName} FAILED after {ElapsedMs}ms", toolName, sw.ElapsedMilliseconds);
            throw;
        }
    }
}

namespace CyneRex.AI.MCP.Browser.Abstractions.DTOs;

/// <summary>
/// The BrowserService's answer: the Result on success, else Success false and the Error text.
/// </summary>
public class BrowserApiResponse<T>
{
    public bool Success { get; set; }
    public string? Error { get; set; }
    public T? Result { get; set; }
}

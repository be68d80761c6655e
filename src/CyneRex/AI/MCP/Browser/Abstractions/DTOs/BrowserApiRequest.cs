namespace CyneRex.AI.MCP.Browser.Abstractions.DTOs;

/// <summary>
/// The JSON body of every BrowserService call; each endpoint reads only the fields it needs.
/// </summary>
public class BrowserApiRequest
{
    public int TabId { get; set; }
    public string? TabName { get; set; }
    public string? Url { get; set; }
    public int Timeout { get; set; }
    public string? TagFilter { get; set; }
    public string? XPath { get; set; }
    public string? AttributeName { get; set; }
    public string? AttributeValue { get; set; }
    public string? EventName { get; set; }
}

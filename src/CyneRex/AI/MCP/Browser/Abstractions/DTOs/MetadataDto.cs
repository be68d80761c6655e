namespace CyneRex.AI.MCP.Browser.Abstractions.DTOs;

/// <summary>
/// Describes the running browser: the product and version it reports, and its open tabs.
/// </summary>
public class MetadataDto
{
    public string? Version { get; set; }
    public int TabCount { get; set; }
}

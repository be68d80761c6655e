namespace CyneRex.AI.MCP.Browser.Abstractions.DTOs;

/// <summary>
/// An open tab: the id the tabId parameters take, and the name it was opened under.
/// </summary>
public class TabDto
{
    public int Id { get; set; }
    public string? Name { get; set; }
}

/*
 * Exposes three MCP tools that act on an element found by XPath in a tab: reading an attribute,
 * writing an attribute and firing a DOM event. Each method passes its arguments straight to the
 * browser service through InvokeAsync and adds a parameter string for the log. The Description
 * texts are what the model reads. Together they set out the sequence focus, set value, input,
 * change, then click or submit, but the code itself does not enforce that order. A tabId of 0 is
 * passed through unchanged.
 */
using System.ComponentModel;
using Microsoft.Extensions.Logging;
using ModelContextProtocol.Server;
using CyneRex.AI.MCP.Browser.Abstractions.Interfaces;
using CyneRex.AI.MCP.Browser.McpTools.Abstraction;

namespace CyneRex.AI.MCP.Browser.McpTools;

/// <summary>
/// This marker lets the class be picked up as a tool container. Program registers it with
/// WithTools&lt;ElementTools&gt;().
/// </summary>
[McpServerToolType]
public class ElementTools : BaseTools
{
    /// <summary>
    /// The typed logger is handed to the base as a plain ILogger, so log entries carry the
    /// ElementTools category.
    /// </summary>
    public ElementTools(IBrowserService browserService, ILogger<ElementTools> logger)
        : base(browserService, logger) { }

    /// <summary>
    /// Returns null when the browser service sends no result, because PostAsync yields default for
    /// a null or missing result.
    /// </summary>
    [McpServerTool]
    [Description(
        "Gets the value of an element's attribute using XPath. " +
        "Use this to read current input values ('value'), checkbox state ('checked'), " +
        "href of links, or any other DOM attribute before deciding how to interact with the element."
    )]
    public Task<string?> GetAttribute(
        [Description("ID of the tab containing the element. Pass 0 to target the currently active tab (recommended for single-tab flows); otherwise use a tabId returned by GetAllTabs.")] int tabId,
        [Description("XPath expression to locate the element.")] string xpath,
        [Description("Name of the attribute to retrieve.")] string attributeName)
        => InvokeAsync(nameof(GetAttribute), () => _browserService.GetAttributeAsync(tabId, xpath, attributeName),
            $"tabId={tabId}, xpath={xpath}, attr={attributeName}");

    /// <summary>
    /// The description pairs this tool with RaiseEvent because changing a value from script does
    /// not by itself fire the page's input or change handlers. A missing result from the service
    /// arrives as false.
    /// </summary>
    [McpServerTool]
    [Description(
        "Sets the value of an element's attribute using XPath. " +
        "To type text into an input or textarea, set the 'value' attribute with the desired text, " +
        "then raise 'input' and 'change' events using RaiseEvent so the page registers the change. " +
        "This is the correct way to fill in search boxes and form fields — " +
        "do not use NavigateToUrl for that purpose."
    )]
    public Task<bool> SetAttribute(
        [Description("ID of the tab containing the element. Pass 0 to target the currently active tab (recommended for single-tab flows); otherwise use a tabId returned by GetAllTabs.")] int tabId,
        [Description("XPath expression to locate the element.")] string xpath,
        [Description("Name of the attribute to set. Use 'value' to type text into an input or textarea.")] string attributeName,
        [Description("Value to set for the attribute. For 'value', this is the text to type into the field.")] string attributeValue)
        => InvokeAsync(nameof(SetAttribute), () => _browserService.SetAttributeAsync(tabId, xpath, attributeName, attributeValue),
            $"tabId={tabId}, xpath={xpath}, attr={attributeName}, value={attributeValue}");

    /// <summary>
    /// The event name is forwarded as given. Nothing here checks it against the values listed in
    /// the description.
    /// </summary>
    [McpServerTool]
    [Description(
        "Triggers a DOM event on an element using XPath. " +
        "Use this to simulate user interactions. " +
        "To type into a field and submit: " +
        "(1) RaiseEvent 'focus' on the input, " +
        "(2) SetAttribute 'value' with the text, " +
        "(3) RaiseEvent 'input', " +
        "(4) RaiseEvent 'change', " +
        "(5) RaiseEvent 'click' on the submit button or RaiseEvent 'submit' on the form element. " +
        "To simulate pressing Enter, raise 'keydown' then 'keyup'. " +
        "Always follow typing with 'input' and 'change' events so the page reacts correctly."
    )]
    public Task<bool> RaiseEvent(
        [Description("ID of the tab containing the element. Pass 0 to target the currently active tab (recommended for single-tab flows); otherwise use a tabId returned by GetAllTabs.")] int tabId,
        [Description("XPath expression to locate the element.")] string xpath,
        [Description("Name of the event to trigger. Common values: 'focus' (before typing), 'input' and 'change' (after setting value), 'click' (buttons/links), 'submit' (form element), 'keydown'/'keyup' (keyboard simulation).")] string eventName)
        => InvokeAsync(nameof(RaiseEvent), () => _browserService.RaiseEventAsync(tabId, xpath, eventName),
            $"tabId={tabId}, xpath={xpath}, event={eventName}");
}

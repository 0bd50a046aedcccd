/*
 * Renders a styled link, or a disabled button in its place, using the class string and forwarded
 * attributes from BaseButton. The disabled branch drops Link and any extra attributes, so a
 * disabled anchor cannot navigate or fire handlers passed in by the caller.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Elements;

/// <summary>
/// Anchor formatted like any other button
/// </summary>
public class Anchor: BaseButton
{
    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// URL to navigate to
    /// </summary>
    [Parameter]
    public string Link { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Contains matches both "disabled" and "disabled_link", so either variant renders as a
        // button.
        if (ButtonType.Contains("disabled"))
        {
            __builder.OpenElement(0, "button");
            __builder.AddAttribute(1, "class", Classes);
            __builder.AddAttribute(2, "disabled");
            __builder.AddContent(3, ChildContent);
            __builder.CloseElement();
        }
        else
        {
            __builder.OpenElement(4, "a");
            __builder.AddAttribute(5, "href", Link);
            __builder.AddAttribute(6, "class", Classes);
            __builder.AddMultipleAttributes(7, AdditionalAttributes);
            __builder.AddContent(8, ChildContent);
            __builder.CloseElement();
        }
    }
}

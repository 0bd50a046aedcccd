/*
 * Renders a button styled by BaseButton, and a disabled button without forwarded attributes for
 * any type containing "disabled".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Elements;

/// <summary>
/// Classic button tag
/// </summary>
public class Button : BaseButton
{
    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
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
            __builder.OpenElement(4, "button");
            // Only "submit" makes a form-submitting button; every other enabled type uses
            // "button", so it won't submit a surrounding form.
            __builder.AddAttribute(5, "type", ButtonType == "submit" ? "submit" : "button");
            __builder.AddAttribute(6, "class", Classes);
            // Attributes added after type and class take precedence on a name clash, so a caller's
            // class replaces Classes.
            __builder.AddMultipleAttributes(7, AdditionalAttributes);
            __builder.AddContent(8, ChildContent);
            __builder.CloseElement();
        }
    }
}

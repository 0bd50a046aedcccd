/*
 * Renders a styled button with an optional image, an icon before or after the text, and an
 * open_in_new marker when External is set. Any attributes the caller passes that match no
 * parameter, such as click handlers, are copied onto the button. The component has no link of its
 * own; behaviour comes only from those copied attributes.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
namespace BraneTec.Shared.Web.Common.Components.Header;

public class NavigationButton : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "button");
        // The captured attributes are added before class, so the component's own class value
        // replaces any "class" the caller passes in.
        __builder.AddMultipleAttributes(1, AdditionalAttributes);
        // Color is appended to the fixed class list, for example "ac-text-body" unless the caller
        // overrides it.
        __builder.AddAttribute(2, "class", "ac-py-1 ac-px-4 hover:ac-bg-branetec-accent ac-rounded-lg hover:ac-shadow ac-duration-100 ac-inline-flex ac-items-center ac-gap-1 ac-h-8 " + Color);
        // The image appears before any icon and the text whenever Image is non-empty.
        if (Image != "")
        {
            __builder.OpenElement(3, "img");
            __builder.AddAttribute(4, "src", Image);
            __builder.AddAttribute(5, "class", "ac-h-6");
            __builder.CloseElement();
        }
        // Only "before" and "after" place the icon. Any other IconPosition value hides it even
        // when Icon is set.
        if (Icon != "" && IconPosition == "before")
        {
            __builder.OpenElement(6, "span");
            __builder.AddAttribute(7, "class", "material-symbols-rounded");
            __builder.AddContent(8, Icon);
            __builder.CloseElement();
        }
        __builder.AddContent(9, Text);
        if (Icon != "" && IconPosition == "after")
        {
            __builder.OpenElement(10, "span");
            __builder.AddAttribute(11, "class", "material-symbols-rounded");
            __builder.AddContent(12, Icon);
            __builder.CloseElement();
        }
        // External only adds the marker icon; no navigation or target behaviour is attached here.
        if (External)
        {
            __builder.AddMarkupContent(13, "<span class=\"material-symbols-rounded\" style=\"font-size: 1em !important;\">open_in_new</span>");
        }
        __builder.CloseElement();
    }
    [Parameter] public bool External { get; set; } = false;
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; } = new();
    [Inject] private NavigationManager NavManager { get; set; }
    [Parameter] public string Text { get; set; } = "";
    [Parameter] public string Color { get; set; } = "ac-text-body";
    [Parameter] public string Image { get; set; } = "";
    [Parameter] public string Icon { get; set; } = "";
    [Parameter] public string IconPosition { get; set; } = "before";
}

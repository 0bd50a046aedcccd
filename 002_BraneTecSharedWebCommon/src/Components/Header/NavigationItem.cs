/*
 * Renders a styled link with an optional image, an icon before or after the text, and an
 * open_in_new marker when External is set. The markup matches NavigationButton except that the
 * element is an anchor whose href comes from Link.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
namespace BraneTec.Shared.Web.Common.Components.Header;

public class NavigationItem : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "a");
        // Link defaults to "#", so an item without a link points at the current page.
        __builder.AddAttribute(1, "href", Link);
        __builder.AddAttribute(2, "class", "ac-py-1 ac-px-4 hover:ac-bg-branetec-accent ac-rounded-lg hover:ac-shadow ac-duration-100 ac-inline-flex ac-items-center ac-gap-1 ac-h-8 " + Color);
        if (Image != "")
        {
            __builder.OpenElement(3, "img");
            __builder.AddAttribute(4, "src", Image);
            __builder.AddAttribute(5, "class", "ac-h-6");
            __builder.CloseElement();
        }
        // The icon is shown only for IconPosition "before" or "after"; other values suppress it.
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
        // External adds only the marker icon. No target or rel attribute is set, so the link opens
        // the same way as any other.
        if (External)
        {
            __builder.AddMarkupContent(13, "<span class=\"material-symbols-rounded\" style=\"font-size: 1em !important;\">open_in_new</span>");
        }
        __builder.CloseElement();
    }
    [Parameter] public bool External { get; set; } = false;
    [Inject] private NavigationManager NavManager { get; set; }
    [Parameter] public string Link { get; set; } = "#";
    [Parameter] public string Text { get; set; } = "";
    [Parameter] public string Color { get; set; } = "ac-text-body";
    [Parameter] public string Image { get; set; } = "";
    [Parameter] public string Icon { get; set; } = "";
    [Parameter] public string IconPosition { get; set; } = "before";
}

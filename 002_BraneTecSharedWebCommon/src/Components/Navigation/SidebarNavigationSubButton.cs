/*
 * Renders a sidebar-styled button with an optional image or icon and a label, bolded when the
 * Selected parameter is true. It has no navigation or state logic of its own. Its behavior comes
 * entirely from the caller's attributes, which are spread onto the button element.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Navigation;

public class SidebarNavigationSubButton : ComponentBase
{
    [Parameter]
    public bool Selected { get; set; }

    /// <summary>
    /// Collects every attribute the caller sets that is not a declared parameter, such as onclick
    /// or type, and forwards it to the button.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object> AdditionalAttributes { get; set; } = new();

    [Parameter]
    public string Anchor { get; set; } = "";

    [Parameter]
    public string Text { get; set; } = "";

    [Parameter]
    public string Icon { get; set; } = "";

    [Parameter]
    public string Image { get; set; } = "";

    [Parameter]
    public string Color { get; set; } = "ac-text-black";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddMultipleAttributes(1, AdditionalAttributes);
        // This class attribute comes after the spread attributes, so Blazor keeps it. A class
        // passed through AdditionalAttributes is therefore replaced rather than merged.
        builder.AddAttribute(2, "class", "ac-border-black ac-border-opacity-20 ac-flex ac-border-l-4 ac-h-10 hover:ac-bg-items ac-duration-150 ac-px-4 ac-items-center ac-gap-4 ac-bg-items ac-bg-opacity-50 hover:ac-bg-opacity-100");

        // Image takes precedence over Icon, and with neither only the label is shown.
        if (!string.IsNullOrEmpty(Image))
        {
            builder.OpenElement(3, "img");
            builder.AddAttribute(4, "src", Image);
            builder.AddAttribute(5, "class", "ac-h-auto ac-w-8");
            builder.CloseElement();
        }
        else if (!string.IsNullOrEmpty(Icon))
        {
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "material-symbols-rounded ac-w-8 " + Color);
            builder.AddAttribute(8, "style", "font-size: 1.5em !important;");
            builder.AddContent(9, Icon);
            builder.CloseElement();
        }

        builder.OpenElement(10, "h5");
        builder.AddAttribute(11, "class", "text-sm " + (Selected ? "font-bold" : ""));
        builder.AddContent(12, Text);
        builder.CloseElement();

        builder.CloseElement();
    }
}

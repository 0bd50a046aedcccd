/*
 * Renders a bordered, rounded panel with an optional title row above its child content. The title
 * row appears when any of Title, Icon or TitleContent is set. TitleContent replaces the default
 * row entirely; otherwise the icon and title text are drawn inside a link to TitleLink. Border and
 * background classes come from parameters, with theme classes as defaults.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Sections;

public class InnerBox : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public RenderFragment? TitleContent { get; set; }

    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public string? Icon { get; set; }

    [Parameter]
    public string? TitleLink { get; set; }

    [Parameter]
    public string? AltTitleContent { get; set; }

    [Parameter]
    public string? AltTitle { get; set; }

    [Parameter]
    public string? AltIcon { get; set; }

    [Parameter]
    public string? AltTitleLink { get; set; }

    /// <summary>
    /// Applied only to the default title row, never to TitleContent.
    /// </summary>
    [Parameter]
    public string TextColor { get; set; } = "ac-text-branetec-highlight";

    [Parameter]
    public string BorderColor { get; set; } = "ac-border-branetec-highlight";

    [Parameter]
    public string BackgroundColor { get; set; } = "ac-bg-foreground";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // BorderColor and BackgroundColor are inserted as whole class names, so callers pass
        // utility classes rather than color values.
        builder.AddAttribute(1, "class", $"ac-relative ac-flex ac-flex-col ac-gap-4 ac-rounded-lg ac-border-2 ac-border-opacity-20 {BorderColor} {BackgroundColor} ac-p-2 lg:ac-p-5");

        if (Title != null || Icon != null || TitleContent != null)
        {
            if (TitleContent != null)
            {
                builder.OpenElement(2, "h4");
                builder.AddAttribute(3, "class", "ac-font-bold ac-text-lg ac-inline-flex ac-items-center ac-gap-2");
                builder.AddContent(4, TitleContent);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(5, "a");
                // Without a link, the default cursor is forced so the title does not look
                // clickable. With a link, the class is empty.
                builder.AddAttribute(6, "class", TitleLink == null ? "ac-cursor-default" : "");
                // A null TitleLink makes Blazor omit the href attribute, which leaves an anchor
                // that does not navigate.
                builder.AddAttribute(7, "href", TitleLink);
                builder.OpenElement(8, "h4");
                builder.AddAttribute(9, "class", "ac-font-bold ac-text-lg ac-inline-flex " + TextColor + " ac-items-center ac-gap-2");

                if (Icon != null)
                {
                    builder.OpenElement(10, "span");
                    builder.AddAttribute(11, "class", "material-symbols-rounded");
                    builder.AddAttribute(12, "style", "font-size: 1.2rem !important;");
                    builder.AddContent(13, Icon);
                    builder.CloseElement();
                }

                builder.OpenElement(14, "span");
                // With only Icon set, Title is null and this span stays empty.
                builder.AddContent(15, Title);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        builder.AddContent(16, ChildContent);
        builder.CloseElement();
    }
}

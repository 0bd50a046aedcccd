/*
 * Renders a centered 404 message with the given title and a highlighted back button linking to
 * Link.
 */
using BraneTec.Shared.Web.Common.Components.Elements;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Sections;

public class PageNotFound : ComponentBase
{
    [Parameter]
    public string Title { get; set; } = string.Empty;

    [Parameter]
    public string Link { get; set; } = string.Empty;

    /// <summary>
    /// Static because the fragment uses no instance state, so all instances share one delegate. It
    /// writes raw markup: an icon followed by the button label.
    /// </summary>
    private static readonly RenderFragment BackContent = content =>
        content.AddMarkupContent(0, "<span class=\"material-symbols-rounded\">arrow_back</span>Terug");

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ac-text-center ac-w-full ac-py-20 ac-flex ac-flex-col ac-gap-5 ac-justify-center ac-items-center");

        builder.OpenElement(2, "p");
        builder.AddAttribute(3, "class", "ac-text-2xl ac-font-bold ac-inline-flex ac-gap-2 ac-items-center");
        // The icon and prefix are raw markup. Title follows through AddContent, so it is
        // HTML-encoded rather than interpreted.
        builder.AddMarkupContent(4, "<span class=\"material-symbols-rounded\" style=\"font-size: 2em;\">chat_error</span> 404: ");
        builder.AddContent(5, Title);
        builder.CloseElement();

        builder.OpenComponent<Anchor>(6);
        // These attribute names are bound to Anchor's parameters by name at runtime, so they must
        // match its parameter names exactly.
        builder.AddAttribute(7, "Link", Link);
        builder.AddAttribute(8, "ButtonType", "highlight");
        builder.AddAttribute(9, "ChildContent", BackContent);
        builder.CloseComponent();

        builder.CloseElement();
    }
}

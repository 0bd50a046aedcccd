/*
 * Lays out page content as a full-size padded column. Contained adds the "container" class, and
 * when false the trailing space in the class string is harmless.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Sections;

public class Page : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public bool Contained { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ac-flex ac-flex-col ac-gap-4 ac-flex-grow ac-h-full ac-w-full ac-p-2 lg:ac-p-4 lg:ac-pb-0 ac-pb-0 " + (Contained ? "container" : ""));
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}

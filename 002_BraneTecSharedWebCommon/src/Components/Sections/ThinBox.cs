/*
 * Wraps child content in a padded column that becomes scrollable only from the lg breakpoint up,
 * with bottom padding at every size.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Sections;

public class ThinBox : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ac-flex ac-flex-col ac-gap-6 ac-h-full lg:ac-overflow-scroll xl:ac-p-1 xl:ac-pb-10 ac-pb-10");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}

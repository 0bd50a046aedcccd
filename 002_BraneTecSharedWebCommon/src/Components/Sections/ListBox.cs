/*
 * Wraps its child content in a scrollable, bordered column. The bottom border and bottom padding
 * are removed, so only the top corners are rounded and the bottom edge stays open.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Sections;

public class ListBox : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ac-flex ac-flex-col ac-gap-2 ac-flex-grow ac-h-full ac-overflow-scroll ac-border-branetec-highlight ac-border-opacity-20 ac-border-2 ac-bg-neutral-200 ac-bg-opacity-10 ac-pb-0 ac-p-4 ac-border-b-0 ac-rounded-t-lg");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}

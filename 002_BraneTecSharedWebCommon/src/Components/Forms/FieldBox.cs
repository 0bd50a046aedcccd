/*
 * Wraps the caller's child content in one layout div; it holds no state and adds only classes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
namespace BraneTec.Shared.Web.Common.Components.Forms;

public class FieldBox : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Stacks a label and its input vertically at full width.
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "ac-flex ac-flex-col ac-gap-1 ac-w-full");
        __builder.AddContent(2, ChildContent);
        __builder.CloseElement();
    }
    /// <summary>
    /// When null, the div renders empty.
    /// </summary>
    [Parameter] public RenderFragment ChildContent { get; set; }
}

/*
 * Renders a read-only, textarea-styled box that shows the Value text as plain content, with
 * scrolling and word breaking for long text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
namespace BraneTec.Shared.Web.Common.Components.Forms;

public class DisabledTextarea : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "ac-cursor-default ac-py-2 ac-bg-transparent ac-px-5 ac-rounded-lg ac-border ac-border-black ac-border-opacity-50 ac-w-full ac-break-words ac-min-h-20 ac-overflow-scroll");
        __builder.AddContent(2, Value);
        __builder.CloseElement();
    }
    /// <summary>
    /// Defaults to an empty string, so the box renders empty rather than failing when no value is
    /// passed.
    /// </summary>
    [Parameter] public string Value { get; set; } = "";
}

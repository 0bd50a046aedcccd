/*
 * Displays a value in a greyed, non-editable input styled like the library's fields, with no
 * binding or change callback back to a model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Forms;

public class DisabledInput : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "input");
        __builder.AddAttribute(1, "value", Value);
        // The disabled attribute keeps the value read-only and excludes it from form submission.
        __builder.AddAttribute(2, "disabled");
        __builder.AddAttribute(3, "class", "ac-cursor-default ac-py-2 ac-bg-transparent ac-px-5 ac-rounded-lg ac-bg-items ac-bg-opacity-50 ac-border-items ac-border-2 ac-w-full");
        __builder.CloseElement();
    }
    /// <summary>
    /// Written to the input's value attribute; a new value from the parent shows on the next
    /// render.
    /// </summary>
    [Parameter] public string Value { get; set; } = "";
}

/*
 * Renders a labelled field of fixed pixel width: the Name as a small caption, then either custom
 * ChildContent or the plain Value string in bold code text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Lists;
public class ListItemField: ComponentBase
{
    /// <summary>
    /// Title of field
    /// </summary>
    [Parameter]
    public string Name { get; set; } = string.Empty;
    
    /// <summary>
    /// Value of field
    /// </summary>
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Value of field
    /// </summary>
    [Parameter]
    public string Value { get; set; } = string.Empty;

    /// <summary>
    /// Calculated width of field
    /// </summary>
    [Parameter]
    public int Width { get; set; } = 50;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "p");
        __builder.AddAttribute(1, "class", "ac-flex ac-flex-col ac-flex-none fieldwidth");
        // Width goes straight into an inline style, so 120 gives "width: 120px"; flex-none keeps
        // the field from growing or shrinking inside a flex row.
        __builder.AddAttribute(2, "style", $"width: {Width}px");

        __builder.OpenElement(3, "span");
        __builder.AddAttribute(4, "class", "ac-text-xs ac-text-gray-600 ac-pb-1");
        __builder.AddContent(5, Name);
        __builder.CloseElement();

        // ChildContent takes priority; Value is shown only when no content is supplied, and an
        // empty Value renders an empty code element.
        if (ChildContent != null)
        {
            __builder.AddContent(6, ChildContent);
        }
        else
        {
            __builder.OpenElement(7, "span");
            __builder.OpenElement(8, "code");
            __builder.AddAttribute(9, "class", "ac-text-sm ac-font-bold");
            __builder.AddContent(10, Value);
            __builder.CloseElement();
            __builder.CloseElement();
        }

        __builder.CloseElement();
    }
}

/*
 * Renders one bordered table cell holding ChildContent, with the Width parameter spliced into its
 * class list (default ac-w-1); a null Width adds no width class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Tables
{
    public class TableItem : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "td");
            __builder.AddAttribute(1, "class", "ac-p-2 ac-h-12 ac-border " + Width + " ac-border-[rgba(0,0,0,0.05)]");
            __builder.AddContent(2, ChildContent);
            __builder.CloseElement();
            // A hidden span follows the cell, outside the td, carrying unprefixed utility class
            // names.
            __builder.AddMarkupContent(3, "\n<span class=\"w-1 w-full hidden\"></span>");
        }
        [Parameter]
        public RenderFragment ChildContent { get; set; }
        [Parameter]
        public string Width { get; set; } = "ac-w-1";
    }
}

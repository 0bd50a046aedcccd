/*
 * Wraps ChildContent in a container with a Text bubble that the prefixed Tailwind classes keep
 * hidden until the pointer is over the container, through its group and group-hover classes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BraneTec.Shared.Web.Common.Components.Elements
{
    public class Tooltip : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "ac-relative ac-group ac-h-8 ac-cursor-default ac-flex ac-items-center");
            __builder.OpenElement(2, "span");
            // Placed absolutely below the container and shifted left by half its own width, with a
            // fixed width and a high z-index so it overlays nearby content.
            __builder.AddAttribute(3, "class", "ac-absolute ac-top-0 ac-hidden ac-mt-8 ac-z-50 ac-bg-[rgba(0,0,0,0.8)] ac-text-white ac-text-xs ac-rounded-lg ac-p-1 group-hover:ac-block ac-overflow-visible ac-w-40 -ac-translate-x-[50%] ac-text-center");
            __builder.AddContent(4, Text);
            __builder.CloseElement();
            __builder.AddMarkupContent(5, "\n    ");
            __builder.AddContent(6, ChildContent);
            __builder.CloseElement();
        }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        /// <summary>
        /// A null Text still renders the bubble, which then appears empty on hover.
        /// </summary>
        [Parameter]
        public string? Text { get; set; }
    }
}

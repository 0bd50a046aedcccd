/*
 * Shows a large spinning refresh icon while Active is true, and Active defaults to true; otherwise
 * it renders nothing.
 */
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace BraneTec.Shared.Web.Common.Components.Elements
{
    public class Loading : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Active)
            {
                __builder.AddMarkupContent(0, "<div class=\"ac-w-full ac-p-10 lg:ac-p-20 ac-text-center ac-text-4xl lg:ac-text-8xl ac-font-extrabold ac-text-branetec-highlight\"><span class=\"material-symbols-rounded ac-animate-spin ac-m-0 ac-p-0 ac-leading-none\" style=\"font-size: 1em !important;\">\n            refresh\n        </span></div>");
            }
        }
        [Parameter] public bool Active { get; set; } = true;
    }
}

/*
 * Emits a single hr as fixed raw markup with a faint border, vertical margin and three-quarter
 * width, centred; the string is inserted as markup, not escaped text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Elements
{
    /// <summary>
    /// Static divider with no parameters.
    /// </summary>
    public class HorizontalLine : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<hr class=\"ac-border-black ac-border-opacity-30 ac-border-1 ac-my-3 ac-w-3/4 ac-mx-auto\">");
        }
    }
}

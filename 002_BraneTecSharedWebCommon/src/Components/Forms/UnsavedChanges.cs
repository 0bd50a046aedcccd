/*
 * Shows a fixed red warning banner only while the Changed parameter is true. When it is false,
 * nothing is rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Forms;
public class UnsavedChanges : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Renders nothing at all when Changed is false, so the banner disappears as soon as the
        // parent resets the flag.
        if (Changed)
        {
            __builder.AddMarkupContent(0, "<div class=\"ac-fixed ac-bottom-2 ac-mx-auto ac-py-2 ac-px-5 ac-text-inverted ac-bg-red-600 ac-shadow-lg ac-rounded-lg ac-z-50 ac-inline-flex ac-items-center ac-gap-2\"><span class=\"material-symbols-rounded\">warning</span>\n        Je hebt niet-opgeslagen wijzigingen!\n    </div>");
        }
    }
    [Parameter] public bool Changed { get; set; }
}

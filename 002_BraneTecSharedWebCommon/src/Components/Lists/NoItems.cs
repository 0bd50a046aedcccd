/*
 * Renders a fixed, centered heading with a playlist_remove icon to show that a list has no items;
 * it has no parameters or state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Lists;

public class NoItems : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.AddMarkupContent(0, "<h4 class=\"ac-py-10 ac-text-center ac-inline-flex ac-items-center ac-gap-2 ac-justify-center ac-text-lg ac-font-bold\"><span class=\"material-symbols-rounded\" style=\"font-size: 2em;\">playlist_remove</span>\n    Geen items gevonden\n</h4>");
    }
}

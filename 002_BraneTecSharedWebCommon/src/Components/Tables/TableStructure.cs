/*
 * Renders a scrollable table shell in three states chosen by Loaded and Count. Before loading
 * finishes, only the Loading indicator is inside the table. Once loaded, a Count of 0 shows a
 * fixed no-items message. Any other Count shows a header row built from Headings followed by
 * ChildContent, which supplies the body rows.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using BraneTec.Shared.Web.Common.Components.Elements;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Tables
{
    public class TableStructure : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "table");
            __builder.AddAttribute(1, "class", "ac-w-full ac-text-sm ac-text-left ac-text-gray-800 ac-overflow-x-auto ac-block ac-rounded-t-lg ac-border-b-0 ac-border-2 ac-bg-foreground ac-border-[rgba(0,0,0,0.05)]");
            if (Loaded)
            {
                // Only an explicit 0 shows the message: a null Count fails the comparison, so with
                // Count unset the header and ChildContent render even when ChildContent is empty.
                if (Count == 0)
                {
                    __builder.AddMarkupContent(2, "<p class=\"ac-w-full ac-flex ac-text-center ac-justify-center ac-py-10 ac-text-lg ac-font-bold\">\n                Geen items gevonden. Probeer een andere zoekterm of maak een item aan.\n            </p>");
                }
                else
                {
                    __builder.OpenElement(3, "tr");
                    __builder.AddAttribute(4, "class", "ac-text-lg ac-bg-foreground ac-text-branetec-highlight ac-whitespace-nowrap ac-sticky ac-top-0");
                    // One th per entry in Headings, in list order; with the default empty list the
                    // header row has no cells.
                    foreach (var column in Headings)
                    {
                        __builder.OpenElement(5, "th");
                        __builder.AddAttribute(6, "scope", "col");
                        __builder.AddAttribute(7, "class", "ac-p-3 ac-border ac-border-[rgba(0,0,0,0.05)]");
                        __builder.AddContent(8, column);
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();
                    // ChildContent is placed directly after the header row, inside the same table
                    // element.
                    __builder.AddContent(9, ChildContent);
                }
            }
            // The Loading component is always rendered, with Active set to false once Loaded is
            // true, so it shows only while loading.
            __builder.OpenComponent<Loading>(10);
            __builder.AddAttribute(11, "Active", !Loaded);
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        [Parameter]
        public RenderFragment ChildContent { get; set; }
        [Parameter]
        public bool Loaded { get; set; }
        [Parameter]
        public int? Count { get; set; }
        [Parameter]
        public List<string> Headings { get; set; } = new();
    }
}

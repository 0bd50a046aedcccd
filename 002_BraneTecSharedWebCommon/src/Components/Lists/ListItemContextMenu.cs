/*
 * Draws a floating menu with a title, a rule and the caller's entries, absolutely positioned XPos
 * and YPos pixels from its nearest positioned ancestor. It stays in the render tree while closed;
 * Open only switches between hidden and block display and between the fade classes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Lists;

public class ListItemContextMenu: ComponentBase
{
    [Parameter]
    public string Title { get; set; } = "...";

    /// <summary>
    /// Context menu items to show
    /// </summary>
    [Parameter]
    public RenderFragment ChildContent { get; set; } = null!;

    [Parameter]
    public int YPos { get; set; }
    [Parameter]
    public int XPos { get; set; }
    [Parameter]
    public bool Open { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        string visibility = Open ? "ac-block" : "ac-hidden";
        // The open state gets the fadeIn class and the closed state gets fadeOut.
        string animation = Open ? "fadeIn" : "fadeOut";

        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "ac-flex ac-cursor-default ac-flex-col ac-gap-1 ac-z-50 ac-bg-foreground ac-rounded-lg ac-shadow-xl ac-py-3 ac-px-1 ac-border-2 ac-border-items ac-absolute " + visibility + " " + animation);
        // With XPos 120 and YPos 40 the style becomes "top: 40px; left: 120px;".
        __builder.AddAttribute(2, "style", $"top: {YPos}px; left: {XPos}px;");

        __builder.OpenElement(3, "h4");
        __builder.AddAttribute(4, "class", "font-bold text-xs px-4 pb-2");
        __builder.AddContent(5, Title);
        __builder.CloseElement();

        __builder.AddMarkupContent(6, "\n    <hr>\n    ");
        __builder.AddContent(7, ChildContent);
        __builder.CloseElement();
    }
}

/*
 * Renders a dialog element with three parts. The header holds a title or custom title content,
 * optional extra buttons and a close button; below it sit a scrollable body with the child content
 * and a FlashSummary. Closing either calls the caller's CloseMethod or, when none is given, calls
 * a script function with ID, which is also the dialog's element id. Opening the dialog is not
 * handled here.
 */
using BraneTec.Shared.Web.Common.Components.Flashes;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace BraneTec.Shared.Web.Common.Components.Sections;

public class Modal : ComponentBase
{
    [Parameter]
    public string ID { get; set; } = "";

    [Parameter]
    public string Title { get; set; } = "";

    [Parameter]
    public string Icon { get; set; } = "";

    /// <summary>
    /// When set, this replaces the script-based close entirely, so the caller has to hide the
    /// dialog itself.
    /// </summary>
    [Parameter]
    public Action? CloseMethod { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public RenderFragment? HeaderButtons { get; set; }

    /// <summary>
    /// When given, replaces the default icon-and-title paragraph, and Icon and Title are then not
    /// rendered.
    /// </summary>
    [Parameter]
    public RenderFragment? TitleContent { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "dialog");
        builder.AddAttribute(1, "id", ID);

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "ac-flex ac-container ac-flex-col ac-max-h-[95lvh] ac-overflow-x-auto hover:ac-cursor-auto ac-relative");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "ac-relative ac-bg-foreground ac-p-5");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "ac-flex ac-gap-1 lg:ac-gap-5 ac-justify-between ac-items-center ac-z-20 ac-whitespace-normal");

        if (TitleContent != null)
        {
            builder.AddContent(8, TitleContent);
        }
        else
        {
            builder.OpenElement(9, "p");
            builder.AddAttribute(10, "class", "lg:ac-text-xl ac-font-bold ac-inline-flex ac-gap-1 lg:ac-gap-2 ac-items-center ac-z-20");
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "material-symbols-rounded");
            builder.AddAttribute(13, "style", "font-size: 1.5em !important");
            builder.AddContent(14, Icon);
            builder.CloseElement();
            builder.AddContent(15, Title);
            builder.CloseElement();
        }

        builder.OpenElement(16, "span");
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "ac-flex ac-items-center ac-justify-end ac-gap-1");

        if (HeaderButtons != null)
        {
            builder.AddContent(19, HeaderButtons);
        }

        builder.OpenElement(20, "button");
        // type="button" keeps the close button from submitting any form placed inside the modal.
        builder.AddAttribute(21, "type", "button");
        builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(23, "class", "ac-z-20 ac-duration-100 ac-text-2xl lg:ac-text-4xl ac-rounded-lg ac-flex ac-items-center ac-gap-1 ac-font-bold");
        builder.AddMarkupContent(24, "<span class=\"material-symbols-rounded\" style=\"font-size: 1em !important;\">close</span>");
        builder.CloseElement();

        // These close, in order, the button row div, its span, the header bar and the header
        // panel. The outer container stays open for the body.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "ac-overflow-y-auto ac-p-5 ac-whitespace-normal ac-bg-foreground ac-w-full ac-h-full ac-text-base");
        builder.AddContent(27, ChildContent);
        builder.CloseElement();

        // Placed inside the dialog after the body, so it belongs to the modal rather than to the
        // page behind it.
        builder.OpenComponent<FlashSummary>(28);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    public async Task Close()
    {
        // CloseMethod takes precedence. The script is called only when no callback is set, and its
        // returned string is discarded.
        if (CloseMethod != null)
        {
            CloseMethod?.Invoke();
        }
        else
        {
            await JS.InvokeAsync<String>("blazorExtensions.CloseModal", ID);
        }
    }
}

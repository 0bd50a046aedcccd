/*
 * Renders a button that toggles a dropdown panel holding the caller's ChildContent. Toggle flips
 * Show and re-renders. After the first render, a reference to the component and the element's
 * generated ID are registered with a JavaScript click listener, which can close the panel through
 * CloseDropdown. Dispose removes the listener and releases the reference.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using BraneTec.Shared.Web.Common.Components.Elements;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Forms;

public class SubmenuButton : ComponentBase, IDisposable
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "id", ID);
        __builder.AddAttribute(2, "class", "ac-relative ac-group ac-flex-none");
        __builder.OpenComponent<Button>(3);
        __builder.AddAttribute(4, "ButtonType", ButtonType);
        // Each click flips Show, so a second click on the same button closes the panel again.
        __builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));
        __builder.AddAttribute(6, "ChildContent", (RenderFragment)((__builder2) => {
            if (Icon != "" && IconPosition == "before")
            {
                __builder2.OpenElement(7, "span");
                __builder2.AddAttribute(8, "class", "material-symbols-rounded");
                __builder2.AddContent(9, Icon);
                __builder2.CloseElement();
            }
            __builder2.AddContent(10, Text);
            // The trailing slot holds either the icon, when IconPosition is "after", or the
            // expand_more chevron in every other case. An icon placed "before" therefore still
            // gets a chevron, while an "after" icon replaces it.
            if (Icon != "" && IconPosition == "after")
            {
                __builder2.OpenElement(11, "span");
                __builder2.AddAttribute(12, "class", "material-symbols-rounded");
                __builder2.AddContent(13, Icon);
                __builder2.CloseElement();
            }
            else
            {
                __builder2.AddMarkupContent(14, "<span class=\"material-symbols-rounded\">\n                expand_more\n            </span>");
            }
        }));
        __builder.CloseComponent();
        if (Show)
        {
            __builder.OpenElement(15, "div");
            // The first letter of Direction picks the negative margin side: "right" gives
            // "lg:-ac-mr-4" and "left" gives "lg:-ac-ml-4". Direction also decides which edge the
            // panel anchors to on large screens.
            __builder.AddAttribute(16, "class", "ac-fixed lg:ac-absolute ac-flex ac-px-5 lg:ac-px-0 ac-right-0 ac-left-0 ac-w-full " + (Direction == "right" ? "lg:ac-right-0 lg:ac-left-[unset]" : "lg:ac-left-0 lg:ac-right-[unset]") + " lg:-ac-m" + Direction.Substring(0, 1) + "-4 ac-pt-1 lg:ac-w-80");
            __builder.OpenElement(17, "div");
            __builder.AddAttribute(18, "class", "ac-flex ac-flex-col ac-gap-2 ac-z-50 ac-bg-items ac-p-3 ac-shadow-xl ac-rounded-xl ac-border-2 ac-border-[rgba(0,0,0,0.05)] ac-w-full");
            __builder.AddContent(19, ChildContent);
            __builder.CloseElement();
            __builder.CloseElement();
        }
        __builder.CloseElement();
        // This hidden element lists, as literal class strings, the position and margin classes
        // that are otherwise only assembled by concatenation above.
        __builder.AddMarkupContent(20, "\n<div class=\"ac-hidden lg:ac-right-0 lg:ac-left-0 lg:-ac-ml-4 lg:-ac-mr-4\"></div>");
    }
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Parameter] public string Text { get; set; } = "";
    [Parameter] public string Icon { get; set; } = "";
    [Parameter] public string IconPosition { get; set; } = "before";
    [Parameter] public string Color { get; set; } = "ac-text-body";
    [Parameter] public string Direction { get; set; } = "right";
    [Parameter] public string ButtonType { get; set; } = "normal";

    /// <summary>
    /// A new GUID per instance gives each dropdown a distinct element id, so the JavaScript
    /// listener can tell which one a click belongs to.
    /// </summary>
    public string ID = Guid.NewGuid().ToString();
    public bool Show = false;
    /// <summary>
    /// Created on first render and kept so Dispose can release it; it stays null if the component
    /// is disposed before rendering.
    /// </summary>
    public DotNetObjectReference<SubmenuButton> dotNetObjectReference;
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Registration waits until after the first render, because the div carrying ID only
            // exists in the page from then on.
            dotNetObjectReference = DotNetObjectReference.Create(this);
            ((IJSInProcessRuntime)JS).InvokeVoid("blazorExtensions.AddClickListener", dotNetObjectReference, ID);
        }
    }

    /// <summary>
    /// Called from JavaScript. StateHasChanged is needed because the call does not come through a
    /// Blazor event handler, so no re-render would follow on its own.
    /// </summary>
    [JSInvokable]
    public void CloseDropdown()
    {
        Show = false;
        StateHasChanged();
    }
    public void Dispose()
    {
        ((IJSInProcessRuntime)JS).InvokeVoid("blazorExtensions.RemoveClickListener");
        // The null-conditional handles disposal before the first render, when no reference was
        // ever created.
        dotNetObjectReference?.Dispose();
    }

    protected void Toggle()
    {
        Show = !Show;
        StateHasChanged();
    }
}

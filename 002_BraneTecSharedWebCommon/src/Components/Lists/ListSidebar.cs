/*
 * Renders a resizable sidebar whose width and open flag are kept in browser local storage through
 * blazorExtensions script calls. On first render it registers a DotNetObjectReference so the
 * script reports document mouse events to OnMouseMove, OnMouseDown and OnMouseUp; a drag begins on
 * the resize handle, updates SidebarWidth on each move and saves it on release. Opening and
 * closing arrive through the cascaded state's SidebarOpenChange event and either restore the saved
 * width or animate down to zero. An inline style block embeds the current width into the slide
 * animations.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace BraneTec.Shared.Web.Common.Components.Lists;

public class ListSidebar: ComponentBase, IDisposable
{
    [Inject]
    private IJSRuntime JS { get; set; } = default!;
    /// <summary>
    /// Resizing is true only between a mousedown on the handle and the next mouseup reported by the
    /// script.
    /// </summary>
    public bool Resizing {get; set;} = false;
    private DotNetObjectReference<ListSidebar>? ObjectReference;
    /// <summary>
    /// SidebarWidth is the live width in pixels and 0 while closed; SidebarWidthSaved is the width
    /// restored on opening; StarterX is the cursor X of the last accepted drag step.
    /// </summary>
    public double SidebarWidth { get; set; } = 0;
    public double StarterX { get; set; } = 0;
    public double SidebarWidthSaved { get; set; } = 0;
    private Action<bool>? sidebarOpenChanged;

    [CascadingParameter]
    public IListState? State { get; set; }
    [Parameter]
    public RenderFragment? SidebarContent { get; set; }
    [Parameter]
    public RenderFragment? SidebarButtons { get; set; }
    [Parameter]
    public string? SidebarTitle { get; set; }

    /// <summary>
    /// Is the sidebar closing?
    /// </summary>
    public bool ClosingSidebar = false;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Nothing is drawn while the sidebar is closed or no title is set; the style block below
        // is still emitted.
        if (SidebarWidth > 0 && SidebarTitle != null)
        {
            // Resize handle
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "xl:ac-block ac-hidden ac-select-none ac-cursor-w-resize ac-px-3 ac-py-10 ac-h-full");
            __builder.AddAttribute(2, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, StartResize));
            __builder.AddMarkupContent(3, "<div class=\"ac-w-[2px] ac-bg-black ac-bg-opacity-20 ac-h-full ac-flex ac-items-center ac-justify-center\"></div>");
            __builder.CloseElement();

            __builder.OpenElement(4, "sidebar");
            // slideRight is used only during the closing delay; otherwise the sidebar slides in
            // with slideLeft.
            __builder.AddAttribute(5, "class", "ac-hidden xl:ac-flex xl:ac-flex-col ac-h-full " + (ClosingSidebar ? "slideRight" : "slideLeft"));

            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "ac-flex-none ac-flex ac-justify-between ac-gap-1 ac-items-center");

            __builder.OpenElement(8, "button");
            // Closing is requested from the shared State rather than by calling CloseSidebar
            // directly.
            __builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { State?.CloseSidebar(); }));
            __builder.AddAttribute(10, "class", "text-branetec-highlight focus:scale-95 duration-150");
            __builder.AddMarkupContent(11, "<span class=\"material-symbols-rounded ac-pt-1\" style=\"font-size: 2em;\">last_page</span>");
            __builder.CloseElement();

            if (SidebarTitle != null)
            {
                __builder.OpenElement(12, "h5");
                __builder.AddAttribute(13, "class", "ac-text-center ac-font-bold ac-text-sm");
                __builder.AddContent(14, SidebarTitle);
                __builder.CloseElement();
            }
            else
            {
                __builder.AddMarkupContent(15, "<h5 class=\"ac-text-center ac-text-sm\">\n                    Selecteer item om overzicht te bekijken...\n                </h5>");
            }

            if (SidebarTitle != null && SidebarButtons != null)
            {
                __builder.AddContent(16, SidebarButtons);
            }
            __builder.CloseElement();

            if (SidebarTitle != null)
            {
                __builder.OpenElement(17, "div");
                __builder.AddAttribute(18, "class", "ac-flex ac-p-2 ac-flex-col ac-flex-grow ac-h-full ac-gap-4 ac-overflow-y-scroll ac-pb-10");
                __builder.AddContent(19, SidebarContent);
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }

        // Slide animations depend on the current width
        __builder.OpenElement(20, "style");
        // SidebarWidth is spliced into the CSS so the animations match the current width: with
        // 500, slideLeft grows from 0px shifted 500px to 500px unshifted, and slideRight does the
        // reverse.
        __builder.AddMarkupContent(21, "\n    .slideLeft {\n        -webkit-animation: slideLeft 0.3s ease-out normal;\n        animation: slideLeft;\n        animation-duration: 0.3s;\n        animation-timing-function: ease-out;\n        width: ");
        __builder.AddContent(22, SidebarWidth);
        __builder.AddMarkupContent(23, "px;\n        transform: translateX(0);\n    }\n\n    @-webkit-keyframes slideLeft {\n        0% {\n            width: 0px;\n            transform: translateX(");
        __builder.AddContent(24, SidebarWidth);
        __builder.AddMarkupContent(25, "px);\n        }\n        100% {\n        }\n    }\n\n    .slideRight {\n        -webkit-animation: slideRight 0.3s ease-out normal;\n        animation: slideRight;\n        animation-duration: 0.3s;\n        animation-timing-function: ease-out;\n        width: 0px;\n        transform: translateX(");
        __builder.AddContent(26, SidebarWidth);
        __builder.AddMarkupContent(27, "px);\n    }\n\n    @-webkit-keyframes slideRight {\n        0% {\n            width: ");
        __builder.AddContent(28, SidebarWidth);
        __builder.AddMarkupContent(29, "px;\n            transform: translateX(0);\n        }\n        100% {\n        }\n    }\n");
        __builder.CloseElement();
    }

    /// <summary>
    /// Create event listeners for mouse location
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender)
        {
            ObjectReference = DotNetObjectReference.Create(this);
            // Registration happens once, after the first render; Dispose sends false with the same
            // reference to stop the reports.
            await JS.InvokeVoidAsync("blazorExtensions.CaptureMouseEvents", ObjectReference, true);
        }

    }

    /// <summary>
    /// Follow sidebar open state and restore the saved layout
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        if (State != null)
        {
            State.SidebarOpenChange += sidebarOpenChanged = async (e) =>
            {
                await SidebarAction(e);
            };
        }

        // Read initial values from local storage
        try
        {
            // A missing value falls back to "500"; an unparsable one lands in the catch, which
            // uses 500 and writes it back so the next load parses. These synchronous calls need an
            // in-process JS runtime.
            SidebarWidthSaved = int.Parse(((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.ReadLocalStorage", "ObdaVik_sidebarWidth") ?? "500");
        }
        catch (Exception) {
            SidebarWidthSaved = 500;
            ((IJSInProcessRuntime)JS).Invoke<int>("blazorExtensions.WriteLocalStorage", "ObdaVik_sidebarWidth", SidebarWidthSaved);
        }

        try
        {
            // The open flag defaults to shown when absent or unparsable, so only a stored false
            // value starts the sidebar closed.
            bool SidebarShow = bool.Parse(((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.ReadLocalStorage", "ObdaVik_sidebarShow") ?? "true");
            if (!SidebarShow)
            {
                await CloseSidebar();
            }
            else
            {
                OpenSidebar();
            }
        }
        catch (Exception)
        {
            OpenSidebar();
        }
    }

    async Task SidebarAction(bool open)
    {
        if (open)
        {
            OpenSidebar();
        }
        else
        {
            await CloseSidebar();
        }
    }

    void OpenSidebar()
    {
        SidebarWidth = SidebarWidthSaved;
        ((IJSInProcessRuntime)JS).Invoke<bool>("blazorExtensions.WriteLocalStorage", "ObdaVik_sidebarShow", true);
        StateHasChanged();
    }

    async Task CloseSidebar()
    {
        // The flag is stored before the wait, and the 300 ms matches the 0.3s slideRight
        // animation; only afterwards does the width drop to 0, which removes the sidebar.
        ClosingSidebar = true;
        ((IJSInProcessRuntime)JS).Invoke<bool>("blazorExtensions.WriteLocalStorage", "ObdaVik_sidebarShow", false);
        await Task.Delay(300);
        SidebarWidth = 0;
        ClosingSidebar = false;
        StateHasChanged();
    }

    [JSInvokable("OnMouseMove")]
    public void RecordMouse(int x, int y)
    {
        if (Resizing)
        {
            // Moving the cursor left widens the sidebar: width 500, StarterX 900 and x 880 give
            // 520.
            double newwidth = SidebarWidth + (StarterX - x);
            // A step is accepted only if the new width stays between 300 and 70% of the window
            // width (700 on a 1000px window); a rejected step keeps StarterX, so the cursor must
            // move back into range.
            if (newwidth < ((IJSInProcessRuntime)JS).Invoke<int>("blazorExtensions.GetWindowWidth") * 0.7 && newwidth > 300)
            {
                SidebarWidth = newwidth;
                StarterX = x;
            }
            StateHasChanged();
        }
    }

    protected void StartResize(MouseEventArgs e)
    {
        Resizing = true;
        StarterX = e.ClientX;
    }

    [JSInvokable("OnMouseDown")]
    public async Task OnMouseDown(int x, int y)
    {
        if (State != null)
        {
            // Every mouse press the script reports, anywhere on the page, clears the list's
            // context item.
            State.UnsetContextItem();
        }
    }

    [JSInvokable("OnMouseUp")]
    public async Task StopResize(int x, int y)
    {
        if (Resizing)
        {
            Resizing = false;
            // Only a finished drag updates the saved width, which local storage keeps across
            // reloads.
            SidebarWidthSaved = SidebarWidth;
            ((IJSInProcessRuntime)JS).Invoke<int>("blazorExtensions.WriteLocalStorage", "ObdaVik_sidebarWidth", SidebarWidthSaved);
        }
    }

    public async void Dispose()
    {
        GC.SuppressFinalize(this);
        if (State != null)
            State.SidebarOpenChange -= sidebarOpenChanged;
        // The reference exists only once the first render has run; it is released after the script
        // is told to stop calling it.
        if (ObjectReference != null)
        {
            await JS.InvokeVoidAsync("blazorExtensions.CaptureMouseEvents", ObjectReference, false);
            ObjectReference.Dispose();
        }
    }
}

/*
 * Renders a page heading with an icon, a title, a button slot and an info strip. The strip shows
 * an item count, custom content and how many minutes ago the data was refreshed. Diff holds those
 * minutes and is computed from LastRefresh whenever parameters arrive, and every 30 seconds by a
 * timer loop started on initialization. That loop re-renders and, once five or more minutes have
 * passed, asks the parent to reload through RefreshMethod. Both automatic and button-triggered
 * refreshes go through Refresh, which skips the call while a script reports the browser tab as
 * inactive.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace BraneTec.Shared.Web.Common.Components.Sections;

public class Heading : ComponentBase, IDisposable
{
    [Parameter]
    public string Icon { get; set; } = "";

    [Parameter]
    public string Name { get; set; } = "";

    [Parameter]
    public int? Count { get; set; }

    [Parameter]
    public RenderFragment? Buttons { get; set; }

    [Parameter]
    public RenderFragment? HeadingContent { get; set; }

    [Parameter]
    public DateTime? LastRefresh { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// Whole minutes since LastRefresh, never negative, and read by BuildRefreshInfo when
    /// rendering.
    /// </summary>
    protected int Diff;
    [Parameter]
    public EventCallback RefreshMethod { get; set; }

    /// <summary>
    /// Created in Ticker during initialization. The null-conditional in Dispose covers disposal
    /// before that point.
    /// </summary>
    protected PeriodicTimer Timer = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ac-flex ac-w-full ac-flex-wrap ac-justify-between lg:ac-items-center ac-gap-1");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "ac-flex ac-flex-col lg:ac-flex-row lg:ac-items-center lg:gap-5 ac-w-full");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "ac-flex ac-items-center ac-gap-2 ac-flex-grow");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "ac-text-xs lg:ac-text-base");
        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "material-symbols-rounded");
        builder.AddAttribute(10, "style", "font-size: 4em !important;");
        builder.AddContent(11, Icon);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.OpenElement(13, "h1");
        builder.AddAttribute(14, "class", "ac-text-xl lg:ac-text-2xl ac-font-bold");
        builder.AddContent(15, Name);
        builder.CloseElement();

        // BuildRefreshInfo is called twice with the same sequence numbers. Wrapping each call in
        // its own region keeps those numbers from clashing in the render diff.
        builder.OpenRegion(16);
        // This copy is hidden below the lg breakpoint and shown from lg up, and the second copy
        // further down does the reverse. Only one copy is visible at a time.
        BuildRefreshInfo(builder,
            "ac-text-sm ac-items-end ac-flex-wrap ac-hidden lg:ac-inline-flex ac-gap-2",
            "ac-inline-flex ac-gap-1 ac-items-center ac-text-sm ac-group ac-bg-black ac-bg-opacity-5 hover:ac-bg-opacity-20 ac-rounded ac-px-1 ac-duration-75");
        builder.CloseRegion();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "ac-flex ac-flex-none ac-flex-wrap lg:ac-w-auto ac-gap-1 ac-text-body");
        builder.AddContent(19, Buttons);
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenRegion(20);
        BuildRefreshInfo(builder,
            "ac-text-sm ac-items-end ac-flex-wrap ac-inline-flex lg:ac-hidden ac-gap-2",
            "ac-inline-flex ac-gap-1 ac-items-center ac-text-sm ac-group ac-bg-black ac-bg-opacity-5 hover:ac-bg-opacity-40 hover:ac-shadow-inner ac-rounded ac-px-1 ac-duration-75");
        builder.CloseRegion();

        builder.CloseElement();
    }

    private void BuildRefreshInfo(RenderTreeBuilder builder, string cssClass, string buttonClass)
    {
        // With no count, no custom content and no refresh time there is nothing to show, so not
        // even the wrapper div is emitted.
        if (!Count.HasValue && HeadingContent == null && !LastRefresh.HasValue)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);

        if (Count.HasValue)
        {
            builder.OpenElement(2, "h4");
            // Only exactly 1 gets the singular wording, so 0 renders as "0 items" and 1 as "1
            // item".
            builder.AddContent(3, Count.GetValueOrDefault() == 1 ? Count + " item" : Count + " items");
            builder.CloseElement();
        }

        if (HeadingContent != null)
        {
            builder.AddContent(4, HeadingContent);
        }

        if (LastRefresh.HasValue)
        {
            builder.AddMarkupContent(5, "<span>-</span>\n");
            builder.OpenElement(6, "h4");
            // The singular wording is used only when Diff is exactly 1, so 0 uses the plural form.
            builder.AddContent(7, Diff == 1 ? "1 minuut" : Diff + " minuten");
            builder.AddContent(8, " geleden ververst");
            builder.CloseElement();
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Refresh));
            builder.AddAttribute(11, "class", buttonClass);
            builder.AddMarkupContent(12, "<span style=\"font-size: 1rem !important;\" class=\"material-symbols-rounded\">refresh</span>\n<span>Verversen</span>");
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        Ticker();
        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs after every render, not only the first, because firstRender is not checked.
        await JS.InvokeAsync<string>("blazorExtensions.ResizeWindows");
    }

    protected override void OnParametersSet()
    {
        // A null LastRefresh compares now with now, giving 0. A LastRefresh in the future gives a
        // negative span, which is clamped to 0.
        var dif = (DateTime.Now - (LastRefresh ?? DateTime.Now)).TotalMinutes;
        if (dif < 0)
        {
            dif = 0;
        }

        // Math.Round uses banker's rounding, so 7.67 minutes becomes 8 while exactly 2.5 becomes
        // 2.
        Diff = (int)Math.Round(dif, 0);
    }


    protected async void Ticker()
    {
        // Each tick recomputes Diff the same way as OnParametersSet, so the shown age advances
        // without new parameters.
        Timer = new PeriodicTimer(TimeSpan.FromSeconds(30));
        // WaitForNextTickAsync returns false once the timer is disposed, and that ends this loop.
        while (await Timer.WaitForNextTickAsync())
        {
            var dif = (DateTime.Now - (LastRefresh ?? DateTime.Now)).TotalMinutes;
            if (dif < 0)
            {
                dif = 0;
            }

            Diff = (int)Math.Round(dif, 0);
            StateHasChanged();

            if (Diff >= 5)
            {
                // The task is not awaited, so the loop keeps ticking. While LastRefresh stays at
                // least five minutes old, every 30-second tick requests another refresh.
                _ = Refresh();
            }
        }
    }

    public void Dispose()
    {
        // Disposing the timer makes the pending WaitForNextTickAsync complete with false, which
        // stops Ticker.
        Timer?.Dispose();
    }

    protected async Task Refresh()
    {
        // The cast requires the injected runtime to implement IJSInProcessRuntime for this
        // synchronous call. Otherwise it throws InvalidCastException.
        if (!((IJSInProcessRuntime)JS).Invoke<bool>("blazorExtensions.IsTabActive"))
        {
            return;
        }

        await RefreshMethod.InvokeAsync();
    }
}

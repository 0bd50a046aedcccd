/*
 * Renders a profile button and, while Show is true, a menu with profile, help and privacy links, a
 * separator and a logout item. Toggle flips Show on click. After the first render, a reference to
 * the component is registered with a JavaScript click listener for the fixed element id, which can
 * close the menu through CloseDropdown. The same first render reads the stored theme. SwitchTheme
 * writes the opposite theme back and reloads the page. Dispose removes the listener and releases
 * the reference.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using BraneTec.Shared.Web.Common.Components.Elements;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Header;

public class ProfileDropdown : ComponentBase, IDisposable
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // The id is a fixed string, so every instance on a page shares it. The click listener
        // registration uses this same value.
        __builder.AddAttribute(1, "id", "profileDropdownAgroCommon");
        __builder.AddAttribute(2, "class", "ac-relative ac-inline-flex ac-h-14 ac-group");
        __builder.OpenElement(3, "button");
        __builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));
        __builder.AddAttribute(5, "type", "button");
        // While the menu is open, the button keeps a highlighted background.
        __builder.AddAttribute(6, "class", "ac-h-14 ac-px-5 " + (Show ? "ac-bg-branetec-hover" : "") + " group-hover:ac-bg-white group-hover:ac-bg-opacity-20 ac-duration-150 ac-inline-flex ac-items-center ac-gap-1 ac-justify-center");
        __builder.OpenElement(7, "div");
        __builder.AddAttribute(8, "class", "ac-hidden md:ac-flex ac-bg-branetec-highlight ac-font-bold ac-w-10 ac-h-10 ac-rounded-full ac-justify-center ac-items-center");
        // The avatar shows the first character of Username, for example "J" for "Jan"; null or
        // empty names yield blank text and avoid Substring failing.
        __builder.AddContent(9, string.IsNullOrEmpty(Username) ? "" : Username.Substring(0, 1));
        __builder.CloseElement();
        __builder.AddMarkupContent(10, "\r\n        ");
        // On small screens a menu icon replaces the avatar, which is hidden below the md
        // breakpoint.
        __builder.AddMarkupContent(11, "<div class=\"ac-flex md:ac-hidden\"><span class=\"material-symbols-rounded\">\r\n                menu\r\n            </span></div>");
        __builder.CloseElement();
        if (Show)
        {
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "ac-flex ac-flex-col ac-gap-1 slideInRightAnim ac-absolute ac-right-0 ac-top-0 ac-mt-14 ac-p-1 ac-w-[80vw] md:ac-w-60 ac-z-50");
            // ExtraItems gets its own panel only when supplied, and that panel is hidden from md
            // upward, so it shows on small screens only.
            if (ExtraItems != null)
            {
                __builder.OpenElement(14, "div");
                __builder.AddAttribute(15, "class", "ac-flex md:ac-hidden ac-flex-col ac-gap-2 ac-z-50 ac-bg-navigation ac-p-3 ac-shadow-xl ac-rounded-lg ac-w-full");
                __builder.AddContent(16, ExtraItems);
                __builder.CloseElement();
            }
            __builder.OpenElement(17, "div");
            __builder.AddAttribute(18, "class", "ac-flex ac-flex-col ac-gap-2 ac-z-50 ac-bg-navigation ac-p-3 ac-shadow-xl ac-rounded-lg ac-w-full");
            __builder.OpenComponent<NavigationItem>(19);
            __builder.AddAttribute(20, "Link", Settings);
            __builder.AddAttribute(21, "Icon", "badge");
            __builder.AddAttribute(22, "Text", "Profiel");
            __builder.CloseComponent();
            __builder.AddMarkupContent(23, "\r\n                ");
            __builder.OpenComponent<NavigationItem>(24);
            __builder.AddAttribute(25, "Link", "https://vendor.example/contact/");
            __builder.AddAttribute(26, "External", true);
            __builder.AddAttribute(27, "Icon", "help");
            __builder.AddAttribute(28, "Text", "Help");
            __builder.CloseComponent();
            __builder.AddMarkupContent(29, "\r\n                ");
            __builder.OpenComponent<NavigationItem>(30);
            __builder.AddAttribute(31, "Link", "https://vendor.example/wp-content/uploads/2022/02/PRIVACY-STATEMENT-.pdf");
            __builder.AddAttribute(32, "External", true);
            __builder.AddAttribute(33, "Icon", "admin_panel_settings");
            __builder.AddAttribute(34, "Text", "Privacy");
            __builder.CloseComponent();
            __builder.AddMarkupContent(35, "\r\n                ");
            __builder.OpenComponent<HorizontalLine>(36);
            __builder.CloseComponent();
            __builder.AddMarkupContent(37, "\r\n                ");
            __builder.OpenComponent<NavigationItem>(38);
            __builder.AddAttribute(39, "Link", Logout);
            // The label comes from LogoutText, default "Uitloggen", while Logout supplies the
            // target address.
            __builder.AddAttribute(40, "Text", LogoutText);
            __builder.AddAttribute(41, "Icon", "logout");
            __builder.AddAttribute(42, "Color", "ac-text-danger");
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }
    [Parameter] public RenderFragment ExtraItems { get; set; }
    [Parameter] public string Settings { get; set; }
    [Parameter] public string Logout { get; set; }
    [Inject] private NavigationManager NavManager { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Parameter] public string Username { get; set; } = "";
    [Parameter] public string LogoutText { get; set; } = "Uitloggen";
    /// <summary>
    /// Starts as "light" and is replaced on first render by whatever the JavaScript storage read
    /// returns.
    /// </summary>
    protected string Theme = "light";
    public bool Show = false;
    public DotNetObjectReference<ProfileDropdown> dotNetObjectReference;
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            dotNetObjectReference = DotNetObjectReference.Create(this);
            // Uses the synchronous in-process runtime, so the stored value is available
            // immediately. It is read under the same key that SwitchTheme writes.
            Theme = ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.ReadLocalStorage", "AgroCommon_theme");

            ((IJSInProcessRuntime)JS).InvokeVoid("blazorExtensions.AddClickListener", dotNetObjectReference, "profileDropdownAgroCommon");
        }
    }

    /// <summary>
    /// Any value other than "light", including a missing one, switches to "light". Only "light"
    /// switches to "dark". The new value is stored, and then the current address is reloaded with
    /// forceLoad true, so the whole page starts again and picks up the stored theme.
    /// </summary>
    protected void SwitchTheme()
    {
        {
            if (Theme == "light")
            {
                Theme = "dark";
            }
            else
            {
                Theme = "light";
            }

            ((IJSInProcessRuntime)JS).InvokeVoid("blazorExtensions.WriteLocalStorage", "AgroCommon_theme", Theme);
            NavManager.NavigateTo(NavManager.Uri, true);
        }
    }

    /// <summary>
    /// Called from JavaScript through the registered reference. StateHasChanged forces the
    /// re-render that hides the menu, because the call comes from outside a Blazor event.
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
        // The reference is null when disposal happens before the first render, hence the
        // null-conditional.
        dotNetObjectReference?.Dispose();
    }

    /// <summary>
    /// Each click flips Show, opening the menu or closing it again, and re-renders.
    /// </summary>
    protected void Toggle()
    {
        Show = !Show;
        StateHasChanged();
    }
}

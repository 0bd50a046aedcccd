/*
 * Lays out a full-screen page with a header bar, a left sidebar and a scrolling Body area beside
 * the sidebar. Two flags drive it: MenuCollapsed sets the sidebar width, and MenuTabModules picks
 * its content, either the module list from ModuleService or the HeaderContents fragment. Header
 * buttons change both flags through ChangeTab and ChangeCollapse, which write each new value to
 * browser local storage. OnInitializedAsync reads the flags back, together with the theme, when
 * the component starts. The profile dropdown links are built from the injected identity service's
 * website address.
 */
using BraneTec.Shared.Web.Common.Auth;
using BraneTec.Shared.Web.Common.Components.Header;
using BraneTec.Shared.Web.Common.Components.Navigation;
using BraneTec.Shared.Web.Common.Modules;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
namespace BraneTec.Shared.Web.Common.Layouts;

public class SidebarLayout : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "main");
        __builder.AddAttribute(1, "class", "ac-h-screen ac-w-screen ac-overflow-hidden ac-text-body ac-bg-body ac-flex ac-flex-col " + Theme);
        __builder.OpenElement(2, "header");
        __builder.AddAttribute(3, "style", "background-image: url(" + BackgUrl + ")");
        __builder.AddAttribute(4, "class", TextColor + " ac-relative ac-bg-cover ac-w-full ac-h-14 ac-flex ac-justify-between ac-items-center md:ac-gap-4 ac-flex-none");
        __builder.OpenElement(5, "div");
        __builder.AddAttribute(6, "class", "ac-inset-0 ac-absolute ac-w-full ac-h-full " + BackgColor + " ac-border-b-2 ac-border-black ac-border-opacity-5");
        __builder.CloseElement();
        __builder.AddMarkupContent(7, "\n        ");
        __builder.OpenElement(8, "div");
        __builder.AddAttribute(9, "class", "lg:ac-w-[300px] ac-flex ac-flex-none ac-z-10");
        // Apps button: opens the sidebar on the module list. While that view is open, the button
        // is highlighted and, below lg, hidden so the close button after it takes its place.
        __builder.OpenElement(10, "button");
        // Each click handler is created with this component as receiver, so the component
        // re-renders after the handler runs and the new flag values take effect.
        __builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            ChangeTab(true);
            ChangeCollapse(false);
        }));
        __builder.AddAttribute(12, "type", "button");
        // With MenuCollapsed false and MenuTabModules true, this yields ac-bg-white
        // ac-bg-opacity-20 ac-hidden lg:ac-flex: highlighted on wide screens and hidden on narrow
        // ones. Every other state yields plain ac-flex.
        __builder.AddAttribute(13, "class", (!MenuCollapsed && MenuTabModules ? "ac-bg-white ac-bg-opacity-20 ac-hidden lg:ac-flex" : "ac-flex") + " ac-h-14 ac-group hover:ac-bg-white hover:ac-bg-opacity-20 ac-duration-150 ac-px-5 ac-items-center ac-gap-1");
        __builder.AddMarkupContent(14, "<span class=\"material-symbols-rounded\" style=\"font-size: 2em !important;\">\n                apps\n                </span>");
        __builder.CloseElement();
        __builder.AddMarkupContent(15, "\n            ");
        // Close button for the module view, shown only below lg and only while the sidebar is
        // expanded on modules; it collapses the sidebar and switches back to the site tab.
        __builder.OpenElement(16, "button");
        __builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            ChangeTab(false);
            ChangeCollapse(true);
        }));
        __builder.AddAttribute(18, "type", "button");
        __builder.AddAttribute(19, "class", (!MenuCollapsed && MenuTabModules ? "ac-bg-white ac-bg-opacity-20 ac-flex lg:ac-hidden" : "ac-hidden") + " ac-flex-grow ac-w-full ac-h-14 ac-group hover:ac-bg-white hover:ac-bg-opacity-20 ac-duration-150 ac-px-5 ac-items-center ac-gap-1");
        __builder.AddMarkupContent(20, "<span class=\"material-symbols-rounded\" style=\"font-size: 2em !important;\">close</span>");
        __builder.CloseElement();
        __builder.AddMarkupContent(21, "\n\n            ");
        // Logo button: a button, not a link, so it opens the sidebar on HeaderContents instead of
        // navigating. For example, when the sidebar is collapsed and on modules, a click sets both
        // flags false, the aside widens to 300px at lg and HeaderContents replaces the module
        // list.
        __builder.OpenElement(22, "button");
        __builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            ChangeTab(false);
            ChangeCollapse(false);
        }));
        __builder.AddAttribute(24, "type", "button");
        __builder.AddAttribute(25, "class", (!MenuCollapsed && !MenuTabModules ? "ac-bg-white ac-bg-opacity-20 ac-hidden lg:ac-flex" : "ac-flex") + " ac-flex-grow ac-w-full ac-h-14 ac-group hover:ac-bg-white hover:ac-bg-opacity-20 ac-duration-150 ac-px-5 ac-items-center ac-gap-2");
        __builder.OpenElement(26, "img");
        __builder.AddAttribute(27, "src", SiteLogo);
        __builder.AddAttribute(28, "class", "ac-h-8 ac-w-auto");
        __builder.AddAttribute(29, "title", SiteName);
        __builder.AddAttribute(30, "alt", SiteName);
        __builder.CloseElement();
        __builder.AddMarkupContent(31, "\n                ");
        __builder.OpenElement(32, "h4");
        __builder.AddAttribute(33, "class", "ac-font-bold ac-hidden lg:ac-flex");
        __builder.AddContent(34, SiteName);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(35, "\n            ");
        // Close counterpart of the logo button, visible only below lg while the sidebar is
        // expanded on HeaderContents.
        __builder.OpenElement(36, "button");
        __builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            ChangeTab(false);
            ChangeCollapse(true);
        }));
        __builder.AddAttribute(38, "type", "button");
        __builder.AddAttribute(39, "class", (!MenuCollapsed && !MenuTabModules ? "ac-bg-white ac-bg-opacity-20 ac-flex lg:ac-hidden" : "ac-hidden") + " ac-flex-grow ac-w-full ac-h-14 ac-group hover:ac-bg-white hover:ac-bg-opacity-20 ac-duration-150 ac-px-5 ac-items-center");
        __builder.AddMarkupContent(40, "<span class=\"material-symbols-rounded\" style=\"font-size: 2em !important;\">close</span>");
        __builder.CloseElement();
        __builder.CloseElement();
        if (Search != null)
        {
            __builder.OpenElement(41, "div");
            __builder.AddAttribute(42, "class", "ac-hidden lg:ac-flex ac-flex-grow ac-w-full ac-z-10");
            __builder.AddContent(43, Search);
            __builder.CloseElement();
        }
        __builder.OpenElement(44, "div");
        __builder.AddAttribute(45, "class", "ac-flex ac-items-center ac-gap-4 ac-flex-none ac-z-10");
        if (ExtraButtons != null)
        {
            __builder.OpenElement(46, "div");
            __builder.AddAttribute(47, "class", "ac-flex ac-items-center");
            __builder.AddContent(48, ExtraButtons);
            __builder.CloseElement();
        }
        // Always ProfileDropdown here. Settings and Logout append fixed paths to
        // IS.Options.WebsiteAddress, and Username is null when IS.UserData is null.
        __builder.OpenComponent<ProfileDropdown>(49);
        __builder.AddAttribute(50, "Settings", IS.Options.WebsiteAddress + "/instellingen");
        __builder.AddAttribute(51, "Logout", IS.Options.WebsiteAddress + "/uitloggen");
        __builder.AddAttribute(52, "Username", IS.UserData?.name);
        __builder.AddAttribute(53, "LogoutText", "Uitloggen");
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(54, "\n\n    ");
        __builder.OpenElement(55, "div");
        __builder.AddAttribute(56, "class", "ac-flex ac-flex-grow ac-overflow-hidden");
        __builder.OpenElement(57, "aside");
        // Collapsed: zero width below lg and an ac-w-14 strip from lg. Expanded: full screen width
        // below lg and 300px from lg.
        __builder.AddAttribute(58, "class", "ac-bg-navigation ac-bg-opacity-50 ac-overflow-hidden " + (MenuCollapsed ? "ac-w-[0px] lg:ac-w-14" : "ac-w-screen lg:ac-w-[300px]") + " ac-flex-none ac-flex ac-flex-col ac-h-full ac-justify-between");
        __builder.OpenElement(59, "div");
        // The module view builds one SidebarNavigationRootItem per module, in ModuleService order,
        // passing its Url, Name and Image; the other view renders HeaderContents.
        if (MenuTabModules)
        {
            foreach (var item in ModuleService.GetModules())
            {
                __builder.OpenComponent<SidebarNavigationRootItem>(60);
                __builder.AddAttribute(61, "Anchor", item.Url);
                __builder.AddAttribute(62, "Text", item.Name);
                __builder.AddAttribute(63, "Image", item.Image);
                __builder.CloseComponent();
            }
        }
        else
        {
            __builder.AddContent(64, HeaderContents);
        }
        __builder.CloseElement();
        __builder.AddMarkupContent(65, "\n\n            ");
        __builder.OpenElement(66, "button");
        // Wide-screen-only toggle that flips MenuCollapsed and leaves the tab unchanged; the
        // chevron points right when collapsed and left when expanded.
        __builder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeCollapse(!MenuCollapsed)));
        __builder.AddAttribute(68, "class", "lg:ac-block ac-hidden ac-bg-white ac-bg-opacity-5 hover:ac-bg-opacity-20 ac-rounded-full ac-px-4 ac-text-left");
        __builder.OpenElement(69, "span");
        __builder.AddAttribute(70, "style", "font-size: 2rem !important;");
        __builder.AddAttribute(71, "class", "material-symbols-rounded");
        __builder.AddContent(72, MenuCollapsed ? "chevron_right" : "chevron_left");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(73, "\n        \n        ");
        __builder.OpenElement(74, "div");
        __builder.AddAttribute(75, "class", "ac-flex-grow ac-w-full ac-h-full ac-overflow-y-auto ac-overflow-x-hidden ac-flex ac-flex-col");
        // Body scrolls here; the surrounding row hides overflow, so the page itself does not
        // scroll.
        __builder.AddContent(76, Body);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }
    [Parameter] public RenderFragment Body { get; set; }
    [Parameter] public RenderFragment HeaderContents { get; set; }
    [Parameter] public RenderFragment ExtraButtons { get; set; }
    [Parameter] public RenderFragment Search { get; set; }

    /// <summary>
    /// Both flags start false, meaning expanded and showing HeaderContents, until
    /// OnInitializedAsync reads the stored values.
    /// </summary>
    protected bool MenuTabModules = false;
    protected bool MenuCollapsed = false;
    [Inject]
    IIdentityServer IS { get; set; }
    [Inject]
    IModuleService ModuleService { get; set; }
    [Inject]
    IJSRuntime JS { get; set; }
    [Parameter]
    public string BackgUrl { get; set; } = "";
    [Parameter]
    public string BackgColor { get; set; } = "ac-bg-navigation";
    [Parameter]
    public string TextColor { get; set; } = "ac-text-black";
    [Parameter]
    public string SiteName { get; set; } = "BraneTec";
    [Parameter]
    public string SiteLogo { get; set; } = "_content/BraneTec.Shared.Web.Common/images/branetec.png";

    protected string Theme = "light";

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Local storage values are stored as bool.ToString() text, so bool.Parse reads them
            // back; a missing value reads as false, and a malformed one throws and lands in the
            // catch.
            MenuCollapsed = bool.Parse(await JS.InvokeAsync<string>("blazorExtensions.ReadLocalStorage", "AgroCommon_menuCollapsed") ?? "False");

            MenuTabModules = bool.Parse(await JS.InvokeAsync<string>("blazorExtensions.ReadLocalStorage", "AgroCommon_menuTabModules") ?? "False");

            // Theme is read last. If any of the three reads throws, the catch resets both flags to
            // false, including ones already read, and Theme stays light.
            Theme = await JS.InvokeAsync<string>("blazorExtensions.ReadLocalStorage", "AgroCommon_theme");
        }
        catch (Exception)
        {
            MenuCollapsed = false;
            MenuTabModules = false;
        }
    }

    /// <summary>
    /// Sets the flag first, then writes it synchronously as True or False under
    /// AgroCommon_menuTabModules. The method has no await, so it completes before the click handler
    /// returns. The cast requires JS to be an in-process runtime, as in Blazor WebAssembly; with
    /// any other runtime it throws InvalidCastException.
    /// </summary>
    public async Task ChangeTab(bool set)
    {
        MenuTabModules = set;
        ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.WriteLocalStorage", "AgroCommon_menuTabModules", MenuTabModules.ToString());
    }
    /// <summary>
    /// Same pattern for MenuCollapsed under AgroCommon_menuCollapsed, the key OnInitializedAsync
    /// reads back.
    /// </summary>
    public async Task ChangeCollapse(bool set)
    {
        MenuCollapsed = set;
        ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.WriteLocalStorage", "AgroCommon_menuCollapsed", MenuCollapsed.ToString());
    }
}

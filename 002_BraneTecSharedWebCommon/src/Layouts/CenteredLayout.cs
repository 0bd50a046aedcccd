/*
 * Lays out a full-screen page: a header bar and, below it, a vertically scrolling area for Body.
 * The header stacks a background image and a colour overlay. Above both sit a logo link to the
 * site root, an optional search area, optional extra buttons and a profile dropdown. On
 * initialisation the theme class is read from browser local storage through JS interop and applied
 * to the outer main element, falling back to light on any failure.
 */
using BraneTec.Shared.Web.Common.Components.Header;
using BraneTec.Shared.Web.Common.Components.Navigation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
namespace BraneTec.Shared.Web.Common.Layouts
{
    public class CenteredLayout : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "main");
            // Theme is the last class on main; it starts as light and changes only in
            // OnInitializedAsync, so a null value from the storage read adds no theme class.
            __builder.AddAttribute(1, "class", "ac-h-screen ac-w-screen ac-overflow-hidden ac-text-body ac-bg-body ac-flex ac-flex-col " + Theme);
            __builder.OpenElement(2, "header");
            // BackgUrl goes into url(...) as given; the empty default yields background-image:
            // url().
            __builder.AddAttribute(3, "style", "background-image: url(" + BackgUrl + ")");
            __builder.AddAttribute(4, "class", TextColor + " ac-relative ac-bg-cover ac-w-full ac-h-14 ac-flex ac-justify-between ac-items-center md:ac-gap-4 ac-flex-none");
            __builder.OpenElement(5, "div");
            // An absolutely positioned overlay fills the header with BackgColor over the
            // background image; the sibling blocks carry ac-z-10 so they render above it.
            __builder.AddAttribute(6, "class", "ac-inset-0 ac-absolute ac-w-full ac-h-full " + BackgColor + " ac-border-b-2 ac-border-black ac-border-opacity-5");
            __builder.CloseElement();
            __builder.AddMarkupContent(7, "\n        ");
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "lg:ac-w-[300px] ac-flex ac-flex-none ac-z-10");
            __builder.OpenElement(10, "a");
            __builder.AddAttribute(11, "href", "/");
            __builder.AddAttribute(12, "class", "ac-flex ac-flex-grow ac-w-full ac-h-14 ac-group hover:ac-bg-white hover:ac-bg-opacity-20 ac-duration-150 ac-px-5 ac-items-center ac-gap-2");
            __builder.OpenElement(13, "img");
            __builder.AddAttribute(14, "src", SiteLogo);
            __builder.AddAttribute(15, "class", "ac-h-8 ac-w-auto");
            // SiteName is used three times: as tooltip, as alt text and as a heading that is
            // hidden below the lg breakpoint.
            __builder.AddAttribute(16, "title", SiteName);
            __builder.AddAttribute(17, "alt", SiteName);
            __builder.CloseElement();
            __builder.AddMarkupContent(18, "\n                ");
            __builder.OpenElement(19, "h4");
            __builder.AddAttribute(20, "class", "ac-font-bold ac-hidden lg:ac-flex");
            __builder.AddContent(21, SiteName);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            // The search and extra-button wrappers render only when a fragment is supplied; the
            // search area is also hidden below lg.
            if (Search != null)
            {
                __builder.OpenElement(22, "div");
                __builder.AddAttribute(23, "class", "ac-hidden lg:ac-flex ac-flex-grow ac-w-full ac-z-10");
                __builder.AddContent(24, Search);
                __builder.CloseElement();
            }
            __builder.OpenElement(25, "div");
            __builder.AddAttribute(26, "class", "ac-flex ac-items-center ac-gap-4 ac-flex-none ac-z-10");
            if (ExtraButtons != null)
            {
                __builder.OpenElement(27, "div");
                __builder.AddAttribute(28, "class", "ac-flex ac-items-center");
                __builder.AddContent(29, ExtraButtons);
                __builder.CloseElement();
            }
            // There are three outcomes. When UseProfileDropdown is false, nothing renders.
            // Otherwise, when UseISProfileDropdown is true (the default), ISProfileDropdown
            // renders with no parameters. Otherwise ProfileDropdown renders, fed by the three
            // Profile strings, which are read only in this last case.
            if (UseProfileDropdown)
            {
                if (UseISProfileDropdown)
                {
                    __builder.OpenComponent<ISProfileDropdown>(30);
                    __builder.CloseComponent();
                }
                else
                {
                    __builder.OpenComponent<ProfileDropdown>(31);
                    __builder.AddAttribute(32, "Settings", ProfileSettings);
                    __builder.AddAttribute(33, "Logout", ProfileLogout);
                    __builder.AddAttribute(34, "Username", ProfileUsername);
                    __builder.CloseComponent();
                }
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(35, "\n\n    ");
            __builder.OpenElement(36, "div");
            __builder.AddAttribute(37, "class", "ac-flex ac-flex-grow ac-container ac-h-full ac-overflow-y-auto ac-overflow-x-hidden ac-flex ac-flex-col");
            // main hides overflow, so this container is where long Body content scrolls.
            __builder.AddContent(38, Body);
            __builder.CloseElement();
            __builder.CloseElement();
        }
        [Parameter] public RenderFragment Body { get; set; }
        [Parameter] public RenderFragment HeaderContents { get; set; }
        [Parameter] public RenderFragment ExtraButtons { get; set; }
        [Parameter] public RenderFragment Search { get; set; }
        [Inject]
        IJSRuntime JS { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Reads key AgroCommon_theme; any exception from the interop call sets Theme to
                // light.
                this.Theme = await JS.InvokeAsync<string>("blazorExtensions.ReadLocalStorage", "AgroCommon_theme");
            }
            catch (Exception)
            {
                this.Theme = "light";
            }
        }

        [Parameter]
        public string BackgUrl { get; set; } = "";
        [Parameter]
        public string BackgColor { get; set; } = "ac-bg-navigation";
        [Parameter]
        public string TextColor { get; set; } = "ac-text-black";
        [Parameter]
        public string SiteName { get; set; } = "BraneTec";
        /// <summary>
        /// The default path points into the library's static assets under _content.
        /// </summary>
        [Parameter]
        public string SiteLogo { get; set; } = "_content/BraneTec.Shared.Web.Common/images/branetec.png";

        [Parameter]
        public string ProfileSettings { get; set; } = string.Empty;
        [Parameter]
        public string ProfileLogout { get; set; } = string.Empty;
        [Parameter]
        public string ProfileUsername { get; set; } = string.Empty;
        /// <summary>
        /// With both flags at their defaults, the ISProfileDropdown branch is taken.
        /// </summary>
        [Parameter]
        public bool UseISProfileDropdown { get; set; } = true;
        [Parameter]
        public bool UseProfileDropdown { get; set; } = true;

        protected string Theme = "light";
    }
}

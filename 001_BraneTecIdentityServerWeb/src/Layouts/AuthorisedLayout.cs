/*
 * Page frame for signed-in pages. It renders nothing until BaseLayout's initialization sets
 * Loaded. Without a token it wraps the page in a plain element; with one it uses CenteredLayout
 * with the profile name and links to the settings and logout pages.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using BraneTec.Shared.Web.Common.Layouts;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.IdentityServer.Web.Layouts
{
    // Layout for all logged in users
    public class AuthorisedLayout : BaseLayout
    {
        [Inject] private IConfiguration Configuration { get; set; } = null!;
        [Inject] private Auth.IIdentityServer IS { get; set; } = null!;

        /// <summary>
        /// Blazor renders again after OnInitializedAsync completes, so passes made while Loaded is
        /// false render nothing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Loaded)
            {
                if (IS.Token == null)
                {
                    // OpenElement writes an HTML element with this tag name; it does not create a
                    // component.
                    __builder.OpenElement(0, "UnauthorizedLayout");
                    __builder.AddContent(1, Body);
                    __builder.CloseElement();
                }
                else
                {
                    __builder.OpenComponent<CenteredLayout>(2);
                    __builder.AddAttribute(3, "SiteName", "Identity");
                    __builder.AddAttribute(4, "SiteLogo", "images/branetec.png");
                    __builder.AddAttribute(5, "TextColor", "text-inverted");
                    __builder.AddAttribute(6, "BackgColor", "bg-branetec-highlight bg-opacity-80");
                    __builder.AddAttribute(7, "BackgUrl", "images/cover.jpeg");
                    __builder.AddAttribute(8, "UseISProfileDropdown", false);
                    __builder.AddAttribute(9, "ProfileSettings", "/instellingen");
                    // Read at render time; setUserData runs before Token is assigned, so when a
                    // token is present the name is normally filled.
                    __builder.AddAttribute(10, "ProfileUsername", IS.UserData?.name);
                    __builder.AddAttribute(11, "ProfileLogout", "/uitloggen");
                    __builder.AddAttribute(12, "Body", (RenderFragment)((__builder2) =>
                    {
                        __builder2.AddContent(13, Body);
                    }));
                    __builder.CloseComponent();
                }
            }
        }
    }
}

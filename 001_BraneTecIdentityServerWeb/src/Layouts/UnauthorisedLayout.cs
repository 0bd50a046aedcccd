/*
 * Layout for the login pages. It runs IIdentityServer.Initialize, ignores any failure, and then
 * renders CenteredLayout, either plain when there is no token or with the profile name and links
 * to the settings and logout pages when there is one. Like BaseLayout, it subscribes to OnChange
 * and navigates to /uitloggen when the token is cleared, unless the page is /inloggen. It derives
 * from LayoutComponentBase directly and keeps its own Loaded flag.
 */
using BraneTec.IdentityServer.Web.Auth;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using BraneTec.Shared.Web.Common.Layouts;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.IdentityServer.Web.Layouts
{
    public class UnauthorisedLayout : LayoutComponentBase, IDisposable
    {
        // Layout for unauthorised users, but also for logged in users on a 'login' URL
        [Inject] private NavigationManager NavManager { get; set; } = null!;
        [Inject] private IConfiguration Configuration { get; set; } = null!;
        [Inject] private IIdentityServer IS { get; set; } = null!;
        protected bool Loaded = false;

        /// <summary>
        /// Nothing renders until OnInitializedAsync sets Loaded. The sequence numbers 0 to 20 are
        /// fixed per call site, because Blazor's diffing matches frames by these numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Loaded)
            {
                if (IS.Token == null)
                {
                    __builder.OpenComponent<CenteredLayout>(0);
                    __builder.AddAttribute(1, "SiteName", "Identity");
                    __builder.AddAttribute(2, "SiteLogo", "images/branetec.png");
                    __builder.AddAttribute(3, "TextColor", "text-inverted");
                    __builder.AddAttribute(4, "BackgColor", "bg-branetec-highlight bg-opacity-80");
                    __builder.AddAttribute(5, "BackgUrl", "images/cover.jpeg");
                    __builder.AddAttribute(6, "UseProfileDropdown", false);
                    __builder.AddAttribute(7, "Body", (RenderFragment)((__builder2) =>
                    {
                        __builder2.AddContent(8, Body);
                    }));
                    __builder.CloseComponent();
                }
                else
                {
                    __builder.OpenComponent<CenteredLayout>(9);
                    __builder.AddAttribute(10, "SiteName", "Identity");
                    __builder.AddAttribute(11, "SiteLogo", "images/branetec.png");
                    __builder.AddAttribute(12, "TextColor", "text-inverted");
                    __builder.AddAttribute(13, "BackgColor", "bg-branetec-highlight bg-opacity-80");
                    __builder.AddAttribute(14, "BackgUrl", "images/cover.jpeg");
                    __builder.AddAttribute(15, "UseISProfileDropdown", false);
                    __builder.AddAttribute(16, "ProfileSettings", "/instellingen");
                    // Null if no claims were read, in which case CenteredLayout receives null.
                    __builder.AddAttribute(17, "ProfileUsername", IS.UserData?.name);
                    __builder.AddAttribute(18, "ProfileLogout", "/uitloggen");
                    __builder.AddAttribute(19, "Body", (RenderFragment)((__builder2) =>
                    {
                        __builder2.AddContent(20, Body);
                    }));
                    __builder.CloseComponent();
                }
            }
        }
        /// <summary>
        /// OnInitialized runs before OnInitializedAsync, so a sign-out during Initialize already
        /// reaches IdentityServerHasChanged.
        /// </summary>
        protected override void OnInitialized()
        {
            IS.OnChange += IdentityServerHasChanged;
        }
        /// <summary>
        /// Releases the handler from the shared service; without this, a discarded layout would
        /// keep navigating on token changes.
        /// </summary>
        public void Dispose()
        {
            IS.OnChange -= IdentityServerHasChanged;
        }

        public void IdentityServerHasChanged()
        {
            // Example: a failed refresh inside Initialize calls signOut, which sets Token to null
            // and fires OnChange; on any page other than /inloggen, this then goes to /uitloggen.
            if (IS.Token == null && !NavManager.Uri.EndsWith("/inloggen"))
                NavManager.NavigateTo("/uitloggen", false, false);
        }

        /// <summary>
        /// Errors from Initialize are discarded because, with nothing stored, it throws, and the
        /// login page still has to render.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Initialize the Identity Server 
            try {
                await IS.Initialize();
            } catch {
            }
            
            // Set whether Initialize succeeded or failed; the render after OnInitializedAsync then
            // shows the page.
            Loaded = true;
        }
    }
}

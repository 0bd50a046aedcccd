/*
 * Base for layouts that need a session. On first load it runs IdentityServer.Initialize, and it
 * navigates to /uitloggen if that fails or if the token later becomes null, unless the page is
 * /inloggen. Loaded tells derived layouts when to render.
 */
using BraneTec.IdentityServer.Web.Auth;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace BraneTec.IdentityServer.Web.Layouts
{
    // Base layout that handles some basic authorization management
    public class BaseLayout : LayoutComponentBase, IDisposable
    {
        [Inject] public IIdentityServer IdentityServer { get; set; } = null!;
        [Inject] public NavigationManager NavManager { get; set; } = null!;

        protected bool Loaded = false;

        protected override void OnInitialized()
        {
            // Removed again in Dispose, so a discarded layout stops reacting to token changes.
            IdentityServer.OnChange += IdentityServerHasChanged;
        }
        public void Dispose()
        {
            IdentityServer.OnChange -= IdentityServerHasChanged;
        }

        public void IdentityServerHasChanged()
        {
            if (IdentityServer.Token == null && !NavManager.Uri.EndsWith("/inloggen"))
                NavManager.NavigateTo("/uitloggen", false, false);
        }

        /// <summary>
        /// Loaded is set even after a failure, so the derived layout still renders its no-token
        /// branch.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Initialize the Identity Server 
            try {
                await IdentityServer.Initialize();
            } catch {
                if (!NavManager.Uri.EndsWith("/inloggen"))
                    NavManager.NavigateTo("/uitloggen", false, false);
            }
            
            Loaded = true;
        }
    }
}

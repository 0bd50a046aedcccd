/*
 * Sign-out page at /uitloggen. On initialization it awaits IIdentityServer.signOut, then sets Done
 * and requests a re-render so the markup can reflect that sign-out has finished.
 */
using BraneTec.IdentityServer.Web.Auth;
using BraneTec.IdentityServer.Web.Layouts;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Configuration;
using System.Web;
using BraneTec.IdentityServer.Web.Shared;

namespace BraneTec.IdentityServer.Web.Pages
{

    [Layout(typeof(UnauthorisedLayout))]
    [Route("/uitloggen")]
    public partial class Logout : ComponentBase
    {
        [Inject]
        private IConfiguration Configuration { get; set; } = null!;
        [Inject]
        private IJSRuntime JS { get; set; } = null!;
        [Inject]
        private IIdentityServer IdentityServer { get; set; } = null!;
        [Inject]
        private NavigationManager NavManager { get; set; } = null!;
        /// <summary>
        /// This is bound from the domain query value, but nothing in this class reads it.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "domain")]
        public string Domain { get; set; } = string.Empty;

        
        /// <summary>
        /// Stays false until signOut completes; if signOut throws, it is never set.
        /// </summary>
        public bool Done { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            await IdentityServer.signOut();
            Done = true;
            StateHasChanged();
        }
    }
}

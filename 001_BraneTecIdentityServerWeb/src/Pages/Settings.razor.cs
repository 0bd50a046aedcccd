/*
 * Code-behind for the /instellingen page, which uses the authorised layout rather than the
 * unauthorised one used by the sign-in pages. It injects configuration, JavaScript interop and the
 * identity server service.
 */
using BraneTec.IdentityServer.Web.Auth;
using BraneTec.IdentityServer.Web.Layouts;
using BraneTec.IdentityServer.Web.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Configuration;

namespace BraneTec.IdentityServer.Web.Pages
{

    [Layout(typeof(AuthorisedLayout))]
    [Route("/instellingen")]
    public partial class Settings : ComponentBase
    {
        [Inject]
        private IConfiguration Configuration { get; set; } = null!;
        [Inject]
        private IJSRuntime JS { get; set; } = null!;
        [Inject]
        private IIdentityServer IdentityServer { get; set; } = null!;
    }
}

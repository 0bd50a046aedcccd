/*
 * Code-behind for the /wachtwoord-gewijzigd page with the unauthorised layout. It only injects
 * configuration, navigation, JavaScript interop and the identity server service, and holds no
 * logic of its own.
 */
using BraneTec.IdentityServer.Web.Auth;
using BraneTec.IdentityServer.Web.Layouts;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Configuration;

namespace BraneTec.IdentityServer.Web.Pages
{

    [Layout(typeof(UnauthorisedLayout))]
    [Route("/wachtwoord-gewijzigd")]
    public partial class PasswordChanged : ComponentBase
    {
        [Inject]
        private IConfiguration Configuration { get; set; } = null!;
        [Inject]
        private NavigationManager NavManager { get; set; } = null!;
        [Inject]
        private IJSRuntime JS { get; set; } = null!;
        [Inject]
        private IIdentityServer IdentityServer { get; set; } = null!;
    }
}

/*
 * Catch-all route that renders any path no other page matches, using the unauthorised layout; the
 * matched path arrives in PageRoute.
 */
using BraneTec.IdentityServer.Web.Layouts;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;

namespace BraneTec.IdentityServer.Web.Pages
{

    [Layout(typeof(UnauthorisedLayout))]
    [Route("/{*pageRoute}")]
    public partial class NotFound : ComponentBase
    {
        [Parameter]
        public string PageRoute { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; } = null!;
    }
}

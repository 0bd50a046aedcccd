/*
 * Wraps ProfileDropdown with values from the injected identity service. It builds the settings and
 * logout links from the configured website address and passes the user's name.
 */
using BraneTec.Shared.Web.Common.Auth;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Rendering;

namespace BraneTec.Shared.Web.Common.Components.Header;

public class ISProfileDropdown : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ProfileDropdown>(0);
        __builder.AddAttribute(1, "Settings", IS.Options.WebsiteAddress + "/instellingen");
        __builder.AddAttribute(2, "Logout", IS.Options.WebsiteAddress + "/uitloggen");
        // Passes null when UserData is missing; ProfileDropdown treats null like an empty name and
        // shows a blank avatar.
        __builder.AddAttribute(3, "Username", IS.UserData?.name);
        __builder.CloseComponent();
    }
    [Inject] private IIdentityServer IS { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
}

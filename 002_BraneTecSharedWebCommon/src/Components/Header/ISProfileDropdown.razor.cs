using BraneTec.Shared.Web.Common.Auth;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace BraneTec.Shared.Web.Common.Components.Header;

public class ISProfileDropdown : ComponentBase
{
    protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::BraneTec.Shared.Web.Common.Components.Header.ProfileDropdown>(0);
        // The settings and logout links are built by appending a fixed path to WebsiteAddress, so
        // that address should carry no trailing slash.
        __builder.AddAttribute(1, "Settings", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(IS.Options.WebsiteAddress + "/instellingen"));
        __builder.AddAttribute(2, "Logout", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(IS.Options.WebsiteAddress + "/uitloggen"));
        // With no user data the name is null, and the dropdown then shows an empty avatar letter.
        __builder.AddAttribute(3, "Username", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(IS.UserData?.name));
        __builder.CloseComponent();
    }
    [global::Microsoft.AspNetCore.Components.InjectAttribute] private IIdentityServer IS { get; set; }
    [global::Microsoft.AspNetCore.Components.InjectAttribute] private IJSRuntime JS { get; set; }
}

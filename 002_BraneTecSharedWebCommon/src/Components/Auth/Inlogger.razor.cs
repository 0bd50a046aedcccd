/*
 * After each render, sends the user onward: to the homepage (or "/") if the identity service
 * already holds a token; otherwise, if all four token parameters are set, it first authenticates
 * with them; failing both, it goes to a page under the configured website address. firstRender is
 * not checked, so this runs after every render.
 */
using System;
using System.Threading.Tasks;

using BraneTec.Shared.Web.Common.Auth;

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace BraneTec.Shared.Web.Common.Components.Auth;

public partial class Inlogger : ComponentBase
{
    [Parameter]
    public string AccessToken { get; set; }

    [Parameter]
    public DateTime? AccessTokenExpiresAt { get; set; }

    [Parameter]
    public string RefreshToken { get; set; }

    [Parameter]
    public DateTime? RefreshTokenExpiresAt { get; set; }

    [Parameter]
    public string LoginName { get; set; }

    [Parameter]
    public string Homepage { get; set; }

    [Inject]
    private NavigationManager NavManager { get; set; }

    [Inject]
    private IIdentityServer IS { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        if (IS.Token != null)
        {
            NavManager.NavigateTo(Homepage ?? "/", false, false);
            return;
        }

        if (AccessToken != null && AccessToken.Length > 0 && AccessTokenExpiresAt != null && RefreshToken != null && RefreshToken.Length > 0 && RefreshTokenExpiresAt != null)
        {
            // The ?? fallbacks never apply here, because the condition above already requires both
            // expiry values to be non-null.
            IS.Authenticate(AccessToken, RefreshToken, AccessTokenExpiresAt ?? DateTime.Now.AddHours(12), RefreshTokenExpiresAt ?? DateTime.Now.AddDays(7), LoginName ?? "");
            NavManager.NavigateTo(Homepage ?? "/", false, false);
            return;
        }

        // Escaping keeps any ? or & in the current URI from splitting the outer query string.
        NavManager.NavigateTo(IS.Options.WebsiteAddress + "/inloggen?redirect=" + Uri.EscapeDataString(NavManager.Uri), false, false);
    }
}

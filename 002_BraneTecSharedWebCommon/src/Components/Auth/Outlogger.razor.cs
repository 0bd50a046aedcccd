/*
 * Signs out through the identity service as the component initializes, then moves to a path under
 * the configured website address.
 */
using System;
using System.Threading.Tasks;

using BraneTec.Shared.Web.Common.Auth;

using Microsoft.AspNetCore.Components;

namespace BraneTec.Shared.Web.Common.Components.Auth;

public partial class Outlogger : ComponentBase
{
    [Inject]
    private NavigationManager NavManager { get; set; }

    [Inject]
    private IIdentityServer IS { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        await IS.SignOut();


        // Passing true forces a full browser load instead of in-app routing.
        NavManager.NavigateTo(IS.Options.WebsiteAddress + "/uitloggen", true);
    }
}

/*
 * Re-renders whenever the flash service raises OnChange, and unsubscribes on disposal so the
 * service keeps no reference to a discarded component; removals go straight to the service.
 */
using System;
using System.Collections.Generic;

using BraneTec.Shared.Web.Common.Flashes;

using Microsoft.AspNetCore.Components;

namespace BraneTec.Shared.Web.Common.Components.Flashes;

public partial class FlashSummary : ComponentBase, IDisposable
{
    [Inject]
    private IFlashService FS { get; set; }

    protected List<Flash> flashes = new();

    protected override void OnInitialized()
    {
        FS.OnChange += StateHasChanged;
    }

    public void Dispose()
    {
        FS.OnChange -= StateHasChanged;
    }

    public void RemoveFlash(Flash flash)
    {
        FS.RemoveFlash(flash);
    }
}

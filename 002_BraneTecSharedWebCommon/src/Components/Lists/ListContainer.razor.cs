/*
 * Takes child content and an optional list state as explicit component parameters.
 */
using Microsoft.AspNetCore.Components;

namespace BraneTec.Shared.Web.Common.Components.Lists;

public partial class ListContainer : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }
    [Parameter]
    public IListState? State { get; set; }
}

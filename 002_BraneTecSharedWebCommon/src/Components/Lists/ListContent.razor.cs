/*
 * Takes child content as a parameter and receives the list state from an ancestor's cascading
 * value rather than from an attribute.
 */
using BraneTec.Shared.Web.Common.Components.Elements;
using BraneTec.Shared.Web.Common.Components.Sections;

using Microsoft.AspNetCore.Components;

namespace BraneTec.Shared.Web.Common.Components.Lists;

public partial class ListContent : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [CascadingParameter]
    public IListState? State { get; set; }
}

namespace BraneTec.Shared.Web.Common
{
    /// <summary>
    /// Component with an empty render tree; it emits no markup when used.
    /// </summary>
    public class _Imports : Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }
    }
}

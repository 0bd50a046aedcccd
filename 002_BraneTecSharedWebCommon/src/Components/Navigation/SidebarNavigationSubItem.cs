/*
 * Renders a sidebar sub-link whose label is bolded while it is selected. Selection starts as a
 * substring test of the current URI against Anchor and is set to true immediately on click. It is
 * recomputed on every location change, which then forces a re-render, and Dispose ends that
 * subscription.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Routing;

namespace BraneTec.Shared.Web.Common.Components.Navigation;

public class SidebarNavigationSubItem : ComponentBase, IDisposable
{
    [Parameter]
    public bool Selected { get; set; }

    [Parameter]
    public string Anchor { get; set; } = "";

    [Parameter]
    public string Text { get; set; } = "";

    [Parameter]
    public string Icon { get; set; } = "";

    [Parameter]
    public string Image { get; set; } = "";

    [Parameter]
    public string Color { get; set; } = "ac-text-body";

    [Inject]
    private NavigationManager NavManager { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "a");
        // Setting Selected on click makes the text bold right away. The LocationChanged handler
        // later replaces it with the URI test, so the bold only stays if the new URI contains
        // Anchor.
        builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Selected = true; }));
        builder.AddAttribute(2, "href", Anchor);
        builder.AddAttribute(3, "class", "ac-border-black ac-border-opacity-20 ac-flex ac-border-l-4 ac-h-10 hover:ac-bg-items ac-duration-150 ac-px-4 ac-items-center ac-gap-4 ac-bg-items ac-bg-opacity-50 hover:ac-bg-opacity-100");

        // Image is preferred over Icon, and when both are empty only the label appears.
        if (!string.IsNullOrEmpty(Image))
        {
            builder.OpenElement(4, "img");
            builder.AddAttribute(5, "src", Image);
            builder.AddAttribute(6, "class", "ac-h-auto ac-w-8");
            builder.CloseElement();
        }
        else if (!string.IsNullOrEmpty(Icon))
        {
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "material-symbols-rounded ac-w-8 " + Color);
            builder.AddAttribute(9, "style", "font-size: 1.5em !important;");
            builder.AddContent(10, Icon);
            builder.CloseElement();
        }

        builder.OpenElement(11, "h5");
        builder.AddAttribute(12, "class", "text-sm " + (Selected ? "font-bold" : ""));
        builder.AddContent(13, Text);
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        NavManager.LocationChanged += LocationChanged;
        // An empty Anchor matches every URI. Unlike the root item, there are no extra anchors to
        // check here.
        Selected = NavManager.Uri.Contains(Anchor);
    }

    private void LocationChanged(object? sender, LocationChangedEventArgs e)
    {
        Selected = NavManager.Uri.Contains(Anchor);
        // Without this call the recomputed Selected would not show until something else
        // re-rendered the item.
        StateHasChanged();
    }

    public void Dispose()
    {
        // Removes the handler so the long-lived NavigationManager stops calling into a disposed
        // item.
        NavManager.LocationChanged -= LocationChanged;
    }
}

/*
 * Renders one top-level sidebar link with an optional image or icon, a label, and nested content
 * that appears only while the link is selected. Selection comes from the current browser URI. It
 * is set on initialization and again on every NavigationManager.LocationChanged event, which also
 * re-renders the item, and Dispose removes that subscription. A match is a plain substring test of
 * the URI against Anchor, then against each entry of SubAnchors, so the item stays highlighted on
 * pages under its section.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace BraneTec.Shared.Web.Common.Components.Navigation;

public class SidebarNavigationRootItem : ComponentBase, IDisposable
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
    public string Color { get; set; } = "ac-text-black";

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Checked only when Anchor itself does not occur in the URI, and a single match among them is
    /// enough to select the item.
    /// </summary>
    [Parameter]
    public List<string> SubAnchors { get; set; } = new();

    [Inject]
    private NavigationManager NavManager { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");

        builder.OpenElement(1, "a");
        builder.AddAttribute(2, "href", Anchor);
        // Selected adds a tinted background and a left border to the base classes. The leading
        // space in the appended string keeps the class names apart.
        builder.AddAttribute(3, "class", "ac-flex ac-h-14 hover:ac-bg-items hover:ac-bg-opacity-100 ac-duration-150 ac-px-4 ac-items-center ac-gap-4" + (Selected ? " ac-bg-items ac-bg-opacity-50 ac-border-l-4 ac-border-black ac-border-opacity-20" : ""));

        // Image wins over Icon, and with both empty only the label is drawn. Each branch uses its
        // own sequence numbers so the renderer's diff can tell the branches apart.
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

        // Nested content is emitted only while selected, so sub-items disappear once navigation
        // moves elsewhere.
        if (Selected && ChildContent != null)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "ac-overflow-hidden ac-flex ac-flex-col ac-duration-150 ac-animate-in ac-fade-in");
            builder.AddContent(16, ChildContent);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        NavManager.LocationChanged += LocationChanged;
        Selected = NavManager.Uri.Contains(Anchor);

        if (!Selected)
        {
            foreach (var subAnchor in SubAnchors)
            {
                if (NavManager.Uri.Contains(subAnchor))
                {
                    Selected = true;
                }
            }
        }
    }

    private void LocationChanged(object? sender, LocationChangedEventArgs e)
    {
        // Uses the same matching rule as OnInitialized, and the two copies must be kept in step.
        Selected = NavManager.Uri.Contains(Anchor);

        if (!Selected)
        {
            foreach (var subAnchor in SubAnchors)
            {
                if (NavManager.Uri.Contains(subAnchor))
                {
                    Selected = true;
                }
            }
        }

        // Needed because the location event does not re-render this component by itself.
        StateHasChanged();
    }

    public void Dispose()
    {
        // The NavigationManager outlives this component, so without this line the handler would
        // keep running for a removed item.
        NavManager.LocationChanged -= LocationChanged;
    }
}

/*
 * Renders one list entry twice, as an interactive card for large screens and a plain link for
 * small ones, and ties it to a cascaded IListState. A click selects the item through the state
 * unless Shift or Ctrl sends it to a URL; the state's SelectedItemChange event makes the item
 * re-render and compare its ID with the selected one. Right-clicking records the item as the
 * context item and opens a ListItemContextMenu at the cursor, while ContextItemChange closes the
 * menu whenever a different item is reported. Handlers are attached at initialization and detached
 * in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace BraneTec.Shared.Web.Common.Components.Lists;

public class ListItem: ComponentBase, IDisposable
{
    [Inject]
    private IJSRuntime JS { get; set; } = default!;
    [Inject]
    private NavigationManager NavManager { get; set; } = default!;

    [CascadingParameter]
    public IListState? State { get; set; }

    [Parameter]
    public RenderFragment? Heading { get; set; }
    
    [Parameter]
    public RenderFragment? Fields { get; set; }

    [Parameter]
    public RenderFragment? Notifications { get; set; }
    [Parameter]
    public RenderFragment? ContextMenu { get; set; }

    [Parameter]
    public string ID { get; set; } = null!;

    [Parameter]
    public string ShiftClickUrl { get; set; } = null!;
    [Parameter]
    public string CtrlClickUrl { get; set; } = null!;

    [Parameter]
    public string ContextMenuTitle { get; set; } = "...";

    /// <summary>
    /// Menu state passed to ListItemContextMenu on each render; the positions are pixels relative
    /// to the item's wrapper.
    /// </summary>
    public bool ContextMenuOpened = false;
    public int ContextMenuXPos = 0;
    public int ContextMenuYPos = 0;

    /// <summary>
    /// Handlers are kept in fields so Dispose can remove the exact delegates that were added.
    /// </summary>
    private Action<string>? selectedItemChanged;
    private Action<string>? contextItemChanged;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // An item is highlighted only when a state exists and its SelectedItem equals this ID;
        // without State nothing is ever selected.
        bool selected = State != null && State.SelectedItem != null && State.SelectedItem == ID;
        string stateClasses = selected
            ? "ac-bg-branetec-accent ac-border-opacity-50 ac-border-branetec-accent"
            : "ac-bg-items ac-border-items hover:ac-bg-branetec-hover hover:ac-border-branetec-hover";

        // Large screens: selectable item with context menu
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "ac-hidden lg:ac-block ac-relative ac-w-full");
        // Suppressing the browser's own context menu lets the custom menu take its place.
        __builder.AddEventPreventDefaultAttribute(2, "oncontextmenu", true);
        __builder.AddAttribute(3, "oncontextmenu", EventCallback.Factory.Create<MouseEventArgs>(this, OpenContextMenu));

        __builder.OpenElement(4, "a");
        __builder.AddAttribute(5, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, e => CloseContextMenu()));
        __builder.AddAttribute(6, "id", $"listitem-{ID}");
        __builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickItem));
        // Default link navigation is prevented, so href still shows ShiftClickUrl as the target
        // but the click itself is routed by ClickItem.
        __builder.AddEventPreventDefaultAttribute(8, "onclick", true);
        __builder.AddAttribute(9, "href", ShiftClickUrl);
        __builder.AddAttribute(10, "class", "ac-rounded-lg ac-cursor-pointer ac-shadow ac-border-2 ac-duration-150 ac-flex ac-w-full " + stateClasses);

        __builder.OpenElement(11, "div");
        __builder.AddAttribute(12, "class", "ac-flex ac-flex-col ac-gap-3 ac-p-3 ac-text-sm ac-text-left ac-text-gray-800 ac-flex-none ac-w-full ac-overflow-x-hidden");

        __builder.OpenElement(13, "div");
        __builder.AddAttribute(14, "class", "ac-flex ac-justify-between ac-w-full ac-flex-wrap");
        __builder.OpenElement(15, "div");
        __builder.AddAttribute(16, "class", "ac-flex ac-gap-3 ac-text-xs ac-items-center");
        __builder.AddContent(17, Heading);
        __builder.CloseElement();
        __builder.AddMarkupContent(18, "\n                ");
        __builder.OpenElement(19, "div");
        __builder.AddAttribute(20, "class", "ac-flex ac-gap-1 ac-text-xs");
        __builder.AddContent(21, Notifications);
        __builder.CloseElement();
        __builder.CloseElement();

        __builder.AddMarkupContent(22, "\n\n            ");
        __builder.OpenElement(23, "div");
        __builder.AddAttribute(24, "class", "ac-flex ac-items-start ac-w-full ac-flex-wrap");
        __builder.AddAttribute(25, "style", "row-gap: 0.5rem; column-gap: 2.5rem;");
        __builder.AddContent(26, Fields);
        __builder.CloseElement();

        __builder.CloseElement();
        __builder.CloseElement();

        __builder.AddMarkupContent(27, "\n\n    ");
        // The menu is always rendered and shown or hidden by its Open flag; inside the relative
        // wrapper, its absolute position is measured from that wrapper.
        __builder.OpenComponent<ListItemContextMenu>(28);
        __builder.AddAttribute(29, "Title", ContextMenuTitle);
        __builder.AddAttribute(30, "Open", ContextMenuOpened);
        __builder.AddAttribute(31, "XPos", ContextMenuXPos);
        __builder.AddAttribute(32, "YPos", ContextMenuYPos);
        __builder.AddAttribute(33, "ChildContent", (RenderFragment)(menuBuilder => menuBuilder.AddContent(34, ContextMenu)));
        __builder.CloseComponent();
        __builder.CloseElement();

        // Small screens: plain link
        __builder.AddMarkupContent(35, "\n\n");
        // The small-screen variant has no handlers: tapping simply follows ShiftClickUrl, with no
        // selection or context menu.
        __builder.OpenElement(36, "a");
        __builder.AddAttribute(37, "href", ShiftClickUrl);
        __builder.AddAttribute(38, "class", "ac-block lg:ac-hidden ac-rounded-lg ac-cursor-pointer ac-shadow ac-border-2 ac-bg-foreground ac-border-items");

        __builder.OpenElement(39, "div");
        __builder.AddAttribute(40, "class", "ac-flex ac-flex-col ac-gap-3 ac-p-3 ac-text-sm ac-text-left ac-text-gray-800 ac-flex-none ac-w-full");

        __builder.OpenElement(41, "div");
        __builder.AddAttribute(42, "class", "ac-flex ac-justify-between ac-w-full");
        __builder.OpenElement(43, "div");
        __builder.AddAttribute(44, "class", "ac-flex ac-gap-3 ac-text-xs ac-items-center");
        __builder.AddContent(45, Heading);
        __builder.CloseElement();
        __builder.AddMarkupContent(46, "\n            ");
        __builder.OpenElement(47, "div");
        __builder.AddAttribute(48, "class", "ac-flex ac-gap-1 ac-text-xs");
        __builder.AddContent(49, Notifications);
        __builder.CloseElement();
        __builder.CloseElement();

        __builder.AddMarkupContent(50, "\n\n        ");
        __builder.OpenElement(51, "div");
        __builder.AddAttribute(52, "class", "ac-flex ac-items-start ac-w-full ac-flex-wrap");
        __builder.AddAttribute(53, "style", "row-gap: 0.5rem; column-gap: 2.5rem;");
        __builder.AddContent(54, Fields);
        __builder.CloseElement();

        __builder.CloseElement();
        __builder.CloseElement();
    }

    /// <summary>
    /// Handlers are attached to State here and detached in Dispose, so a removed item is let go.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (State != null)
        {
            // Every selection change re-renders this item so its highlight follows the state.
            State.SelectedItemChange += selectedItemChanged = (e) =>
            {
                StateHasChanged();
            };
        }

        if (State != null)
        {
            State.ContextItemChange += contextItemChanged = async (e) =>
            {
                await ContextChange(e);
            };
        }
    }

    void ClickItem(MouseEventArgs e)
    {
        // Shift is checked first, so Shift+Ctrl goes to ShiftClickUrl; a modifier whose URL is
        // null falls through to selection.
        if (e.ShiftKey && ShiftClickUrl != null)
        {
            NavManager.NavigateTo(ShiftClickUrl);
        }
        else if (e.CtrlKey && CtrlClickUrl != null)
        {
            NavManager.NavigateTo(CtrlClickUrl);
        }
        else
        {
            State?.SelectItem(ID);
        }
    }

    async Task CloseContextMenu()
    {
        // The 100 ms wait keeps the menu visible briefly after focus leaves the item, for example
        // while a click on a menu entry completes.
        await Task.Delay(100);
        ContextMenuOpened = false;
        StateHasChanged();
    }

    async Task ContextChange(string change)
    {
        // Only a different item's ID closes this menu, so reporting this item again leaves it
        // open.
        if (change != ID)
        {
            await CloseContextMenu();
        }
    }

    async Task OpenContextMenu(MouseEventArgs e)
    {
        State?.SetContextItem(ID);
        // Subtracting the item's bounding-rect left from the cursor's viewport X gives the offset
        // inside the item: a click at ClientX 420 on an item whose left is 300 gives XPos 120.
        // These synchronous calls need an in-process JS runtime.
        ContextMenuXPos = (int) e.ClientX - ((IJSInProcessRuntime)JS).Invoke<int>("blazorExtensions.GetElementClientRectLeft", $"#listitem-{ID}");
        ContextMenuYPos = (int) e.ClientY - ((IJSInProcessRuntime)JS).Invoke<int>("blazorExtensions.GetElementClientRectTop", $"#listitem-{ID}");
        await Task.Delay(100);
        // No explicit StateHasChanged is needed here: the event callback re-renders the component
        // once this task completes after the wait.
        ContextMenuOpened = true;
    }

    public void Dispose()
    {
        if (State != null)
        {
            State.SelectedItemChange -= selectedItemChanged;
            State.ContextItemChange -= contextItemChanged;
        }
    }
}

/*
 * Holds a list's UI state (sidebar open, selected item, context item) and reports each change
 * twice: StateHasChanged re-renders this component, and a C# event notifies other subscribers.
 * Selecting an item also opens the sidebar, and CloseSidebar clears the selection.
 */
using System;

using Microsoft.AspNetCore.Components;

namespace BraneTec.Shared.Web.Common.Components.Lists;

public class ListState : ComponentBase, IListState
{
    [Inject]
    protected NavigationManager NavManager { get; set; } = null!;

    [Parameter]
    public bool ItemsLoaded { get; set; } = false;

    public bool SidebarOpen { get; protected set; } = false;
    public event Action<bool>? SidebarOpenChange;
    public string? SelectedItem { get; protected set; }
    public event Action<string?>? SelectedItemChange;
    public string? ContextItem { get; protected set; }
    public event Action<string?>? ContextItemChange;

    [Parameter]
    public EventCallback<int> OnItemCountChange { get; set; }

    public virtual void OpenSidebar()
    {
        SidebarOpen = true;
        StateHasChanged();
        SidebarOpenChange?.Invoke(true);
    }

    public virtual void CloseSidebar()
    {
        SidebarOpen = false;
        // Runs before SidebarOpenChange(false), so SelectedItemChange(null) fires first; overrides
        // such as BaseList's also run here.
        DeselectItem();
        StateHasChanged();
        SidebarOpenChange?.Invoke(false);
    }

    public virtual void SelectItem(string ID)
    {
        SelectedItem = ID;
        // Opening here makes SidebarOpenChange(true) fire before SelectedItemChange for the same
        // selection.
        OpenSidebar();
        StateHasChanged();
        SelectedItemChange?.Invoke(ID);
    }

    public virtual void DeselectItem()
    {
        SelectedItem = null;
        StateHasChanged();
        SelectedItemChange?.Invoke(null);
    }

    public virtual void SetContextItem(string ID)
    {
        ContextItem = ID;
        StateHasChanged();
        ContextItemChange?.Invoke(ID);
    }

    public virtual void UnsetContextItem()
    {
        ContextItem = null;
        StateHasChanged();
        ContextItemChange?.Invoke(null);
    }
}

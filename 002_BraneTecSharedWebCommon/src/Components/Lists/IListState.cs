/*
 * State for a list view: a sidebar flag, a selected item ID and a context item ID, each readable
 * and paired with a change event and set and clear methods.
 */
using System;

namespace BraneTec.Shared.Web.Common.Components.Lists
{
    public interface IListState
    {
        /// <summary>
        /// Only this member has a setter and no change event.
        /// </summary>
        public bool ItemsLoaded { get; set; }
        bool SidebarOpen { get; }
        event Action<bool> SidebarOpenChange;
        string SelectedItem { get; }
        event Action<string> SelectedItemChange;
        string ContextItem { get; }
        event Action<string> ContextItemChange;

        void OpenSidebar();
        void CloseSidebar();
        void SelectItem(string ID);
        void DeselectItem();
        void SetContextItem(string ID);
        void UnsetContextItem();
    }
}

/*
 * A string list on top of ListState that mirrors the selected ID into SelectedString and clears it
 * on deselect.
 */
using System.Collections.Generic;

using Microsoft.AspNetCore.Components;

namespace BraneTec.Shared.Web.Common.Components.Lists;

public partial class BaseList : ListState
{
    [Parameter]
    public List<string> Items { get; set; } = new();

    public string? SelectedString;

    public override void SelectItem(string ID)
    {
        // Set before calling the base method, so SelectedItemChange handlers already see the new
        // value.
        SelectedString = ID;
        base.SelectItem(ID);
    }

    public override void DeselectItem()
    {
        SelectedString = null;
        base.DeselectItem();
    }
}

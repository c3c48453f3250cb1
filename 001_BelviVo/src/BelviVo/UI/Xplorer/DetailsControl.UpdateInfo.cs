/*
 * Refresh handlers for the details panel: each awaits one lookup for the current selection, and
 * two then redraw the view. Being async void, they cannot be awaited by callers.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using BelviVo.Planning;
using System;
using System.Runtime.CompilerServices;

namespace BelviVo.UI.Xplorer;

public partial class DetailsControl : Panel
{
    public async void UpdateSelectionData()
    {
        await TourPlanning.ActivateMarkAsync(_selection.MarkExFirstItem);
    }

    public async void UpdateMoreInfo()       // @ async
    {
        await GetMoreInfo();
        // Redraws only after the fetch completes.
        UpdateView();
    }

    public async void UpdateDatabaseSchema()
    {
        await SelectTable.GetDatabaseSchema(_selection);
        UpdateView();
    }

    public async void UpdateParentInfo()       // @ async
    {
        // New basic database marks query their parent, other basic database marks query their own
        // first item, and everything else queries the parent.
        if (_selection.IsBasicDatabaseMarkNew)
            await QvxApp.XplorerManager.GetMarkInfo(_selection.Parent.MarkExFirstItem);
        else if (_selection.IsBasicDatabaseMark)
            await QvxApp.XplorerManager.GetFirstItemInfo(_selection.MarkExFirstItem);
        else
            await QvxApp.XplorerManager.GetMarkInfo(_selection.Parent.MarkExFirstItem);
    }

    public async void UpdateTourPlanning()
    {
        await TourPlanning.ActivateMarkAsync(_selection.MarkExFirstItem);
    }
}

/*
 * Absolute layout that hosts gauge container views above a grid-lines view kept as child 0. The
 * constructor adds that view, Clear re-adds it, and SendViewToBack inserts gauges at index 1, so
 * gauges always draw above it. Background and HUD settings decide whether grid lines show. Child
 * edit-mode notices lock the owning page's wide scrolling while any child is editing.
 */
using OBDFusion.Extensions;
using OBDFusion.Styles;
using OCTech.AppCore.Primitives;
using OCTech.Core.Graphics;
using OCTech.Dashboards;
using OCTech.Dashboards.Gauges;
using OCTech.Resources;
using OCTech.Utilities;
using OCTech.Utilities.Debug;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace OBDFusion.Pages.Dashboards;

public sealed class DashboardLayout : AbsoluteLayout, IDashboardPageLayout, IDashboardLayout
{
    private readonly bool alwaysUsePortraitOrientation;
    private readonly SingleDashboardPage ownerDashboardPage;
    private GridLinesView gridLinesView;
    private string emptyText;

    internal DashboardLayout(SingleDashboardPage dashboardPage, bool isMiniDashboard = false)
    {
        if (dashboardPage == null)
        {
            // A null page is rejected because edit-mode handling reads its TabContentView.
            throw new ArgumentNullException(nameof(dashboardPage));
        }
        alwaysUsePortraitOrientation = isMiniDashboard;
        ownerDashboardPage = dashboardPage;
        gridLinesView = new GridLinesView();
        Add(gridLinesView);
    }

    public string EmptyText
    {
        set => emptyText = value;
    }

    public SingleDashboardPage Dashboard => ownerDashboardPage;

    /// <summary>
    /// Sets the grid and dashboard background colors
    /// </summary>
    public void SetBackgroundColor(OCTech.Core.Graphics.Color color)
    {
        this.SetBackgroundColor(color.ToMauiColor(), Colors.Black, showGridLines: false);
        // Grid lines show only on a plain black or CarbonBlack background.
        gridLinesView.ShowGridLines = (color == Colors.Black.ToAppCoreColor()) || (color == GraphColors.CarbonBlack.ToAppCoreColor());
    }

    /// <summary>
    /// Sets the dashboard to HUD gauge style
    /// </summary>
    public void SetHudMode(bool value)
    {
        this.ChildrenAsViews<GaugeContainerView>().ForEach((t) => t.ApplyHudStyling(value));
        // HUD mode uses a black background, normal mode uses CarbonBlack, and grid lines are
        // hidden in both.
        this.SetBackgroundColor(value ? Colors.Black : GraphColors.CarbonBlack, Colors.Black, showGridLines: false);
        gridLinesView.ShowGridLines = false;
    }

    void IDashboardLayout.Clear()
    {
        // Clear removes every child, including the grid-lines view, so it is added back as the
        // first child.
        this.Clear();
        Add(gridLinesView);
    }

    private bool IsAnyChildInEditMode => Children.Any(x => x is IEditableView view && view.IsEditing);

    /// <summary>
    /// Notifies the layout that one of the child views has entered or exited edit mode
    /// </summary>
    public void NotifyChildInEditModeChanged(bool isEditing)
    {
        // Entering edit mode always locks. Leaving unlocks only if no child still reports
        // IsEditing, so the child that exits must already report false. For example, with two
        // editing gauges and one exiting, the lock stays on.
        if(isEditing)
        {
            ownerDashboardPage.TabContentView.WideScrollLock = true;
        }
        else
        {
            if(!IsAnyChildInEditMode)
            {
                ownerDashboardPage.TabContentView.WideScrollLock = false;
            }
        }
    }

    /// <summary>
    /// Only GaugeContainerView instances are expected; other gauge views are cast with as.
    /// </summary>
    public void AddView(IGaugeView view) => Add(view as GaugeContainerView);

    public void RemoveView(IGaugeView view) => Remove(view as GaugeContainerView);

    public void BringViewToFront(IGaugeView view)
    {
        if(view is GaugeContainerView container)
        {
            // Removing and re-adding moves the view to the end of the child list, so it draws on
            // top.
            RemoveView(container);
            AddView(container);
        }
    }

    public void SendViewToBack(IGaugeView view)
    {
        if(view is GaugeContainerView container)
        {
            RemoveView(container);
            // Index 1 places the view just above the grid-lines view at index 0.
            Insert(1, container);
        }
    }

    /// <summary>
    /// Only the grid-lines view is redrawn.
    /// </summary>
    public void InvalidateLayout() => gridLinesView.Invalidate();
}

using OCTech.Dashboards.Gauges;

namespace OCTech.Dashboards;

/// <summary>The page-wide look of a dashboard layout.</summary>
public interface IDashboardPageLayout
{
    /// <summary>Sets the page background colour.</summary>
    void SetBackgroundColor(Core.Graphics.Color c);

    /// <summary>Shows the gauges for a head-up display, or not.</summary>
    void SetHudMode(bool value);
}

/// <summary>The gauges of a dashboard layout, back to front.</summary>
public interface IDashboardLayout
{
    /// <summary>Removes every view.</summary>
    void Clear();

    /// <summary>Adds a gauge in front.</summary>
    void AddView(IGaugeView view);

    /// <summary>Removes a gauge.</summary>
    void RemoveView(IGaugeView view);

    /// <summary>Moves a gauge to the front.</summary>
    void BringViewToFront(IGaugeView view);

    /// <summary>Moves a gauge to the back.</summary>
    void SendViewToBack(IGaugeView view);

    /// <summary>Redraws the layout.</summary>
    void InvalidateLayout();

    /// <summary>Tells the layout that a gauge entered or left edit mode.</summary>
    void NotifyChildInEditModeChanged(bool isEditing);
}

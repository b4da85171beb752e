using OCTech.Dashboards.Gauges;

namespace OCTech.Dashboards;

/// <summary>The page-wide look of a dashboard layout.</summary>
public interface IDashboardPageLayout
{
    void SetBackgroundColor(Core.Graphics.Color c);

    void SetHudMode(bool value);
}

/// <summary>The gauges of a dashboard layout, back to front.</summary>
public interface IDashboardLayout
{
    void Clear();

    void AddView(IGaugeView view);

    void RemoveView(IGaugeView view);

    void BringViewToFront(IGaugeView view);

    void SendViewToBack(IGaugeView view);

    void InvalidateLayout();

    void NotifyChildInEditModeChanged(bool isEditing);
}

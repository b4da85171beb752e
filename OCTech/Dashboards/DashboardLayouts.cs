/*
 * Contracts a dashboard page and its layout expose for colors, HUD mode and the gauge views they
 * hold.
 */
using OCTech.Dashboards.Gauges;

namespace OCTech.Dashboards;

public interface IDashboardPageLayout
{
    void SetBackgroundColor(Core.Graphics.Color c);

    void SetHudMode(bool value);
}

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

/*
 * Implements the map provider interface with empty members, so calls to it do nothing.
 */
using OCTech.Dashboards.Gauges;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Dashboards;

internal sealed class MockMapProvider : IMapProvider
{
    public void SetCenterLocation(double latitude, double longitude)
    {
    }

    public void SetMapType(MapDisplayMode mapDisplayMode)
    {
    }

    public void OnContainerViewLoaded()
    {
    }
}

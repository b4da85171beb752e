/*
 * Absolute layout manager adding no behavior; its constructor only passes the layout to the base.
 */
using Microsoft.Maui;
using Microsoft.Maui.Layouts;

namespace OBDFusion.Pages.Dashboards;

public sealed class DashboardLayoutManager : AbsoluteLayoutManager
{
    public DashboardLayoutManager(IAbsoluteLayout absoluteLayout)
        : base(absoluteLayout)
    {
    }
}

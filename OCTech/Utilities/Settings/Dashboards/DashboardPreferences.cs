/*
 * Declares a layout orientation enum and three empty preference interfaces, which Preferences
 * implements so it can be passed wherever they are expected.
 */
namespace OCTech.Utilities.Settings.Dashboards
{
    public enum ApplicationLayout { Landscape, Portrait }

    public interface IDashboardPreferences
    {
    }

    public interface IArcGaugePreferences
    {
    }

    public interface IUnitPreferences
    {
    }
}

namespace OCTech.Utilities.Settings
{
    public partial class Preferences : Dashboards.IDashboardPreferences, Dashboards.IArcGaugePreferences, Dashboards.IUnitPreferences
    {
    }
}

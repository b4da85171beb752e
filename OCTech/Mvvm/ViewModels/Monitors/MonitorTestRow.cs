/*
 * Turns an on-board unit test or an oxygen sensor test into display strings for one table row,
 * with a Pass or Fail result.
 */
using System.Globalization;
using OCTech.OBD2.Meters;

namespace OCTech.Mvvm.ViewModels.Monitors;

public sealed record MonitorTestRow(string Name, string Value, string Min, string Max, bool Passed, UnitTest? Test = null)
{
    public string Result => Passed ? "Pass" : "Fail";

    public static MonitorTestRow From(UnitTest test) =>
        new(test.Description, Format(test.Value, test.Units), "min " + Format(test.Min, test.Units), "max " + Format(test.Max, test.Units), test.Passed, test);

    public static MonitorTestRow From(OxygenSensorTest test) =>
        new($"{test.Location}: {test.Description}", Format(test.Value, test.Units),
            test.Min is { } min ? "min " + Format(min, test.Units) : string.Empty, test.Max is { } max ? "max " + Format(max, test.Units) : string.Empty, test.Passed);

    /// <summary>
    /// Shows up to three decimals in the current culture, e.g. 0.12345 with units V gives "0.123
    /// V"; empty units leave no trailing space.
    /// </summary>
    static string Format(double value, string units) => (value.ToString("0.###", CultureInfo.CurrentCulture) + " " + units).TrimEnd();
}

using System.Globalization;
using OCTech.OBD2.Meters;

namespace OCTech.Mvvm.ViewModels.Monitors;

/// <summary>
/// A monitor test as the monitor pages list it: its name, value, limits and whether it passed.
/// </summary>
/// <param name="Name">The test's name.</param>
/// <param name="Value">The measured value with its unit.</param>
/// <param name="Min">The lowest passing value.</param>
/// <param name="Max">The highest passing value.</param>
/// <param name="Passed">Whether the value is within its limits.</param>
/// <param name="Test">The mode 06 test, when the row is one.</param>
public sealed record MonitorTestRow(string Name, string Value, string Min, string Max, bool Passed, UnitTest? Test = null)
{
    public string Result => Passed ? "Pass" : "Fail";

    public static MonitorTestRow From(UnitTest test) =>
        new(test.Description, Format(test.Value, test.Units), "min " + Format(test.Min, test.Units), "max " + Format(test.Max, test.Units), test.Passed, test);

    public static MonitorTestRow From(OxygenSensorTest test) =>
        new($"{test.Location}: {test.Description}", Format(test.Value, test.Units),
            test.Min is { } min ? "min " + Format(min, test.Units) : string.Empty, test.Max is { } max ? "max " + Format(max, test.Units) : string.Empty, test.Passed);

    static string Format(double value, string units) => (value.ToString("0.###", CultureInfo.CurrentCulture) + " " + units).TrimEnd();
}

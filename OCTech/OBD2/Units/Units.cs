/*
 * Defines measurement units that convert through a common base unit for each category, and unit
 * systems that map each category to a preferred unit. A unit's value in its category's base is
 * value × Factor + Offset, and ConvertTo goes through that base and back out. UnitSystem holds one
 * unit per category. Its Convert swaps a value into the system's unit when the system has one for
 * that category, and leaves the value as it is otherwise. IUnitSystemProvider exposes the active
 * system and a change event.
 */
namespace OCTech.OBD2.Units;

public enum UnitCategory { None, Percent, Temperature, Pressure, Speed, Distance, Volume, VolumeFlow, MassFlow, RotationalSpeed, Angle, Voltage, Time, Ratio, Count }

/// <summary>
/// Factor and Offset default to 1 and 0, which describes the category's base unit.
/// </summary>
public record Unit(string Symbol, string Name, UnitCategory Category, double Factor = 1, double Offset = 0)
{
    /// <summary>
    /// For Fahrenheit, 212 × 5/9 − 160/9 = 100, the Celsius value.
    /// </summary>
    public static readonly Unit None = new("", "none", UnitCategory.None), Percent = new("%", "percent", UnitCategory.Percent),
        Celsius = new CelsiusUnit(), Fahrenheit = new("°F", "degrees Fahrenheit", UnitCategory.Temperature, 5.0 / 9, -160.0 / 9),
        Kilopascal = new KilopascalUnit(), Pascal = new("Pa", "pascals", UnitCategory.Pressure, 0.001), Psi = new("psi", "pounds per square inch", UnitCategory.Pressure, 6.894757293168),
        KilometersPerHour = new("km/h", "kilometres per hour", UnitCategory.Speed), MilesPerHour = new("mph", "miles per hour", UnitCategory.Speed, 1.609344),
        Kilometer = new("km", "kilometres", UnitCategory.Distance), Mile = new("mi", "miles", UnitCategory.Distance, 1.609344),
        Liter = new LiterUnit(), Gallon = new("gal", "gallons", UnitCategory.Volume, 3.785411784),
        LitersPerHour = new("L/h", "litres per hour", UnitCategory.VolumeFlow), GallonsPerHour = new("gal/h", "gallons per hour", UnitCategory.VolumeFlow, 3.785411784),
        GramsPerSecond = new("g/s", "grams per second", UnitCategory.MassFlow), PoundsPerMinute = new("lb/min", "pounds per minute", UnitCategory.MassFlow, 453.59237 / 60),
        RevolutionsPerMinute = new RevolutionsPerMinuteUnit(), Degree = new("°", "degrees", UnitCategory.Angle), Volt = new("V", "volts", UnitCategory.Voltage),
        Second = new("s", "seconds", UnitCategory.Time), Minute = new("min", "minutes", UnitCategory.Time, 60), Ratio = new("λ", "ratio", UnitCategory.Ratio),
        Count = new("", "count", UnitCategory.Count);

    public static IReadOnlyList<Unit> All { get; } = [None, Percent, Celsius, Fahrenheit, Kilopascal, Pascal, Psi, KilometersPerHour, MilesPerHour, Kilometer, Mile,
        Liter, Gallon, LitersPerHour, GallonsPerHour, GramsPerSecond, PoundsPerMinute, RevolutionsPerMinute, Degree, Volt, Second, Minute, Ratio, Count];

    /// <summary>
    /// Blank input gives None. Otherwise the symbol is matched ignoring case, and an unknown symbol
    /// becomes a new unit in the None category, which ConvertTo refuses unless the target is an
    /// equal unit.
    /// </summary>
    public static Unit FromSymbol(string? symbol) =>
        string.IsNullOrWhiteSpace(symbol) ? None : All.FirstOrDefault(u => string.Equals(u.Symbol, symbol.Trim(), StringComparison.OrdinalIgnoreCase)) ?? new Unit(symbol.Trim(), symbol.Trim(), UnitCategory.None);

    public double ConvertTo(double value, Unit target)
    {
        // Uses record value equality, so an equal target returns the value untouched, even in the
        // None category.
        if (target == this) return value;
        if (target.Category != Category || Category == UnitCategory.None) throw new ArgumentException($"Cannot convert {Name} into {target.Name}.");
        // Example: 100 °C to °F is (100 + 0 + 160/9) / (5/9) = 212.
        return (value * Factor + Offset - target.Offset) / target.Factor;
    }

    /// <summary>
    /// Sealed, so derived records keep printing only the symbol.
    /// </summary>
    public sealed override string ToString() => Symbol;
}

/// <summary>
/// The base units are their own record types; record equality compares runtime types, so a plain
/// Unit with the same values does not equal them.
/// </summary>
public sealed record CelsiusUnit() : Unit("°C", "degrees Celsius", UnitCategory.Temperature);
public sealed record KilopascalUnit() : Unit("kPa", "kilopascals", UnitCategory.Pressure);
public sealed record LiterUnit() : Unit("L", "litres", UnitCategory.Volume);
public sealed record RevolutionsPerMinuteUnit() : Unit("rpm", "revolutions per minute", UnitCategory.RotationalSpeed);

public sealed class UnitSystem
{
    readonly Dictionary<UnitCategory, Unit> units;

    public UnitSystem(string name, IEnumerable<Unit> units)
    {
        Name = name;
        // ToDictionary throws if two units share a category.
        this.units = units.ToDictionary(u => u.Category);
    }

    /// <summary>
    /// Builds a new instance on each access, so calling SetUnit on one result does not change later
    /// ones.
    /// </summary>
    public static UnitSystem Metric => new(nameof(Metric), [Unit.Celsius, Unit.Kilopascal, Unit.KilometersPerHour, Unit.Kilometer, Unit.Liter, Unit.LitersPerHour, Unit.GramsPerSecond]);

    public static UnitSystem Imperial => new(nameof(Imperial), [Unit.Fahrenheit, Unit.Psi, Unit.MilesPerHour, Unit.Mile, Unit.Gallon, Unit.GallonsPerHour, Unit.PoundsPerMinute]);

    public string Name { get; }

    /// <summary>
    /// Returns null for categories the system has no unit for, such as Percent in both presets.
    /// </summary>
    public Unit? this[UnitCategory category] => units.GetValueOrDefault(category);

    public void SetUnit(UnitCategory category, Unit unit)
    {
        if (unit.Category != category) throw new ArgumentException($"{unit.Name} does not measure {category}.", nameof(unit));
        units[category] = unit;
    }

    public (double Value, Unit Unit) Convert(double value, Unit unit) =>
        this[unit.Category] is { } target && target != unit ? (unit.ConvertTo(value, target), target) : (value, unit);

    public override string ToString() => Name;
}

public interface IUnitSystemProvider
{
    UnitSystem UnitSystem { get; }

    /// <summary>
    /// Default member that returns UnitSystem unless an implementer supplies its own.
    /// </summary>
    UnitSystem CurrentUnitSystem => UnitSystem;

    event EventHandler? UnitSystemChanged;
}

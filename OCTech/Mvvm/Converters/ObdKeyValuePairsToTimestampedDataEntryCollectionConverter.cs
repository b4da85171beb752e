/*
 * Rewrites logged readings into a collection view model in the chosen unit system, replacing each
 * item's unit and converting every stored entry value.
 */
using OCTech.Mvvm.ViewModels.Logs;
using OCTech.OBD2.Units;

namespace OCTech.Mvvm.Converters;

public sealed class ObdKeyValuePairsToTimestampedDataEntryCollectionConverter
{
    public UnitSystem UnitsSystem { get; set; } = UnitSystem.Metric;

    public void ConvertToDataEntryCollection(IEnumerable<ItemPropertyValuePair> pairs, TimestampedDataEntryCollectionViewModel target)
    {
        var items = pairs.Select(p => p.Item).ToList();
        // Converting zero serves only to find the target unit for each key; duplicate keys make
        // ToDictionary throw.
        var units = items.ToDictionary(i => i.Key, i => UnitsSystem.Convert(0, Unit.FromSymbol(i.Unit)).Unit);
        target.Items = [.. items.Select(i => i with { Unit = units[i.Key].Symbol })];
        // Entries that share no key with the items are dropped, and keys outside the items are
        // removed from the entries that remain.
        target.EntryCollection = [.. target.EntryCollection.Where(e => items.Any(i => e.V.ContainsKey(i.Key)))
            .Select(e => e with { V = items.Where(i => e.V.ContainsKey(i.Key)).ToDictionary(i => i.Key, i => UnitsSystem.Convert(e.V[i.Key], Unit.FromSymbol(i.Unit)).Value) })];
    }
}

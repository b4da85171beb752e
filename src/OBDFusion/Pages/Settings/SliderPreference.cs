/*
 * Binds a numeric setting to a slider between fixed bounds. Writes through Value are clamped,
 * passed to the setter delegate and then raised as both a property change and a preference change.
 * Reads come from the getter delegate when the preference is refreshed.
 */
using Microsoft.Maui.Controls.Handlers.Items;
using Microsoft.Maui.Handlers;
using OCTech.Resources.Resources;

namespace OBDFusion.Pages.Settings;

public sealed class SliderPreference : Preference
{
    private readonly double minValue;
    private readonly double maxValue;
    private readonly Func<double> getter;
    private readonly Action<double> setter;

    private double value;

    public SliderPreference(string name, double minimum, double maximum, Func<double> getter, Action<double> setter)
        : base(name)
    {
        minValue = minimum;
        maxValue = maximum;
        this.getter = getter;
        this.setter = setter;
    }

    internal sealed override bool RequiresAdditionalSpace => false;

    public double Minimum => minValue;

    public double Maximum => maxValue;


    /// <summary>
    /// For example, with bounds 0 and 100, assigning 150 stores 100, calls the setter with 100 and
    /// reports "100" as the new preference value.
    /// </summary>
    public double Value
    {
        get => value;
        set
        {
            //---------------------------------------------
            // property change logic
            if (value < minValue)
            {
                this.value = minValue;
            }
            else if (value > maxValue)
            {
                this.value = maxValue;
            }
            else
            {
                this.value = value;
            }

            // set the value
            setter?.Invoke(this.value);
            // Raised after the setter so listeners already see the stored value.
            OnPropertyChanged(nameof(Value));
            OnPreferenceValueChanged(this.value.ToString());
        }
    }

    /// <summary>
    /// The loaded value is not clamped and does not call the setter or raise a preference change. A
    /// missing getter leaves the value as NaN.
    /// </summary>
    protected override sealed void RefreshValueCore()
    {
         // load the value using the Core
        value = getter?.Invoke() ?? double.NaN;
        OnPropertyChanged(nameof(Value));
    }
}

/*
 * Wraps a boolean setting that is read and written through delegates, with an optional async check
 * that can veto a change. A rejected or unchanged value raises a Value change notice again, so
 * bound controls return to the stored value.
 */
using OCTech.AppCore.Services;

namespace OBDFusion.Pages.Settings;

public sealed class BooleanPreference(string name, Func<bool> getter, Action<bool> setter, Func<bool, Task<bool>> confirmNewValueAsync = null)
    : Preference(name)
{
    private readonly Func<bool> getter = getter;
    private readonly Action<bool> setter = setter;
    private readonly Func<bool, Task<bool>> confirmNewValueAsync = confirmNewValueAsync;

    public bool Value
    {
        get => getter();
        set => confirmAndSetValue(value);
    }

    private async void confirmAndSetValue(bool value)
    {
        if (value == getter() || confirmNewValueAsync is not null && !await confirmNewValueAsync(value))
        {
            OnPropertyChanged(nameof(Value));
            return;
        }

        // The value is stored before the change is reported, so the callback reads the new value.
        setter(value);
        OnPreferenceValueChanged(value.ToString());
    }

    protected override sealed void RefreshValueCore() =>
        OnPropertyChanged(nameof(Value));
}

namespace OBDFusion.Pages.Settings
{
    /// <summary>
    /// Represents a preference for a string value.
    /// </summary>
    public sealed class StringPreference(string name, Func<string> getter, Action<string> setter, Microsoft.Maui.Keyboard keyboard = null)
        : Preference(name)
    {
        private readonly Func<string> getter = getter;
        private readonly Action<string> setter = setter;
        private readonly Microsoft.Maui.Keyboard keyboard = keyboard;
        private string value;
        private IPreferenceValidation preferenceValidation;

        /// <summary>
        /// Sets the value of the string preference.
        /// </summary>
        public string Value
        {
            // Read through the getter each time, so the shown text follows the stored setting.
            get => getter();
            set
            {
                this.value = value;
                setter(value);
                // The new text itself is passed as the change name; while RefreshValue runs, the
                // report is skipped.
                OnPreferenceValueChanged(value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether additional space is required for the preference.
        /// </summary>
        internal Microsoft.Maui.Keyboard Keyboard => keyboard ?? Microsoft.Maui.Keyboard.Default;

        internal IPreferenceValidation Validation
        {
            get => preferenceValidation;
            init => preferenceValidation = value;
        }

        /// <summary>
        /// Extra room is asked for only when a validation is set.
        /// </summary>
        internal sealed override bool RequiresAdditionalSpace => preferenceValidation is not null;

        protected sealed override void RefreshValueCore() =>
            OnPropertyChanged(nameof(Value));
    }
}

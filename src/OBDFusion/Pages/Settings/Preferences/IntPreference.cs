namespace OBDFusion.Pages.Settings
{
    /// <summary>
    /// Represents a preference for an integer value.
    /// </summary>
    public sealed class IntPreference(string name, Func<int> getter, Action<int> setter)
        : Preference(name)
    {
        private readonly Func<int> getter = getter;
        private readonly Action<int> setter = setter;
        private int value;
        private IPreferenceValidation preferenceValidation;

        /// <summary>
        /// Sets the value of the integer preference.
        /// </summary>
        public int Value
        {
            // Read through the getter each time, so the shown value follows the stored setting.
            get => getter();
            set
            {
                this.value = value;
                // The setter runs before the change is reported; while RefreshValue runs, the
                // report is skipped.
                setter(value);
                OnPreferenceValueChanged(value.ToString());
            }
        }

        /// <summary>
        /// Gets a value indicating whether additional space is required for the preference.
        /// </summary>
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

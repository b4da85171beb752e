using System.Extensions;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// Represents a preference in the settings.
/// </summary>
public abstract class Preference : OCTech.Mvvm.Core.ViewModels.ObservableViewModel
{
    private readonly string name;
    private PreferenceCategory parent;
    private bool isVisible = true;
    private bool isRefreshingValue;
    private string helpText;
    /// <summary>
    /// Set once at construction; when it is null, value changes go no further.
    /// </summary>
    private readonly Action<Preference> onValueChanged;

    /// <summary>
    /// Refreshes the value of the preference.
    /// </summary>
    protected abstract void RefreshValueCore();

    /// <summary>
    /// Initializes a new instance of the <see cref="Preference"/> class.
    /// </summary>
    protected Preference(string name) =>
        this.name = name ?? throw new ArgumentNullException(nameof(name));

    /// <summary>
    /// Gets the name of the preference.
    /// </summary>
    public string Name => name;

    /// <summary>
    /// Indicates whether additional space is required for the preference.
    /// </summary>
    internal virtual bool RequiresAdditionalSpace => false;

    /// <summary>
    /// Gets or sets the parent of the preference.
    /// </summary>
    public PreferenceCategory Parent
    {
        get => parent;
        set
        {
            ArgumentNullException.ThrowIfNull(parent = value);

            // The subscription lets the parent's Refresh notification reach RefreshValue.
            if (Parent is OCTech.Mvvm.Core.ViewModels.IObservableViewModel parentObservable)
                parentObservable.PropertyChanged += Parent_PropertyChanged;
        }
    }

    /// <summary>
    /// Sets the visibility of the preference.
    /// </summary>
    public bool IsVisible
    {
        get => isVisible;
        set => SetProperty(ref isVisible, value);
    }

    private bool IsRefreshingValue
    {
        set => isRefreshingValue = value;
    }

    /// <summary>
    /// Any help text that was given counts, even an empty one.
    /// </summary>
    internal bool HasHelp => helpText is not null;

    /// <summary>
    /// Gets the help text for the preference.
    /// </summary>
    internal string HelpText
    {
        get => helpText;
        init => helpText = value;
    }

    /// <summary>
    /// Gets the text that shows the value, such as the selected item.
    /// </summary>
    public string Message
    {
        get;
        protected set => SetProperty(ref field, value);
    }

    /// <summary>
    /// Gets a value indicating whether the row shows that it opens a selection.
    /// </summary>
    public bool ShowDisclosure
    {
        get;
        protected set => SetProperty(ref field, value);
    }

    /// <summary>
    /// Gets or sets the view that shows the preference.
    /// </summary>
    internal PreferenceView PreferenceView { get; set; }

    internal Action<Preference> OnValueChanged
    {
        init => onValueChanged = value;
    }

    /// <summary>
    /// Configures the parent layout.
    /// </summary>
    /// <param name="parent">The parent layout.</param>
    internal virtual void ConfigureParent(Microsoft.Maui.Controls.Layout parent)
    {
        // A preference must belong to a category before its layout is configured.
        ArgumentNullException.ThrowIfNull(Parent);
    }

    protected void OnPreferenceValueChanged(string name)
    {
        // Reports raised by RefreshValueCore are dropped, so a refresh does not loop back into
        // OnValueChanged.
        if (isRefreshingValue)
            return;

        onValueChanged?.Invoke(this);
    }

    internal void RefreshValue()
    {
        IsRefreshingValue = true;

        try
        {
            RefreshValueCore();
        }
        finally
        {
            // Cleared in finally, so a throwing RefreshValueCore does not leave change reports
            // suppressed.
            IsRefreshingValue = false;
        }
    }

    private void Parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            // Only the parent's Refresh notification triggers a refresh; its other property
            // changes are ignored.
            case nameof(OCTech.Mvvm.Core.ViewModels.IObservableViewModel.Refresh):
                RefreshValue();
                break;
        }
    }
}

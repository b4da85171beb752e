/*
 * Keeps a list setting as an index into an item array, with a parallel array of display names, and
 * passes the chosen item to a setter delegate. SelectedIndex, Value, SetValue and the selector
 * command all go through SetSelectedIndex, which checks the range, raises notices, calls the
 * setter and reports the change to the base Preference. While isInitializing is true, the index
 * read back from the getter is not written again. ConfigureParent checks the arrays and listens to
 * its own property changes to keep Message, IsVisible and ShowDisclosure in step.
 */
using Microsoft.Extensions.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Primitives;
using static OBDFusion.Resources.ResourceExtensions;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// Represents a list preference.
/// </summary>
public class ListPreference<T> : ListPreference
{
    /// <summary>
    /// Runs before any constructor body, so the service is resolved when the object is created.
    /// </summary>
    private readonly IDialogService dialogService =
        App.Services!.GetService<IDialogService>();
    private readonly Func<T> getterValue;
    private readonly Action<T> setterValue;
    /// <summary>
    /// True until SetInitialValue finishes, so the first index read from the getter does not call
    /// the setter.
    /// </summary>
    private bool isInitializing = true;
    private int selectedIndex;
    private readonly bool alwaysUseDialogSelection;
    private T[] items;
    private string[] itemNames;
    private string[] itemDetails;
    /// <summary>
    /// Filtering is off unless SelectorDialogOptions replaces the options in an initializer.
    /// </summary>
    private readonly OCTech.AppCore.Primitives.SingleOptionSelectorDialogOptions selectorDialogOptions = new() { AllowsFiltering = false };
    private bool isSelectionEnabled = true;
    private AsyncRelayCommand displaySelectorCommand;
    /// <summary>
    /// A list with 12 or more items counts as dialog selection.
    /// </summary>
    private const int maximumItemsForDisplayed = 12;

    /// <summary>
    /// Leaves items, names and delegates unset; ConfigureParent throws if Items or ItemNames is
    /// still null.
    /// </summary>
    protected ListPreference(string name)
        : base(name)
    {
    }

    public ListPreference(string name, T[] items, string[] itemNames, Func<T> getter, Action<T> setter)
        : base(name)
    {
        Items = items;
        ItemNames = itemNames;
        ValueGetter = getter;
        ValueSetter = setter;
        // Must come after Items and ValueGetter are set, because it searches Items for the
        // getter's current value.
        SetInitialValue();
    }

    /// <summary>
    /// Sets the getter for the value of the list preference.
    /// </summary>
    protected Func<T> ValueGetter
    {
        init => getterValue = value ?? throw new ArgumentNullException(nameof(value));
    }

    protected Action<T> ValueSetter
    {
        init => setterValue = value ?? throw new ArgumentNullException(nameof(value));
    }

    protected void SetInitialValue()
    {
        // FindIndex gives -1 for a value not in the list, and SetSelectedIndex accepts -1 to mean
        // nothing selected.
        SelectedIndex = Items.FindIndex(item => item.Equals(getterValue()));
        isInitializing = false;
    }

    /// <summary>
    /// Sets the value of the list preference.
    /// </summary>
    public T Value
    {
        set
        {
            // Unlike SetValue, a value not in the list throws. This path also honours
            // IsSelectionEnabled and calls the setter.
            if (Items.FindIndex(item => item.Equals(value)) is int itemIndex and >= 0)
                SetSelectedIndex(itemIndex);
            else
                throw new ArgumentOutOfRangeException(nameof(value), LanguageResources.Error_ValueNotFoundInList);
        }
    }

    /// <summary>
    /// Sets the selected index of the list preference.
    /// </summary>
    public sealed override int SelectedIndex
    {
        get => selectedIndex;
        set => SetSelectedIndex(value);
    }

    /// <summary>
    /// Sets a value indicating whether always use dialog selection.
    /// </summary>
    public bool AlwaysUseDialogSelection
    {
        init
        {
            alwaysUseDialogSelection = value;
            // Init runs after the constructor, so Items is already set. For example, with 12 items
            // and this set to false, UseDialogSelection is true and the row is hidden.
            IsVisible = value || !UseDialogSelection;
        }
    }

    /// <summary>
    /// Gets a value indicating whether use dialog selection.
    /// </summary>
    private bool UseDialogSelection =>
        alwaysUseDialogSelection || (Items is not null && Items.Length >= maximumItemsForDisplayed);

    /// <summary>
    /// Sets the selected index of the list preference.
    /// </summary>
    private void SetSelectedIndex(int value, bool setInitialValue = false)
    {
        // Selection is disabled, so the current index is announced again for the bound control to
        // revert, and nothing is stored.
        if (!isSelectionEnabled && !setInitialValue)
        {
            OnPropertyChanged(nameof(SelectedIndex));
            return;
        }

        // Valid values are 0 to Length - 1, or -1. When alwaysUseDialogSelection is set, the range
        // check is skipped.
        if (alwaysUseDialogSelection || Items is not null && (value >= 0 && value < Items.Length || value == -1))
        {
            // Writes selectedIndex and notifies; SelectedItemName depends on it, so it is
            // announced as well.
            OnPropertyChanged(nameof(SelectedIndex), ref selectedIndex, value);
            OnPropertyChanged(nameof(SelectedItemName));

            // The setter runs only for real user changes. It is skipped for SetValue (a refresh
            // reading the stored value), during initialization, and for -1.
            if (!setInitialValue && !isInitializing && value >= 0)
                setterValue?.Invoke(Items[value]);

            // The base class drops this report while RefreshValue is running.
            if (isSelectionEnabled || setInitialValue)
            {
                OnPreferenceValueChanged(value.ToString());
            }
        }
        else
        {
            // For example, with 3 items an index of 5 reports a range of 0 to 2; with no items the
            // maximum shown is -1.
            throw new ArgumentOutOfRangeException(nameof(value), string.Format(LanguageResources.Error_ValueOutOfRange_format,
                OutOfRangeArgument_PropertyName(nameof(SelectedIndex)), OutOfRangeArgument_MinimumValue(0), OutOfRangeArgument_MaximumValue(Items is null ? -1 : Items.Length - 1)));
        }
    }

    /// <summary>
    /// Sets the value of the list preference
    /// </summary>
    internal void SetValue(T value)
    {
        // Uses a comparison that tolerates null items. A value that is not found gives -1, which
        // clears the selection without calling the setter.
        SetSelectedIndex(Items.FindIndex(item => item?.Equals(value) == true), true);
    }

    public T[] Items
    {
        get => items;
        protected set
        {
            // Null is rejected, so Items is null only before a subclass sets it.
            if (value is not null)
            {
                items = value;
                OnPropertyChanged(nameof(Items));
            }
            else
            {
                throw new ArgumentNullException(nameof(value));
            }
        }
    }

    /// <summary>
    /// Gets the names of the items in the list preference.
    /// </summary>
    public string[] ItemNames
    {
        get => itemNames;
        protected set
        {
            if (value is not null)
            {
                itemNames = value;
                OnPropertyChanged(nameof(ItemNames));
            }
            else
            {
                throw new ArgumentNullException(nameof(value));
            }
        }
    }

    public string[] ItemDetails
    {
        init => itemDetails = value;
    }

    /// <summary>
    /// Any index outside the names array, including -1, gives an empty string.
    /// </summary>
    public sealed override string SelectedItemName =>
        selectedIndex < ItemNames.Length && selectedIndex > -1 ? ItemNames[selectedIndex] : string.Empty;

    internal OCTech.AppCore.Primitives.SingleOptionSelectorDialogOptions SelectorDialogOptions
    {
        init => selectorDialogOptions = value;
    }

    public sealed override bool IsSelectionEnabled
    {
        get => isSelectionEnabled;
        set => OnPropertyChanged(nameof(IsSelectionEnabled), ref isSelectionEnabled, value);
    }

    /// <summary>
    /// Refreshes the value of the list preference.
    /// </summary>
    protected sealed override void RefreshValueCore()
    {
        // Reads the stored value back with SetValue, which bypasses the IsSelectionEnabled check.
        if (getterValue is not null)
            SetValue(getterValue());
        else
            OnPropertyChanged(nameof(SelectedItemName));

        // These notices make the ConfigureParent handler recompute Message and IsVisible.
        OnPropertyChanged(nameof(ItemNames));
        OnPropertyChanged(nameof(AlwaysUseDialogSelection));
        OnPropertyChanged(nameof(UseDialogSelection));
    }

    internal sealed override IList<string> Names => ItemNames;

    internal sealed override System.Windows.Input.ICommand SelectorCommand => DisplaySelectorCommand;

    internal sealed override void ConfigureParent(Microsoft.Maui.Controls.Layout parent)
    {
        base.ConfigureParent(parent);

        if (Items is null)
            throw new NullReferenceException(nameof(Items));

        if (itemNames is null)
            throw new NullReferenceException(nameof(itemNames));

        // Names and items are parallel arrays and must have the same length.
        if (itemNames.Length != Items.Length)
            throw new ArgumentNullException(nameof(itemNames));

        // Adds a new handler on every call.
        PropertyChanged += (sender, e) =>
        {
            switch (e.PropertyName)
            {
                case nameof(ItemNames):
                case nameof(SelectedIndex):
                    // Shows the selected name, or the NoneSelected resource when the index is -1.
                    Message = $"{(string.IsNullOrEmpty(SelectedItemName) ? LanguageResources.NoneSelected : SelectedItemName)}";

                    // If names or the index change before initialization ends, the stored value is
                    // read again.
                    if (isInitializing)
                        SetInitialValue();
                    break;

                case nameof(AlwaysUseDialogSelection):
                case nameof(UseDialogSelection):
                    // Follows the same rule as the AlwaysUseDialogSelection initializer.
                    IsVisible = alwaysUseDialogSelection || !UseDialogSelection;
                    break;

                case nameof(IsSelectionEnabled):
                    ShowDisclosure = IsSelectionEnabled;
                    break;
            }
        };
    }

    private event EventHandler beforeDisplayingSelectorPage;
    internal event EventHandler BeforeDisplayingSelectorPage
    {
        add => beforeDisplayingSelectorPage += value;
        remove => beforeDisplayingSelectorPage -= value;
    }

    private event EventHandler afterDisplayingSelectorPage;
    internal event EventHandler AfterDisplayingSelectorPage
    {
        add => afterDisplayingSelectorPage += value;
        remove => afterDisplayingSelectorPage -= value;
    }

    /// <summary>
    /// Represents a single option item with an index.
    /// </summary>
    private sealed class IndexedSingleOptionItem : OCTech.Mvvm.Core.Primitives.SingleOptionItem
    {
        /// <summary>
        /// The item's position in the unsorted arrays, so the index still points to the right item
        /// after sorting by title.
        /// </summary>
        private readonly int index;

        internal int Index
        {
            get => index;
            init => index = value;
        }
    }

    /// <summary>
    /// Created once and then reused.
    /// </summary>
    public IAsyncRelayCommand DisplaySelectorCommand =>
        displaySelectorCommand ??= new AsyncRelayCommand(async () =>
        {
            beforeDisplayingSelectorPage?.Invoke(this, new EventArgs());
            // Each name keeps its original index, and the detail at that index is added when
            // details exist. For example, names [B, A] are shown as A (index 1), then B (index 0).
            var item = await dialogService.DisplaySingleSelectionDialogAsync(BasicServices.BasicPages,
                LanguageResources.PleaseSelectPlus, items: itemNames?.Index().Select(item => new IndexedSingleOptionItem { Index = item.Index, Title =
                        item.Item, Detail = itemDetails?[item.Index] })?.OrderBy(item => item.Title)?.ToArray(),
                    options: selectorDialogOptions);

            // Any other result, such as a cancel, leaves the selection as it was. A pick goes
            // through SetSelectedIndex, so the setter runs.
            if (item is IndexedSingleOptionItem selection)
                SetSelectedIndex(selection.Index);

            // Raised whether or not anything was picked.
            afterDisplayingSelectorPage?.Invoke(this, new EventArgs());
        });
}

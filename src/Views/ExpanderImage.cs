namespace OBDFusion.Views;

using System.Threading.Tasks;

/// <summary>
///     An expander image to display a down or up chevron indicated expandability.
/// </summary>
/// <seealso cref="Image" />
public sealed class ExpanderImage : TintImage
{
    /// <summary>
    ///     The is expanded bindable property.
    /// </summary>
    public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(ExpanderImage), false, propertyChanged: OnIsExpandedPropertyChanged);

    /// <summary>
    ///     Initializes a new instance of the <see cref="ExpanderImage" /> class.
    /// </summary>
    public ExpanderImage()
    {
        // Starts as a down arrow, which matches the default collapsed state.
        Source = ImageSource.FromFile(CachedImages.ArrowDown);
    }

    /// <summary>
    ///     Sets a value indicating whether this instance is expanded.
    /// </summary>
    /// <value>
    ///     <c>true</c> if this instance is expanded; otherwise, <c>false</c>.
    /// </value>
    public bool IsExpanded
    {
        set => SetValue(IsExpandedProperty, value);
    }

    /// <summary>
    ///     Called when [is expanded property changed].
    /// </summary>
    /// <param name="bindable">The bindable.</param>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    private static async void OnIsExpandedPropertyChanged(BindableObject? bindable, object? oldValue, object? newValue)
    {
        var thisImage = (ExpanderImage)bindable!;
        var isExpanded = (bool)newValue!;
        // RotateTo targets an absolute angle, so repeated toggles animate between 0 and 180 from
        // the current rotation and never accumulate.
        await Task.WhenAll(thisImage.RotateTo(isExpanded ? 180 : 0));
    }
}

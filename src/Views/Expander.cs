namespace OBDFusion.Views;

/// <summary>
///     Class Expander.
/// </summary>
/// <seealso cref="ContentView" />
[ContentProperty(nameof(Content))]
public sealed class Expander : ContentView
{
    /// <summary>
    ///     The title bindable property.
    /// </summary>
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Expander), propertyChanged: OnTitlePropertyChanged);

    /// <summary>
    ///     The header margin bindable property.
    /// </summary>
    public static readonly BindableProperty HeaderMarginProperty = BindableProperty.Create(nameof(HeaderMargin), typeof(Thickness), typeof(Expander), default(Thickness), propertyChanged: OnHeaderMarginPropertyChanged);

    /// <summary>
    ///     The disable expansion bindable property.
    /// </summary>
    public static readonly BindableProperty DisableExpansionProperty = BindableProperty.Create(nameof(DisableExpansion), typeof(bool), typeof(Expander), false, propertyChanged: OnDisableExpansionPropertyChanged);

    /// <summary>
    ///     The is expanded bindable property.
    /// </summary>
    public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, propertyChanged: OnIsExpandedPropertyChanged);

    /// <summary>
    ///     The content bindable property.
    /// </summary>
    public static new readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(IView), typeof(Expander), propertyChanged: OnContentPropertyChanged);

    /// <summary>
    ///     The layout holding the header and the content.
    /// </summary>
    private readonly StackLayout _contentStackLayout = new();

    /// <summary>
    ///     The header layout.
    /// </summary>
    private readonly StackLayout _headerStackLayout = new() { Orientation = StackOrientation.Horizontal };

    /// <summary>
    ///     The title label.
    /// </summary>
    private readonly Label _titleLabel = new() { VerticalOptions = LayoutOptions.Center };

    /// <summary>
    ///     The expander image.
    /// </summary>
    private readonly ExpanderImage _expanderImage = new() { VerticalOptions = LayoutOptions.Center };

    /// <summary>
    ///     The header tapped gesture recognizer.
    /// </summary>
    private readonly TapGestureRecognizer headerTappedGestureRecognizer = new();

    /// <summary>
    ///     Whether a title has been set.
    /// </summary>
    private bool _isSet;

    /// <summary>
    ///     Initializes a new instance of the <see cref="Expander" /> class.
    /// </summary>
    public Expander()
    {
        // The header holds the title, then the chevron. The content stack always holds the header
        // first and the content second.
        _headerStackLayout.Children.Add(_titleLabel);
        _headerStackLayout.Children.Add(_expanderImage);
        _contentStackLayout.Children.Add(_headerStackLayout);
        headerTappedGestureRecognizer.Tapped += HeaderTappedGestureRecognizerOnTapped;
        // Content is hidden by the new property, so base.Content is used to set the real view
        // content rather than ContentProperty.
        base.Content = _contentStackLayout;

        if(_headerStackLayout.GestureRecognizers.Any(item => item == headerTappedGestureRecognizer))
        {
            return;
        }

        _headerStackLayout.GestureRecognizers.Add(headerTappedGestureRecognizer);
    }

    /// <summary>
    ///     Sets the title.
    /// </summary>
    /// <value>
    ///     The title.
    /// </value>
    public string Title
    {
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    ///     Sets the header margin.
    /// </summary>
    /// <value>
    ///     The header margin.
    /// </value>
    public Thickness HeaderMargin
    {
        set => SetValue(HeaderMarginProperty, value);
    }

    /// <summary>
    ///     Sets a value indicating whether [disable expansion].
    /// </summary>
    /// <value>
    ///     <c>true</c> if [disable expansion]; otherwise, <c>false</c>.
    /// </value>
    public bool DisableExpansion
    {
        set => SetValue(DisableExpansionProperty, value);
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
    ///     Sets the content.
    /// </summary>
    /// <value>
    ///     The content.
    /// </value>
    public new IView Content
    {

        set => SetValue(ContentProperty, value);

    }

    /// <summary>
    ///     Called when the title property changed.
    /// </summary>
    /// <param name="bindable">The bindable.</param>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    private static void OnTitlePropertyChanged(BindableObject? bindable, object? oldValue, object? newValue)
    {
        var thisExpander = (Expander)bindable!;
        var newValueAsString = (string?)newValue;
        // A null or whitespace-only title makes header taps do nothing.
        thisExpander._isSet = !string.IsNullOrWhiteSpace(newValueAsString);
        thisExpander._titleLabel.Text = newValueAsString ?? string.Empty;
        // With expansion disabled, the title is aligned to the start.
        if((bool)thisExpander.GetValue(DisableExpansionProperty))
        {
            thisExpander._titleLabel.HorizontalOptions = LayoutOptions.Start;
        }
    }

    /// <summary>
    ///     Called when the header margin property changed.
    /// </summary>
    /// <param name="bindable">The bindable.</param>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    private static void OnHeaderMarginPropertyChanged(BindableObject? bindable, object? oldValue, object? newValue)
    {
        var thisExpander = (Expander)bindable!;
        // The default is default(Thickness), so the unboxing never sees null.
        thisExpander._headerStackLayout.Margin = (Thickness)newValue!;
    }

    /// <summary>
    ///     Called when the disable expansion property has changed.
    /// </summary>
    /// <param name="bindable">The bindable.</param>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    private static void OnDisableExpansionPropertyChanged(BindableObject? bindable, object? oldValue, object? newValue)
    {
        var thisExpander = (Expander)bindable!;
        // Disabling expansion hides the whole header, so the title and chevron disappear and no
        // taps reach the recognizer.
        thisExpander._headerStackLayout.IsVisible = !(bool)newValue!;
        thisExpander._titleLabel.HorizontalOptions = LayoutOptions.Start;
    }

    /// <summary>
    ///     Called when the expanded boolean has changed.
    /// </summary>
    /// <param name="bindable">The bindable.</param>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    private static void OnIsExpandedPropertyChanged(BindableObject? bindable, object? oldValue, object? newValue)
    {
        var thisExpander = (Expander)bindable!;

        var isExpanded = (bool)newValue!;

        thisExpander.SetContentVisibility(isExpanded);

        // Adds the tap recognizer again if the header has none; otherwise the recognizer list is
        // left unchanged.
        if(!thisExpander._headerStackLayout.GestureRecognizers.Any())
        {
            thisExpander._headerStackLayout.GestureRecognizers.Add(thisExpander.headerTappedGestureRecognizer);
        }

        thisExpander._expanderImage.IsExpanded = isExpanded;
    }

    /// <summary>
    ///     Called when the content has been changed.
    /// </summary>
    /// <param name="bindable">The bindable.</param>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    private static void OnContentPropertyChanged(BindableObject? bindable, object? oldValue, object? newValue)
    {
        var thisExpander = (Expander)bindable!;
        // Null or non-IView content is ignored and the previous content stays.
        if(newValue is not IView content)
        {
            return;
        }

        thisExpander.SetContent(content);
    }

    /// <summary>
    ///     sets the content visibility.
    /// </summary>
    /// <param name="isExpanded">if set to <c>true</c> [is expanded].</param>
    private void SetContentVisibility(bool isExpanded)
    {
        // ReSharper disable once InvertIf
        if(GetValue(ContentProperty) is View customContent)
        {
            // Content that is not a View is never shown or hidden by this method.
            customContent.IsVisible = isExpanded;
        }
    }

    /// <summary>
    ///     Sets the content.
    /// </summary>
    /// <param name="content">The content.</param>
    private void SetContent(IView content)
    {
        // Clear and re-add the header first, so the header always comes first and only one content
        // child exists.
        _contentStackLayout.Children.Clear();

        _contentStackLayout.Children.Add(_headerStackLayout);

        if(content is VisualElement visualElement)
        {
            // New content is visible only if the expander is already expanded. Other IView content
            // keeps its own visibility.
            visualElement.IsVisible = (bool)GetValue(IsExpandedProperty);
        }

        _contentStackLayout.Children.Add(content);

        _headerStackLayout.IsVisible = !(bool)GetValue(DisableExpansionProperty);
        // Expands the title across the header when expansion is disabled.
        _titleLabel.HorizontalOptions = (bool)GetValue(DisableExpansionProperty) ? LayoutOptions.StartAndExpand : LayoutOptions.Start;
    }

    /// <summary>
    ///     Headers the tapped gesture recognizer on tapped.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    private void HeaderTappedGestureRecognizerOnTapped(object? sender, TappedEventArgs e)
    {
        // Taps toggle only when a non-blank title is set and expansion is not disabled.
        if(!_isSet || (bool)GetValue(DisableExpansionProperty))
        {
            return;
        }

        // Goes through the IsExpanded setter, so the changed callback updates content visibility
        // and the chevron.
        IsExpanded = !(bool)GetValue(IsExpandedProperty);
    }
}

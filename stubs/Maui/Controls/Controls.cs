// Stand-in for Microsoft.Maui.Controls views: their properties, events and commands; the text screen shows and drives them.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Maui.Graphics;
using System.ComponentModel;
using System.Globalization;

namespace Microsoft.Maui.Controls;

[ContentProperty(nameof(Text))]
public class Label : View, ITextStyle
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label));
    public static readonly BindableProperty FormattedTextProperty = BindableProperty.Create(nameof(FormattedText), typeof(FormattedString), typeof(Label),
        propertyChanged: (b, o, n) => ((Label)b).ReplaceFormatted((FormattedString?)o, (FormattedString?)n));
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Label));
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Label), 14d);
    public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Label), FontAttributes.None);
    public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(Label));
    public static readonly BindableProperty LineBreakModeProperty = BindableProperty.Create(nameof(LineBreakMode), typeof(LineBreakMode), typeof(Label), LineBreakMode.WordWrap);
    public static readonly BindableProperty TextTransformProperty = BindableProperty.Create(nameof(TextTransform), typeof(TextTransform), typeof(Label), TextTransform.Default);
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Label), Thickness.Zero);

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public FormattedString? FormattedText { get => (FormattedString?)GetValue(FormattedTextProperty); set => SetValue(FormattedTextProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
    public double FontSize { get => (double)GetValue(FontSizeProperty)!; set => SetValue(FontSizeProperty, value); }
    public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty)!; set => SetValue(FontAttributesProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public LineBreakMode LineBreakMode { get => (LineBreakMode)GetValue(LineBreakModeProperty)!; set => SetValue(LineBreakModeProperty, value); }
    /// <summary>
    /// These four are plain auto-properties here, so bindings, styles and change notifications do
    /// not reach them. In MAUI they are bindable properties.
    /// </summary>
    public TextAlignment HorizontalTextAlignment { get; set; } = TextAlignment.Start;
    public TextAlignment VerticalTextAlignment { get; set; } = TextAlignment.Start;
    public TextType TextType { get; set; } = TextType.Text;
    public TextDecorations TextDecorations { get; set; } = TextDecorations.None;
    public TextTransform TextTransform { get => (TextTransform)GetValue(TextTransformProperty)!; set => SetValue(TextTransformProperty, value); }
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty)!; set => SetValue(PaddingProperty, value); }

    void ReplaceFormatted(FormattedString? old, FormattedString? value)
    {
        if (old != null)
        {
            RemoveLogicalChild(old);
        }

        if (value != null)
        {
            AddLogicalChild(value);
        }
    }

    public string DisplayText => FormattedText != null ? string.Concat(FormattedText.Spans.Select(s => s.Text)) : Text ?? string.Empty;
}

[ContentProperty(nameof(Spans))]
public sealed class FormattedString : Element
{
    public FormattedString()
    {
        var spans = new ObservableCollection<Span>();
        spans.CollectionChanged += (_, e) =>
        {
            foreach (Span span in e.NewItems ?? Array.Empty<Span>())
            {
                AddLogicalChild(span);
            }

            foreach (Span span in e.OldItems ?? Array.Empty<Span>())
            {
                RemoveLogicalChild(span);
            }
        };
        Spans = spans;
    }

    public IList<Span> Spans { get; }

    public override string ToString() => string.Concat(Spans.Select(s => s.Text));

    public static implicit operator FormattedString(string text) => new() { Spans = { new Span { Text = text } } };
}

[ContentProperty(nameof(Text))]
public sealed class Span : GestureElement
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Span), string.Empty);
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Span));
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Span), 14d);
    public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Span), FontAttributes.None);

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty)!; set => SetValue(FontSizeProperty, value); }
    public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty)!; set => SetValue(FontAttributesProperty, value); }
    public string? FontFamily { get; set; }
    public Color? BackgroundColor { get; set; }
    public TextDecorations TextDecorations { get; set; }
}

public class GestureElement : Element
{
    public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
}

public class Button : View, ITextStyle
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button));
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Button));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(Button));
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Button));
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Button), 14d);
    public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Button), FontAttributes.None);
    public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(Button));
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(Button), -1);
    public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Button));
    public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(Button), -1d);
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Button), Thickness.Zero);
    public static readonly BindableProperty LineBreakModeProperty = BindableProperty.Create(nameof(LineBreakMode), typeof(LineBreakMode), typeof(Button), LineBreakMode.NoWrap);
    public static readonly BindableProperty TextTransformProperty = BindableProperty.Create(nameof(TextTransform), typeof(TextTransform), typeof(Button), TextTransform.Default);

    public event EventHandler? Clicked;
    public event EventHandler? Pressed;
    public event EventHandler? Released;

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
    public double FontSize { get => (double)GetValue(FontSizeProperty)!; set => SetValue(FontSizeProperty, value); }
    public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty)!; set => SetValue(FontAttributesProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public ImageSource? ImageSource { get; set; }
    public int CornerRadius { get => (int)GetValue(CornerRadiusProperty)!; set => SetValue(CornerRadiusProperty, value); }
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public double BorderWidth { get => (double)GetValue(BorderWidthProperty)!; set => SetValue(BorderWidthProperty, value); }
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty)!; set => SetValue(PaddingProperty, value); }
    public LineBreakMode LineBreakMode { get => (LineBreakMode)GetValue(LineBreakModeProperty)!; set => SetValue(LineBreakModeProperty, value); }
    public TextTransform TextTransform { get => (TextTransform)GetValue(TextTransformProperty)!; set => SetValue(TextTransformProperty, value); }
    public bool IsPressed { get; private set; }

    /// <summary>
    /// One call raises Pressed, Released and Clicked back to back, and IsPressed is true only while
    /// Pressed handlers run. MAUI raises Pressed and Released from separate press and release
    /// input. Here CanExecute is checked at click time and does not disable the button. In MAUI a
    /// command whose CanExecute is false makes Button.IsEnabled false.
    /// </summary>
    public void SendClicked()
    {
        if (!IsEnabled)
        {
            return;
        }

        IsPressed = true;
        Pressed?.Invoke(this, EventArgs.Empty);
        IsPressed = false;
        Released?.Invoke(this, EventArgs.Empty);
        Clicked?.Invoke(this, EventArgs.Empty);
        if (Command?.CanExecute(CommandParameter) ?? false)
        {
            Command.Execute(CommandParameter);
        }
    }
}

public class ImageButton : View
{
    public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageButton));
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ImageButton));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ImageButton));

    public event EventHandler? Clicked;
    public event EventHandler? Pressed;
    public event EventHandler? Released;

    public ImageSource? Source { get => (ImageSource?)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public Aspect Aspect { get; set; }
    public Color? BorderColor { get; set; }
    public double BorderWidth { get; set; }
    public int CornerRadius { get; set; }
    public Thickness Padding { get; set; }

    public void SendClicked()
    {
        if (!IsEnabled)
        {
            return;
        }

        Pressed?.Invoke(this, EventArgs.Empty);
        Released?.Invoke(this, EventArgs.Empty);
        Clicked?.Invoke(this, EventArgs.Empty);
        if (Command?.CanExecute(CommandParameter) ?? false)
        {
            Command.Execute(CommandParameter);
        }
    }
}

public class Image : View
{
    public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image));

    public ImageSource? Source { get => (ImageSource?)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    public Aspect Aspect { get; set; } = Aspect.AspectFit;
    /// <summary>
    /// Always false in this stub. In MAUI, IsLoading is a bindable property that is true while the
    /// image source is loading.
    /// </summary>
    public bool IsLoading => false;
}

public sealed class TextChangedEventArgs(string? oldTextValue, string? newTextValue) : EventArgs
{
    public string? OldTextValue { get; } = oldTextValue;
    public string? NewTextValue { get; } = newTextValue;
}

public abstract class InputView : View, ITextStyle
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(InputView), null, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((InputView)b).OnTextChanged((string?)o, (string?)n));
    public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(InputView));
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(InputView));
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(InputView), 14d);
    public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(InputView), FontAttributes.None);
    public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(InputView));
    public static readonly BindableProperty TextTransformProperty = BindableProperty.Create(nameof(TextTransform), typeof(TextTransform), typeof(InputView), TextTransform.Default);

    public event EventHandler<TextChangedEventArgs>? TextChanged;

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public string? Placeholder { get => (string?)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public bool IsReadOnly { get; set; } = false;
    public Keyboard Keyboard { get; set; } = Keyboard.Default;
    [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
    public double FontSize { get => (double)GetValue(FontSizeProperty)!; set => SetValue(FontSizeProperty, value); }
    public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty)!; set => SetValue(FontAttributesProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public int CursorPosition { get; set; } = 0;
    public TextTransform TextTransform { get => (TextTransform)GetValue(TextTransformProperty)!; set => SetValue(TextTransformProperty, value); }
    public TextAlignment HorizontalTextAlignment { get; set; }
    public TextAlignment VerticalTextAlignment { get; set; }

    protected virtual void OnTextChanged(string? oldValue, string? newValue) => TextChanged?.Invoke(this, new TextChangedEventArgs(oldValue, newValue));

    public virtual void SendCompleted()
    {
    }
}

public class Entry : InputView
{
    public static readonly BindableProperty ReturnCommandParameterProperty = BindableProperty.Create(nameof(ReturnCommandParameter), typeof(object), typeof(Entry));

    public event EventHandler? Completed;

    public bool IsPassword { get; set; } = false;
    public ICommand? ReturnCommand { get; set; }
    public object? ReturnCommandParameter { get => GetValue(ReturnCommandParameterProperty); set => SetValue(ReturnCommandParameterProperty, value); }
    public ClearButtonVisibility ClearButtonVisibility { get; set; } = ClearButtonVisibility.Never;
    public ReturnType ReturnType { get; set; }

    public override void SendCompleted()
    {
        Completed?.Invoke(this, EventArgs.Empty);
        if (ReturnCommand?.CanExecute(ReturnCommandParameter) ?? false)
        {
            ReturnCommand.Execute(ReturnCommandParameter);
        }
    }
}

public enum EditorAutoSizeOption { Disabled, TextChanges }

public class Editor : InputView
{
    public event EventHandler? Completed;

    public EditorAutoSizeOption AutoSize { get; set; }

    public override void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
}

public class SearchBar : InputView
{
    public static readonly BindableProperty SearchCommandParameterProperty = BindableProperty.Create(nameof(SearchCommandParameter), typeof(object), typeof(SearchBar));

    public event EventHandler? SearchButtonPressed;

    public ICommand? SearchCommand { get; set; }
    public object? SearchCommandParameter { get => GetValue(SearchCommandParameterProperty); set => SetValue(SearchCommandParameterProperty, value); }

    /// <summary>
    /// When SearchCommandParameter is null, Text is passed to CanExecute and Execute instead, and
    /// SearchButtonPressed fires even if the command cannot run. MAUI passes SearchCommandParameter
    /// unchanged.
    /// </summary>
    public override void SendCompleted()
    {
        SearchButtonPressed?.Invoke(this, EventArgs.Empty);
        if (SearchCommand?.CanExecute(SearchCommandParameter ?? Text) ?? false)
        {
            SearchCommand.Execute(SearchCommandParameter ?? Text);
        }
    }
}

public sealed class ToggledEventArgs(bool value) : EventArgs
{
    public bool Value { get; } = value;
}

public class Switch : View
{
    public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(Switch), false, BindingMode.TwoWay,
        propertyChanged: (b, _, n) => ((Switch)b).Toggled?.Invoke(b, new ToggledEventArgs((bool)n)));

    public event EventHandler<ToggledEventArgs>? Toggled;

    public bool IsToggled { get => (bool)GetValue(IsToggledProperty)!; set => SetValue(IsToggledProperty, value); }
}

public sealed class CheckedChangedEventArgs(bool value) : EventArgs
{
    public bool Value { get; } = value;
}

public class CheckBox : View
{
    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
        propertyChanged: (b, _, n) => ((CheckBox)b).OnCheckedChanged((bool)n));
    public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(CheckBox));
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CheckBox));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(CheckBox));

    public event EventHandler<CheckedChangedEventArgs>? CheckedChanged;

    public bool IsChecked { get => (bool)GetValue(IsCheckedProperty)!; set => SetValue(IsCheckedProperty, value); }
    public Color? Color { get => (Color?)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    void OnCheckedChanged(bool value)
    {
        CheckedChanged?.Invoke(this, new CheckedChangedEventArgs(value));
        if (Command?.CanExecute(CommandParameter) ?? false)
        {
            Command.Execute(CommandParameter);
        }
    }
}

public class RadioButton : TemplatedView
{
    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false, BindingMode.TwoWay,
        propertyChanged: (b, _, n) => ((RadioButton)b).OnIsCheckedChanged((bool)n));
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(object), typeof(RadioButton));
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(RadioButton));
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(RadioButton));

    public event EventHandler<CheckedChangedEventArgs>? CheckedChanged;

    public bool IsChecked { get => (bool)GetValue(IsCheckedProperty)!; set => SetValue(IsCheckedProperty, value); }
    public object? Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public object? Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    public string? GroupName { get; set; }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double FontSize { get; set; }

    void OnIsCheckedChanged(bool value)
    {
        if (value && Parent != null)
        {
            foreach (var other in Parent.LogicalChildren.OfType<RadioButton>().Where(r => r != this && r.GroupName == GroupName))
            {
                other.IsChecked = false;
            }
        }

        CheckedChanged?.Invoke(this, new CheckedChangedEventArgs(value));
    }
}

public sealed class ValueChangedEventArgs(double oldValue, double newValue) : EventArgs
{
    public double OldValue { get; } = oldValue;
    public double NewValue { get; } = newValue;
}

public class Slider : View
{
    public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(Slider), 0d);
    public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(Slider), 1d);
    /// <summary>
    /// Neither bound is checked here, and changing Minimum or Maximum does not re-clamp Value. If
    /// Minimum exceeds Maximum, Value is pinned to Minimum. MAUI throws when Minimum is not below
    /// Maximum and coerces Value again when a bound moves.
    /// </summary>
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(Slider), 0d, BindingMode.TwoWay,
        coerceValue: (b, v) => Math.Clamp((double)v, ((Slider)b).Minimum, Math.Max(((Slider)b).Minimum, ((Slider)b).Maximum)),
        propertyChanged: (b, o, n) => ((Slider)b).ValueChanged?.Invoke(b, new ValueChangedEventArgs((double)o, (double)n)));

    public Slider()
    {
    }

    public Slider(double min, double max, double val)
    {
        Maximum = max;
        Minimum = min;
        Value = val;
    }

    public event EventHandler<ValueChangedEventArgs>? ValueChanged;
    public event EventHandler? DragStarted;
    public event EventHandler? DragCompleted;

    public double Minimum { get => (double)GetValue(MinimumProperty)!; set => SetValue(MinimumProperty, value); }
    public double Maximum { get => (double)GetValue(MaximumProperty)!; set => SetValue(MaximumProperty, value); }
    public double Value { get => (double)GetValue(ValueProperty)!; set => SetValue(ValueProperty, value); }
    public ICommand? DragCompletedCommand { get; set; }

    public void SendDrag(double value)
    {
        DragStarted?.Invoke(this, EventArgs.Empty);
        Value = value;
        DragCompleted?.Invoke(this, EventArgs.Empty);
        DragCompletedCommand?.Execute(null);
    }
}

public class Stepper : View
{
    public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(Stepper), 0d);
    public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(Stepper), 100d);
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(Stepper), 0d, BindingMode.TwoWay,
        coerceValue: (b, v) => Math.Clamp((double)v, ((Stepper)b).Minimum, Math.Max(((Stepper)b).Minimum, ((Stepper)b).Maximum)),
        propertyChanged: (b, o, n) => ((Stepper)b).ValueChanged?.Invoke(b, new ValueChangedEventArgs((double)o, (double)n)));

    public event EventHandler<ValueChangedEventArgs>? ValueChanged;

    public double Minimum { get => (double)GetValue(MinimumProperty)!; set => SetValue(MinimumProperty, value); }
    public double Maximum { get => (double)GetValue(MaximumProperty)!; set => SetValue(MaximumProperty, value); }
    public double Increment { get; set; } = 1d;
    public double Value { get => (double)GetValue(ValueProperty)!; set => SetValue(ValueProperty, value); }
}

public class Picker : View
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Picker));
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(Picker));
    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(Picker), -1, BindingMode.TwoWay,
        propertyChanged: (b, _, _) => ((Picker)b).OnSelectedIndexChanged());
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(Picker), null, BindingMode.TwoWay,
        propertyChanged: (b, _, n) => ((Picker)b).SelectedIndex = ((Picker)b).ItemsSource?.IndexOf(n) ?? ((Picker)b).Items.IndexOf(n?.ToString() ?? string.Empty));
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Picker));
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Picker), 14d);

    public event EventHandler? SelectedIndexChanged;

    public string? Title { get => (string?)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public IList? ItemsSource { get => (IList?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public IList<string> Items { get; } = new List<string>();
    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty)!; set => SetValue(SelectedIndexProperty, value); }
    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty)!; set => SetValue(FontSizeProperty, value); }
    public BindingBase? ItemDisplayBinding { get; set; }
    public TextAlignment HorizontalTextAlignment { get; set; }

    public IReadOnlyList<string> DisplayItems =>
        ItemsSource == null ? Items.ToList() : ItemsSource.Cast<object?>().Select(DisplayText).ToList();

    string DisplayText(object? item)
    {
        if (ItemDisplayBinding is Binding binding && item != null)
        {
            return binding.Path.Split('.').Aggregate((object?)item, PathValue.Get)?.ToString() ?? string.Empty;
        }

        return item?.ToString() ?? string.Empty;
    }

    void OnSelectedIndexChanged()
    {
        var index = SelectedIndex;
        var item = ItemsSource != null ? (index >= 0 && index < ItemsSource.Count ? ItemsSource[index] : null) : index >= 0 && index < Items.Count ? Items[index] : null;
        if (!Equals(SelectedItem, item))
        {
            SelectedItem = item;
        }

        SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
    }
}

/// <summary>
/// The constructor takes both dates but exposes neither. MAUI's DateChangedEventArgs has OldDate
/// and NewDate properties, so handlers that read them will not compile against this stub.
/// </summary>
public sealed class DateChangedEventArgs(DateTime oldDate, DateTime newDate) : EventArgs
{
}

public class DatePicker : View
{
    public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(DatePicker), DateTime.Today, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((DatePicker)b).DateSelected?.Invoke(b, new DateChangedEventArgs((DateTime)o, (DateTime)n)));

    public event EventHandler<DateChangedEventArgs>? DateSelected;

    public DateTime Date { get => (DateTime)GetValue(DateProperty)!; set => SetValue(DateProperty, value); }
    public string? Format { get; set; }
}

public class ActivityIndicator : View
{
    public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(ActivityIndicator), false);
    public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ActivityIndicator));

    public bool IsRunning { get => (bool)GetValue(IsRunningProperty)!; set => SetValue(IsRunningProperty, value); }
    public Color? Color { get => (Color?)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
}

public class ProgressBar : View
{
    public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(ProgressBar), 0d,
        coerceValue: (_, v) => Math.Clamp((double)v, 0, 1));

    public double Progress { get => (double)GetValue(ProgressProperty)!; set => SetValue(ProgressProperty, value); }
}

public class BoxView : View
{
    public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(BoxView));
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(BoxView), new CornerRadius(0));

    public Color? Color { get => (Color?)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty)!; set => SetValue(CornerRadiusProperty, value); }
}

public class GraphicsView : View
{
    public IDrawable? Drawable { get; set; }

    /// <summary>
    /// Only raises PropertyChanged for Drawable and draws nothing. Drawable is a plain property
    /// here, not bindable as in MAUI.
    /// </summary>
    public void Invalidate() => OnPropertyChanged(nameof(Drawable));
}

public abstract class WebViewSource : BindableObject
{
    public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };

    public static implicit operator WebViewSource(Uri url) => new UrlWebViewSource { Url = url.ToString() };
}

public sealed class UrlWebViewSource : WebViewSource
{
    public string? Url { get; set; }
}

public sealed class HtmlWebViewSource : WebViewSource
{
    public string? Html { get; set; }
}

public enum WebNavigationEvent { Back = 1, Forward, NewPage, Refresh }

public enum WebNavigationResult { Success = 1, Cancel, Timeout, Failure }

/// <summary>
/// The navigationEvent argument is accepted but not stored. MAUI exposes it as the NavigationEvent
/// property.
/// </summary>
public class WebNavigationEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url) : EventArgs
{
    public WebViewSource Source { get; } = source;
    public string Url { get; } = url;
}

public sealed class WebNavigatingEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url) : WebNavigationEventArgs(navigationEvent, source, url)
{
    public bool Cancel { get; set; }
}

public sealed class WebNavigatedEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url, WebNavigationResult result) : WebNavigationEventArgs(navigationEvent, source, url)
{
    public WebNavigationResult Result { get; } = result;
}

public class WebView : View
{
    public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(WebViewSource), typeof(WebView),
        propertyChanged: (b, _, n) => ((WebView)b).Load((WebViewSource?)n));

    public event EventHandler<WebNavigatingEventArgs>? Navigating;
    public event EventHandler<WebNavigatedEventArgs>? Navigated;

    public WebViewSource? Source { get => (WebViewSource?)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

    public string DisplayText => Source switch
    {
        HtmlWebViewSource html => System.Text.RegularExpressions.Regex.Replace(html.Html ?? string.Empty, "<[^>]+>", " ").Trim(),
        UrlWebViewSource url => url.Url ?? string.Empty,
        _ => string.Empty,
    };

    /// <summary>
    /// Nothing is fetched. Navigating and then Navigated (always Success, unless a Navigating
    /// handler cancels) fire synchronously inside the Source setter or Reload. An HTML source
    /// reports the URL "about:blank". In MAUI these events come from the platform web view as the
    /// page actually loads.
    /// </summary>
    void Load(WebViewSource? source)
    {
        if (source == null)
        {
            return;
        }

        var url = (source as UrlWebViewSource)?.Url ?? "about:blank";
        var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
        Navigating?.Invoke(this, navigating);
        if (!navigating.Cancel)
        {
            Navigated?.Invoke(this, new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
        }
    }

    public void Reload() => Load(Source);
}

public class MenuItem : Element
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem));
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(MenuItem));
    public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(MenuItem));
    public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(MenuItem), true);

    public event EventHandler? Clicked;

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public ImageSource? IconImageSource { get => (ImageSource?)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty)!; set => SetValue(IsEnabledProperty, value); }

    protected void OnClicked() => Clicked?.Invoke(this, EventArgs.Empty);

    public void Activate()
    {
        if (!IsEnabled)
        {
            return;
        }

        Clicked?.Invoke(this, EventArgs.Empty);
        if (Command?.CanExecute(CommandParameter) ?? false)
        {
            Command.Execute(CommandParameter);
        }
    }
}

public enum ToolbarItemOrder { Default, Primary, Secondary }

public class ToolbarItem : MenuItem
{
    public ToolbarItem()
    {
    }

    public ToolbarItem(string name, string icon, Action activated, ToolbarItemOrder order = ToolbarItemOrder.Default, int priority = 0)
    {
        Text = name;
        IconImageSource = icon;
        Order = order;
        Priority = priority;
        Clicked += (_, _) => activated();
    }

    public ToolbarItemOrder Order { get; set; }
    public int Priority { get; set; }
    public bool IsVisible { get; set; } = true;
}

public sealed class Command : ICommand
{
    /// <summary>
    /// No member raises this event, and there is no ChangeCanExecute method as MAUI's Command has.
    /// Views therefore never learn that CanExecute changed.
    /// </summary>
    public event EventHandler? CanExecuteChanged;

    readonly Action<object?> execute;
    readonly Func<object?, bool>? canExecute;

    public Command(Action execute) : this(_ => execute())
    {
    }

    public Command(Action execute, Func<bool> canExecute) : this(_ => execute(), _ => canExecute())
    {
    }

    public Command(Action<object?> execute, Func<object?, bool>? canExecute = null)
    {
        this.execute = execute;
        this.canExecute = canExecute;
    }

    public bool CanExecute(object? parameter) => canExecute?.Invoke(parameter) ?? true;

    public void Execute(object? parameter) => execute(parameter);
}

public sealed class Command<T> : ICommand
{
    public event EventHandler? CanExecuteChanged;

    readonly Action<T> execute;
    readonly Func<T, bool>? canExecute;

    public Command(Action<T> execute, Func<T, bool>? canExecute = null)
    {
        this.execute = execute;
        this.canExecute = canExecute;
    }

    /// <summary>
    /// The parameter is cast directly. A parameter of the wrong type throws InvalidCastException,
    /// and null with a value-type T throws NullReferenceException. MAUI's Command&lt;T&gt; checks
    /// the parameter type and returns false from CanExecute instead of throwing.
    /// </summary>
    public bool CanExecute(object? parameter) => canExecute?.Invoke((T)parameter!) ?? true;

    public void Execute(object? parameter) => execute((T)parameter!);
}

public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

public enum StackOrientation { Vertical, Horizontal }

public enum LayoutAlignment { Start, Center, End, Fill }

public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }

public static class Device
{
    public const string iOS = "iOS";
    public const string Android = "Android";
    public const string WinUI = "WinUI";
    public const string MacCatalyst = "MacCatalyst";

    /// <summary>
    /// Fixed to Phone in this stub, whereas MAUI reports the idiom of the device the app runs on.
    /// </summary>
    public static TargetIdiom Idiom => TargetIdiom.Phone;

    public static void BeginInvokeOnMainThread(Action action) => ApplicationModel.MainThread.BeginInvokeOnMainThread(action);

    public static void StartTimer(TimeSpan interval, Func<bool> callback) => Dispatching.DispatcherExtensions.StartTimer(Dispatching.Dispatcher.Main, interval, callback);
}

public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }

static class FontSizes
{
    /// <summary>
    /// Named sizes map to one fixed table here; for example, Medium and Body both give 16, and any
    /// unlisted name gives 14. In MAUI the numbers depend on the platform and the target element.
    /// </summary>
    internal static double Named(NamedSize size) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small or NamedSize.Caption => 12,
        NamedSize.Medium or NamedSize.Body => 16,
        NamedSize.Large or NamedSize.Subtitle => 20,
        NamedSize.Title => 24,
        NamedSize.Header => 28,
        _ => 14,
    };
}

public readonly struct LayoutOptions : IEquatable<LayoutOptions>
{
    public LayoutOptions(LayoutAlignment alignment, bool expands)
    {
        Alignment = alignment;
        Expands = expands;
    }

    public LayoutAlignment Alignment { get; }
    public bool Expands { get; }
    public static LayoutOptions Start => new(LayoutAlignment.Start, false);
    public static LayoutOptions Center => new(LayoutAlignment.Center, false);
    public static LayoutOptions End => new(LayoutAlignment.End, false);
    public static LayoutOptions Fill => new(LayoutAlignment.Fill, false);
    public static LayoutOptions StartAndExpand => new(LayoutAlignment.Start, true);
    public static LayoutOptions FillAndExpand => new(LayoutAlignment.Fill, true);

    public bool Equals(LayoutOptions other) => Alignment == other.Alignment && Expands == other.Expands;

    public override bool Equals(object? obj) => obj is LayoutOptions other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(Alignment, Expands);

    public static bool operator ==(LayoutOptions left, LayoutOptions right) => left.Equals(right);

    public static bool operator !=(LayoutOptions left, LayoutOptions right) => !left.Equals(right);

    /// <summary>
    /// Only the six static properties above can be parsed; any other name makes GetProperty return
    /// null and throw. MAUI also accepts CenterAndExpand and EndAndExpand.
    /// </summary>
    internal static LayoutOptions Parse(string text) =>
        (LayoutOptions)typeof(LayoutOptions).GetProperty(text.Trim())!.GetValue(null)!;
}

public abstract class Brush : Element
{
    public static Brush Transparent => new SolidColorBrush(Colors.Transparent);
    public static Brush Default => new SolidColorBrush(null);
    public static Brush Black => new SolidColorBrush(Colors.Black);
    public static Brush White => new SolidColorBrush(Colors.White);
    public static Brush Red => new SolidColorBrush(Colors.Red);
    public static Brush Green => new SolidColorBrush(Colors.Green);
    public static Brush Blue => new SolidColorBrush(Colors.Blue);
    public static Brush Gray => new SolidColorBrush(Colors.Gray);

    public virtual bool IsEmpty => false;

    public static implicit operator Brush(Color color) => new SolidColorBrush(color);

    public static implicit operator Brush(Paint paint) => paint is SolidPaint solid ? new SolidColorBrush(solid.Color) : new SolidColorBrush(null);
}

public class SolidColorBrush : Brush
{
    public SolidColorBrush()
    {
    }

    public SolidColorBrush(Color? color) => Color = color;

    public Color? Color { get; set; }
    public override bool IsEmpty => Color == null;
}

public sealed class GradientStop : Element
{
    public GradientStop()
    {
    }

    public GradientStop(Color color, float offset)
    {
        Color = color;
        Offset = offset;
    }

    public Color? Color { get; set; }
    public float Offset { get; set; }
}

public sealed class GradientStopCollection : System.Collections.ObjectModel.ObservableCollection<GradientStop>
{
}

[ContentProperty(nameof(GradientStops))]
public abstract class GradientBrush : Brush
{
    public GradientStopCollection GradientStops { get; set; } = new();
}

public sealed class LinearGradientBrush : GradientBrush
{
    public LinearGradientBrush()
    {
    }

    public LinearGradientBrush(GradientStopCollection gradientStops, Point startPoint, Point endPoint)
    {
        GradientStops = gradientStops;
        StartPoint = startPoint;
        EndPoint = endPoint;
    }

    public Point StartPoint { get; set; }
    public Point EndPoint { get; set; } = new(1, 1);
}

public sealed class RadialGradientBrush : GradientBrush
{
    public Point Center { get; set; } = new(0.5, 0.5);
    public double Radius { get; set; } = 0.5;
}

[TypeConverter(typeof(ImageSourceConverter))]
public abstract class ImageSource : Element, IImageSource
{
    public virtual bool IsEmpty => false;

    public static ImageSource FromFile(string file) => new FileImageSource { File = file };

    public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };

    public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = _ => Task.FromResult(stream()) };

    public static ImageSource FromStream(Func<CancellationToken, Task<Stream>> stream) => new StreamImageSource { Stream = stream };

    public static implicit operator ImageSource(string source) =>
        Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme is "http" or "https" ? FromUri(uri) : FromFile(source);

    public static implicit operator ImageSource(Uri uri) => FromUri(uri);

    public abstract string Describe();
}

public sealed class FileImageSource : ImageSource
{
    public string? File { get; set; }
    public override bool IsEmpty => string.IsNullOrEmpty(File);

    public static implicit operator FileImageSource(string file) => new() { File = file };

    public static implicit operator string?(FileImageSource? file) => file?.File;

    public override string Describe() => File ?? string.Empty;

    public override string ToString() => File ?? string.Empty;
}

public sealed class UriImageSource : ImageSource
{
    public Uri? Uri { get; set; }

    public override string Describe() => Uri?.ToString() ?? string.Empty;
}

public sealed class StreamImageSource : ImageSource
{
    public Func<CancellationToken, Task<Stream>>? Stream { get; set; }

    public override string Describe() => "image";
}

public sealed class FontImageSource : ImageSource
{
    public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(FontImageSource));
    public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(double), typeof(FontImageSource), 30d);
    public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(FontImageSource));

    public string? Glyph { get; set; }
    public Color? Color { get => (Color?)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    public double Size { get => (double)GetValue(SizeProperty)!; set => SetValue(SizeProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }

    public override string Describe() => Glyph ?? string.Empty;
}

public sealed class ImageSourceConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) => (ImageSource)(string)value;
}

public sealed class FontSizeConverter : TypeConverter
{
    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) =>
        double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out var size) ? size : FontSizes.Named(Enum.Parse<NamedSize>((string)value));

    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);
}

public sealed class ReferenceTypeConverter : TypeConverter
{
}

public sealed class ColumnDefinitionCollectionTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) =>
        new ColumnDefinitionCollection(((string)value).Split(',').Select(p => new ColumnDefinition(GridLength.Parse(p))).ToArray());
}

public sealed class RowDefinitionCollectionTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) =>
        new RowDefinitionCollection(((string)value).Split(',').Select(p => new RowDefinition(GridLength.Parse(p))).ToArray());
}

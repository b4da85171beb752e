/*
 * Runs a bound command when the attached element is long-pressed, by adding a gesture recognizer
 * to it while the behavior is attached and enabled. Attaching adds the recognizer if IsEnabled is
 * true and detaching removes it. Toggling IsEnabled later adds or removes it against the View kept
 * by the base class. The recognizer field is the shared state: it is null whenever no recognizer
 * is installed, which lets adding be repeated without duplicates.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace OBDFusion.Behaviors;

public sealed class LongPressGestureBehavior : BaseBehavior<VisualElement>
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(
        nameof(Command), typeof(ICommand), typeof(LongPressGestureBehavior));

    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
        nameof(CommandParameter), typeof(object), typeof(LongPressGestureBehavior));

    public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(
        nameof(IsEnabled), typeof(bool), typeof(LongPressGestureBehavior), true, propertyChanged: IsEnabledPropertyChanged);

    LongPressGestureRecognizer longPressGestureRecognizer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void IsEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is LongPressGestureBehavior behaviour && newValue is bool enabled)
        {
            if (enabled == false)
            {
                behaviour.RemoveGesture();
                
                return;
            }

            // Enabling before the behavior is attached only logs; OnAttachedTo then adds the
            // gesture if IsEnabled is still true.
            if (behaviour.View == null)
            {
                Debug.WriteLine("LongPressGestureBehavior - View was null cannot assign gesture recognizer");
                return;
            }
            
            behaviour.AddGesture(behaviour.View);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected sealed override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        
        if (IsEnabled)
        {
            AddGesture(bindable);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected sealed override void OnDetachingFrom(VisualElement bindable)
    {
        // Removal runs before the base call because the base clears View, and RemoveGesture needs
        // View to reach the collection it removes from.
        RemoveGesture();
        base.OnDetachingFrom(bindable);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void RemoveGesture()
    {
        if (View is View view && longPressGestureRecognizer != null)
        {
            view.GestureRecognizers.Remove(longPressGestureRecognizer);
        }

        // The field is cleared even when the view is gone, so a later AddGesture creates a fresh
        // recognizer.
        longPressGestureRecognizer = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void AddGesture(VisualElement element)
    {
        // Returns early when a recognizer is already installed, and for elements that are not a
        // View, which have no GestureRecognizers collection.
        if (longPressGestureRecognizer != null || element is not View view)
        {
            return;
        }

        longPressGestureRecognizer = new LongPressGestureRecognizer();
        longPressGestureRecognizer.LongPressed += (sender, args) => OnLongPress();
        view.GestureRecognizers.Add(longPressGestureRecognizer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnLongPress()
    {
        // A null command, or one whose CanExecute returns false, makes the long press do nothing.
        if (Command?.CanExecute(CommandParameter) == true)
        {
            Command.Execute(CommandParameter);
        }
    }
            
    #region properties
    public ICommand Command
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => SetValue(CommandProperty, value);
        get => (ICommand)GetValue(CommandProperty);
    }
    public object CommandParameter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => SetValue(CommandParameterProperty, value);
        get => GetValue(CommandParameterProperty);
    }
    public bool IsEnabled
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => SetValue(IsEnabledProperty, value);
        get => (bool)GetValue(IsEnabledProperty);
    }
    #endregion
}

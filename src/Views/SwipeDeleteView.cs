/*
 * A swipe view whose delete command and visibility are recomputed from bindable properties.
 * CanDelete changes re-run SetVisibility, and changes to DeleteCommand or DeleteCommandParameter
 * re-run SetDeleteCommand.
 */
using System.Windows.Input;

namespace OBDFusion.Views;

/// <inheritdoc />
public sealed partial class SwipeDeleteView : SwipeView
{
    /// <inheritdoc />
    public SwipeDeleteView()
    {
        // The command is applied at construction, but visibility waits for Loaded and then follows
        // each CanDelete change.
        SetDeleteCommand();
        Loaded += (_, _) => SetVisibility();
    }

    public bool CanDelete { set => SetValue(CanDeleteProperty, value); }

    private static void OnCanDeletePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((SwipeDeleteView)bindable).SetVisibility();
    }

    public ICommand DeleteCommand { set => SetValue(DeleteCommandProperty, value); }

    private static void OnDeleteCommandPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        ((SwipeDeleteView)bindable).SetDeleteCommand();
    }

    public object? DeleteCommandParameter { set => SetValue(DeleteCommandParameterProperty, value); }

    private static void OnDeleteCommandParameterPropertyChanged(BindableObject bindable, object oldvalue,
        object newvalue)
    {
        ((SwipeDeleteView)bindable).SetDeleteCommand();
    }
}

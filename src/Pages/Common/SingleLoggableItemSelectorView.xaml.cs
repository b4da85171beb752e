/*
 * Content view for choosing a single loggable item; LoggableItemSelectionPage creates it and binds
 * it to a category container.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace OBDFusion.Pages.Common;

[SuppressMessage("Maintainability", "CA1515:Consider making public types internal")]
public sealed partial class SingleLoggableItemSelectorView : ContentView
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SingleLoggableItemSelectorView()
    {
        InitializeComponent();
    }
}

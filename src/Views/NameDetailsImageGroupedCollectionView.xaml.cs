/*
 * Code-behind whose constructor only builds this view's XAML-defined layout.
 */
using OCTech.Mvvm.Core.Primitives;

namespace OBDFusion.Views;

public sealed partial class NameDetailsImageGroupedCollectionView : ContentView
{
    /// <inheritdoc />
    public NameDetailsImageGroupedCollectionView()
    {
        InitializeComponent();
    }
}

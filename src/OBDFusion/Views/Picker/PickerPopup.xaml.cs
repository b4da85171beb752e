/*
 * XAML-compiled PopupView subclass; its constructor only loads the markup through
 * InitializeComponent.
 */
namespace OBDFusion.Views.Picker;

using System.Diagnostics.CodeAnalysis;
using OBDFusion.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public sealed partial class PickerPopup : PopupView
{
    public PickerPopup()
    {
        InitializeComponent();
    }

}

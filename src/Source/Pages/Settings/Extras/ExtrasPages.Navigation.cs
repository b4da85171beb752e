using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Services.Interfaces;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Settings.Extras;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings.Extras;

public partial class ExtrasCategoriesPage
{
    private void OnCategorySelected(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is ExtrasCategory category)
        {
            ((CollectionView)sender).SelectedItem = null;
            ((ExtrasCategoriesViewModel)BindingContext).OpenCategoryCommand.Execute(category);
        }
    }
}

public partial class ExtrasCategoryPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ExtrasCategoryPage"/> class with the app's services.
    /// </summary>
    public ExtrasCategoryPage(ExtrasCategoryViewModel viewModel)
        : this(viewModel, App.ErrorService!, App.Services!.GetRequiredService<IExtrasRequestService>())
    {
    }

    private void OnProductSelected(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is ExtrasProduct product)
        {
            ((CollectionView)sender).SelectedItem = null;
            ((ExtrasCategoryViewModel)BindingContext).OpenProductCommand.Execute(product);
        }
    }
}

public partial class ExtrasProductPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ExtrasProductPage"/> class with the app's services.
    /// </summary>
    public ExtrasProductPage(ExtrasProductViewModel viewModel)
        : this(viewModel, App.Services!.GetService<INavigationService>(), App.Services!.GetService<INotificationService>(), App.ErrorService!,
            App.Services!.GetService<IDispatcherService>(), App.Services!.GetService<ILoggerService>())
    {
        BindingContext = viewModel;
    }

    private EventHandler buttonClick;

    private void SetButtonText(string text) => BuyButton.Text = text;

    private void SetButtonOneEventHandler(EventHandler handler)
    {
        BuyButton.Clicked -= buttonClick;
        BuyButton.Clicked += buttonClick = handler;
    }

    private static Brush Gradient(params Color[] colors) =>
        new LinearGradientBrush([.. colors.Select((color, i) => new GradientStop(color, i / (float)Math.Max(1, colors.Length - 1)))], new(0, 0), new(1, 1));
}

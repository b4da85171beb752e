/*
 * Opens extras categories and products from list taps, and manages the product page's single
 * buy-button handler and its gradient brush.
 */
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Settings.Extras;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings.Extras;

public partial class ExtrasCategoriesPage
{
    /// <summary>
    /// Hands a tapped category to the view model's open command through the shared Open helper.
    /// </summary>
    private void OnCategorySelected(object sender, SelectionChangedEventArgs e) => Open<ExtrasCategory>(sender, e, ((ExtrasCategoriesViewModel)BindingContext).OpenCategoryCommand.Execute);

    /// <summary>
    /// Shared by the category and product pages so that both clear the list's selection before
    /// opening.
    /// </summary>
    internal static void Open<T>(object sender, SelectionChangedEventArgs e, Action<T> open)
    {
        // Clearing the selection below raises SelectionChanged again with an empty selection;
        // FirstOrDefault then gives null, which is not a T, so nothing opens twice.
        if (e.CurrentSelection.FirstOrDefault() is T item)
        {
            ((CollectionView)sender).SelectedItem = null;
            // Runs after the selection is cleared, so the same row can be tapped again later.
            open(item);
        }
    }
}

public partial class ExtrasCategoryPage
{
    /// <summary>
    /// GetRequiredService throws when no IExtrasRequestService is registered.
    /// </summary>
    public ExtrasCategoryPage(ExtrasCategoryViewModel viewModel)
        : this(viewModel, App.ErrorService!, App.Services!.GetRequiredService<IExtrasRequestService>())
    {
    }

    private void OnProductSelected(object sender, SelectionChangedEventArgs e) => ExtrasCategoriesPage.Open<ExtrasProduct>(sender, e, ((ExtrasCategoryViewModel)BindingContext).OpenProductCommand.Execute);
}

public partial class ExtrasProductPage
{
    private EventHandler buttonClick;

    /// <summary>
    /// These services come from GetService, which gives null for any that are not registered; the
    /// binding context is set after the chained constructor has run.
    /// </summary>
    public ExtrasProductPage(ExtrasProductViewModel viewModel)
        : this(viewModel, App.Services!.GetService<INavigationService>(), App.Services!.GetService<INotificationService>(), App.ErrorService!,
            App.Services!.GetService<IDispatcherService>(), App.Services!.GetService<ILoggerService>()) => BindingContext = viewModel;

    private void SetButtonText(string text) => BuyButton.Text = text;

    private void SetButtonOneEventHandler(EventHandler handler)
    {
        // Removes the previous handler first, so at most one handler is attached; on the first
        // call the field is null and the removal does nothing.
        BuyButton.Clicked -= buttonClick;
        BuyButton.Clicked += buttonClick = handler;
    }

    /// <summary>
    /// Runs diagonally from the top-left corner (0,0) to the bottom-right corner (1,1), from the
    /// first colour to the second.
    /// </summary>
    private static Brush Gradient(Color from, Color to) => new LinearGradientBrush([new(from, 0), new(to, 1)], new(0, 0), new(1, 1));
}

using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;
using OCTech.InAppPurchasing.Services;
using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.ViewModels.Settings.Extras;

/// <summary>
/// What the buy button of a product shows and does.
/// </summary>
public enum BuyButtonState
{
    Download,
    Buy,
    Purchased,
    Downloaded,
    RestorePurchases,
    BuyAgain,
    Processing,
}

/// <summary>
/// The extras store: its categories, and the products already purchased.
/// </summary>
public class ExtrasCategoriesViewModel(INavigationService navigationService, IInAppPurchaseService inAppPurchaseService, IExtrasRequestService extrasRequestService)
    : ObservableObject, ILifecycleResponder
{
    /// <summary>Gets the categories of the store.</summary>
    public ObservableCollection<ExtrasCategory> Categories { get; } = [];

    /// <summary>Gets the products shown: on the categories page, the ones purchased.</summary>
    public ObservableCollection<ExtrasProduct> Products { get; } = [];

    /// <summary>Gets a value indicating whether there are products to show.</summary>
    public bool HasProducts => Products.Count > 0;

    /// <summary>Gets the command that opens a category.</summary>
    public IAsyncRelayCommand<ExtrasCategory> OpenCategoryCommand => field ??= new AsyncRelayCommand<ExtrasCategory>(c => navigationService.Settings.ShowExtrasCategory(c!));

    /// <summary>Shows the categories of the store, with the products purchased.</summary>
    public async void SetStoreItemDefinitions(ExtrasCategory[] categories)
    {
        Replace(Categories, categories);
        var purchased = new List<ExtrasProduct>();
        foreach (var product in extrasRequestService.Products)
        {
            if (product.Price is not null && await inAppPurchaseService.IsPurchasedAsync(product.Id))
                purchased.Add(product);
        }

        Replace(Products, purchased);
    }

    public void OnSetup()
    {
    }

    public void OnTearDown()
    {
    }

    public void OnFocused()
    {
    }

    public void OnLostFocus()
    {
    }

    protected void Replace<T>(ObservableCollection<T> items, IEnumerable<T> values)
    {
        items.Clear();
        foreach (var value in values)
            items.Add(value);

        OnPropertyChanged(nameof(HasProducts));
    }
}

/// <summary>
/// One category of the store: its products.
/// </summary>
public sealed class ExtrasCategoryViewModel(INavigationService navigationService, IInAppPurchaseService inAppPurchaseService, IExtrasRequestService extrasRequestService)
    : ExtrasCategoriesViewModel(navigationService, inAppPurchaseService, extrasRequestService)
{
    ExtrasCategory? category;

    /// <summary>Gets the command that opens a product.</summary>
    public IAsyncRelayCommand<ExtrasProduct> OpenProductCommand => field ??= new AsyncRelayCommand<ExtrasProduct>(p => navigationService.Settings.ShowExtrasProduct(category!, p!));

    /// <summary>Sets the category shown.</summary>
    public void SetExtrasCategory(ExtrasCategory extrasCategory) => category = extrasCategory;

    /// <summary>Shows the products of the category.</summary>
    public void SetStoreItemDefinitions(ExtrasCategory[] categories, ExtrasProduct[] products) =>
        Replace(Products, products.Where(p => p.Category == category?.Caption));
}

/// <summary>
/// One product: what it gives, and the button that buys or downloads it.
/// </summary>
public sealed class ExtrasProductViewModel(IInAppPurchaseService inAppPurchaseService, IErrorService errorService) : ObservableObject, ILifecycleResponder
{
    /// <summary>Gets the product shown.</summary>
    public ExtrasProduct? Product { get; private set; }

    /// <summary>Gets the product's icon.</summary>
    public string? IconImageSource => Product?.Icon;

    /// <summary>Gets what the buy button does now.</summary>
    public BuyButtonState BuyButtonState { get; private set => SetProperty(ref field, value); } = BuyButtonState.Processing;

    /// <summary>Gets the text of the buy button while it is busy.</summary>
    public string BuyButtonStateText => BuyButtonState == BuyButtonState.Processing ? "Processing..." : BuyButtonState.ToString();

    public Brush ButtonColorGreen { get; } = new SolidColorBrush(Colors.Green);

    public Brush ButtonColorBlue { get; } = new SolidColorBrush(Colors.Blue);

    public Brush ButtonColorGold { get; } = new SolidColorBrush(Colors.Gold);

    /// <summary>Sets the product shown.</summary>
    public void SetExtrasProduct(ExtrasProduct product)
    {
        Product = product;
        OnPropertyChanged(nameof(IconImageSource));
    }

    /// <summary>Buys or downloads the product, as the button's state says; a refused purchase is shown.</summary>
    public async void ButtonClick(object? sender, EventArgs e)
    {
        var state = BuyButtonState;
        if (state is not (BuyButtonState.Buy or BuyButtonState.BuyAgain or BuyButtonState.Download) || Product is null)
            return;

        BuyButtonState = BuyButtonState.Processing;
        try
        {
            if (state != BuyButtonState.Download)
                await inAppPurchaseService.PurchaseAsync(Product.Id);

            BuyButtonState = state == BuyButtonState.Download ? BuyButtonState.Downloaded : BuyButtonState.Purchased;
        }
        catch (Exception ex)
        {
            BuyButtonState = state;
            await errorService.HandleErrorAsync(ex);
        }
    }

    /// <summary>Asks the store whether the product is purchased.</summary>
    public async void OnSetup()
    {
        if (Product is not null)
            BuyButtonState = Product.Price is null ? BuyButtonState.Download : await inAppPurchaseService.IsPurchasedAsync(Product.Id) ? BuyButtonState.Purchased : BuyButtonState.Buy;
    }

    public void OnTearDown()
    {
    }

    public void OnFocused()
    {
    }

    public void OnLostFocus()
    {
    }
}

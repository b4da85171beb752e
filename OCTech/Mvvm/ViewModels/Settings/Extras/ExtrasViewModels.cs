/*
 * Store screens for extras. ExtrasCategoriesViewModel shows the categories and, from the priced
 * products, only those the purchase service reports as bought; ExtrasCategoryViewModel narrows the
 * products to those whose Category equals the chosen category's caption. ExtrasProductViewModel
 * drives a buy button through BuyButtonState: OnSetup picks Download, Buy or Purchased, and a
 * click moves through Processing to Downloaded or Purchased, or back to the prior state after an
 * error.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;
using OCTech.InAppPurchasing.Services;
using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.ViewModels.Settings.Extras;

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
/// Base with empty lifecycle hooks; only OnSetup can be overridden.
/// </summary>
public abstract class ExtrasViewModel : ObservableObject, ILifecycleResponder
{
    public virtual void OnSetup() { }
    public void OnTearDown() { }
    public void OnFocused() { }
    public void OnLostFocus() { }
}

public class ExtrasCategoriesViewModel(INavigationService navigationService, IInAppPurchaseService inAppPurchaseService, IExtrasRequestService extrasRequestService)
    : ExtrasViewModel
{
    public ObservableCollection<ExtrasCategory> Categories { get; } = [];

    public ObservableCollection<ExtrasProduct> Products { get; } = [];

    /// <summary>
    /// Computed, so it is announced from Show.
    /// </summary>
    public bool HasProducts => Products.Count > 0;

    /// <summary>
    /// Built on first read and then reused through the backing field.
    /// </summary>
    public IAsyncRelayCommand<ExtrasCategory> OpenCategoryCommand => field ??= new AsyncRelayCommand<ExtrasCategory>(c => navigationService.Settings.ShowExtrasCategory(c!));

    /// <summary>
    /// As async void it returns to the caller at the first await: categories appear at once, and
    /// the purchased list fills after every ownership check has finished. The checks run one at a
    /// time.
    /// </summary>
    public async void SetStoreItemDefinitions(ExtrasCategory[] categories)
    {
        Show(Categories, categories);
        var purchased = new List<ExtrasProduct>();
        foreach (var product in extrasRequestService.Products.Where(p => p.Price is not null))
        {
            if (await inAppPurchaseService.IsPurchasedAsync(product.Id))
                purchased.Add(product);
        }

        Show(Products, purchased);
    }

    protected void Show<T>(ObservableCollection<T> items, IEnumerable<T> values)
    {
        items.Clear();
        foreach (var value in values)
            items.Add(value);

        // Raised after every Show call, including when categories are filled, since HasProducts is
        // not otherwise announced.
        OnPropertyChanged(nameof(HasProducts));
    }
}

public sealed class ExtrasCategoryViewModel(INavigationService navigationService, IInAppPurchaseService inAppPurchaseService, IExtrasRequestService extrasRequestService)
    : ExtrasCategoriesViewModel(navigationService, inAppPurchaseService, extrasRequestService)
{
    ExtrasCategory? category;

    public IAsyncRelayCommand<ExtrasProduct> OpenProductCommand => field ??= new AsyncRelayCommand<ExtrasProduct>(p => navigationService.Settings.ShowExtrasProduct(category!, p!));

    /// <summary>
    /// Needs to be called before SetStoreItemDefinitions and before a product is opened, since both
    /// read the category.
    /// </summary>
    public void SetExtrasCategory(ExtrasCategory extrasCategory) => category = extrasCategory;

    /// <summary>
    /// With no category set the caption is null, and only products with a null Category match.
    /// </summary>
    public void SetStoreItemDefinitions(ExtrasCategory[] categories, ExtrasProduct[] products) => Show(Products, products.Where(p => p.Category == category?.Caption));
}

public sealed class ExtrasProductViewModel(IInAppPurchaseService inAppPurchaseService, IErrorService errorService) : ExtrasViewModel
{
    public ExtrasProduct? Product { get; private set; }

    public string? IconImageSource => Product?.Icon;

    /// <summary>
    /// Starts as Processing, which the click handler ignores, so the button does nothing until
    /// OnSetup picks a state.
    /// </summary>
    public BuyButtonState BuyButtonState { get; private set => SetProperty(ref field, value); } = BuyButtonState.Processing;

    public string BuyButtonStateText => BuyButtonState.ToString();

    public Brush ButtonColorGreen { get; } = Colors.Green;

    public Brush ButtonColorBlue { get; } = Colors.Blue;

    public Brush ButtonColorGold { get; } = Colors.Gold;

    public void SetExtrasProduct(ExtrasProduct product)
    {
        Product = product;
        OnPropertyChanged(nameof(IconImageSource));
    }

    public async void ButtonClick(object? sender, EventArgs e)
    {
        var state = BuyButtonState;
        // Only these three states react; Processing is excluded, so clicks while a purchase is
        // running are ignored.
        if (state is not (BuyButtonState.Buy or BuyButtonState.BuyAgain or BuyButtonState.Download))
            return;

        BuyButtonState = BuyButtonState.Processing;
        try
        {
            // The Download state covers products without a price, which need no purchase call.
            if (state != BuyButtonState.Download)
                await inAppPurchaseService.PurchaseAsync(Product!.Id);

            BuyButtonState = state == BuyButtonState.Download ? BuyButtonState.Downloaded : BuyButtonState.Purchased;
        }
        catch (Exception ex)
        {
            // Restores the previous state so the user can try again, then hands the error to the
            // error service.
            BuyButtonState = state;
            await errorService.HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Requires SetExtrasProduct first. No price gives Download; otherwise the ownership check
    /// gives Purchased or Buy.
    /// </summary>
    public override async void OnSetup() => BuyButtonState = Product!.Price is null ? BuyButtonState.Download
        : await inAppPurchaseService.IsPurchasedAsync(Product.Id) ? BuyButtonState.Purchased : BuyButtonState.Buy;
}

using Microsoft.Maui.Controls;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;
using System.Runtime.CompilerServices;

namespace OBDFusion.Pages.Common;

public abstract class LifecycleContentPage : ContentPage
{
    private readonly ILifecycleResponder? responder;

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected LifecycleContentPage(ILifecycleResponder responder, bool hideNavigationBarButtons = false)
    {
        this.responder = responder;
        if (hideNavigationBarButtons)
        {
            NavigationPage.SetHasNavigationBar(this, !hideNavigationBarButtons);
            NavigationPage.SetHasBackButton(this, !hideNavigationBarButtons);
        }

        Unloaded += LifecycleContentPage_Unloaded;
        Loaded += LifecycleContentPage_Loaded;
    }

    protected LifecycleContentPage()
        : this((ILifecycleResponder)null!)
    {
    }

    protected LifecycleContentPage(IErrorService errorService)
        : this((ILifecycleResponder)null!)
    {
    }

    protected LifecycleContentPage(object viewModel, IErrorService errorService)
        : this((viewModel as ILifecycleResponder)!)
    {
        BindingContext = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        responder?.OnFocused();
    }

    protected override void OnDisappearing()
    {
        responder?.OnLostFocus();
        base.OnDisappearing();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LifecycleContentPage_Unloaded(object? sender, EventArgs e)
    {
        responder?.OnTearDown();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LifecycleContentPage_Loaded(object? sender, EventArgs e)
    {
        responder?.OnSetup();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void LogError(Exception ex)
    {
        App.ErrorService?.LogError(ex);
    }
}

using Microsoft.Maui.Controls;
using OCTech.AppCore.Interfaces;
using System.Runtime.CompilerServices;

namespace OBDFusion.Pages.Common;

public abstract class LifecycleContentPage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected LifecycleContentPage(ILifecycleResponder responder, bool hideNavigationBarButtons = false)
    {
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

    /// <summary>Sets the page's view model: the app's service of this type.</summary>
    protected Type ViewModelType
    {
        set => BindingContext = App.Services!.GetService(value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LifecycleContentPage_Unloaded(object? sender, EventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LifecycleContentPage_Loaded(object? sender, EventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void LogError(Exception ex)
    { }
}

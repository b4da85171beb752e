using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Logs;

namespace OBDFusion.Pages.Logs;

public abstract partial class BaseLogFileDetailsPage
{
    readonly IMainThreadService _mainThreadService;

    protected IErrorService ErrorService { get; }

    /// <summary>
    /// Null until a subclass assigns it, so ViewModel and anything that reads it must not run
    /// before then.
    /// </summary>
    protected object ViewModelObject { get; set; } = null!;

    ILogFileDetailsViewModel ViewModel => (ILogFileDetailsViewModel)ViewModelObject;

    /// <summary>
    /// Looked up by name on every access, which requires an element named MapColumn in the XAML.
    /// </summary>
    ColumnDefinition MapColumn => (ColumnDefinition)FindByName(nameof(MapColumn))!;

    View TitleView
    {
        set => NavigationPage.SetTitleView(this, value);
    }

    /// <summary>
    /// These resolve from App.Services on each access, so App.Services must be set before any
    /// derived page is built.
    /// </summary>
    protected static IMapLocationProvider MapLocationProvider => App.Services!.GetService<IMapLocationProvider>()!;

    protected static IMainThreadService MainThreadService => App.Services!.GetService<IMainThreadService>()!;

    protected static IErrorService AppErrorService => App.Services!.GetRequiredService<IErrorService>();

    static View createTitleView(string fileName, string icon) =>
        new HorizontalStackLayout { Children = { new Label { Text = fileName }, new Image { Source = icon } } };
}

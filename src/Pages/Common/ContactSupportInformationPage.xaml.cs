/*
 * Page for contacting support. It builds its XAML content, binds the injected view model, keeps
 * the navigation service in a property and sets a localized title. Setting BindingContext after
 * InitializeComponent lets the XAML bindings resolve against this view model.
 */
using Microsoft.Maui.Controls;
using OBDFusion.Resources.Localization;
using OBDFusion.Resources.Styles;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Interfaces.Services;
using OCTech.Mvvm.ViewModels.Support;
using OCTech.Resources.Methods;
using System.Runtime.CompilerServices;
using Syncfusion.Maui.ListView.Helpers;

namespace OBDFusion.Pages.Common;

public sealed partial class ContactSupportInformationPage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ContactSupportInformationPage(ContactSupportInformationViewModel viewModel, INavigationService navigationService)
    {
        InitializeComponent();
        BindingContext = viewModel;
        MyNavigationService = navigationService;
        Title = Localization.ContactSupportWithImages;
    }

    private INavigationService MyNavigationService { get; }
}

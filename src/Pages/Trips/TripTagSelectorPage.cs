using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Trips;

namespace OBDFusion.Pages.Trips;

public sealed partial class TripTagSelectorPage
{
    readonly INavigationService _navigationService;
    readonly TripTagSelectorViewModel _tripTagSelectorViewModel;
    readonly RadioListItemTemplateConverter _itemTemplateConverter;

    void CheckUpdateMode() => _listView.ItemTemplate = _itemTemplateConverter.ItemTemplate;
}

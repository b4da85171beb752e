/*
 * Selects the trip tag named by the query and sets the list's row template from the radio-list
 * converter.
 */
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Trips;

namespace OBDFusion.Pages.Trips;

public sealed partial class TripTagSelectorPage : IQueryAttributable
{
    readonly INavigationService _navigationService;
    readonly TripTagSelectorViewModel _tripTagSelectorViewModel;
    readonly RadioListItemTemplateConverter _itemTemplateConverter;

    /// <summary>
    /// A missing "selectedTagId" key throws. A value that is not a numeric string clears the
    /// selection, and any number is cast to TripTag, even one with no named member.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query) =>
        _tripTagSelectorViewModel.SelectedTag = int.TryParse(query["selectedTagId"] as string, out var id) ? (OCTech.Utilities.TripManagement.TripTag)id : null;

    void CheckUpdateMode() => _listView.ItemTemplate = _itemTemplateConverter.ItemTemplate;
}

/*
 * Declares the abstract members of a car screen service. These cover the screen configurations and
 * the active one, and calls that add, remove, clear, update and select them. They also cover
 * builders of CarPlay templates for gauges, trouble codes and actions, and calls that take new PID
 * responses and drop invalid or stale data. Subclasses supply every member.
 */
namespace OBDFusion.Services;

using CarPlay;
using OCTech.AppCore.CarScreen;
using OCTech.OBD2.Parameters.Responses;
using OCTech.OBD2.TroubleCodes;

public abstract partial class BaseCarScreenService
{
    public abstract IReadOnlyList<CarScreenLoggableItemConfiguration> ItemConfigurations { get; }
    public abstract CarScreenLoggableItemConfiguration? ActiveConfiguration { get; }
    public abstract bool IsCarPlayController { get; }

    public abstract Task<CarScreenLoggableItemConfiguration> AddScreenConfiguration(string name);
    public abstract void RemoveScreen(CarScreenLoggableItemConfiguration screen);
    public abstract void ClearAllScreens();
    public abstract Task UpdateConfiguration(CarScreenLoggableItemConfiguration screen);
    public abstract void SetConfiguration(CarScreenLoggableItemConfiguration screen);
    public abstract CPListTemplate BuildGaugeGridTemplate();
    public abstract CPListTemplate BuildGaugeListTemplate();
    public abstract CPListTemplate BuildTroubleCodesListTemplate();
    public abstract CPGridTemplate BuildActionsTemplate(params CPGridButton[] buttons);
    public abstract IEnumerable<ICPListTemplateItem> BuildTroubleCodeListItems(TroubleCodeGroup codeGroup, bool showNoCodesItem);
    public abstract void UpdatePidData(PIDResponse pidResponse);
    public abstract void RemoveAnyInvalidOrStalePidData();
}

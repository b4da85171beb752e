namespace OCTech.AppCore.Services;

/// <summary>
/// The car screen (CarPlay) the app shows its screens on.
/// </summary>
public interface ICarScreenService
{
}

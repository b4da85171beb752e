using OCTech.AppCore.CarScreen;

namespace OCTech.Utilities.Actions;

/// <summary>Sent when the driver starts an action from the car screen.</summary>
public sealed record UserInitiatedActionMessage(CarScreenAction Action);

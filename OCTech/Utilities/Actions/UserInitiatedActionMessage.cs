/*
 * A record carrying one CarScreenAction as a message, compared by value.
 */
using OCTech.AppCore.CarScreen;

namespace OCTech.Utilities.Actions;

public sealed record UserInitiatedActionMessage(CarScreenAction Action);

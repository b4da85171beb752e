using OCTech.OBD2.TroubleCodes;

namespace OCTech.OBD2.Primitives.Messages;

/// <summary>Sent on the app's messenger when the scan tool's connection status changes.</summary>
/// <param name="Status">The new status.</param>
/// <param name="Message">A user-readable detail, e.g. the reason of a failure.</param>
public sealed record ConnectionStatusChangedMessage(ConnectionStatus Status, string? Message);

/// <summary>Sent on the app's messenger after trouble codes were read.</summary>
/// <param name="Codes">The codes read.</param>
public sealed record TroubleCodesReadMessage(TroubleCodeGroup Codes);

/// <summary>Sent on the app's messenger after the trouble codes were cleared.</summary>
/// <param name="Success">Whether every control unit accepted the clear.</param>
public sealed record TroubleCodesClearedMessage(bool Success);

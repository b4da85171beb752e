/*
 * Records sent through the messenger when the connection status changes or trouble codes are read
 * or cleared.
 */
using OCTech.OBD2.TroubleCodes;

namespace OCTech.OBD2.Primitives.Messages;

public sealed record ConnectionStatusChangedMessage(ConnectionStatus Status, string? Message);

public sealed record TroubleCodesReadMessage(TroubleCodeGroup Codes);

public sealed record TroubleCodesClearedMessage(bool Success);

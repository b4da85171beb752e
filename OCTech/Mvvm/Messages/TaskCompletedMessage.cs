namespace OCTech.Mvvm.Messages;

/// <summary>Sent when a long task that a dialog showed has finished, with its result.</summary>
public sealed record TaskCompletedMessage(bool Result);

/*
 * Message carrying a single boolean result when a task finishes.
 */
namespace OCTech.Mvvm.Messages;

public sealed record TaskCompletedMessage(bool Result);

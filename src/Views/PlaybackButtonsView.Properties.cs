/*
 * Declares the bindable properties of the playback buttons: whether the step and rewind buttons
 * are visible, seven playback commands, and the playback speed. Each property runs its own changed
 * callback whenever its value changes.
 */
using System.Windows.Input;

namespace OBDFusion.Views;

public sealed partial class PlaybackButtonsView
{
    /// <summary>
    /// Defaults to true, so the step buttons show until a binding sets false.
    /// </summary>
    public static readonly BindableProperty IsStepVisibleProperty =
        BindableProperty.Create(nameof(IsStepVisible), typeof(bool), typeof(PlaybackButtonsView), true, propertyChanged: OnIsStepVisibleChanged);

    public static readonly BindableProperty IsRewindVisibleProperty =
        BindableProperty.Create(nameof(IsRewindVisible), typeof(bool), typeof(PlaybackButtonsView), true, propertyChanged: OnIsRewindChanged);

    /// <summary>
    /// Each command property is made by the helper below and starts with no command.
    /// </summary>
    public static readonly BindableProperty RewindCommandProperty = CommandProperty(nameof(RewindCommand), OnRewindCommandChanged);
    public static readonly BindableProperty StepBackCommandProperty = CommandProperty(nameof(StepBackCommand), OnStepBackCommandChanged);
    public static readonly BindableProperty StopCommandProperty = CommandProperty(nameof(StopCommand), OnStopCommandChanged);
    public static readonly BindableProperty PlayCommandProperty = CommandProperty(nameof(PlayCommand), OnPlayCommandChanged);
    public static readonly BindableProperty PauseCommandProperty = CommandProperty(nameof(PauseCommand), OnPauseCommandChanged);
    public static readonly BindableProperty StepForwardCommandProperty = CommandProperty(nameof(StepForwardCommand), OnStepForwardCommandChanged);
    public static readonly BindableProperty FastForwardCommandProperty = CommandProperty(nameof(FastForwardCommand), OnFastForwardCommandChanged);

    /// <summary>
    /// Defaults to a speed of 1.
    /// </summary>
    public static readonly BindableProperty PlaybackSpeedProperty =
        BindableProperty.Create(nameof(PlaybackSpeed), typeof(int), typeof(PlaybackButtonsView), 1, propertyChanged: OnPlaybackSpeedChanged);

    /// <summary>
    /// Gives no default value, so the property starts as null.
    /// </summary>
    static BindableProperty CommandProperty(string name, BindingPropertyChangedDelegate changed) =>
        BindableProperty.Create(name, typeof(ICommand), typeof(PlaybackButtonsView), propertyChanged: changed);
}

/*
 * Exposes playback commands, optional step-back and rewind buttons, and a speed label as bindable
 * properties over a XAML-built grid of buttons. Each command property is handed straight to its
 * button. Each visibility property adds or removes a button and then rebuilds the column
 * definitions. Both visibility handlers clear the columns and add two, so whichever of
 * IsStepVisible and IsRewindVisible changed last decides the column widths.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Maui.Views;
using OCTech.AppCore;
using OCTech.AppCore.Converters;
using OCTech.AppCore.Extensions;
using OCTech.Maui.Core.Localization;

namespace OBDFusion.Views;

public sealed partial class PlaybackButtonsView : ContentView
{
    public PlaybackButtonsView()
    {
        InitializeComponent();
    }

    public bool IsStepVisible { set => SetValue(IsStepVisibleProperty, value); }

    private static void OnIsStepVisibleChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (PlaybackButtonsView)bindable;
        var value = (bool)newValue;
        if (value)
        {
            // Step back takes slot 0, 1. Step forward sits at 3 when step back is shown and at 2
            // when it is not.
            view.Grid.AddChildWithUniformRow(view.StepBackButton, 0, 1);
        }
        else
        {
            view.Grid.Remove(view.StepBackButton);
        }
        view.Grid.AddChildWithUniformRow(view.StepForwardButton, 0, value ? 3 : 2);
        // Star widths count only as ratios: shown gives 0.07 to 0.24 and hidden gives 0.06 to
        // 0.24, so the first column widens slightly when step back appears.
        view.Grid.ResetColumnDefinitions();
        view.Grid.AddColumnDefinition(new GridLength((value ? 7 : 6) / 100.0, GridUnitType.Star));
        view.Grid.AddColumnDefinition(new GridLength(24 / 100.0, GridUnitType.Star));
    }

    public bool IsRewindVisible { set => SetValue(IsRewindVisibleProperty, value); }

    private static void OnIsRewindChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (PlaybackButtonsView)bindable;
        var value = (bool)newValue;
        if (value)
        {
            // Rewind uses slot 0, 0; unlike the step handler, no other button is moved.
            view.Grid.AddChildWithUniformRow(view.RewindButton, 0, 0);
        }
        else
        {
            view.Grid.Remove(view.RewindButton);
        }
        view.Grid.ResetColumnDefinitions();
        // Shown gives a 0.20 to 0.24 ratio and hidden gives 0.17 to 0.24.
        view.Grid.AddColumnDefinition(new GridLength((value ? 20 : 17) / 100.0, GridUnitType.Star));
        view.Grid.AddColumnDefinition(new GridLength(24 / 100.0, GridUnitType.Star));
    }

    public ICommand RewindCommand { set => SetValue(RewindCommandProperty, value); }

    private static void OnRewindCommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (PlaybackButtonsView)bindable;
        var value = (ICommand)newValue;
        // Each command handler forwards the new value to exactly one button; a null value clears
        // that button's command.
        view.RewindButton.Command = value;
    }

    public ICommand StepBackCommand { set => SetValue(StepBackCommandProperty, value); }

    private static void OnStepBackCommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (PlaybackButtonsView)bindable;
        var value = (ICommand)newValue;
        view.StepBackButton.Command = value;
    }

    public ICommand StopCommand { set => SetValue(StopCommandProperty, value); }

    private static void OnStopCommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (PlaybackButtonsView)bindable;
        var value = (ICommand)newValue;
        view.StopButton.Command = value;
    }

    public ICommand PlayCommand { set => SetValue(PlayCommandProperty, value); }

    private static void OnPlayCommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (PlaybackButtonsView)bindable;
        var value = (ICommand)newValue;
        view.PlayButton.Command = value;
    }

    public ICommand PauseCommand { set => SetValue(PauseCommandProperty, value); }

    private static void OnPauseCommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (PlaybackButtonsView)bindable;
        var value = (ICommand)newValue;
        view.PauseButton.Command = value;
    }

    public ICommand StepForwardCommand { set => SetValue(StepForwardCommandProperty, value); }

    private static void OnStepForwardCommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (PlaybackButtonsView)bindable;
        var value = (ICommand)newValue;
        view.StepForwardButton.Command = value;
    }

    public ICommand FastForwardCommand { set => SetValue(FastForwardCommandProperty, value); }

    private static void OnFastForwardCommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (PlaybackButtonsView)bindable;
        var value = (ICommand)newValue;
        view.FastForwardButton.Command = value;
    }

    public int PlaybackSpeed { set => SetValue(PlaybackSpeedProperty, value); }

    private static void OnPlaybackSpeedChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (PlaybackButtonsView)bindable;
        var value = (int)newValue;
        // A speed of 1 shows the localized normal label; any other value shows a multiplier, so 2
        // becomes "2x".
        view.PlaybackSpeedButton.SetValue(Microsoft.Maui.Controls.Button.TextProperty, value == 1 ? TextResources.Normal : $"{value}x");
    }
}

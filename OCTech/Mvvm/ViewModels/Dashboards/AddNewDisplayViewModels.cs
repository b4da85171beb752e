/*
 * Steps of a wizard that builds a new gauge configuration in a shared AddNewDisplayState. Each
 * step records its choice into State.Configuration in OnNext. NextStep then picks the following
 * step from the step number and the needs of the state, passes the same state on, and completes
 * the state when no step is left.
 */
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Primitives;
using OCTech.Dashboards;
using OCTech.Dashboards.Bindable.Gauges;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.PIDs;
using OCTech.OBD2.Units;

namespace OCTech.Mvvm.ViewModels.Dashboards;

public sealed record GaugeTypeOption(GaugeType GaugeType, string Description)
{
    public override string ToString() => $"{GaugeType}: {Description}";
}

public abstract class AddNewDisplayStepViewModel(IServiceProvider services, int step) : NextSequencerViewModel
{
    public AddNewDisplayState State { get; private set; } = new();

    public async void Configure(AddNewDisplayState state)
    {
        State = state;
        // Task.Yield returns control to the caller first, so OnConfigured, and any event it
        // raises, runs after Configure has returned.
        await Task.Yield();
        OnConfigured();
    }

    protected virtual void OnConfigured()
    {
    }

    protected override NextSequencerViewModel? OnSkip() => NextStep();

    protected NextSequencerViewModel? NextStep()
    {
        // Step 0 always leads to the style step. Step 1 leads to the arc location when the state
        // needs it, and steps 1 and 2 lead to the clock shape when needed; anything else
        // completes. With NeedsArcLocation set and NeedsClockShape clear, the style step leads to
        // the arc location and then to completion.
        AddNewDisplayStepViewModel? next = step switch
        {
            0 => services.GetRequiredService<SelectNewDisplayStyleViewModel>(),
            < 2 when State.NeedsArcLocation => services.GetRequiredService<SelectArcGaugeLocationViewModel>(),
            < 3 when State.NeedsClockShape => services.GetRequiredService<SelectClockShapeViewModel>(),
            _ => null,
        };
        if (next is null)
        {
            State.Complete();
        }

        next?.Configure(State);
        return next;
    }
}

public sealed class SelectNewDisplayTypeViewModel(IServiceProvider services) : AddNewDisplayStepViewModel(services, 0)
{
    /// <summary>
    /// Raised from OnConfigured with the eight gauge types on offer.
    /// </summary>
    public event EventHandler<List<GaugeTypeOption>>? AnalzyedDictionary;

    public GaugeTypeOption? SelectedOption { get; set; }

    /// <summary>
    /// Only PIDs whose base unit has a category other than None or Count can be shown.
    /// </summary>
    public List<PID> Pids { get; } = StandardPIDs.All.Where(p => p.BaseUnit.Category is not (UnitCategory.None or UnitCategory.Count)).ToList();

    public PID? SelectedPid { get; set; }

    protected override void OnConfigured() => AnalzyedDictionary?.Invoke(this,
    [
        new(GaugeType.Radial, "a dial"), new(GaugeType.Digital, "digits"), new(GaugeType.Graph, "a line of the latest values"), new(GaugeType.PushButton, "a button with the peak"),
        new(GaugeType.Arc, "an arc"), new(GaugeType.Map, "the vehicle on a map"), new(GaugeType.Clock, "the time"), new(GaugeType.Compass, "the heading"),
    ]);

    protected override NextSequencerViewModel? OnNext()
    {
        var configuration = State.Configuration;
        configuration.GaugeType = SelectedOption?.GaugeType ?? throw new InvalidOperationException("Choose a display type.");
        // Map, clock and compass need no PID. Every other type requires one and gets a default
        // range from its unit category, such as -40 to 215 for temperature.
        if (configuration.GaugeType is not (GaugeType.Map or GaugeType.Clock or GaugeType.Compass))
        {
            var pid = SelectedPid ?? throw new InvalidOperationException("Choose the value the display shows.");
            configuration.PidId = pid.Id;
            (configuration.Minimum, configuration.Maximum) = pid.BaseUnit.Category switch
            {
                UnitCategory.Temperature => (-40, 215),
                UnitCategory.RotationalSpeed => (0, 8000),
                UnitCategory.Speed => (0, 240),
                UnitCategory.Pressure => (0, 255),
                _ => (0, 100),
            };
        }

        return NextStep();
    }

    /// <summary>
    /// Skipping runs the same checks as Next, so a type must still be chosen.
    /// </summary>
    protected override NextSequencerViewModel? OnSkip() => OnNext();
}

public sealed class SelectNewDisplayStyleViewModel(IServiceProvider services) : AddNewDisplayStepViewModel(services, 1)
{
    public event EventHandler<List<DashboardGaugeStyleRowGroup>>? AnalzyedDictionary;

    public DashboardGaugeStyleRow? SelectedRow { get; set; }

    protected override void OnConfigured() => AnalzyedDictionary?.Invoke(this, DashboardGaugeStyle.Templates());

    protected override NextSequencerViewModel? OnNext()
    {
        // Without a chosen row, the style of a new default row is copied.
        State.Configuration.Style.CopyFrom((SelectedRow ?? new()).Style);
        return NextStep();
    }
}

public sealed class SelectArcGaugeLocationViewModel(IServiceProvider services) : AddNewDisplayStepViewModel(services, 2)
{
    public ArcLocation[] Locations { get; } = Enum.GetValues<ArcLocation>();

    public ArcLocation Location { get; set; }

    protected override NextSequencerViewModel? OnNext()
    {
        State.Configuration.Style.ArcLocation = Location;
        return NextStep();
    }
}

public sealed class SelectClockShapeViewModel(IServiceProvider services) : AddNewDisplayStepViewModel(services, 3)
{
    public ClockShape[] Shapes { get; } = Enum.GetValues<ClockShape>();

    public ClockShape Shape { get; set; }

    protected override NextSequencerViewModel? OnNext()
    {
        State.Configuration.Style.ClockShape = Shape;
        return NextStep();
    }
}

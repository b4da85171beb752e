/*
 * Times acceleration between two speeds, using speed samples raised by PerformanceViewModel.
 * StartAsync checks the two speeds, starts monitoring and arms the timer. AddSpeed converts each
 * sample to the user's unit and watches for an upward pass through the start speed and later
 * through the end speed. It estimates both moments by linear interpolation between the samples on
 * either side.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OCTech.OBD2.Units;

namespace OCTech.Mvvm.ViewModels.Performance;

public sealed class DeltaSpeedViewModel : ObservableObject
{
    readonly PerformanceViewModel performance;
    readonly IUnitSystemProvider units;
    double fromSpeed;
    double toSpeed = 60;
    string status = "Set the speeds, then tap Start.";
    bool armed;
    (DateTime Time, double Speed)? last;
    DateTime? start;

    public DeltaSpeedViewModel(PerformanceViewModel performance, IUnitSystemProvider units)
    {
        this.performance = performance;
        this.units = units;
        StartCommand = new AsyncRelayCommand(StartAsync);
        performance.SpeedArrived += AddSpeed;
    }

    public double FromSpeed
    {
        get => fromSpeed;
        set => SetProperty(ref fromSpeed, value);
    }

    public double ToSpeed
    {
        get => toSpeed;
        set => SetProperty(ref toSpeed, value);
    }

    public string Status
    {
        get => status;
        private set => SetProperty(ref status, value);
    }

    public IAsyncRelayCommand StartCommand { get; }

    /// <summary>
    /// Falls back to km/h when the unit system gives no symbol for speed.
    /// </summary>
    string Unit => units.UnitSystem[UnitCategory.Speed]?.Symbol ?? "km/h";

    async Task StartAsync()
    {
        if (ToSpeed <= FromSpeed)
        {
            Status = "The end speed must be higher than the start speed.";
            return;
        }

        if (await performance.StartMonitorAsync())
        {
            // Clears the previous run so an old sample cannot start or end the new timing.
            armed = true;
            last = null;
            start = null;
            Status = $"Slow below {FromSpeed:0} {Unit}, then accelerate.";
        }
    }

    public void AddSpeed(DateTime time, double kmh)
    {
        if (!armed)
        {
            return;
        }

        var speed = units.UnitSystem.Convert(kmh, OBD2.Units.Unit.KilometersPerHour).Value;
        // Starts only on an upward crossing: the previous sample at or below the start speed and
        // this sample above it.
        if (start is null && speed > FromSpeed && last is { } below && below.Speed <= FromSpeed)
        {
            start = Crossing(below, (time, speed), FromSpeed);
            Status = $"Timing from {FromSpeed:0} {Unit}...";
        }
        else if (start is null && speed <= FromSpeed)
        {
            // While below the start speed, the status tells the user they are ready.
            Status = $"Ready: accelerate past {FromSpeed:0} {Unit}.";
        }

        // Can finish on the same sample that started the timing; the run then stays disarmed until
        // Start is tapped again.
        if (start is { } from && speed >= ToSpeed && last is { } previous)
        {
            armed = false;
            Status = $"{FromSpeed:0}-{ToSpeed:0} {Unit}: {(Crossing(previous, (time, speed), ToSpeed) - from).TotalSeconds:0.00} s";
        }

        last = (time, speed);
    }

    /// <summary>
    /// Interpolates the time at which the speed was reached, e.g. 55 at 4 s and 65 at 5 s reach 60
    /// at 4.5 s.
    /// </summary>
    static DateTime Crossing((DateTime Time, double Speed) before, (DateTime Time, double Speed) after, double speed) =>
        before.Time + (after.Time - before.Time) * ((speed - before.Speed) / (after.Speed - before.Speed));
}

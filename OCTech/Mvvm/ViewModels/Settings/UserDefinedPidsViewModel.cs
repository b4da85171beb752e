/*
 * List of user-defined PIDs kept in a JSON file in app data, shown with live values. The
 * constructor loads the file or starts an empty module; add, edit and delete go through the editor
 * and then Save, which rewrites the file and raises RequiredPIDsChanged so the monitor can pick up
 * the new list. While monitoring, each matching response is evaluated with the item's own formula
 * and shown as its Value.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using OCTech.AppCore.Services;
using OCTech.OBD2;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.PluginModule;

namespace OCTech.Mvvm.ViewModels.Settings;

public sealed class UserDefinedPidsViewModel : ObservableObject, IReadPIDs
{
    readonly string path = Path.Combine(FileSystem.AppDataDirectory, "UserDefinedPIDs.json");
    readonly IPIDMonitor pidMonitor;
    readonly INavigationService? navigationService;
    readonly UserPidModule module;
    /// <summary>
    /// Snapshot exposed through RequiredPIDs and replaced on every save.
    /// </summary>
    PID[] requiredPids;

    public UserDefinedPidsViewModel(IPIDMonitor pidMonitor, INavigationService? navigationService = null)
    {
        this.pidMonitor = pidMonitor;
        this.navigationService = navigationService;
        // A missing file gives an empty module with a default name.
        module = File.Exists(path) ? UserPidModule.FromJson(File.ReadAllText(path)) : new UserPidModule { Name = "User-defined PIDs" };
        Items = [.. module.Pids.Select(p => new UserPidItem(p))];
        requiredPids = [.. module.Pids];
        AddCommand = new AsyncRelayCommand(() => EditAsync(null));
        EditCommand = new AsyncRelayCommand<UserPidItem>(EditAsync);
        DeleteCommand = new RelayCommand<UserPidItem>(item =>
        {
            Items.Remove(item!);
            Save();
        });
    }

    public event EventHandler? RequiredPIDsChanged;

    public ObservableCollection<UserPidItem> Items { get; }

    public IEnumerable<PID> RequiredPIDs => requiredPids;

    public ICommand AddCommand { get; }

    public ICommand EditCommand { get; }

    public ICommand DeleteCommand { get; }

    /// <summary>
    /// Subscribes before registering, so no response to the requested PIDs is missed;
    /// StopMonitoring undoes both in reverse order.
    /// </summary>
    public void StartMonitoring()
    {
        pidMonitor.NewPIDResponseArrived += OnResponse;
        pidMonitor.Register(this);
    }

    public void StopMonitoring()
    {
        pidMonitor.Unregister(this);
        pidMonitor.NewPIDResponseArrived -= OnResponse;
    }

    /// <summary>
    /// Responses are handled on the main thread because Value is bound to the UI.
    /// </summary>
    void OnResponse(object? sender, PIDResponseEventArgs e) => MainThread.BeginInvokeOnMainThread(() =>
    {
        // Matches on both the full PID string and the header, and skips responses with fewer data
        // bytes than the item's PID declares.
        foreach (var item in Items.Where(i => (i.Pid.FullPIDString, i.Pid.Header) == (e.PIDData.FullPID, e.PIDData.PID.Header) && e.PIDData.Data.Count >= i.Pid.DataLength))
        {
            // Copies the response with this item's PID, its evaluated value and base unit, so
            // FormattedValue formats it as the user-defined PID.
            item.Value = (e.PIDData with { PID = item.Pid, Value = item.Pid.Evaluate(e.PIDData.Data), ValueUnit = item.Pid.BaseUnit }).FormattedValue;
        }
    });

    async Task EditAsync(UserPidItem? item)
    {
        // A null result means the editor was cancelled and nothing changes.
        if (await navigationService!.Settings.ShowUserDefinedPidEditor(new UserDefinedPidEditorViewModel(item?.Pid)) is not { } pid)
        {
            return;
        }

        if (item == null)
        {
            Items.Add(new UserPidItem(pid));
        }
        else
        {
            // Replaces the item in place, keeping its position in the list.
            Items[Items.IndexOf(item)] = new UserPidItem(pid);
        }

        Save();
    }

    void Save()
    {
        // The module list is rebuilt from Items, so the file follows the displayed order.
        module.Pids.Clear();
        module.Pids.AddRange(Items.Select(i => i.Pid));
        File.WriteAllText(path, module.ToJson());
        requiredPids = [.. module.Pids];
        RequiredPIDsChanged?.Invoke(this, EventArgs.Empty);
    }
}

public sealed class UserPidItem(AdvancedUserPID pid) : ObservableObject
{
    string? value;

    public AdvancedUserPID Pid => pid;

    /// <summary>
    /// The Replace drops the space left before the closing bracket when Units is null or empty.
    /// </summary>
    public string Description => $"{pid.Name} ({pid.FullPIDString}: {pid.Formula} {pid.Units})".Replace(" )", ")");

    public string? Value { get => value; set => SetProperty(ref this.value, value); }
}

/*
 * Lists network protocols for a choice and closes the modal with the picked name and the requested
 * network type.
 */
using System.Collections.ObjectModel;
using OCTech.AppCore.Primitives;
using OCTech.OBD2.Protocol;

namespace OCTech.Mvvm.ViewModels.Enhanced;

public class EnhancedNetworkSelectorViewModel : ModalViewModel
{
    NetworkType networkType;

    public ObservableCollection<string> Networks { get; } = [];

    public string? SelectedNetwork
    {
        get => (Result as EnhancedNetworkSelectionResult)?.NetworkName;
        // The getter reads the name back from Result. Setting a name closes as chosen, and setting
        // null closes as not chosen with no result.
        set => Close(value != null, value == null ? null : new EnhancedNetworkSelectionResult(value, networkType));
    }

    public Task InitializeAsync(NetworkType networkType)
    {
        this.networkType = networkType;
        Result = null;
        Networks.Clear();
        // OBD2 lists every protocol; any other network type lists only CAN protocols.
        foreach (var protocol in ObdProtocol.All.Where(p => networkType == NetworkType.Obd2 || p.IsCan))
        {
            Networks.Add(protocol.Protocol);
        }

        return Task.CompletedTask;
    }
}

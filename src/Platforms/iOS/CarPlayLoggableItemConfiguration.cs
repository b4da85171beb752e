/*
 * Mirrors a CarPlay information template into PID loggable items and routes PID responses to the
 * matching item. Assigning InformationTemplate resets each template entry's title and detail, then
 * registers one placeholder item per entry, ordered by its index. SetPidResponse later finds an
 * item by its full PID string and passes the response on.
 */
namespace OBDFusion.Platforms.iOS;

using CarPlay;
using CoreBluetooth;
using Foundation;
using OCTech.AppCore;
using OCTech.AppCore.CarScreen;
using OCTech.OBD2.Parameters.Responses;
using OCTech.Utilities;
using OCTech.Utilities.Extensions;
using System;
using System.Diagnostics.CodeAnalysis;

internal sealed class CarPlayLoggableItemConfiguration : CarScreenLoggableItemConfiguration
{
    internal new CPInformationTemplate? InformationTemplate
    {
        set
        {
            // A null template adds nothing. Each placeholder is a PID_NONE item named with the
            // reset title "--". Its Order is its position in the template, so the third entry gets
            // Order 2.
            foreach (CPInformationItem infoItem in value?.Items ?? [])
            {
                infoItem.Title = "--";
                infoItem.Detail = " ";
                AddNewInformationItem(new PIDLoggableItem(infoItem.Title, new OCTech.OBD2.Parameters.PIDs.PID_NONE(),
                                new NSTimer()) { Order = Array.IndexOf(value!.Items, infoItem) });
            }
        }
    }

    internal void SetPidResponse(PIDResponse pidResponse)
    {
        // A response whose FullPID matches no item's FullPIDString is dropped. When several items
        // share a PID string, the first match wins.
        if (!this.AllItems.TryFindFirst(i => i.Parameter.FullPIDString == pidResponse.FullPID, out var targetItem))
        {
            return;
        }

        if (targetItem is PIDLoggableItem lItem)
        {
            System.Diagnostics.Debug.WriteLine($"Setting {lItem.Name} to {pidResponse.Value} {pidResponse.Unit}");
            lItem.SetPidResponse(pidResponse);
        }
    }

    private void AddNewInformationItem(PIDLoggableItem lItem)
    {
        // The item is kept in AllItems, where SetPidResponse searches, and is also registered
        // through AddLoggableItem.
        this.AllItems.Add(lItem);
        AddLoggableItem(lItem);
    }

    /// <summary>
    /// Object wrap for 3 things: <see cref="PIDLoggableItem"/>, a <see cref="CPInformationItem"/>,
    /// and a formatted value to display in CarPlay.
    /// </summary>
    private sealed class CPInformationItemWithLoggableItem
    {
        private string? currentValue;

        internal required PIDLoggableItem LoggableItem { get; init; }

        internal CPInformationItem InformationItem { get; set; } = null!;

        internal string? Value
        {
            set
            {
                if (currentValue != value)
                {
                    currentValue = value;

                    // RequiresRefresh changes only when the value changes. A value equal to the
                    // parameter's unit sets it only while the title is still the placeholder "--",
                    // and any other value clears it.
                    if (value == LoggableItem.Parameter.Unit)
                    {
                        RequiresRefresh = InformationItem.Title == "--";
                    }
                    else
                    {
                        RequiresRefresh = false;
                    }
                }
            }
        }

        internal bool RequiresRefresh { private get; set; } = true;
    }
}

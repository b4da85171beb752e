/*
 * Nests a chart subclass inside the graph renderer so the renderer can add Y axes and then link
 * each synchronized axis to its partner.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using OBDFusion.Utilities;
using OCTech.Core.Primitives;
using OCTech.Graphing;
using OCTech.Mvvm.Core.Helpers;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.Services.PidConfiguration;
using OCTech.OBD2.Protocol;
using OCTech.Resources.Localisation.Constants;
using OCTech.Utilities.Helpers;
using System.Linq;
using Syncfusion.Maui.Toolkit.Charts;
using OBDFusion.HelpersFunctions;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Themes;
using CommunityToolkit.Mvvm.Messaging;
using OCTech.Core.Messages;
using OCTech.Core.Primitives.Csv;
using Microsoft.Maui.Layouts;
using OBDFusion.Converters;
using OCTech.Services.DataProvider.Interfaces;
using Microsoft.Maui.Platform;

namespace OBDFusion.Pages.Logs
{
    /// <summary>
    /// Renders graph configurations into charts.
    /// </summary>
    internal sealed partial class GraphRenderer : IGraphRenderer
    {
        private sealed class CartesianChart : SfCartesianChart
        {
            /// <summary>
            /// Appends, so axes keep the order in which they were added.
            /// </summary>
            internal void AddYAxis(DataAxis axis)
            {
                YAxes.Add(axis);
            }
            /// <summary>
            /// Call only after all axes are added: each synchronized axis with a
            /// SynchronizedDataAxis is pointed at the first chart axis whose AlternativeAxis equals
            /// it, or at null if none does.
            /// </summary>
            internal void SynchronizeYAxes()
            {
                // Axes of other types are left out, and the same list is both walked and searched.
                var axes = YAxes.OfType<SynchronizedDataAxis>().ToList();
                foreach (var axis in axes)
                {
                    // Axes without a SynchronizedDataAxis keep their current SynchronizedAxis.
                    if (axis.SynchronizedDataAxis != null)
                        axis.SynchronizedAxis = axes.FirstOrDefault(x => x.AlternativeAxis == axis.SynchronizedDataAxis);
                }
            }
        }
    }
}

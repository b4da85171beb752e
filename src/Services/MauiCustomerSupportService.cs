/*
 * Sealed subclass of CustomerSupportService that declares no members, so all its behavior is
 * inherited.
 */
namespace OBDFusion.Services;

using OCTech.OBD2.Parameters.Responses;
using OCTech.AppCore.Services;
using OCTech.Resources.Localizables;
using OCTech.Utilities;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;

public sealed class MauiCustomerSupportService : CustomerSupportService
{
}

/*
 * A vertical stack layout type with no members of its own.
 */
using Microsoft.Maui.Controls;

namespace OBDFusion.Pages.Settings;

public sealed class SettingsCategoryLayout : VerticalStackLayout;

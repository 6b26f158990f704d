/*
 * Shared, process-wide state for a dark visual theme: fixed colors, a bitmap cache, per-control
 * weak tables, a menu brush and renderer, and optional native theme delegates. The static
 * constructor runs the menu dark-mode setup once, before any member is first used.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
#pragma warning disable CA2101
namespace EventBindings
{
static class DarkModeTheme
{
	/// <summary>
	/// Keyed by a (bool, int, bool) triple; a plain Dictionary with no locking here.
	/// </summary>
	internal static readonly Dictionary<Tuple<bool, int, bool>, Bitmap> BitmapCache = new Dictionary<Tuple<bool, int, bool>, Bitmap>();
	/// <summary>
	/// Weak keys let each control be collected, which also drops its entry.
	/// </summary>
	internal static readonly ConditionalWeakTable<Control, Object> ControlStates = new ConditionalWeakTable<Control, Object>();
	internal static readonly Color BackgroundColor = Color.FromArgb(32, 32, 32);
	internal static readonly Color SurfaceColor = Color.FromArgb(45, 45, 45);
	internal static readonly Color DeepBackColor = Color.FromArgb(20, 20, 20);
	internal static readonly Color HoverColor = Color.FromArgb(64, 64, 64);
	internal static readonly Color LightBackColor = Color.FromArgb(240, 240, 240);
	internal static readonly Color AccentColor = Color.FromArgb(0, 120, 212);
	internal static Boolean IsInitialized = false;
	/// <summary>
	/// Every field initializer, including the two null options, runs before this body.
	/// </summary>
	static DarkModeTheme()
	{
		Qualerel.DarkMode.initializeDarkModeForMenus();
		MenuBackgroundBrush = new SolidBrush(Color. FromArgb(60, 60, 60));
		ControlOverrides = new ConditionalWeakTable<Control, Object>();
		MenuRenderer = new Qualerel.DarkMode.DarkModeMenuRenderer();
	}
	/// <summary>
	/// A null FSharpOption is F#'s None, so there is no delegate until one is assigned.
	/// </summary>
	internal static FSharpOption<Qualerel.DarkMode.SetPreferredAppModeDelegate> SetPreferredAppMode = null;
	internal static readonly SolidBrush MenuBackgroundBrush;
	internal static readonly ConditionalWeakTable<Control, Object> ControlOverrides;
	internal static FSharpOption<Qualerel.DarkMode.FlushMenuThemesDelegate> FlushMenuThemes = null;
	internal static readonly ToolStripProfessionalRenderer MenuRenderer;
	/// <summary>
	/// Starts at zero.
	/// </summary>
	internal static Int32 ThemeState;
}
}
#pragma warning restore CA2101

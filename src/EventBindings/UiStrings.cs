/*
 * Holds the program's English user-interface text as one fixed lookup table from string keys to
 * display strings, built once when the class is first used and never changed afterwards. Keys come
 * in two styles: identifier-like names such as "TabShapeSCurve", and keys that are the displayed
 * phrase itself, such as "Tab size" or "Width (max)". Many values carry numbered composite-format
 * items such as {0}, {1} and {2}, which are filled in by string.Format or an equivalent. Some
 * values embed \n escapes, which become real line breaks in the text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EventBindings
{
    /// <summary>
    /// Static and internal, so the table is shared by every caller in the assembly and exists once
    /// per application domain. Its static field is initialized by the type initializer before first
    /// use.
    /// </summary>
    internal static class UiStrings
    {
        internal static readonly IDictionary<string, string> Translations = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>
        {
            ["Programs"] = "Programs",
            ["Refresh"] = "Refresh",
            ["ShowAllSettings"] = "Show all settings",
            ["ProcessName"] = "Process Name",
            ["Name"] = "Name",
            ["EnableTabs"] = "Tabs",
            ["EnableAutoGrouping"] = "Auto Grouping",
            ["Category"] = "Category ",

            ["Appearance"] = "Appearance",
            ["ColorPage"] = "Color",

            ["Tab size"] = "Tab size",
            ["Height"] = "Height",
            ["Width (max)"] = "Width (max)",
            ["Pinned Tab Width"] = "Pinned Tab Width",
            ["PinnedWidthIconOnly"] = "Icon Only",
            ["PinnedWidthSpecify"] = "Specify Width",
            ["Tab Overlap"] = "Tab Overlap",

            ["Indent Normal"] = "Distance from edge for outer tabs",
            ["Indent Flipped"] = "Distance from edge for inner tabs",

            ["Tab Shape"] = "Tab Shape",
            ["TabShapeSCurve"] = "S-curve",
            ["TabShapeRounded"] = "Rounded vertical line",
            ["TabShapeStrong"] = "Strong rounded vertical line",
            ["TabShapeAngular"] = "Angular vertical line",
            ["TabShapeSlant"] = "Trapezoid",
            ["TabShapeCutRight"] = "Right-cut trapezoid",
            ["TabShapeCutLeft"] = "Left-cut trapezoid",
            ["TabShapeRectangle"] = "Rectangle",
            ["TabShapeRoundedRectangle"] = "Rounded rectangle",
            ["TabShapeStrongRoundedRectangle"] = "Strong rounded rectangle",
            ["TabShapeAngularRectangle"] = "Angular rectangle",

            ["DarkMode"] = "Dark Mode (Menu and Settings Dialog)",

            ["HotKeyNone"] = "None",

            ["OK"] = "OK",
            ["Cancel"] = "Cancel",

            ["ColorTheme"] = "Tab Color Theme",
            ["SaveAs"] = "Save As",
            ["EnterThemeName"] = "Enter theme name:",
            ["SaveThemeTitle"] = "Save Color Theme",
            ["EditThemeTitle"] = "Edit Color Theme",
            ["EditThemePrompt"] = "Enter a new theme name:",
            ["DeleteThemeHint"] = "Clear the name and press OK to delete this theme.",
            ["ClipboardOperations"] = "Clipboard",
            ["CopySelectedTheme"] = "Copy Selected Theme",
            ["CopyAllPresetThemes"] = "Copy All Preset Themes",
            ["CopyAllSavedThemes"] = "Copy All Saved Themes",
            ["PasteThemes"] = "Paste Color Themes",
            ["TabColorHeader"] = "Tab Color",
            ["TabColor"] = "Background Color",
            ["TextColor"] = "Text Color",
            ["BorderColor"] = "Border Color",
            ["Inactive"] = "Inactive",
            ["Selected"] = "Selected",
            ["MouseOver"] = "Mouse Over",
            ["Active"] = "Active",
            ["Flash"] = "Flash",

            ["TabCloseButton"] = "Close button on tabs",
            ["TabCloseActiveOnly"] = "Shown on the active tab only",
            ["TabCloseAll"] = "Shown on all tabs",
            ["TabCloseNone"] = "Hidden",

            ["TabPinButton"] = "Pin button on pinned tabs",
            ["TabPinActiveOnly"] = "Button on the active tab only, icon on the others",
            ["TabPinAll"] = "Button on all tabs",
            ["TabPinNone"] = "Icon only",

            ["Interaction"] = "Interaction",
            ["General"] = "General",

            ["RunAtStartup"] = "Run WindowTabs at startup",
            ["GroupTaskbarButtons"] = "Combine taskbar buttons for tab groups",
            ["HideInactiveTabs"] = "Fade out tabs on inactive windows",
            ["IsTabbingEnabledForAllProcessesByDefault"] = "Enable tabs for all programs by default",
            ["EnableCtrlNumberHotKey"] = "Enable Ctrl+1, ...Ctrl+9 to activate tab",

            ["EnableHoverActivate"] = "Enable mouse hover to activate tab",

            ["TabPositionByDefault"] = "Tab placement",

            ["ChangeTabPositionOnSnap"] = "Tab placement on left/right snap",
            ["ChangeTabPositionOnSnapWhenUniform"] = "Change when all tabs in the group share the same position",
            ["ChangeTabPositionOnSnapNever"] = "Don't change",

            ["TabVerticalDirection"] = "Outer or inner tabs",
            ["TabVerticalAuto"] = "Outer, or inner when it would go off the display",
            ["TabVerticalAlwaysDown"] = "Always inner",

            ["HideTabsWhenDownByDefault"] = "Hide inner tabs",

            ["HideTabsNever"] = "Never hide",
            ["HideTabsWhenDown"] = "Hide after specified time",
            ["HideTabsDelayMilliseconds"] = "Wait time (ms)",
            ["HideTabsOnClick"] = "Hide when clicking active tab icon",

            ["HideTabsOnFullscreen"] = "Hide tabs when window is fullscreen",
            ["HideTabsWhileMoving"] = "Hide tabs while moving a window",

            ["LockWindowPosition"] = "Prevent moving windows and resizing them from the top",
            ["SnapTabHeightMargin"] = "Add tab height margin when snapping",
            ["SnapOnDragDetach"] = "Snap detached tabs by drop position",

            ["NextTab"] = "Next Tab",
            ["PrevTab"] = "Previous Tab",

            ["ShortcutKeys"] = "Shortcut Keys",
            ["ActivateTab"] = "Activate Tab",
            ["EnableAltNumberHotKey"] = "Enable Alt+1, ...Alt+9 to activate tab",
            ["NewTabRightOfActive"] = "Add a new tab to the right of the active tab",

            ["Workspace"] = "Workspace",
            ["New"] = "New",
            ["WorkspaceTabsCurrentDesktop"] = "Tabs on the current desktop",
            ["WorkspaceTabsAllDesktops"] = "Tabs on all desktops",
            ["Restore"] = "Restore",
            ["Edit"] = "Edit",
            ["Remove"] = "Remove",

            ["MatchType"] = "Match Type",
            ["MatchTypeExactMatch"] = "Exact match",
            ["MatchTypeStartsWith"] = "Starts with",
            ["MatchTypeEndsWith"] = "Ends with",
            ["MatchTypeContains"] = "Contains",
            ["MatchTypeRegEx"] = "Regular expression",
            ["ProcessPath"] = "Process path",
            ["Title"] = "Title",

            ["TabName"] = "Tab name",

            ["WindowSettings"] = "Window Settings",
            ["WorkspaceNameSettings"] = "Workspace Name",
            ["Reset"] = "Reset",

            ["TargetTabHeader"] = "Target tab : {TabName}",

            ["TabGroupSizeSingularFormat"] = "{0}-tab group",
            ["TabGroupSizePluralFormat"] = "{0}-tab group",

            ["NewLaunchMenu"] = "New tab : execute {0}",

            ["NewTabInGroup"] = "Right of this tab : {0}",
            ["NewWindowPositionMenu"] = "Position",
            ["NewWindowLinkGroupMenu"] = "Link to another tab group",

            ["NewLaunchErrorUWP"] = "Failed to start new window.\n\nThis application ({0}) is a UWP app and\ncannot be launched directly.\n\nPlease launch it from the Start menu instead.",
            ["NewLaunchErrorProcess"] = "Failed to launch process.\n\nPath: {0}\nError: {1}",
            ["NewLaunchErrorUnexpected"] = "Unexpected error starting process:\n{0}",

            ["MoveEdgeMenu"] = "Move",
            ["MoveEdgeLeft"] = "Left Edge",
            ["MoveEdgeRight"] = "Right Edge",
            ["MoveEdgeTop"] = "Top Edge",
            ["MoveEdgeBottom"] = "Bottom Edge",
            ["SnapLeft"] = "Snap Left",
            ["SnapRight"] = "Snap Right",
            ["SnapTop"] = "Snap Top",
            ["SnapBottom"] = "Snap Bottom",

            ["MoveCorner"] = "Corner",
            ["MoveEdgeTopLeft"] = "Top Left",
            ["MoveEdgeTopRight"] = "Top Right",
            ["MoveEdgeBottomLeft"] = "Bottom Left",
            ["MoveEdgeBottomRight"] = "Bottom Right",

            ["SnapPercent"] = "Snap {0}%",
            ["SnapLeftPercent"] = "Left",
            ["SnapRightPercent"] = "Right",
            ["SnapTopPercent"] = "Top",
            ["SnapBottomPercent"] = "Bottom",
            ["SnapTopLeftPercent"] = "Top Left",
            ["SnapTopRightPercent"] = "Top Right",
            ["SnapBottomLeftPercent"] = "Bottom Left",
            ["SnapBottomRightPercent"] = "Bottom Right",
            ["SnapCenter"] = "Center",
            ["SnapCenterHorizontal"] = "Center Horizontally",
            ["SnapCenterVertical"] = "Center Vertically",

            ["SnapMaximizeDisplay"] = "Snap Display",
            ["SnapMaximizeDesktop"] = "Snap Desktop",

            ["MovePositionOther"] = "Position Other",
            ["PositionMoveMenu"] = "Position Move",

            ["SamePositionThisDisplay"] = "Same position on this display",

            ["Display"] = "Display",
            ["Left"] = "Left",
            ["Right"] = "Right",
            ["Up"] = "Up",
            ["Down"] = "Down",
            ["Main"] = "Main",
            ["CurrentDisplaySuffix"] = "(here)",

            ["DockingTabGroupToGroup"] = "Link this group to another tab group",

            ["CloseTabMenu"] = "Close Tab",
            ["CloseTab"] = "Close tab : {0}",
            ["CloseSelectedTabsFormat"] = "Close {0} selected tabs",
            ["CloseSelectedTabsPlusTargetFormat"] = "Close {0} selected tabs + target tab",
            ["CloseTabsToTheRightFormat"] = "Close {0} tabs to the right",
            ["CloseTabsToTheLeftFormat"] = "Close {0} tabs to the left",
            ["TabSingular"] = "Tab",
            ["TabPlural"] = "Tabs",
            ["CloseOtherTabs"] = "Close other tabs",
            ["CloseUnselectedTabsFormat"] = "Close {0} unselected tabs",
            ["CloseAllTabs"] = "Close all tabs",

            ["WindowBehaviorMenu"] = "Tab Group Behavior",
            ["LockWindowPositionMenu"] = "Prevent moving windows and resizing them from the top",
            ["SnapTabMarginTop"] = "Add tab height margin when snapping",

            ["TabAlignMenu"] = "Tab Alignment",
            ["AlignAllTopLeft"] = "Align all tabs to Left",
            ["AlignAllTopRight"] = "Align all tabs to Right",
            ["AlignThisTabLeft"] = "Align this tab to Left",
            ["AlignThisTabRight"] = "Align this tab to Right",
            ["AlignSelectedTabsLeftFormat"] = "Align {0} selected tabs to Left",
            ["AlignSelectedTabsLeftPlusTargetFormat"] = "Align {0} selected tabs + target tab to Left",
            ["AlignSelectedTabsRightFormat"] = "Align {0} selected tabs to Right",
            ["AlignSelectedTabsRightPlusTargetFormat"] = "Align {0} selected tabs + target tab to Right",
            ["AlignTopLeft"] = "Left",
            ["AlignTopRight"] = "Right",

            ["PinTabMenu"] = "Tab Pin",
            ["PinThisTab"] = "Pin this tab",
            ["UnpinThisTab"] = "Unpin this tab",
            ["PinSelectedTabsFormat"] = "Pin {0} selected tabs",
            ["PinSelectedTabsPlusTargetFormat"] = "Pin {0} selected tabs + target tab",
            ["UnpinSelectedTabsFormat"] = "Unpin {0} selected tabs",
            ["UnpinSelectedTabsPlusTargetFormat"] = "Unpin {0} selected tabs + target tab",
            ["PinAllTabs"] = "Pin all tabs",
            ["UnpinAllTabs"] = "Unpin all tabs",

            ["TabColorMenu"] = "Tab Color Settings",
            ["TabColorThisTab"] = "This tab color : {0}",
            ["TabColorClearThisTab"] = "Clear this tab color",
            ["TabColorSelectedTabsFormat"] = "Selected {0} tabs color",
            ["TabColorSelectedTabsPlusTargetFormat"] = "Selected {0} tabs + target tab color",
            ["TabColorClearSelectedTabsFormat"] = "Clear selected {0} tabs color",
            ["TabColorClearSelectedTabsPlusTargetFormat"] = "Clear selected {0} tabs + target tab color",
            ["TabColorClearAllTabs"] = "Clear color settings on all tabs",
            ["TabColorRed"] = "Red",
            ["TabColorBlue"] = "Blue",
            ["TabColorGreen"] = "Green",
            ["TabColorYellow"] = "Yellow",
            ["TabColorPurple"] = "Purple",
            ["TabColorOrange"] = "Orange",
            ["TabColorPink"] = "Pink",
            ["TabColorRedUnderline"] = "Red Underline",
            ["TabColorBlueUnderline"] = "Blue Underline",
            ["TabColorGreenUnderline"] = "Green Underline",
            ["TabColorYellowUnderline"] = "Yellow Underline",
            ["TabColorPurpleUnderline"] = "Purple Underline",
            ["TabColorOrangeUnderline"] = "Orange Underline",
            ["TabColorPinkUnderline"] = "Pink Underline",
            ["TabColorRedBorder"] = "Red Border",
            ["TabColorBlueBorder"] = "Blue Border",
            ["TabColorGreenBorder"] = "Green Border",
            ["TabColorYellowBorder"] = "Yellow Border",
            ["TabColorPurpleBorder"] = "Purple Border",
            ["TabColorOrangeBorder"] = "Orange Border",
            ["TabColorPinkBorder"] = "Pink Border",

            ["TabNameEdit"] = "Tab Name",
            ["RenameTabFormat"] = "Rename this tab : {0}",
            ["ResetTabNameFormat"] = "Reset this tab name : {0}",

            ["TabDetachThisFormat"] = "Detach this tab : {0}",
            ["TabDetachSelectedFormat"] = "Detach {0} selected tabs",
            ["TabDetachSelectedPlusTargetFormat"] = "Detach {0} selected tabs + target tab",
            ["DetachAndMovePosTab"] = "Position",
            ["DetachTabSamePosition"] = "Same position",
            ["DetachAndDockingTabToGroup"] = "Link to another tab group",

            ["MoveTabGroupFormat"] = "{0} {1} : {2}",
            ["LinkGroupDisplayFormat"] = "{0} : {1}",
            ["OtherDesktopGroupsMenu"] = "Tab groups on desktop {0}",

            ["SystemMenu"] = "System",
            ["SystemCopyExePath"] = "Copy {0} path",
            ["SystemCopyWindowTitle"] = "Copy window title : {0}",

            ["SystemCopySelectedTabsExePathFormat"] = "Copy {0} selected tabs process paths",
            ["SystemCopySelectedTabsExePathPlusTargetFormat"] = "Copy {0} selected tabs + target tab process paths",
            ["SystemCopySelectedTabsWindowTitleFormat"] = "Copy {0} selected tabs window titles",
            ["SystemCopySelectedTabsWindowTitlePlusTargetFormat"] = "Copy {0} selected tabs + target tab window titles",

            ["SystemOpenExeFolder"] = "Open folder of {0}",

            ["SystemKillProcess"] = "Force kill this process",

            ["SettingsMenu"] = "Settings...",
            ["Settings"] = "Settings...",
            ["Disable"] = "Disable",
            ["RestartWindowTabs"] = "Restart WindowTabs",
            ["CloseWindowTabs"] = "Close WindowTabs",
            ["RestartConfirm"] = "Restart WindowTabs?",
            ["CloseConfirm"] = "Close WindowTabs?",

            ["CheckForUpdates"] = "Check for Updates",
            ["UpdateUpToDateFormat"] = "This version is the latest. (version {0})",
            ["UpdateAvailableFormat"] = "A new version is available: version {0}\nInstall it now?",
            ["UpdateCheckFailed"] = "Failed to check for updates.",
            ["UpdateDownloading"] = "Downloading the update...",
            ["UpdateDownloadFailed"] = "Failed to download the update."
        });
    }
}

using System;
using System.Drawing;
using Microsoft.FSharp.Core;

namespace Qualerel
{
  /// <summary>A tab group as the program sees it.</summary>
  public interface IGroup
  {
    IntPtr hwnd { get; }
    /// <summary>The windows in tab order.</summary>
    List2<IntPtr> windows { get; }
    List2<IntPtr> visualOrder { get; }
    List2<IntPtr> visualOrderThreadSafe { get; }
    void addWindow(IntPtr hwnd);
    void addWindowUnplaced(IntPtr hwnd);
    void removeWindow(IntPtr hwnd);
    bool isPinnedThreadSafe(IntPtr hwnd);
    FSharpOption<TabAlign> explicitTabAlign(IntPtr hwnd);
    FSharpOption<Color> getTabFillColorThreadSafe(IntPtr hwnd);
    FSharpOption<Color> getTabUnderlineColorThreadSafe(IntPtr hwnd);
    FSharpOption<Color> getTabBorderColorThreadSafe(IntPtr hwnd);
    FSharpOption<Guid> desktopHome { get; set; }
    bool isDesktopShown { get; }
    bool lockWindowPosition { get; set; }
    bool snapTabHeightMargin { get; set; }
    string perGroupTabPositionValue { get; set; }
  }

  public interface IDesktop
  {
    /// <summary>The live groups, oldest first.</summary>
    List2<IGroup> groups { get; }
    IGroup createGroup();
  }
}

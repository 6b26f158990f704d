/*
 * Builds context-menu entries for linked tab groups and for groups that sit on other virtual
 * desktops. TabGroupViewFactory turns each group into a triple: the group, a first tab list and a
 * list of tab lists keyed by desktop Guid, all split using a desktop snapshot.
 * NonEmptyViewMenuBuilder and DesktopGroupMenuBuilder read those triples, and
 * OtherDesktopMenuBuilder wraps the per-desktop results into one plain item or submenu per
 * desktop. The builders share the same captured values (decorator, menu scale, screens, display
 * bounds, bounds map and click function) and pass them unchanged down to the item builder. The
 * snap actions each bind a curried snap function to a fixed direction string and a percentage.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace EventBindings {
    internal static partial class TabStripHelpers {
        internal sealed partial class LinkMenuItemFactory<b>:FSharpFunc<Qualerel.TabStripDecorator,Qualerel.ContextMenuItem>{
            /// <summary>
            /// Produces one regular menu item for the group held in info. The tabs are put in order
            /// with the preferred window, their names are shortened into a label, and that label is
            /// prefixed with a display name. A click runs the captured click function against the
            /// decorator passed in here.
            /// </summary>
            public override Qualerel.ContextMenuItem Invoke(Qualerel.TabStripDecorator decorator){
                // ordered returns a pair: Item1 is the ordered list of (window handle, title) and
                // Item2 is the count used for the label and the ellipsis.
                var ordering=Qualerel.LinkGroupTabs.ordered<IntPtr,b,string>(preferred,ListModule.Zip(info.windows,info.titles));
                var tabs=ordering.Item1;var count=ordering.Item2;
                // Fewer tabs leave more room for each name. With one tab a name may keep 22
                // characters, with two tabs 9, and with three or more 5. For example, with two
                // tabs "Documentation" becomes "Documenta..." and "Inbox" stays as it is.
                var limit=count==1?22:count==2?9:5;
                // Truncate takes at most three tabs and does not fail when fewer exist. Each name
                // is cut by TabNameTruncator and the names are joined with single spaces.
                var names=string.Join(" ",(IEnumerable<string>)ListModule.Map(new TabNameTruncator(limit),ListModule.Truncate(3,tabs)));
                // Only three names are shown, so a count above three gets a trailing "..." to mark
                // the hidden tabs.
                var summary=names+(count>3?"...":"");
                var noun=Qualerel.Localization.getString(count==1?"TabSingular":"TabPlural");
                // The format receives the count, the singular or plural noun and the name summary,
                // in that order.
                var label=string.Format(Qualerel.Localization.getString("MoveTabGroupFormat"),count,noun,summary);
                // The display prefix comes from the bounds stored for this group's key. linkBounds
                // must hold info.groupHwnd, because a missing key makes the map lookup throw.
                var prefix=Qualerel.LinkGroupLayout.displayIndex(linkBounds[info.groupHwnd],linkDisplays);
                // The title has three cases. A group on no display gets "-" as its prefix, a group
                // with no prefix shows the bare label, and a group on a display gets that screen's
                // name.
                string title;
                if(prefix is Qualerel.LinkGroupLayout.DisplayPrefix._OnNoDisplay)title=string.Format(Qualerel.Localization.getString("LinkGroupDisplayFormat"),"-",label);
                else if(prefix is Qualerel.LinkGroupLayout.DisplayPrefix._NoPrefix)title=label;
                else title=string.Format(Qualerel.Localization.getString("LinkGroupDisplayFormat"),this.@this.getScreenName(linkScreens[((Qualerel.LinkGroupLayout.DisplayPrefix.OnDisplay)prefix).item]),label);
                // Icons are looked up by the first ordered tab's window handle, and a missing
                // entry falls back to a pair of empty options. tabs.Head throws on an empty F#
                // list, so at least one tab must reach this point.
                var icons=OptionModule.DefaultValue(new Tuple<FSharpOption<Qualerel.Img>,FSharpOption<Qualerel.Img>>(null,null),MapModule.TryFind(tabs.Head.Item1,info.icons));
                // The image comes from a copy of info with the looked-up icon pair in place of the
                // group's own icons. The click action binds the decorator argument so the click
                // function later runs with it.
                return Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(title,SelectGroupImage(menuScale,new Qualerel.TabGroupInfo(info.groupHwnd,info.titles,info.count,icons.Item1,icons.Item2,info.windows,info.icons)),new DecoratorClickAction(click,decorator),new Qualerel.List2<int>(null)));
            }
        }
        /// <summary>
        /// Returns the title unchanged when its length is at or below limit. Otherwise it keeps the
        /// first limit characters and appends "...". With limit 5, "Settings" becomes "Setti..."
        /// and "Home" is kept whole.
        /// </summary>
        [System.Serializable]internal sealed class TabNameTruncator:FSharpFunc<Tuple<IntPtr,string>,string>{[DebuggerNonUserCode]internal TabNameTruncator(int limit){this.limit=limit;}public override string Invoke(Tuple<IntPtr,string>tupledArg){var name=tupledArg.Item2;return name.Length>limit?name.Substring(0,limit)+"...":name;}public int limit;}
        /// <summary>
        /// Adapts a function that takes a decorator into a unit-to-unit action by holding the
        /// decorator until the menu invokes it.
        /// </summary>
        [System.Serializable]internal sealed class DecoratorClickAction:FSharpFunc<Unit,Unit>{[DebuggerNonUserCode]internal DecoratorClickAction(FSharpFunc<Qualerel.TabStripDecorator,Unit>click,Qualerel.TabStripDecorator decorator){this.click=click;this.decorator=decorator;}public override Unit Invoke(Unit unitVar0)=>click.Invoke(decorator);public FSharpFunc<Qualerel.TabStripDecorator,Unit>click;public Qualerel.TabStripDecorator decorator;}
        /// <summary>
        /// Zips each group's windows with its titles and lets menuTabs split them using the
        /// snapshot's current desktop, desktop list and read values. The group info is returned
        /// alongside both lists so the later builders keep access to it.
        /// </summary>
        [System.Serializable]internal sealed class TabGroupViewFactory:FSharpFunc<Qualerel.TabGroupInfo,Tuple<Qualerel.TabGroupInfo,FSharpList<Tuple<IntPtr,string>>,FSharpList<Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>>>>{[DebuggerNonUserCode]internal TabGroupViewFactory(Qualerel.VirtualDesktopGroups.Live.Snapshot state){this.state=state;}public override Tuple<Qualerel.TabGroupInfo,FSharpList<Tuple<IntPtr,string>>,FSharpList<Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>>>Invoke(Qualerel.TabGroupInfo info){var split=Qualerel.VirtualDesktopGroups.menuTabs<string>(state.currentValue,state.desktopsValue,state.readsValue,ListModule.Zip(info.windows,info.titles));return Tuple.Create(info,split.Item1,split.Item2);}public Qualerel.VirtualDesktopGroups.Live.Snapshot state;}
        /// <summary>
        /// An F# empty list has a null TailOrNull, so a view whose first tab list is empty yields
        /// no item. Any other view is built from that first list.
        /// </summary>
        [System.Serializable]internal sealed class NonEmptyViewMenuBuilder:FSharpFunc<Tuple<Qualerel.TabGroupInfo,FSharpList<Tuple<IntPtr,string>>,FSharpList<Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>>>,FSharpOption<Qualerel.ContextMenuItem>>{public override FSharpOption<Qualerel.ContextMenuItem>Invoke(Tuple<Qualerel.TabGroupInfo,FSharpList<Tuple<IntPtr,string>>,FSharpList<Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>>>tupledArg){var info=tupledArg.Item1;var tabs=tupledArg.Item2;return tabs.TailOrNull==null?null:BuildLinkMenuItem<string>(this.@this,menuScale,linkScreens,linkDisplays,linkBounds,click,info,tabs);}
        /// <summary>
        /// Values captured once and forwarded unchanged to BuildLinkMenuItem.
        /// </summary>
        public Qualerel.TabStripDecorator@this;public double menuScale;public Qualerel.MonitorScreen[]linkScreens;public Microsoft.FSharp.Collections.FSharpList<Qualerel.LinkGroupLayout.Bounds>linkDisplays;public Microsoft.FSharp.Collections.FSharpMap<System.IntPtr,Qualerel.LinkGroupLayout.Bounds>linkBounds;public FSharpFunc<Qualerel.TabStripDecorator,Unit>click;}
        /// <summary>
        /// A group is skipped when its count is zero or when it is not on the current desktop. Both
        /// checks use the adjusted hereInfo, not the raw info.
        /// </summary>
        [System.Serializable]internal sealed class UsableGroupMenuBuilder:FSharpFunc<Qualerel.TabGroupInfo,FSharpOption<Qualerel.ContextMenuItem>>{public override FSharpOption<Qualerel.ContextMenuItem>Invoke(Qualerel.TabGroupInfo info){var here=this.@this.hereInfo(state,usable,info);return here.count==0||!this.@this.isOnCurrentDesktop(state,usable,here)?null:BuildLinkMenuItem<string>(this.@this,menuScale,linkScreens,linkDisplays,linkBounds,click,info,ListModule.Zip(here.windows,here.titles));}public Qualerel.TabStripDecorator@this;public double menuScale;public Qualerel.VirtualDesktopGroups.Live.Snapshot state;public bool usable;public Qualerel.MonitorScreen[]linkScreens;public Microsoft.FSharp.Collections.FSharpList<Qualerel.LinkGroupLayout.Bounds>linkDisplays;public Microsoft.FSharp.Collections.FSharpMap<System.IntPtr,Qualerel.LinkGroupLayout.Bounds>linkBounds;public FSharpFunc<Qualerel.TabStripDecorator,Unit>click;}
        /// <summary>
        /// The current desktop, state.currentValue, never gets an entry. A desktop with no matching groups
        /// gets a plain item titled with the 1-based index i+1; it carries a no-op action and a
        /// list holding 1. Otherwise the desktop becomes a submenu of its group items.
        /// </summary>
        [System.Serializable]internal sealed class OtherDesktopMenuBuilder:OptimizedClosures.FSharpFunc<int,Guid,FSharpOption<Qualerel.ContextMenuItem>>{public override FSharpOption<Qualerel.ContextMenuItem>Invoke(int i,Guid desktop){var mems=ListModule.Choose(new DesktopGroupMenuBuilder(this.@this,menuScale,linkScreens,linkDisplays,linkBounds,click,desktop),views);var title=string.Format(Qualerel.Localization.getString("OtherDesktopGroupsMenu"),i+1);return Equals(FSharpOption<Guid>.Some(desktop),state.currentValue)?null:mems.TailOrNull==null?FSharpOption<Qualerel.ContextMenuItem>.Some(Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(title,null,NoOpUnitAction.Instance,new Qualerel.List2<int>(FSharpOption<IEnumerable<int>>.Some(FSharpList<int>.Cons(1,FSharpList<int>.Empty)))))):FSharpOption<Qualerel.ContextMenuItem>.Some(Qualerel.ContextMenuItem.NewCmiPopUp(new Qualerel.CmiPopUp(title,null,new Qualerel.List2<Qualerel.ContextMenuItem>(FSharpOption<IEnumerable<Qualerel.ContextMenuItem>>.Some(mems)),new Qualerel.List2<int>(null))));}
        /// <summary>
        /// views holds every triple made by TabGroupViewFactory. Each desktop's entry scans all of
        /// them through DesktopGroupMenuBuilder.
        /// </summary>
        public Qualerel.TabStripDecorator@this;public double menuScale;public Qualerel.VirtualDesktopGroups.Live.Snapshot state;public Qualerel.MonitorScreen[]linkScreens;public Microsoft.FSharp.Collections.FSharpList<Qualerel.LinkGroupLayout.Bounds>linkDisplays;public Microsoft.FSharp.Collections.FSharpMap<System.IntPtr,Qualerel.LinkGroupLayout.Bounds>linkBounds;public FSharpFunc<Qualerel.TabStripDecorator,Unit>click;public FSharpList<Tuple<Qualerel.TabGroupInfo,FSharpList<Tuple<IntPtr,string>>,FSharpList<Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>>>>views;}
        /// <summary>
        /// A group takes part in another desktop's submenu only when its first tab list is empty; a
        /// non-empty first list yields no item here. It then looks for the entry whose Guid equals
        /// desktop and, if one is found, builds the item from that entry's tabs. If none is found,
        /// the result is no item.
        /// </summary>
        [System.Serializable]internal sealed class DesktopGroupMenuBuilder:FSharpFunc<Tuple<Qualerel.TabGroupInfo,FSharpList<Tuple<IntPtr,string>>,FSharpList<Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>>>,FSharpOption<Qualerel.ContextMenuItem>>{public override FSharpOption<Qualerel.ContextMenuItem>Invoke(Tuple<Qualerel.TabGroupInfo,FSharpList<Tuple<IntPtr,string>>,FSharpList<Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>>>tupledArg){var info=tupledArg.Item1;var simple=tupledArg.Item2;var mems=tupledArg.Item3;return simple.TailOrNull!=null?null:OptionModule.Bind(new SingleGroupMenuBuilder(this.@this,menuScale,linkScreens,linkDisplays,linkBounds,click,info),ListModule.TryFind(new DesktopGuidMatcher(desktop),mems));}
        /// <summary>
        /// desktop is the Guid this builder matches against each view's per-desktop entries.
        /// </summary>
        public Qualerel.TabStripDecorator@this;public double menuScale;public Qualerel.MonitorScreen[]linkScreens;public Microsoft.FSharp.Collections.FSharpList<Qualerel.LinkGroupLayout.Bounds>linkDisplays;public Microsoft.FSharp.Collections.FSharpMap<System.IntPtr,Qualerel.LinkGroupLayout.Bounds>linkBounds;public FSharpFunc<Qualerel.TabStripDecorator,Unit>click;public Guid desktop;
        [DebuggerNonUserCode]internal DesktopGroupMenuBuilder(Qualerel.TabStripDecorator @this,double menuScale,Qualerel.MonitorScreen[]linkScreens,FSharpList<Qualerel.LinkGroupLayout.Bounds>linkDisplays,FSharpMap<IntPtr,Qualerel.LinkGroupLayout.Bounds>linkBounds,FSharpFunc<Qualerel.TabStripDecorator,Unit>click,Guid desktop){this.@this=@this;this.menuScale=menuScale;this.linkScreens=linkScreens;this.linkDisplays=linkDisplays;this.linkBounds=linkBounds;this.click=click;this.desktop=desktop;}}
        /// <summary>
        /// Compares only the Guid part of the triple. The int and the tab list are ignored.
        /// </summary>
        [System.Serializable]internal sealed class DesktopGuidMatcher:FSharpFunc<Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>,bool>{public override bool Invoke(Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>tupledArg){var here=tupledArg.Item2;return here==desktop;}
        [DebuggerNonUserCode]internal DesktopGuidMatcher(Guid desktop){this.desktop=desktop;}public Guid desktop;}
        /// <summary>
        /// Builds the group item from the tab list of the matched desktop entry, paired with the
        /// group info captured at construction.
        /// </summary>
        [System.Serializable]internal sealed class SingleGroupMenuBuilder:FSharpFunc<Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>,FSharpOption<Qualerel.ContextMenuItem>>{public override FSharpOption<Qualerel.ContextMenuItem>Invoke(Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>tupledArg){var mems=tupledArg.Item3;return BuildLinkMenuItem<string>(this.@this,menuScale,linkScreens,linkDisplays,linkBounds,click,info,mems);}
        public Qualerel.TabStripDecorator@this;public double menuScale;public Qualerel.MonitorScreen[]linkScreens;public Microsoft.FSharp.Collections.FSharpList<Qualerel.LinkGroupLayout.Bounds>linkDisplays;public Microsoft.FSharp.Collections.FSharpMap<System.IntPtr,Qualerel.LinkGroupLayout.Bounds>linkBounds;public FSharpFunc<Qualerel.TabStripDecorator,Unit>click;public Qualerel.TabGroupInfo info;
        [DebuggerNonUserCode]internal SingleGroupMenuBuilder(Qualerel.TabStripDecorator @this,double menuScale,Qualerel.MonitorScreen[]linkScreens,FSharpList<Qualerel.LinkGroupLayout.Bounds>linkDisplays,FSharpMap<IntPtr,Qualerel.LinkGroupLayout.Bounds>linkBounds,FSharpFunc<Qualerel.TabStripDecorator,Unit>click,Qualerel.TabGroupInfo info){this.@this=@this;this.menuScale=menuScale;this.linkScreens=linkScreens;this.linkDisplays=linkDisplays;this.linkBounds=linkBounds;this.click=click;this.info=info;}}
        /// <summary>
        /// Returns unit and does nothing. The single shared Instance serves as the click action of
        /// the plain desktop item that has no groups.
        /// </summary>
        [System.Serializable]internal sealed class NoOpUnitAction:FSharpFunc<Unit,Unit>{public override Unit Invoke(Unit unitVar0)=>null;[DebuggerNonUserCode]internal NoOpUnitAction(){}internal static readonly NoOpUnitAction Instance=new NoOpUnitAction();}
        /// <summary>
        /// Returns its option argument unchanged. A single shared Instance is kept.
        /// </summary>
        [System.Serializable]internal sealed class IdentityMenuOption:FSharpFunc<FSharpOption<Qualerel.ContextMenuItem>,FSharpOption<Qualerel.ContextMenuItem>>{public override FSharpOption<Qualerel.ContextMenuItem>Invoke(FSharpOption<Qualerel.ContextMenuItem>x)=>x;[DebuggerNonUserCode]internal IdentityMenuOption(){}internal static readonly IdentityMenuOption Instance=new IdentityMenuOption();}
        /// <summary>
        /// Calls the curried snap function first with the fixed "snapleft" string and then with the
        /// stored percentage.
        /// </summary>
        [System.Serializable]internal sealed class SnapLeftAction:FSharpFunc<Unit,Unit>{public override Unit Invoke(Unit unitVar0)=>snapPercentFn.Invoke("snapleft").Invoke(pct);[DebuggerNonUserCode]internal SnapLeftAction(FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn,int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn;public int pct;}
        /// <summary>
        /// Calls the curried snap function with "snapright" and then with the stored percentage.
        /// </summary>
        [System.Serializable]internal sealed class SnapRightAction:FSharpFunc<Unit,Unit>{public override Unit Invoke(Unit unitVar0)=>snapPercentFn.Invoke("snapright").Invoke(pct);[DebuggerNonUserCode]internal SnapRightAction(FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn,int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn;public int pct;}
        /// <summary>
        /// Calls the curried snap function with "snaptop" and then with the stored percentage.
        /// </summary>
        [System.Serializable]internal sealed class SnapTopAction:FSharpFunc<Unit,Unit>{public override Unit Invoke(Unit unitVar0)=>snapPercentFn.Invoke("snaptop").Invoke(pct);[DebuggerNonUserCode]internal SnapTopAction(FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn,int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn;public int pct;}
        /// <summary>
        /// Calls the curried snap function with "snapbottom" and then with the stored percentage.
        /// </summary>
        [System.Serializable]internal sealed class SnapBottomAction:FSharpFunc<Unit,Unit>{public override Unit Invoke(Unit unitVar0)=>snapPercentFn.Invoke("snapbottom").Invoke(pct);[DebuggerNonUserCode]internal SnapBottomAction(FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn,int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn;public int pct;}
        /// <summary>
        /// Calls the curried snap function with "snaptopleft" and then with the stored percentage.
        /// </summary>
        [System.Serializable]internal sealed class SnapTopLeftAction:FSharpFunc<Unit,Unit>{public override Unit Invoke(Unit unitVar0)=>snapPercentFn.Invoke("snaptopleft").Invoke(pct);[DebuggerNonUserCode]internal SnapTopLeftAction(FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn,int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn;public int pct;}
        /// <summary>
        /// Calls the curried snap function with "snaptopright" and then with the stored percentage.
        /// </summary>
        [System.Serializable]internal sealed class SnapTopRightAction:FSharpFunc<Unit,Unit>{public override Unit Invoke(Unit unitVar0)=>snapPercentFn.Invoke("snaptopright").Invoke(pct);[DebuggerNonUserCode]internal SnapTopRightAction(FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn,int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn;public int pct;}
        /// <summary>
        /// Calls the curried snap function with "snapbottomleft" and then with the stored
        /// percentage.
        /// </summary>
        [System.Serializable]internal sealed class SnapBottomLeftAction:FSharpFunc<Unit,Unit>{public override Unit Invoke(Unit unitVar0)=>snapPercentFn.Invoke("snapbottomleft").Invoke(pct);[DebuggerNonUserCode]internal SnapBottomLeftAction(FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn,int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn;public int pct;}
        /// <summary>
        /// Calls the curried snap function with "snapbottomright" and then with the stored
        /// percentage.
        /// </summary>
        [System.Serializable]internal sealed class SnapBottomRightAction:FSharpFunc<Unit,Unit>{public override Unit Invoke(Unit unitVar0)=>snapPercentFn.Invoke("snapbottomright").Invoke(pct);[DebuggerNonUserCode]internal SnapBottomRightAction(FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn,int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn;public int pct;}
        [System.Serializable]internal sealed partial class SnapCenterAction:FSharpFunc<Unit,Unit>{public FSharpFunc<string,FSharpFunc<int,Unit>>snapPercentFn;public int pct;}
    }
}

/*
 * Supplies the function objects that a tab strip's context menu relies on: desktop menu items,
 * preview wrapping, placement previews and fixed snap commands. DesktopMenuItemSelector uses
 * DesktopMatcher to find the desktop entry whose Guid equals its captured one, then
 * LinkMenuItemFactory passes that entry's tabs to groupMenuItem. MenuItemPreviewMapper converts
 * only regular items (Tag 0) into preview items that carry both the calculate function and the
 * strip's current preview frame. MenuPlacementPreviewFactory captures five placement arguments in
 * a thunk that computes the rectangle only when invoked. The TypeFunc classes specialize five type
 * parameters one at a time before TypeFuncInvoker runs noPlacementPreview.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Qualerel;
namespace EventBindings {   internal static partial class DragHandlerClosures {   [Serializable]internal sealed class DesktopMenuItemSelector:FSharpFunc<Tuple<TabGroupInfo,FSharpList<Tuple<IntPtr,string>>,FSharpList<Tuple<int,Guid,
FSharpList<Tuple<IntPtr,string>>>>>,FSharpOption<ContextMenuItem>> {public TabStripDecorator @this;public double menuScale;
/// <summary>
/// linkScreens, linkDisplays and linkBounds, like menuScale and click, are not read by this
/// selector itself; they are handed unchanged to LinkMenuItemFactory, so groupMenuItem receives the
/// same layout data this selector was built with.
/// </summary>
public MonitorScreen[] linkScreens;public FSharpList<LinkGroupLayout.Bounds> linkDisplays;public FSharpMap<IntPtr,LinkGroupLayout.Bounds> linkBounds;
/// <summary>
/// Invoke returns None as soon as tabs is non-empty, because an F# cons cell's TailOrNull is
/// non-null even when its tail is the empty list; only an empty tabs list reaches the lookup.
/// TryFind takes the first desktops entry whose Guid equals desktop, and Bind yields None when
/// there is no match, otherwise groupMenuItem's result. Example: tabs = [], desktops with Guids A
/// then B, and desktop = B gives groupMenuItem applied to B's own tab list.
/// </summary>
public FSharpFunc<TabStripDecorator,Unit> click;public Guid desktop;[DebuggerNonUserCode]internal DesktopMenuItemSelector(TabStripDecorator @this,double menuScale,MonitorScreen[] linkScreens,FSharpList<LinkGroupLayout.Bounds> linkDisplays,FSharpMap<IntPtr,LinkGroupLayout.Bounds> linkBounds,FSharpFunc<TabStripDecorator,Unit> click,Guid desktop){this.@this=@this;this.menuScale=menuScale;this.linkScreens=linkScreens;this.linkDisplays=linkDisplays;this.linkBounds=linkBounds;this.click=click;this.desktop=desktop;}public override FSharpOption<ContextMenuItem> Invoke(Tuple<TabGroupInfo,FSharpList<Tuple<IntPtr,string>>,
FSharpList<Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>>> tupledArg) {TabGroupInfo info=tupledArg.Item1;FSharpList<Tuple<IntPtr,string>> tabs=tupledArg.Item2;FSharpList<Tuple<int,Guid,FSharpList<Tuple<IntPtr,
string>>>> desktops=tupledArg.Item3;object tail=tabs.TailOrNull;if(tail!=null)return null;else return OptionModule.Bind(new DragHandlerClosures.LinkMenuItemFactory(@this,menuScale,linkScreens,linkDisplays,
linkBounds,click,info),ListModule.TryFind(new DragHandlerClosures.DesktopMatcher(desktop),desktops));}}[Serializable]internal sealed class DesktopMatcher:FSharpFunc<Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>,
bool> {public Guid desktop;[DebuggerNonUserCode]internal DesktopMatcher(Guid desktop){this.desktop=desktop;}public override bool Invoke(Tuple<int,Guid,FSharpList<
Tuple<IntPtr,string>>> tupledArg) {Guid desktopId=tupledArg.Item2;return LanguagePrimitives.
HashCompare.GenericEqualityIntrinsic<Guid>(desktopId,desktop);}}[Serializable]internal sealed partial class LinkMenuItemFactory:FSharpFunc<Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>>,
FSharpOption<ContextMenuItem>> {public TabStripDecorator @this;public double menuScale;public MonitorScreen[] linkScreens;public FSharpList<LinkGroupLayout.Bounds> linkDisplays;
/// <summary>
/// Builds the item from the matched desktop entry's own tab list (Item3). The int and Guid in the
/// tuple are ignored, and so is the tabs list that DesktopMenuItemSelector received. Returns
/// whatever groupMenuItem gives back, including None.
/// </summary>
public FSharpMap<IntPtr,LinkGroupLayout.Bounds> linkBounds;public FSharpFunc<TabStripDecorator,Unit> click;public TabGroupInfo info;public override FSharpOption<
ContextMenuItem> Invoke(Tuple<int,Guid,FSharpList<Tuple<IntPtr,string>>> tupledArg) {FSharpList<Tuple<IntPtr,string>> tabs=tupledArg.
Item3;return DragHandlerClosures.groupMenuItem<string>(@this,menuScale,linkScreens,linkDisplays,linkBounds,click,info,tabs);}}[Serializable]internal sealed class NullUnitFunction:FSharpFunc<Unit,
Unit> {[DebuggerNonUserCode]internal NullUnitFunction(){}public override Unit Invoke(Unit unitVar0){return null;}internal static readonly DragHandlerClosures.NullUnitFunction Instance=new DragHandlerClosures.NullUnitFunction();}[Serializable]
internal sealed class OptionIdentity:FSharpFunc<FSharpOption<ContextMenuItem>,FSharpOption<ContextMenuItem>> {[DebuggerNonUserCode]internal OptionIdentity(){}public override FSharpOption<
ContextMenuItem> Invoke(FSharpOption<ContextMenuItem> x){return x;}internal static readonly DragHandlerClosures.OptionIdentity Instance=new DragHandlerClosures.OptionIdentity();}[Serializable]internal sealed class MenuItemPreviewMapper:
FSharpFunc<ContextMenuItem,ContextMenuItem> {public TabStripDecorator @this;public FSharpFunc<Unit,FSharpOption<Rect>> calculate;public override ContextMenuItem Invoke(
ContextMenuItem item) {if(item.Tag==0){ContextMenuItem.CmiRegular regular=(ContextMenuItem.CmiRegular)(object)item;return ContextMenuItem.NewCmiPreviewFrom(regular.item,calculate,
new DragHandlerClosures.PreviewFrameProvider(@this));}else return item;}}[Serializable]internal sealed partial class PreviewFrameProvider:FSharpFunc<Unit,FSharpOption<Rect>> {public TabStripDecorator @this;public override FSharpOption<
Rect> Invoke(Unit unitVar0){return @this.currentPreviewFrame();}}[Serializable]internal sealed class MenuPlacementPreviewFactory:OptimizedClosures.FSharpFunc<bool,FSharpOption<MonitorScreen>,
FSharpOption<string>,FSharpOption<string>,FSharpOption<int>,FSharpFunc<Unit,FSharpOption<Rect>>> {public TabStripDecorator @this;public IntPtr hwnd;[DebuggerNonUserCode]
public override FSharpFunc<Unit,FSharpOption<Rect>> Invoke(bool detached,FSharpOption<MonitorScreen> target,FSharpOption<string> position,FSharpOption<
string> direction,FSharpOption<int> percent){return new DragHandlerClosures.MenuPlacementPreviewThunk(@this,hwnd,this,detached,target,position,direction,percent);}}[Serializable]internal sealed partial class MenuPlacementPreviewThunk:
FSharpFunc<Unit,FSharpOption<Rect>> {public TabStripDecorator @this;public IntPtr hwnd;[DebuggerBrowsable(DebuggerBrowsableState.Never)]public DragHandlerClosures.MenuPlacementPreviewFactory Factory;
public bool detached;public FSharpOption<MonitorScreen> target;public FSharpOption<string> position;public FSharpOption<string> direction;public FSharpOption<
int> percent;public override FSharpOption<Rect> Invoke(Unit unitVar5){DragHandlerClosures.MenuPlacementPreviewFactory factory=Factory;bool detachedArg=detached;FSharpOption<MonitorScreen> targetArg=target;FSharpOption<string> positionArg=
position;FSharpOption<string> directionArg=direction;FSharpOption<int> percentArg=percent;return DragHandlerClosures.menuPlacementPreviewFunc(factory.@this,factory.hwnd,detachedArg,targetArg,positionArg,directionArg,percentArg).Invoke(unitVar5);}}[Serializable]internal sealed class MenuPlacementPreviewCompute:
FSharpFunc<Unit,FSharpOption<Rect>> {public TabStripDecorator @this;public IntPtr hwnd;public bool detached;public FSharpOption<MonitorScreen> target;
/// <summary>
/// Invoke always wraps menuPlacementPreview's result in Some, so this closure never yields None,
/// unlike NoneClosure, which returns None for any input. The arguments reach menuPlacementPreview
/// in the order hwnd, detached, target, position, direction, percent, and swapping position and
/// direction would go unnoticed by the compiler because both are string options.
/// </summary>
public FSharpOption<string> position;public FSharpOption<string> direction;public FSharpOption<int> percent;public override FSharpOption<Rect> Invoke(
Unit unitVar5){return FSharpOption<Rect>.Some(@this.menuPlacementPreview(hwnd,detached,target,position,direction,percent));}}[Serializable]internal sealed class TypeFuncRoot:
FSharpTypeFunc {[DebuggerNonUserCode]internal TypeFuncRoot(){}[DebuggerNonUserCode]public override object Specialize<T1>(){return new DragHandlerClosures.TypeFuncLevel1<T1>(this);}internal static readonly DragHandlerClosures.TypeFuncRoot Instance=new DragHandlerClosures.TypeFuncRoot();}[Serializable]internal sealed class TypeFuncLevel1<T1>:
FSharpTypeFunc {[DebuggerBrowsable(DebuggerBrowsableState.Never)]public DragHandlerClosures.TypeFuncRoot RootFunc;[DebuggerNonUserCode]internal TypeFuncLevel1(DragHandlerClosures.TypeFuncRoot rootFunc){RootFunc=rootFunc;}[DebuggerNonUserCode]public override object Specialize<T2>(){
// Each TypeFuncLevel fixes one more type parameter and returns the next level, passing along the
// root and every earlier level. A chain starting from TypeFuncRoot.Instance therefore needs
// Specialize<T1> through Specialize<T5>, in that order, before anything callable exists.
return new DragHandlerClosures.TypeFuncLevel2<T1,T2>(RootFunc,this);}}[Serializable]internal sealed class TypeFuncLevel2<T1,T2>:FSharpTypeFunc{[DebuggerBrowsable(DebuggerBrowsableState.Never)]public DragHandlerClosures.TypeFuncRoot RootFunc;[DebuggerBrowsable(
DebuggerBrowsableState.Never)]public DragHandlerClosures.TypeFuncLevel1<T1> ParentFunc;[DebuggerNonUserCode]internal TypeFuncLevel2(DragHandlerClosures.TypeFuncRoot rootFunc,DragHandlerClosures.TypeFuncLevel1<T1> parentFunc){RootFunc=rootFunc;ParentFunc=parentFunc;}[DebuggerNonUserCode]public override
object Specialize<T3>(){return new DragHandlerClosures.TypeFuncLevel3<T1,T2,T3>(RootFunc,ParentFunc,this);}}[Serializable]internal sealed class TypeFuncLevel3<T1,T2,T3>:FSharpTypeFunc{[DebuggerBrowsable(DebuggerBrowsableState.Never)]public
DragHandlerClosures.TypeFuncRoot RootFunc;[DebuggerBrowsable(DebuggerBrowsableState.Never)]public DragHandlerClosures.TypeFuncLevel1<T1> Level1Func;[DebuggerBrowsable(DebuggerBrowsableState.Never)]public DragHandlerClosures.TypeFuncLevel2<T1,T2> Level2Func;[DebuggerNonUserCode]
internal TypeFuncLevel3(DragHandlerClosures.TypeFuncRoot rootFunc,DragHandlerClosures.TypeFuncLevel1<T1> level1Func,DragHandlerClosures.TypeFuncLevel2<T1,T2> level2Func){RootFunc=rootFunc;Level1Func=level1Func;Level2Func=level2Func;}[DebuggerNonUserCode]public override object Specialize<T4>(){return new DragHandlerClosures.TypeFuncLevel4<T1,T2,T3,T4>(RootFunc,
Level1Func,Level2Func,this);}}[Serializable]internal sealed class TypeFuncLevel4<T1,T2,T3,T4>:FSharpTypeFunc{[DebuggerBrowsable(DebuggerBrowsableState.Never)]public DragHandlerClosures.TypeFuncRoot RootFunc;[DebuggerBrowsable(
DebuggerBrowsableState.Never)]public DragHandlerClosures.TypeFuncLevel1<T1> Level1Func;[DebuggerBrowsable(DebuggerBrowsableState.Never)]public DragHandlerClosures.TypeFuncLevel2<T1,T2> Level2Func;[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public DragHandlerClosures.TypeFuncLevel3<T1,T2,T3> Level3Func;[DebuggerNonUserCode]internal TypeFuncLevel4(DragHandlerClosures.TypeFuncRoot rootFunc,DragHandlerClosures.TypeFuncLevel1<T1> level1Func,DragHandlerClosures.TypeFuncLevel2<T1,T2> level2Func,DragHandlerClosures.TypeFuncLevel3<T1,T2,T3> level3Func){RootFunc=rootFunc;Level1Func=level1Func;Level2Func=level2Func;Level3Func=level3Func;}[DebuggerNonUserCode]public override object Specialize<T5>(){
// Specialize<T5> is the last step. It returns TypeFuncInvoker instead of another type function, so
// the fifth specialization yields a function of four values plus a unit whose result is an option
// of T5.
return new DragHandlerClosures.TypeFuncInvoker<T1,T2,T3,T4,T5>(RootFunc,Level1Func,Level2Func,Level3Func,this);}}[Serializable]internal sealed class TypeFuncInvoker<T1,T2,T3,T4,T5>:OptimizedClosures.FSharpFunc<T1,T2,T3,T4,Unit,FSharpOption<
T5>>{[DebuggerBrowsable(DebuggerBrowsableState.Never)]public DragHandlerClosures.TypeFuncRoot RootFunc;[DebuggerBrowsable(DebuggerBrowsableState.Never)]public DragHandlerClosures.TypeFuncLevel1<T1> Level1Func;[DebuggerBrowsable(
DebuggerBrowsableState.Never)]public DragHandlerClosures.TypeFuncLevel2<T1,T2> Level2Func;[DebuggerBrowsable(DebuggerBrowsableState.Never)]public DragHandlerClosures.TypeFuncLevel3<T1,T2,T3> Level3Func;[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public DragHandlerClosures.TypeFuncLevel4<T1,T2,T3,T4> Level4Func;[DebuggerNonUserCode]internal TypeFuncInvoker(DragHandlerClosures.TypeFuncRoot rootFunc,DragHandlerClosures.TypeFuncLevel1<T1> level1Func,DragHandlerClosures.TypeFuncLevel2<T1,T2> level2Func,DragHandlerClosures.TypeFuncLevel3<T1,T2,T3> level3Func,DragHandlerClosures.TypeFuncLevel4<T1,T2,T3,T4> level4Func){RootFunc=rootFunc;Level1Func=level1Func;Level2Func=level2Func;Level3Func=level3Func;Level4Func=level4Func;}public override FSharpOption<T5> Invoke(T1 _arg12,T2 _arg11,T3 _arg10,T4 _arg9,Unit unitVar4){
// noPlacementPreview is applied to the first argument alone. The remaining three arguments and the unit then go
// through one InvokeFast call, which takes the multi-argument path when noPlacementPreview's result supports it
// and otherwise applies one argument at a time. The argument order must stay as given.
return FSharpFunc<T2,T3>.InvokeFast(DragHandlerClosures.noPlacementPreview<T1,T2,T3,T4,T5>(_arg12),
_arg11,_arg10,_arg9,unitVar4);}}[Serializable]internal sealed class NoneClosure<T1,T2,T3,T4>:OptimizedClosures.FSharpFunc<T1,T2,T3,Unit,FSharpOption<T4>>{[DebuggerNonUserCode]internal NoneClosure(
){}public override FSharpOption<T4> Invoke(T1 _arg11,T2 _arg10,T3 _arg9,Unit unitVar4){return null;}internal static readonly DragHandlerClosures.NoneClosure<T1,T2,T3,T4> Instance=new DragHandlerClosures.NoneClosure<T1,T2,T3,T4>();}[Serializable]
internal sealed class PercentSnapLeft:FSharpFunc<Unit,Unit>{public FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn;public int pct;[DebuggerNonUserCode]internal PercentSnapLeft(FSharpFunc<
string,FSharpFunc<int,Unit>> snapPercentFn,int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public override Unit Invoke(Unit unitVar0){return FSharpFunc<
string,int>.InvokeFast(snapPercentFn,"snapleft",pct);}}[Serializable]internal sealed class PercentSnapRight:FSharpFunc<Unit,Unit>{public FSharpFunc<string,FSharpFunc<
int,Unit>> snapPercentFn;public int pct;[DebuggerNonUserCode]internal PercentSnapRight(FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn,int pct){this.snapPercentFn=
snapPercentFn;this.pct=pct;}public override Unit Invoke(Unit unitVar0){return FSharpFunc<string,int>.InvokeFast(snapPercentFn,"snapright",pct);}}[Serializable]
internal sealed class PercentSnapTop:FSharpFunc<Unit,Unit>{public FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn;public int pct;[DebuggerNonUserCode]internal PercentSnapTop(
FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn,int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public override Unit Invoke(Unit unitVar0){
// PercentSnapTop and each of its sibling classes differ only in the literal command string. Invoke
// passes that string and the captured pct to snapPercentFn as two curried arguments through
// InvokeFast. Example: with pct = 50, invoking this closure calls snapPercentFn with "snaptop" and
// then 50, and returns its unit.
return FSharpFunc<string,int>.InvokeFast(snapPercentFn,"snaptop",pct);}}[Serializable]internal sealed class PercentSnapBottom:FSharpFunc<Unit,Unit>{public FSharpFunc<string,
FSharpFunc<int,Unit>> snapPercentFn;public int pct;[DebuggerNonUserCode]internal PercentSnapBottom(FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn,int pct){this.
snapPercentFn=snapPercentFn;this.pct=pct;}public override Unit Invoke(Unit unitVar0){return FSharpFunc<string,int>.InvokeFast(snapPercentFn,"snapbottom",pct);}}[Serializable]
internal sealed class PercentSnapTopLeft:FSharpFunc<Unit,Unit>{public FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn;public int pct;[DebuggerNonUserCode]internal PercentSnapTopLeft(
FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn,int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public override Unit Invoke(Unit unitVar0){
// PercentSnapTopRight follows the same pattern: the constructor only stores the function and the
// percentage, so no snap happens when the closure is built, only when its unit thunk is invoked.
return FSharpFunc<string,int>.InvokeFast(snapPercentFn,"snaptopleft",pct);}}[Serializable]internal sealed class PercentSnapTopRight:FSharpFunc<Unit,Unit>{public FSharpFunc<
string,FSharpFunc<int,Unit>> snapPercentFn;public int pct;[DebuggerNonUserCode]internal PercentSnapTopRight(FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn,int pct){
// pct is not checked here. A value such as 0 or 150 reaches snapPercentFn unchanged, together with
// "snaptopright".
this.snapPercentFn=snapPercentFn;this.pct=pct;}public override Unit Invoke(Unit unitVar0){return FSharpFunc<string,int>.InvokeFast(snapPercentFn,
"snaptopright",pct);}}[Serializable]internal sealed class PercentSnapBottomLeft:FSharpFunc<Unit,Unit> {public FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn;public int pct;
/// <summary>
/// The fields are public and not readonly, so writing to pct after construction changes what the
/// next Invoke of PercentSnapBottomLeft sends along with "snapbottomleft".
/// </summary>
[DebuggerNonUserCode]internal PercentSnapBottomLeft(FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn,int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public override Unit Invoke(
Unit unitVar0){return FSharpFunc<string,int>.InvokeFast(snapPercentFn,"snapbottomleft",pct);}}[Serializable]internal sealed class PercentSnapBottomRight:FSharpFunc<Unit,Unit>{
/// <summary>
/// InvokeFast lets snapPercentFn take both arguments in one call when it is an optimized
/// two-argument closure. Otherwise it applies the string first and the percentage to the resulting
/// function; either way PercentSnapBottomRight sends "snapbottomright" with pct.
/// </summary>
public FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn;public int pct;[DebuggerNonUserCode]internal PercentSnapBottomRight(FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn,
int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public override Unit Invoke(Unit unitVar0){return FSharpFunc<string,int>.InvokeFast(snapPercentFn,"snapbottomright",
pct);}}[Serializable]internal sealed class PercentSnapCenter:FSharpFunc<Unit,Unit>{public FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn;public int pct;[DebuggerNonUserCode]
internal PercentSnapCenter(FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn,int pct){this.snapPercentFn=snapPercentFn;this.pct=pct;}public override Unit Invoke(Unit unitVar0){
// PercentSnapCenter sends "snapcenter" with pct. PercentSnapNone, declared next, captures the same
// two fields through its constructor, just as the other snap closures do.
return FSharpFunc<string,int>.InvokeFast(snapPercentFn,"snapcenter",pct);}}[Serializable]internal sealed partial class PercentSnapNone:FSharpFunc<Unit,Unit>{public FSharpFunc<
string,FSharpFunc<int,Unit>> snapPercentFn;public int pct;[DebuggerNonUserCode]internal PercentSnapNone(FSharpFunc<string,FSharpFunc<int,Unit>> snapPercentFn,int pct){
// The constructor stores the snap function and the percentage; the closing braces then end
// PercentSnapNone, DragHandlerClosures and the namespace.
this.snapPercentFn=snapPercentFn;this.pct=pct;}}}}

using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using static Qualerel.TabEdges;

namespace Qualerel
{
    /// <summary>
    /// The settings of each edge's tabs. The top edge keeps its values where the settings always
    /// kept them: hideTabsWhenDownByDefault, hideTabsDelayMilliseconds, tabPositionByDefault
    /// (alignment, "TopLeft" / "TopRight") and tabVerticalDirection ("down" = inner tabs) in the
    /// root, the rest in tabAppearance. The other edges keep theirs under tabEdges.left / .right /
    /// .bottom, by the keys the settings screen writes: tabHeight, tabMaxWidth, tabOverlap,
    /// tabPinnedTabWidth, tabPinnedTabWidthIcon, tabShape, tabAlignment, tabDirection ("inside" /
    /// "outside"), tabText ("vertical" / "horizontal"), tabTextBottomInside and the distances
    /// tabIndentNormal / tabIndentNormalEnd (outer tabs) and tabIndentFlipped / tabIndentFlippedEnd
    /// (inner tabs). The top edge has one distance of each kind, so its End keys are the same value.
    /// </summary>
    public static class TabEdgeSettings
    {
        /// <summary>One edge's stored values; None where the edge has none of its own.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class EdgeValues
        {
            internal readonly FSharpOption<string> hideModeValue;
            internal readonly FSharpOption<int> hideDelayValue;
            internal readonly FSharpOption<int> tabHeightValue;
            internal readonly FSharpOption<int> tabMaxWidthValue;
            internal readonly FSharpOption<int> tabPinnedTabWidthValue;
            internal readonly FSharpOption<bool> tabPinnedTabWidthIconValue;
            internal readonly FSharpOption<int> tabOverlapValue;
            internal readonly FSharpOption<string> tabShapeValue;
            internal readonly FSharpOption<Align> tabAlignmentValue;
            internal readonly FSharpOption<Direction> tabDirectionValue;
            internal readonly FSharpOption<SideText> tabTextValue;
            internal readonly FSharpOption<bool> textBottomInsideValue;
            internal readonly FSharpOption<int> outsideFirstValue;
            internal readonly FSharpOption<int> outsideSecondValue;
            internal readonly FSharpOption<int> insideFirstValue;
            internal readonly FSharpOption<int> insideSecondValue;

            public EdgeValues(FSharpOption<string> hideMode, FSharpOption<int> hideDelay, FSharpOption<int> tabHeight, FSharpOption<int> tabMaxWidth,
                FSharpOption<int> tabPinnedTabWidth, FSharpOption<bool> tabPinnedTabWidthIcon, FSharpOption<int> tabOverlap, FSharpOption<string> tabShape,
                FSharpOption<Align> tabAlignment, FSharpOption<Direction> tabDirection, FSharpOption<SideText> tabText, FSharpOption<bool> textBottomInside,
                FSharpOption<int> outsideFirst, FSharpOption<int> outsideSecond, FSharpOption<int> insideFirst, FSharpOption<int> insideSecond)
            {
                hideModeValue = hideMode; hideDelayValue = hideDelay; tabHeightValue = tabHeight; tabMaxWidthValue = tabMaxWidth;
                tabPinnedTabWidthValue = tabPinnedTabWidth; tabPinnedTabWidthIconValue = tabPinnedTabWidthIcon; tabOverlapValue = tabOverlap;
                tabShapeValue = tabShape; tabAlignmentValue = tabAlignment; tabDirectionValue = tabDirection; tabTextValue = tabText;
                textBottomInsideValue = textBottomInside; outsideFirstValue = outsideFirst; outsideSecondValue = outsideSecond;
                insideFirstValue = insideFirst; insideSecondValue = insideSecond;
            }
        }

        /// <summary>Raised after the settings screen changed an edge's values.</summary>
        public static readonly FSharpEvent<Unit> changed = new FSharpEvent<Unit>();

        public static readonly EdgeValues noValues = new EdgeValues(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);

        internal static readonly string[] edgeNames = { "top", "left", "right", "bottom" };

        internal static bool isTop(Edge edge) => edge.Tag == Edge.Tags.Top;

        internal static Edge opposite(Edge edge) => new[] { Edge.Bottom, Edge.Right, Edge.Left, Edge.Top }[edge.Tag];

        /// <summary>
        /// The object that holds the key for the edge and the name it has there; the object is
        /// made on the way when create is set, else null when it is not there.
        /// </summary>
        internal static Tuple<JObject, string> slot(JObject root, Edge edge, string key, bool create)
        {
            if (isTop(edge))
            {
                switch (key)
                {
                    case "hideTabsWhenDownByDefault":
                    case "hideTabsDelayMilliseconds": return Tuple.Create(root, key);
                    case "tabAlignment": return Tuple.Create(root, "tabPositionByDefault");
                    case "tabDirection": return Tuple.Create(root, "tabVerticalDirection");
                    case "tabIndentNormalEnd": return Tuple.Create(child(root, create, "tabAppearance"), "tabIndentNormal");
                    case "tabIndentFlippedEnd": return Tuple.Create(child(root, create, "tabAppearance"), "tabIndentFlipped");
                    default: return Tuple.Create(child(root, create, "tabAppearance"), key);
                }
            }
            return Tuple.Create(child(child(root, create, "tabEdges"), create, edgeNames[edge.Tag]), key);
        }

        internal static JObject child(JObject parent, bool create, string name)
        {
            if (parent == null) return null;
            JObject found = parent[name] as JObject;
            if (found == null && create) parent[name] = found = new JObject();
            return found;
        }

        internal static void write(JObject root, Edge edge, string key, JToken value)
        {
            Tuple<JObject, string> at = slot(root, edge, key, true);
            at.Item1[at.Item2] = value;
        }

        public static void writeInt(JObject root, Edge edge, string key, int value) => write(root, edge, key, value);

        public static void writeBool(JObject root, Edge edge, string key, bool value) => write(root, edge, key, value);

        /// <summary>The top edge stores the direction "inside" as "down" and any other as "up".</summary>
        public static void writeString(JObject root, Edge edge, string key, string value)
        {
            if (isTop(edge) && key == "tabDirection") value = value == "inside" ? "down" : "up";
            write(root, edge, key, value);
        }

        internal static FSharpOption<T> read<T>(JObject root, Edge edge, string key, Func<JObject, string, FSharpOption<T>> reader)
        {
            Tuple<JObject, string> at = slot(root, edge, key, false);
            return at.Item1 == null ? null : reader(at.Item1, at.Item2);
        }

        internal static FSharpOption<int> readInt(JObject root, Edge edge, string key) => read(root, edge, key, JObjectHelper.getIntOption);

        internal static FSharpOption<string> readString(JObject root, Edge edge, string key) => read(root, edge, key, JObjectHelper.getStringOption);

        /// <summary>None for no text, ifMatch for the text match, otherwise for any other text.</summary>
        internal static FSharpOption<T> pick<T>(FSharpOption<string> text, string match, T ifMatch, T otherwise)
        {
            return text == null ? null : FSharpOption<T>.Some(text.Value == match ? ifMatch : otherwise);
        }

        /// <summary>
        /// The edge's own values. Any alignment but "TopLeft" is the end, any direction but "inside"
        /// (on the top edge "down") is outside, as TabEdges.topLayoutOf reads them.
        /// </summary>
        public static EdgeValues valuesOf(JObject root, Edge edge)
        {
            return new EdgeValues(
                readString(root, edge, "hideTabsWhenDownByDefault"), readInt(root, edge, "hideTabsDelayMilliseconds"),
                readInt(root, edge, "tabHeight"), readInt(root, edge, "tabMaxWidth"), readInt(root, edge, "tabPinnedTabWidth"),
                read(root, edge, "tabPinnedTabWidthIcon", JObjectHelper.bool_), readInt(root, edge, "tabOverlap"), readString(root, edge, "tabShape"),
                pick(readString(root, edge, "tabAlignment"), "TopLeft", Align.AlignStart, Align.AlignEnd),
                pick(readString(root, edge, "tabDirection"), isTop(edge) ? "down" : "inside", Direction.AlwaysInside, Direction.Outside),
                pick(readString(root, edge, "tabText"), "horizontal", SideText.Horizontal, SideText.Vertical),
                read(root, edge, "tabTextBottomInside", JObjectHelper.bool_),
                readInt(root, edge, "tabIndentNormal"), readInt(root, edge, "tabIndentNormalEnd"),
                readInt(root, edge, "tabIndentFlipped"), readInt(root, edge, "tabIndentFlippedEnd"));
        }

        /// <summary>Hide modes are compared in lower case; no mode at all is "never".</summary>
        public static string normalizeHideMode(string mode) => mode == null ? "never" : mode.Trim().ToLowerInvariant();

        /// <summary>
        /// The edge's hide mode and delay; an edge without its own takes the top edge's (the
        /// defaults of all edges), and without those "never" and 1000 ms.
        /// </summary>
        public static Tuple<string, int> hideSettings(JObject root, Edge edge)
        {
            FSharpOption<string> mode = readString(root, edge, "hideTabsWhenDownByDefault") ?? readString(root, Edge.Top, "hideTabsWhenDownByDefault");
            FSharpOption<int> delay = readInt(root, edge, "hideTabsDelayMilliseconds") ?? readInt(root, Edge.Top, "hideTabsDelayMilliseconds");
            return Tuple.Create(normalizeHideMode(mode?.Value), delay == null ? 1000 : delay.Value);
        }

        /// <summary>A copy of root in which the opposite edge has every value that values holds.</summary>
        public static JObject copyOppositeValues(JObject root, Edge edge, EdgeValues values)
        {
            JObject copy = (JObject)root.DeepClone();
            Edge to = opposite(edge);
            void put<T>(string key, FSharpOption<T> value, Func<T, JToken> token)
            {
                if (value != null) write(copy, to, key, token(value.Value));
            }
            put("hideTabsWhenDownByDefault", values.hideModeValue, v => v);
            put("hideTabsDelayMilliseconds", values.hideDelayValue, v => v);
            put("tabHeight", values.tabHeightValue, v => v);
            put("tabMaxWidth", values.tabMaxWidthValue, v => v);
            put("tabPinnedTabWidth", values.tabPinnedTabWidthValue, v => v);
            put("tabPinnedTabWidthIcon", values.tabPinnedTabWidthIconValue, v => v);
            put("tabOverlap", values.tabOverlapValue, v => v);
            put("tabShape", values.tabShapeValue, v => v);
            if (values.tabAlignmentValue != null) writeString(copy, to, "tabAlignment", values.tabAlignmentValue.Value.Tag == Align.Tags.AlignEnd ? "TopRight" : "TopLeft");
            if (values.tabDirectionValue != null) writeString(copy, to, "tabDirection", values.tabDirectionValue.Value.Tag == Direction.Tags.AlwaysInside ? "inside" : "outside");
            put("tabText", values.tabTextValue, v => v.Tag == SideText.Tags.Horizontal ? "horizontal" : "vertical");
            put("tabTextBottomInside", values.textBottomInsideValue, v => v);
            put("tabIndentNormal", values.outsideFirstValue, v => v);
            put("tabIndentNormalEnd", values.outsideSecondValue, v => v);
            put("tabIndentFlipped", values.insideFirstValue, v => v);
            put("tabIndentFlippedEnd", values.insideSecondValue, v => v);
            return copy;
        }

        /// <summary>The layout with every value the edge has put in place of the layout's own.</summary>
        public static EdgeLayout layoutOf(EdgeValues values, EdgeLayout layout)
        {
            return new EdgeLayout(
                values.tabAlignmentValue == null ? layout.Alignment : values.tabAlignmentValue.Value,
                values.tabDirectionValue == null ? layout.Heading : values.tabDirectionValue.Value,
                Tuple.Create(Operators.DefaultArg(values.outsideFirstValue, layout.OutsideOffset.Item1), Operators.DefaultArg(values.outsideSecondValue, layout.OutsideOffset.Item2)),
                Tuple.Create(Operators.DefaultArg(values.insideFirstValue, layout.InsideOffset.Item1), Operators.DefaultArg(values.insideSecondValue, layout.InsideOffset.Item2)),
                values.tabTextValue ?? layout.Label);
        }

        /// <summary>
        /// The shapes a tab may have: every shape, or for horizontal text on a side edge, where the
        /// tabs stand one above the other, the rectangles only.
        /// </summary>
        public static FSharpList<string> shapesFor(FSharpOption<SideText> text)
        {
            FSharpList<string> all = EventBindings.ShapePresets.PresetNames;
            bool horizontal = text != null && text.Value.Tag == SideText.Tags.Horizontal;
            return horizontal ? ListModule.Skip(all.Length - 4, all) : all;
        }

        /// <summary>The shape if text allows it, else the first shape text allows.</summary>
        public static string shapeFor(FSharpOption<SideText> text, string shape)
        {
            FSharpList<string> shapes = shapesFor(text);
            return ListModule.Contains(shape, shapes) ? shape : shapes.Head;
        }

        /// <summary>The edge's shape, or fallback, as the edge's text direction allows.</summary>
        public static string edgeShape(Edge edge, EdgeValues values, string fallback)
        {
            return shapeFor(layoutOf(values, newEdgeLayout(edge)).Label, Operators.DefaultArg(values.tabShapeValue, fallback));
        }
    }
}

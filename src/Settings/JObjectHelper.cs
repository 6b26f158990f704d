using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace Qualerel
{
    /// <summary>
    /// Typed reads of one settings key: None when the key is missing or holds another JSON type,
    /// so every caller falls back to its own default.
    /// </summary>
    public static class JObjectHelper
    {
        internal static JToken field(JObject obj, string key, JTokenType type)
        {
            JToken token = obj[key];
            return token != null && token.Type == type ? token : null;
        }

        public static FSharpOption<bool> bool_(JObject obj, string key)
        {
            JToken token = field(obj, key, JTokenType.Boolean);
            return token == null ? null : FSharpOption<bool>.Some(token.Value<bool>());
        }

        public static FSharpOption<bool> tryGetBool(JObject obj, string key) => bool_(obj, key);

        /// <summary>A fractional number is truncated, so 12.9 reads as 12.</summary>
        public static FSharpOption<int> getIntOption(JObject obj, string key)
        {
            JToken token = field(obj, key, JTokenType.Integer) ?? field(obj, key, JTokenType.Float);
            return token == null ? null : FSharpOption<int>.Some((int)token.Value<double>());
        }

        public static FSharpOption<string> getStringOption(JObject obj, string key)
        {
            JToken token = field(obj, key, JTokenType.String);
            return token == null ? null : FSharpOption<string>.Some(token.Value<string>());
        }

        /// <summary>The items of an array value, in file order.</summary>
        public static FSharpOption<List2<T>> getListOption<T>(JObject obj, string key)
        {
            JToken token = field(obj, key, JTokenType.Array);
            return token == null ? null : FSharpOption<List2<T>>.Some(new List2<T>(FSharpOption<IEnumerable<T>>.Some(token.Values<T>().ToList())));
        }

        /// <summary>Sets the key to the value, replacing what it held; null stores a JSON null.</summary>
        public static void setValue(JObject obj, string key, object value)
        {
            obj[key] = value as JToken ?? (value == null ? JValue.CreateNull() : JToken.FromObject(value));
        }
    }
}

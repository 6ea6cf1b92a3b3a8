// Stand-in for the Facebook SDK for Unity.
namespace Facebook.Unity
{
    using System.Collections.Generic;
    using UnityEngine;

    public delegate void InitDelegate();

    public sealed partial class FB
    {
        private static Sdk facebook;
        private static InitDelegate OnDLLLoadedDelegate;

        public static bool IsInitialized => facebook != null && facebook.Initialized;

        public static void Init(InitDelegate onInitComplete)
        {
            OnDLLLoadedDelegate = () =>
            {
                facebook.Initialized = true;
                onInitComplete?.Invoke();
            };
            new GameObject("UnityFacebookSDKPlugin").AddComponent<Loader>();
        }

        /// <summary>
        /// Only logs here; the real SDK sends an app activation event to Facebook.
        /// </summary>
        public static void ActivateApp() => Debug.Log("FB: ActivateApp");

        private static void LogVersion() => Debug.Log("FB: stand-in SDK");

        private class Sdk
        {
            public bool Initialized;
        }

        private static class FBGameObject
        {
            public static Sdk Facebook => new Sdk();
        }

        private class Loader : CompiledFacebookLoader
        {
        }
    }

    public interface IResult
    {
        string RawResult { get; }
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IGraphResult : IResult
    {
        IList<object> ResultList { get; }
        Texture2D Texture { get; }
    }

    internal class ResultContainer
    {
        public ResultContainer(string result) => RawResult = result;

        public string RawResult { get; }
    }

    internal abstract class ResultBase
    {
        /// <summary>
        /// The cancelled argument is dropped here; the real SDK result exposes it as Cancelled.
        /// </summary>
        internal ResultBase(ResultContainer result, string error, bool cancelled)
        {
            RawResult = result.RawResult;
            Error = error;
        }

        public string RawResult { get; }
        public string Error { get; }
        public IDictionary<string, object> ResultDictionary { get; protected set; }
        public IList<object> ResultList { get; protected set; }
    }
}

namespace Facebook.MiniJSON
{
    using System.Linq;
    using System.Text.Json;

    public static class Json
    {
        public static object Deserialize(string json)
        {
            try
            {
                using (var doc = JsonDocument.Parse(json ?? ""))
                    return Convert(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Convert(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(Convert).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.TryGetInt64(out var l) ? (object)l : e.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null,
        };
    }
}

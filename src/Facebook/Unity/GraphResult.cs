/*
 * Wraps a finished WWW request as a Graph result. The response text is parsed as JSON into either
 * a dictionary or a list, and the downloaded texture is kept only when the request reported no
 * error.
 */
namespace Facebook.Unity
{
    using Facebook.MiniJSON;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    internal class GraphResult : ResultBase, IGraphResult, IResult
    {
        internal GraphResult(UnityEngine.WWW result)
            : base(new ResultContainer(result.text), result.error, false)
        {
            // Init reads base.RawResult, which the base constructor has already filled from
            // result.text.
            this.Init(this.RawResult);
            if (result.error == null)
            {
                this.Texture = result.texture;
            }
        }

        private void Init(string rawResult)
        {
            // A null or empty body leaves both ResultDictionary and ResultList unset.
            if (!string.IsNullOrEmpty(rawResult))
            {
                object deserialized = Json.Deserialize(base.RawResult);
                IDictionary<string, object> dictionary = deserialized as IDictionary<string, object>;
                // For example, {"id":"1"} sets ResultDictionary and [1,2] sets ResultList. A
                // scalar such as true sets neither.
                if (dictionary != null)
                {
                    this.ResultDictionary = dictionary;
                }
                else
                {
                    IList<object> list = deserialized as IList<object>;
                    if (list != null)
                    {
                        this.ResultList = list;
                    }
                }
            }
        }

        public UnityEngine.Texture2D Texture { get; private set; }
    }
}

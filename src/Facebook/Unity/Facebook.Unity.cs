/*
 * Loader component that hands the loaded Facebook instance to FB, invokes the load callback, logs
 * the version and then removes itself.
 */
namespace Facebook.Unity
{
    using System;
    using UnityEngine;

    public sealed partial class FB : ScriptableObject
    {
        internal abstract class CompiledFacebookLoader : MonoBehaviour
        {
            public void Start()
            {
                FB.facebook = FBGameObject.Facebook;
                FB.OnDLLLoadedDelegate();
                FB.LogVersion();
                UnityEngine.Object.Destroy(this);
            }
        }
    }
}

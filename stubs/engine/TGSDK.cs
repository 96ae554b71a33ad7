// Stand-in for the TGSDK ad SDK (namespace Together): there is no ad service. Once initialized and
// preloaded, an ad shown plays and on the next frame counts as watched to the end.
using System;
using UnityEngine;

namespace Together
{
    public static class TGSDK
    {
        static bool initialized, preloaded;
        public static Action<string, string> AdShowSuccessCallback;
        public static Action<string, string, bool> AdCloseCallback;
        public static Action<string, string, string> AdShowFailedCallback;

        public static void Initialize(string appId) => initialized = true;
        public static void PreloadAd() => preloaded = initialized;
        public static bool CouldShowAd(string sceneId) => initialized && preloaded;

        public static void ShowAd(string sceneId)
        {
            Debug.Log("ad: " + sceneId);
            Engine.later.Add(() =>
            {
                AdShowSuccessCallback?.Invoke(sceneId, "video");
                AdCloseCallback?.Invoke(sceneId, "video", true);
            });
        }
    }
}

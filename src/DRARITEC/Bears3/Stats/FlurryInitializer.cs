/*
 * Starts a Flurry analytics session in Awake, using the per-platform API keys set in the
 * Inspector, with full logging enabled.
 */
using Analytics;
using UnityEngine;

namespace DRARITEC.Bears3.Stats
{
    public class FlurryInitializer : MonoBehaviour
    {
        [SerializeField]
        private string _iosApiKey = string.Empty;
        [SerializeField]
        private string _androidApiKey = string.Empty;

        private void Awake()
        {
            var flurry = Flurry.Instance;
            flurry.SetLogLevel(Analytics.LogLevel.All);
            flurry.StartSession(_iosApiKey, _androidApiKey);
        }
    }
}

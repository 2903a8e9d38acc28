/*
 * Preloads the intro video into the full-screen player's MediaPlayerCtrl during Awake. It picks
 * the Russian file when the localisation language is exactly Russian, and the English file
 * otherwise.
 */
using DRARITEC.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;

namespace DRARITEC.UI
{
    public class LoadingInterface : Interface
    {
        [Dependency]
        public MediaPlayerFullScreenCtrl MediaPlayerFullScreen { get; set; }

        public LoadingInterface()
        {
        }

        public override void Awake()
        {
            base.Awake();

            MediaPlayerCtrl mp = MediaPlayerFullScreen.m_objVideo.GetComponent<MediaPlayerCtrl>();
            var fileToLoad = "obbevio_logo_" + (Localization.language == "Russian" ? "ru.mp4" : "eng.mp4");
            mp.Load(fileToLoad);
        }
    }
}

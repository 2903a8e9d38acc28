/*
 * Fills a shop panel with one icon per entry of a JSON shop config. Init starts a coroutine that
 * picks the config source and passes the parsed dictionary to FillMarket. FillMarket clears the
 * group and adds one icon per key, each with a sprite and the store link from its android field.
 * Offline, it reads the last cached copy or the bundled one. Online, it downloads a fresh copy and
 * caches it when it parses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using DRARITEC.Audio;
using DRARITEC.InApp;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.UI.IOS.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace DRARITEC.UI {

    public class MarketPanel: PanelScroll
    {
        /// <summary>
        /// Serves as the PlayerPrefs cache key and as the file name in streaming assets and on the
        /// server.
        /// </summary>
        const string FileName = "shop_config.json";
        const string Root = "http://cdn.example";
        [SerializeField] private Sprite[] _sprite;

        static string TempOrderScene = null;

        static List<string> TempOrder = null;


        public override void Init()
        {
            StartCoroutine(DownloadShopConfig());
        }

        IEnumerator DownloadShopConfig()
        {
            Dictionary<string, object> json = null;

            // Offline, the copy saved after the last successful parse takes priority over the file
            // shipped in streaming assets.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                if (PlayerPrefs.HasKey(FileName))
                {
                    json = JsonConvert.DeserializeObject<Dictionary<string, object>>(PlayerPrefs.GetString(FileName));
                }
                else
                {

                    var www = new WWW("file://"+Path.Combine(Application.streamingAssetsPath, FileName));
                    yield return www;
                    json = JsonConvert.DeserializeObject<Dictionary<string, object>>(www.text);
                }
            }
            else
            {
                // The download path includes the application identifier, so each application id
                // reads its own config.
                var url = $"{Root}/{Application.identifier}/{FileName}";
                var wwwJson = new WWW(url);
                yield return wwwJson;

                if (!string.IsNullOrEmpty(wwwJson.error))
                {
                    Debug.LogWarning("Can't get banner config: "+ wwwJson.error);
                }
                Debug.Log("Config downloaded: "+ wwwJson.text);
                try
                {
                    json = JsonConvert.DeserializeObject<Dictionary<string, object>>(wwwJson.text);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Can't parse config: " + e);
                }

                // Only text that parsed is cached, so a failed download keeps the previous cached
                // copy for the next offline start.
                if (json != null)
                {
                    PlayerPrefs.SetString(FileName, wwwJson.text);
                    PlayerPrefs.Save();
                }
            }

            FillMarket(json);
        }

        void FillMarket(Dictionary<string, object> shopConfig)
        {
            // DestroyImmediate is what lets this loop end. Destroy would leave the child in place
            // until the end of the frame, so childCount would never drop.
            while (_group.transform.childCount > 0)
            {
                DestroyImmediate(_group.transform.GetChild(0).gameObject);
            }

            // Clearing happens first, so a null config leaves the panel empty instead of showing
            // the previous icons.
            if (shopConfig == null)
                return;

            foreach (var key in shopConfig.Keys)
            {
                var jsonWithKeyData = (JToken.Parse(shopConfig[key].ToString()));
                // Each value is reparsed from its string form, and its android field becomes the
                // icon's link.
                var target = jsonWithKeyData["android"];
                AddMarketObject(key, target.ToString());
            }
            
            
        }

        protected void AddMarketObject(string key, string url)
        {
            var panelIconObj = Instantiate(_iconPrefab);
            panelIconObj.transform.SetParent(_group.transform);
            panelIconObj.transform.localScale = Vector2.one;
            var panelIcon = panelIconObj.GetComponent<PanelIconMarket>();
            // Sprites are matched on the text after their last underscore, ignoring case: the key
            // Pirates picks a sprite named icon_pirates.
            panelIcon.Sprite = _sprite.FirstOrDefault(s => key.ToLower() == s.name.Substring(s.name.LastIndexOf("_") + 1).ToLower());
            if (!panelIcon.Sprite)
                panelIcon.Sprite = _sprite.First(s => s.name.Contains("Soon"));
            panelIcon.Activate();
            panelIcon.IsTap = _isTapItem;
            _icons.Add(panelIcon);
            panelIcon.InitMarket(this, url);
        }

        public override bool TryToTransmitMovableObjectFromGame(MovableObject movableObject, bool isOpenPanel = true)
        {
            if (isOpenPanel)
                OpenPanel(movableObject);
            // The object is never taken into the market. At most, the panel is opened for it.
            return false;
        }
    }
}

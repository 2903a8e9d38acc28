using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using DRARITEC.Unity;
using UnityEngine;

namespace DRARITEC.Config
{

    public class ItemsConfig : IItemsConfig
    {
        private MainConfig _mainConfig;
        private const string Path = "Config/MainConfig";

        /// <summary>
        /// Reads the bundled text resource and deserialises it with TypeNameHandling.All, so the
        /// JSON may name the concrete types to create.
        /// </summary>
        private void Load()
        {
            using (TextReader tr = new ResourceReader().OpenFile(Path))
            {
                _mainConfig = JsonUtils.GetObjectFromJson<MainConfig>(tr.ReadToEnd(), TypeNameHandling.All);
            }

        }

        public ItemInfo GetItemInfo(string itemId)
        {
            // The config loads lazily on first use; once loaded it is never read again.
            if (_mainConfig == null)
                Load();

            // An exact key wins; otherwise the first key (in dictionary order) that contains the id.
            if (_mainConfig.ItemInfos.TryGetValue(itemId, out var exactInfo))
                return exactInfo;

            foreach (var key in _mainConfig.ItemInfos.Keys)
            {
                if (key.Contains(itemId))
                    return _mainConfig.ItemInfos[key];
            }

            Debug.LogError("Can't find info for object \"" + itemId + "\"");

            // An unknown id logs an error and gets a fresh default rather than null, so callers
            // never have to check for a missing item.
            return new ItemInfo { CantBePlacedAt = new string[0] };
        }

        /// <summary>
        /// Проверяет, есть ли объекты, которые можно сделать с помощью объекта по айдишнику
        /// </summary>
        /// <param name="itemId">Айдишник объекта</param>
        /// <returns>Известно ли комбинация с этим айдишником</returns>
        public bool IsItemUsingAsSubject(string itemId)
        {
            if (_mainConfig == null)
                Load();

            // An item counts as a subject when any item's interaction table holds this id as an
            // exact key.
            return _mainConfig.ItemInfos.Values.Any(info => info.Interactions.ContainsKey(itemId));
        }

        private class MainConfig
        {
            public Dictionary<string, ItemInfo> ItemInfos;
        }
    }
}

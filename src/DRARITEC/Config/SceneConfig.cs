using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI.SceneObjectBinding;
using UnityEngine;


namespace DRARITEC.Config
{
    /// <summary>
    /// Класс-конфиг сцены
    /// Содержит связку между онбъектами сцены, компонентами, находящимися на них и их идентификаторами
    /// </summary>
    public class SceneConfig : MonoBehaviour
    {
        [Serializable]
        public class GameObject2Guid
        {
            public SceneObject sceneObject;
            public string guid;
        }

        /// <summary>
        /// GameObject<->GUID
        /// </summary>
        [SerializeField] private List<GameObject2Guid> _sceneObject2Guid = new List<GameObject2Guid>();

        /// <summary>
        /// Получить GUID по GameObject
        /// </summary>
        /// <param name="sceneObject">Объект сцены</param>
        /// <returns>GUID</returns>
        public string GetGuidForGameObject(SceneObject sceneObject)
        {
            // When the object is listed more than once, the first entry's GUID is returned. An
            // unlisted object returns null.
            return (from kv in _sceneObject2Guid where kv.sceneObject == sceneObject select kv.guid).FirstOrDefault();
        }

        /// <summary>
        /// Существует ли указанный GUID в конфиге
        /// </summary>
        /// <param name="guid">GUID</param>
        public bool IsGuidExist(string guid)
        {
            // The GUID comparison is an exact, case-sensitive string match.
            return _sceneObject2Guid.Any(kv => kv.guid == guid);
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Config
{
    public class ItemInfo
    {
        /// <summary>
        /// Cписок тегов объектов, на которых нельзя расположить предмет
        /// </summary>
        [Tooltip("Cписок тегов объектов, на которых нельзя расположить предмет")]
        public string[] CantBePlacedAt;

        /// <summary>
        /// Характеристики объекта
        /// </summary>
        [Tooltip("Характеристики объекта")]
        public ItemType Type;

        /// <summary>
        /// Класть ли объект на бок (при срывании) и если да на какой
        /// </summary>
        [Tooltip("Класть ли объект на бок (при срывании) и если да на какой")]
        public RotateState RotateState;

        /// <summary>
        /// Как ведет себя объект, когда его поставят в воду
        /// </summary>
        [Tooltip("Как ведет себя объект, когда его поставят в воду")]
        public FloatMethod FloatMethod;

        /// <summary>
        /// Сколько генератор сможет сгенерировать объектов данного типа
        /// </summary>
        [Tooltip("Сколько генератор сможет сгенерировать объектов данного типа")]
        public int GenerateMax;
        
        /// <summary>
        /// Лимит для перерсоздавания
        /// </summary>
        [Tooltip("Лимит для перерсоздавания")]
        public int CreationLimit;

        /// <summary>
        /// Possible Creations
        /// </summary>
        [Tooltip("Possible Creations")]
        public Dictionary<string, Creation> Creations;

        /// <summary>
        /// Список взаимодействий
        /// </summary>
        [Tooltip("Список взаимодействий")]
        public Dictionary<string, InteractionResult> Interactions;

        /// <summary>
        /// Список изменений стейтов
        /// </summary>
        [Tooltip("Список изменений стейтов")]
        public Dictionary<string, List<StateChange>> StateChanges; 

        /// <summary>
        /// Является ли объект двуручным - и если является, то как он себя ведет
        /// </summary>
        [Tooltip("Является ли объект двуручным - и если является, то как он себя ведет")]
        public HandState HandState;

        /// <summary>
        /// Можно ли из объекта создать новый объект
        /// </summary>
        [Tooltip("Можно ли из объекта создать новый объект")]
        public string[] CraftItems;

        /// <summary>
        /// Every collection starts empty rather than null, so lookups work on items that leave them
        /// out of the config. Json.NET can still overwrite them with null when the JSON has an
        /// explicit null.
        /// </summary>
        public ItemInfo()
        {
            CantBePlacedAt = new string[0];
            // A capacity of zero allocates no buckets until the first key arrives.
            Creations = new Dictionary<string, Creation>(0);
            Interactions = new Dictionary<string, InteractionResult>(0);
            StateChanges = new Dictionary<string, List<StateChange>>(0);
            CraftItems = new string[0];
        }
    }
}

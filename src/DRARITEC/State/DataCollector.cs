/*
 * Gathers saved state from the live scene into caller-supplied collections. CollectMovableObjects
 * builds one GroupState per MovableObject, keyed by its GUID. It routes the group to the panel or
 * to the current scene's list, depending on the location stored for an enclosing character or
 * cloth. CollectStaticObjects records state for SceneObjects that do not sit on or under any
 * MovableObject. Entries with null state are skipped in both.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.State
{
    public static class DataCollector
	{
		public static void CollectMovableObjects(string currentScene, List<GroupState> sceneGroups, PanelState panelState)
		{
			var objs = Object.FindObjectsOfType<MovableObject>();
			foreach (var obj in objs)
			{
			    if (obj.doNotRestoreState) continue;

				var groupState = new GroupState
				{
					GroupId = obj.UniqueId.Guid,
					GroupName = obj.name
				};

				// Item keys are component indices, so a component with null state leaves a gap in
				// the keys.
				var components = obj.IterateStateSerializable().ToArray();
				for (int i = 0; i < components.Length; i++)
                {
                    var state = components[i].State;
                    if (state != null)
                    {
                        groupState.Items.Add(i, new FullObjectState()
                        {
                            UniqueId = components[i].UniqueId,
                            State = state
                        });
                    }
                }

				// Groups without key 0 are dropped; CountExtraObjectsFromOtherScenes reads
				// Items[0].
				if (!groupState.Items.ContainsKey(0)) continue;

				var character = obj.GetComponentInParent<CharacterMovableObject>();
                var cloth = obj.GetComponentInParent<ClothMovableObject>();

                // Objects under a character or cloth take that parent's stored location, and the
                // lookup throws if the parent's name is missing; all other objects belong to
                // currentScene. Groups located anywhere other than "LOC_Panel" or currentScene are
                // not collected.
                var location = character ? panelState.Characters[character.name] :
                    cloth ? panelState.Clothes[cloth.name] : currentScene;

                if (location == "LOC_Panel")
                {
                    panelState.GroupStates.Add(groupState);
                }
                else if (location == currentScene)
                {
                    sceneGroups.Add(groupState);
                }
            }
		}

		public static void CollectStaticObjects(string currentScene, List<FullObjectState> staticObjectStates)
		{
			var sceneObjects = Object.FindObjectsOfType<SceneObject>();
			foreach (var obj in sceneObjects)
			{
				var stateSerializable = obj as IStateSerializable;
				if (stateSerializable == null ||
				    string.IsNullOrEmpty(stateSerializable.UniqueId.Guid))
				{
					continue;
				}

			    if (obj.GetComponentInParent<MovableObject>() != null) continue;

				var state = stateSerializable.State;
				if (state != null)
				{
					staticObjectStates.Add(new FullObjectState
					{
					    UniqueId = stateSerializable.UniqueId,
						State = state
					});
				}
			}
		}
	}
}

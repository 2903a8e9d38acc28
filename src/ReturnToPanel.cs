/*
 * Before any scene load, sends the character items attached to this object back to the
 * CharacterPanel in the scene. Start subscribes to SceneController.OnBeforeLoad. OnExit
 * unsubscribes first so the move runs only once. MoveToPanel skips destroyed, disabled,
 * non-character and already dropped items, releasing each remaining item before returning it.
 */
using System.Collections.Generic;
using DRARITEC;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.UI;
using UnityEngine;

[RequireComponent(typeof(IAttachments))]
public class ReturnToPanel : MonoBehaviour {
	
	IAttachments _holder;
	
	[SerializeField]
	private bool _returnOnStart = true;
	
	[SerializeField]
	private bool _returnOnQuit = true;

	private void Start ()
	{
		_holder = GetComponent<IAttachments>();
		
		SceneController.OnBeforeLoad += OnExit;
	}

	private void OnExit()
	{
		SceneController.OnBeforeLoad -= OnExit;
		MoveToPanel<CharacterPanel>(_holder.GetAttachedMovableObjects());	
	}

	private void MoveToPanel<TPanel>(List<MovableObject> items, bool release = true) where TPanel : PanelScroll
	{
		var destPanel = FindObjectOfType<TPanel>();
		// With no panel of that type in the scene, nothing is moved.
		if (!destPanel) return;
		
		foreach (var item in items)
		{
			// Unity's boolean check also skips items whose objects were destroyed.
			if (!item) continue;
			if (item.IsDisable) continue;

			if (!(item is CharacterMovableObject)) continue;
			if (item.WasDroppedToPanel) continue;
			
			if (release) item.Release();

			((CharacterMovableObject)item).ReturnToPanel();
		}
	}
}

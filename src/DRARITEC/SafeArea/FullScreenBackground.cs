using UnityEngine;

namespace DRARITEC.SafeArea
{
	// the goal of this class is to create transparent background that covers whole screen
	// in unity canvas should be turned off and newly created background canvas will be used instead
	// behaviour should be added to the root game object
	public class FullScreenBackground : MonoBehaviour
	{
		private void Start()
		{
			// saving parent object
			var thisParent = transform.parent;
			// and element position in hierarchy
			int thisIndex = transform.GetSiblingIndex();
			
			// The loop keeps overwriting rootCanvas as it climbs, so it ends on the Canvas nearest
			// the hierarchy root.
			Transform mostTop = transform;
			Transform rootCanvas = null;
			while (mostTop.parent != null)
			{
				mostTop = mostTop.parent;
				// searching for canvas to be parent of this background
				// there can be multiple canvasses on up-top level
				// we must select the most bottom one
				if (mostTop.GetComponent<Canvas>() != null)
				{
					rootCanvas = mostTop;
				}
			}
			if (rootCanvas == null)
			{
				Debug.LogErrorFormat("Can't find canvas. Can't scale {0} to fullscreen mode.",
					gameObject);
				return;
			}
			
			// change parent to root canvas and change to canvas back to saved parent
			// that will make a game object to be immediately attached to canvas 
			transform.SetParent(rootCanvas, false);
			// worldPositionStays is true, so the layout taken on under the root canvas survives
			// the move back to the original parent.
			transform.SetParent(thisParent, true);
			// returning position in hierarchy
			transform.SetSiblingIndex(thisIndex);
		}
	}
}

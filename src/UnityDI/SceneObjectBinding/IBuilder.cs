/*
 * Builds up a scene object passed in as a plain object.
 */
using UnityEngine;

namespace UnityDI.SceneObjectBinding
{
    public interface IBuilder
    {
		void BuildUp(object sceneObject);
    }
}

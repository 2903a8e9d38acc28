// Stand-in for the Unity engine: the EventSystem's raycasters (a GraphicRaycaster on every canvas,
// a PhysicsRaycaster on the main camera).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Finds what lies under a screen point. UI first: the graphics with raycastTarget of every
    /// enabled canvas whose rect contains the point, canvases by sorting order (higher first), and
    /// within a canvas the one drawn last (later in the hierarchy) first; a Mask outside whose rect
    /// the point lies, or a CanvasGroup that does not block raycasts, hides a graphic. Then every
    /// collider the main camera's ray through the point hits within its clip range and culling
    /// mask, nearest first.
    /// </summary>
    internal static class ScreenRaycaster
    {
        public static void RaycastAll(Vector2 position, List<RaycastResult> results)
        {
            results.Clear();
            RaycastGraphics(position, results);
            RaycastColliders(position, results);
        }

        private static void RaycastGraphics(Vector2 position, List<RaycastResult> results)
        {
            var canvases = new List<Canvas>();
            foreach (var canvas in Object.FindObjectsOfType<Canvas>())
            {
                if (canvas.isActiveAndEnabled && canvas.IsRoot)
                {
                    canvas.UpdateRootRect();
                    canvases.Add(canvas);
                }
            }

            // Highest sorting order first; of equal ones, the later canvas is drawn on top.
            var ordered = new List<Canvas>();
            for (var i = canvases.Count - 1; i >= 0; i--)
            {
                var index = 0;
                while (index < ordered.Count && ordered[index].sortingOrder >= canvases[i].sortingOrder)
                {
                    index++;
                }

                ordered.Insert(index, canvases[i]);
            }

            foreach (var canvas in ordered)
            {
                var hits = new List<Graphic>();
                CollectGraphics(canvas.transform, position, hits);
                for (var i = hits.Count - 1; i >= 0; i--)
                {
                    results.Add(new RaycastResult
                    {
                        gameObject = hits[i].gameObject,
                        distance = 0f
                    });
                }
            }
        }

        /// <summary>
        /// Adds the graphics hit at position in drawing order (depth first, in sibling order).
        /// </summary>
        private static void CollectGraphics(Transform node, Vector2 position, List<Graphic> hits)
        {
            if (!node.gameObject.activeSelf)
            {
                return;
            }

            var nestedCanvas = node.GetComponent<Canvas>();
            if (nestedCanvas != null && !nestedCanvas.enabled)
            {
                return;
            }

            var graphic = node.GetComponent<Graphic>();
            if (graphic != null && graphic.enabled && graphic.raycastTarget && graphic.rectTransform != null
                && RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, position)
                && PassesFilters(node, position))
            {
                hits.Add(graphic);
            }

            for (var i = 0; i < node.childCount; i++)
            {
                CollectGraphics(node.GetChild(i), position, hits);
            }
        }

        private static bool PassesFilters(Transform node, Vector2 position)
        {
            for (var t = node; t != null; t = t.parent)
            {
                var mask = t.GetComponent<Mask>();
                if (mask != null && mask.enabled && mask.rectTransform != null
                    && !RectTransformUtility.RectangleContainsScreenPoint(mask.rectTransform, position))
                {
                    return false;
                }

                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                {
                    return false;
                }
            }

            return true;
        }

        private static void RaycastColliders(Vector2 position, List<RaycastResult> results)
        {
            var camera = Camera.main;
            if (camera == null || position.x < 0f || position.y < 0f || position.x > Screen.width || position.y > Screen.height)
            {
                return;
            }

            var ray = camera.ScreenPointToRay(position);
            var along = Vector3.Dot(ray.direction, camera.transform.forward);
            var distance = along > 0f ? (camera.farClipPlane - camera.nearClipPlane) / along : Mathf.Infinity;

            var hits = Physics.RaycastAll(ray, distance, camera.cullingMask);
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            foreach (var hit in hits)
            {
                results.Add(new RaycastResult
                {
                    gameObject = hit.collider.gameObject,
                    distance = hit.distance
                });
            }
        }
    }
}

/*
 * Checks that a tap on a collider carrying a Teleport loads the scene named in its _nameScene
 * field.
 */
using DRARITEC.Manipulation;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class PortalTests
    {
        [Fact]
        public void ATapOnThePortalTakesThePlayerToItsLocation()
        {
            Scenery.GoToLocation();
            var portal = new GameObject("Portal");
            portal.transform.position = new Vector3(0, 1, 0);
            portal.AddComponent<BoxCollider>();
            EngineHost.SetSerializedField(portal.AddComponent<Teleport>(), "_nameScene", DRARITEC.Bears3.Scenes.LOC_Track);

            // The touch is placed at the portal's screen position, so it lands on its box collider
            // at (0, 1, 0). Holding it for 0.1 s before releasing makes a tap.
            EngineHost.TouchDown(0, Camera.main.WorldToScreenPoint(portal.transform.position));
            GameHost.Run(0.1f);
            EngineHost.TouchUp(0);
            // Game time keeps running until the active scene's name is LOC_Track, with 10 as the
            // limit.
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "LOC_Track", 10);
        }
    }
}

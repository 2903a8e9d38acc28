/*
 * Builds a roller, a paint pot and a wall from JSON descriptions inside a location of the booted
 * game, and plays one painting sequence with two drags. The three descriptions are independent
 * objects placed at separate points: the roller at x = -2, the pot at z = -2 and the wall at x =
 * 2. The test dips the roller, then drags it onto the wall and reads the wall's colour.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A roller, a paint pot and a wall built in a location of the booted game, played with touches.
    /// </summary>
    public class PaintingTests
    {
        /// <summary>
        /// Roller description: a movable body whose ColorContainer paints the Graphics child's
        /// material. Its Collision box is 0.4 wide and centred 0.2 above the origin, which is the
        /// height where both drags start.
        /// </summary>
        private const string Roller = @"{ ""name"": ""Roller"", ""position"": [-2, 0, 0],
            ""components"": [ { ""type"": ""UnityEngine.Rigidbody"" }, { ""type"": ""DRARITEC.Manipulation.Controllers.MovableObject"" },
                { ""type"": ""DRARITEC.Manipulation.StatesContainers.StatesContainer"" },
                { ""type"": ""DRARITEC.Bears3.Location.Painter.ColorContainer"", ""fields"": { ""_mat"": { ""ref"": ""Graphics"" } } },
                { ""type"": ""DRARITEC.Bears3.Location.Painter.RollerController"", ""fields"": { ""_stateContainer"": { ""ref"": """" }, ""_colorContainer"": { ""ref"": """" } } } ],
            ""children"": [
                { ""name"": ""Collision"", ""components"": [ { ""type"": ""UnityEngine.BoxCollider"", ""fields"": { ""_size"": [0.4, 0.4, 0.4], ""_center"": [0, 0.2, 0] } } ] },
                { ""name"": ""Graphics"", ""components"": [ { ""type"": ""UnityEngine.MeshRenderer"" } ] } ] }";

        /// <summary>
        /// Paint pot description: the Source child is a trigger box centred 0.7 above the pot, 0.6
        /// × 0.2 × 0.6. It carries the pot's colour, [0, 0, 1, 1], which is opaque blue.
        /// </summary>
        private const string Paint = @"{ ""name"": ""Paint"", ""position"": [0, 0, -2],
            ""components"": [ { ""type"": ""UnityEngine.Rigidbody"" }, { ""type"": ""DRARITEC.Manipulation.Controllers.MovableObject"" } ],
            ""children"": [
                { ""name"": ""Collision"", ""components"": [ { ""type"": ""UnityEngine.BoxCollider"", ""fields"": { ""_size"": [0.6, 0.6, 0.6], ""_center"": [0, 0.3, 0] } } ] },
                { ""name"": ""Graphics"" },
                { ""name"": ""Source"", ""layer"": 11, ""components"": [
                    { ""type"": ""UnityEngine.BoxCollider"", ""fields"": { ""_isTrigger"": true, ""_size"": [0.6, 0.2, 0.6], ""_center"": [0, 0.7, 0] } },
                    { ""type"": ""DRARITEC.Manipulation.ColorsController"", ""fields"": { ""_color"": [0, 0, 1, 1] } },
                    { ""type"": ""DRARITEC.Manipulation.Drop.RollerDropDetector"" } ] } ] }";

        /// <summary>
        /// Wall description: it has no Rigidbody or MovableObject, so it stays where it is built.
        /// Its Slot child is a 1 × 1 × 1 trigger centred 0.5 above the wall, and that centre is
        /// where the roller is dropped.
        /// </summary>
        private const string Wall = @"{ ""name"": ""Wall"", ""position"": [2, 0, 0],
            ""components"": [ { ""type"": ""DRARITEC.Manipulation.StatesContainers.StatesContainer"" },
                { ""type"": ""DRARITEC.Bears3.Location.Painter.ColorContainer"", ""fields"": { ""_mat"": { ""ref"": ""Graphics"" } } },
                { ""type"": ""DRARITEC.Bears3.Location.Painter.StaticPaintedController"", ""fields"": { ""_colorContainer"": { ""ref"": """" } } } ],
            ""children"": [
                { ""name"": ""Graphics"", ""components"": [ { ""type"": ""UnityEngine.MeshRenderer"" } ] },
                { ""name"": ""Slot"", ""layer"": 11, ""components"": [
                    { ""type"": ""UnityEngine.BoxCollider"", ""fields"": { ""_isTrigger"": true, ""_size"": [1, 1, 1], ""_center"": [0, 0.5, 0] } },
                    { ""type"": ""DRARITEC.Manipulation.Drop.SlotDropDetector"" } ] } ] }";

        [Fact]
        public void RollerDippedInPaintColoursAnUnpaintedWallWithTheMixedColour()
        {
            Scenery.GoToLocation();
            var paint = EngineHost.CreateFromJson(Paint);
            var roller = EngineHost.CreateFromJson(Roller);
            var wall = EngineHost.CreateFromJson(Wall);
            // Both renderers get a new material before the game runs, so each ColorContainer has a
            // material to colour and the final read has one to return.
            roller.GetComponentInChildren<Renderer>().sharedMaterial = new Material((Shader)null);
            wall.GetComponentInChildren<Renderer>().sharedMaterial = new Material((Shader)null);
            // Lets half a second of game time pass so the freshly built objects settle before any
            // touch.
            GameHost.Run(0.5f);

            // The white roller takes the blue paint; on the wall it leaves the mix of both.
            GameHost.Drag(roller.transform.position + Vector3.up * 0.2f, paint.transform.position + Vector3.up * 0.7f);
            // Both drags start 0.2 above the roller's transform, at its collision box centre. The
            // first ends at the pot's Source trigger centre (0.7 up) and the second at the wall's
            // Slot centre (0.5 up).
            GameHost.Drag(roller.transform.position + Vector3.up * 0.2f, wall.transform.position + Vector3.up * 0.5f);

            // The expected colour is the per-channel mean of white (1, 1, 1) and the pot's blue
            // (0, 0, 1): ((1 + 0) / 2, (1 + 0) / 2, (1 + 1) / 2) = (0.5, 0.5, 1). Reading
            // .material gives the renderer's own instance of the material assigned before the run.
            Assert.Equal(new Color(0.5f, 0.5f, 1f), wall.GetComponentInChildren<Renderer>().material.color);
        }

    }
}

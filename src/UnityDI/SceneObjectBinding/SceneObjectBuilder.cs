namespace UnityDI.SceneObjectBinding
{
    /// <summary>
    /// The container that builds up every SceneObject. Creating one makes it the builder that
    /// SceneObject.Awake uses from then on.
    /// </summary>
    public class SceneObjectBuilder : Container, IBuilder
    {
        public SceneObjectBuilder()
        {
            SceneObject.Builder = this;
        }
    }
}

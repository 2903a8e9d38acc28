namespace FluffyUnderware.Curvy.Generator
{
    /// <summary>
    /// Module Status icons
    /// </summary>
    public enum CGYesNoAuto
    {
        /// <summary>
        /// Yes
        /// </summary>
        Yes,
        /// <summary>
        /// No
        /// </summary>
        No,
        /// <summary>
        /// Auto-Detect
        /// </summary>
        Auto
    }

    /// <summary>
    /// Method for reference handling (copy mode)
    /// </summary>
    public enum CGReferenceMode { Source, Self }
    /// <summary>
    /// Mode for keeping aspect on scale changes
    /// </summary>
    public enum CGKeepAspectMode { Off, ScaleU, ScaleV }
    /// <summary>
    /// U or V
    /// </summary>
    public enum CGUVEnum { U, V }
    /// <summary>
    /// Collider Modes
    /// </summary>
    public enum CGColliderEnum { None,Mesh,Box,Sphere  }
}

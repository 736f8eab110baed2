namespace Vuforia
{
    /// <summary>
    /// A CylinderTargetBehaviour represents a cylindrical target in the scene.
    /// </summary>
    public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
    {
    }
}

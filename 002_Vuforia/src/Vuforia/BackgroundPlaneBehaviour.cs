using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A MonoBehaviour that configures and scales a quad primitive, positioned as a
    /// child of the camera, to fit the screen rectangle as rendered by the active
    /// camera. This makes the quad useful for rendering a camera background when
    /// using an orthographic camera. A camera background plane requires its own
    /// material (with optional texture) that is lit with an emissive component so
    /// as to be unaffected by scene lighting. The emissive material must either employ
    /// white diffuse vertex colors, or should not use vertex colors at all.
    /// Therefore to use this, you should have a material like
    /// "Diffuse (Emissive, no vertex color)" applied to the quad mesh that is
    /// added to the scene as a child of the camera.
    /// NOTE: this MonoBehaviour can be configured to autostart, which makes it
    /// automatically fit such a configured quad to the camera. It can
    /// alternatively be instantiated at runtime and started manually.  Either way, it
    /// requires a quad mesh to be already added to the scene as a child of the
    /// camera.
    /// </summary>
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
    }
}

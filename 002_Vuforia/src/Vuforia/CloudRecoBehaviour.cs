namespace Vuforia
{
    /// <summary>
    /// A CloudRecoBehaviour implements Cloud Recognition functionality.
    /// </summary>
    public class CloudRecoBehaviour : CloudRecoAbstractBehaviour
    {
    }
}

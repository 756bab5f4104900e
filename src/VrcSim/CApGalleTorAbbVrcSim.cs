namespace TxEuGalleTor.VrcSim
{
    /// <summary>
    /// The VRC simulation of the GalleTor package, as Process Simulate creates it for an ABB robot.
    /// </summary>
    public class CApGalleTorAbbVrcSim : CApGalleTorVrcSim
    {
    }
}

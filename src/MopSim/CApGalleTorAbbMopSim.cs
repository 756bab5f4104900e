namespace TxEuGalleTor.MopSim
{
    /// <summary>
    /// The MOP simulation of the GalleTor package, as Process Simulate creates it for an ABB robot.
    /// </summary>
    public class CApGalleTorAbbMopSim : CApGalleTorMopSim
    {
    }
}

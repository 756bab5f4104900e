namespace TxEuGalleTor.RrsSim
{
    /// <summary>
    /// The RRS simulation of the GalleTor package, as Process Simulate creates it for an ABB robot.
    /// </summary>
    public class CApGalleTorAbbRrsSim : CApGalleTorRrsSim
    {
    }
}

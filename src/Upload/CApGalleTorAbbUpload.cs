namespace TxEuGalleTor.Upload
{
    /// <summary>
    /// The upload of the GalleTor package, as Process Simulate creates it for an ABB robot.
    /// </summary>
    public class CApGalleTorAbbUpload : CApGalleTorUpload
    {
    }
}

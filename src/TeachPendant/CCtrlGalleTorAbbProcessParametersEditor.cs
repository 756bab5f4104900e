namespace TxEuGalleTor.TeachPendant
{
    /// <summary>
    /// The process parameters pane of the GalleTor teach pendant for an ABB robot, as the teach pendant's form creates it.
    /// </summary>
    public class CCtrlGalleTorAbbProcessParametersEditor : CCtrlGalleTorProcessParametersEditor
    {
        public CCtrlGalleTorAbbProcessParametersEditor()
        {
        }
    }
}

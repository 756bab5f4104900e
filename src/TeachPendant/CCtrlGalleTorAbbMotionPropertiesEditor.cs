namespace TxEuGalleTor.TeachPendant
{
    /// <summary>
    /// The motion properties pane (VelSet, AccSet, ConfL ...) of the GalleTor teach pendant for an ABB robot, as the teach pendant's form creates it.
    /// </summary>
    public class CCtrlGalleTorAbbMotionPropertiesEditor : CCtrlGalleTorMotionPropertiesEditor
    {
        public CCtrlGalleTorAbbMotionPropertiesEditor()
        {
        }
    }
}

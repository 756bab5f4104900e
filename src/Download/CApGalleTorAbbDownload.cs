using Tecnomatix.Engineering;

namespace TxEuGalleTor.Download
{
    /// <summary>
    /// The download of the GalleTor package, as Process Simulate creates it for an ABB robot.
    /// </summary>
    public class CApGalleTorAbbDownload : CApGalleTorDownload
    {
        public override void Init(TxObjectList roboticPrograms)
        {
            base.Init(roboticPrograms);

            // a cancelled merge downloads nothing
            if (Canceled)
            {
                m_roboticPrograms.Clear();
            }
        }

        /// <summary>
        /// Creates the program file writer of the program about to be downloaded.
        /// </summary>
        protected override bool PerformPreDownloadActions()
        {
            m_progFileWriter = new CApGalleTorProgramFileWriter(this);
            m_progFileWriter.Init();

            return base.PerformPreDownloadActions();
        }
    }
}

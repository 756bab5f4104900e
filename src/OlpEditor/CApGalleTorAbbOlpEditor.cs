using Tecnomatix.Engineering;

using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.OlpEditor
{
    /// <summary>
    /// The OLP editor of the GalleTor package, as Process Simulate creates it for an ABB robot: the back ends
    /// of the Path Editor's motion and process parameter columns.
    /// </summary>
    public class CApGalleTorAbbOlpEditor : CApGalleTorOlpEditor
    {
        private static readonly string[] C_MOTION_PARAMETERS_COLUMNS =
        {
            "Motion Type", "Flags", "Speed Data", "Zone Data", "Tool Data", "Wobj Data", "Load Data", "Storage Type",
            "Gun Compensation Offset Z", "Mechanical Unit", "PayloadsInWristCoords"
        };

        private static readonly string[] C_PROCESS_PARAMETERS_COLUMNS =
        {
            "Gun Number", "Gun Data", "Spot Data", "Weld Program Number", "Seam Data", "Weld Data", "Weave Data",
            "Bead Data", "Bead Distance", "Trigg Data", "Comment"
        };

        /// <summary>
        /// Loads the operation to edit as a CApGalleTorRoboticOperation.
        /// </summary>
        public override bool LoadOperations(TxObjectList operations)
        {
            if (!base.LoadOperations(operations))
            {
                return false;
            }

            if (m_path != null)
            {
                m_path = new CApGalleTorRoboticOperation(m_path);
            }

            return true;
        }

        /// <summary>
        /// The headers of the motion parameter columns (CApGalleTorMotionParametersEditor).
        /// </summary>
        public override string[] MotionParametersColumns
        {
            get { return C_MOTION_PARAMETERS_COLUMNS; }
        }

        /// <summary>
        /// The headers of the process parameter columns (CApGalleTorProcessParametersEditor).
        /// </summary>
        public override string[] ProcessParametersColumns
        {
            get { return C_PROCESS_PARAMETERS_COLUMNS; }
        }

        /// <summary>
        /// The back end of the motion parameter columns.
        /// </summary>
        public override COlpUtilMotionParametersEditor CreateMotionParametersEditor()
        {
            return new CApGalleTorMotionParametersEditor(this);
        }

        /// <summary>
        /// The back end of the process parameter columns.
        /// </summary>
        public override COlpUtilProcessParametersEditor CreateProcessParametersEditor()
        {
            return new CApGalleTorProcessParametersEditor(this);
        }
    }
}

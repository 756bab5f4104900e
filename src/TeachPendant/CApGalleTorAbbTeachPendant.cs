using System.Windows.Forms;

using Tecnomatix.Engineering;

using TxEuGalleTor.Common;
using TxEuGalleTor.OlpEditor;
using TxEuOlpUtil;

namespace TxEuGalleTor.TeachPendant
{
    /// <summary>
    /// The teach pendant of the GalleTor package, as Process Simulate creates it for an ABB robot: the back ends of
    /// its motion and process panes, its motion properties pane, the creation of the system frames, and the Jump to
    /// location setting kept between sessions.
    /// </summary>
    public class CApGalleTorAbbTeachPendant : CApGalleTorTeachPendant
    {
        private static readonly string[] C_MOTION_PARAMETERS =
        {
            "Motion Type", "Flags", "Speed Data", "Zone Data", "Tool Data", "Wobj Data", "Load Data"
        };

        public CApGalleTorAbbTeachPendant(CUiOlpUtilTeachPendant ui)
            : base(ui)
        {
            ui.AddButton("m_btnCreateUpdateSystemFrames", "Create/update system frames", (s, e) => CreateUpdateSystemFrames());
            ui.Load += (s, e) => RestoreApplicationSettings(ui, ui.OperationBrowser);
            ui.FormClosed += (s, e) => StoreApplicationSettings(ui, ui.OperationBrowser);
        }

        public override string[] MotionParametersColumns
        {
            get { return C_MOTION_PARAMETERS; }
        }

        public override COlpUtilMotionParametersEditor CreateMotionParametersEditor()
        {
            return new CApGalleTorMotionParametersEditor(this);
        }

        public override COlpUtilProcessParametersEditor CreateProcessParametersEditor()
        {
            return new CApGalleTorProcessParametersEditor(this);
        }

        public override COlpUtilLocationList CreateLocationList(TxObjectList locations)
        {
            return new CApGalleTorLocationList(locations, this);
        }

        public override Control CreateMotionPropertiesPane()
        {
            return new CCtrlGalleTorAbbMotionPropertiesEditor();
        }

        /// <summary>
        /// Shows the selected location, locations or operation in the motion properties pane.
        /// </summary>
        public override void DisplayMotionProperties(Control pane, IOlpUtilMotionParametrizableObjectWithCommands obj)
        {
            CCtrlGalleTorMotionPropertiesEditor properties = (CCtrlGalleTorMotionPropertiesEditor)pane;
            if (obj is CApGalleTorLocationList)
            {
                properties.DisplayProperties(this, (CApGalleTorLocationList)obj);
            }
            else if (obj is CApGalleTorRoboticOperation)
            {
                properties.DisplayProperties(this, (CApGalleTorRoboticOperation)obj);
            }
            else
            {
                properties.DisplayProperties(this, obj as CApGalleTorLocation);
            }
        }
    }
}

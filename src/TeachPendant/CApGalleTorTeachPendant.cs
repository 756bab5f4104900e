/*
 * Adapts the shared teach pendant to GalleTor robots. The constructor binds the UI and the
 * simulation engine and loads the GalleTor messages. LoadOperations wraps the loaded path in a
 * CApGalleTorRoboticOperation. The Robot, CurrOperation and RobotSetup properties downcast
 * base-class fields to GalleTor types and return null when the cast fails. The class also stores
 * and restores an operation browser's jump-to-location checkbox in the form settings.
 */
using System.Windows.Forms;

using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Ui;

using TxEuGalleTor.Common;
using TxEuOlpUtil;
using TxEuGalleTor.RobotSetup;



namespace TxEuGalleTor.TeachPendant
{
	public abstract class CApGalleTorTeachPendant : COlpUtilTeachPendant
	{
		#region Constructors

		public CApGalleTorTeachPendant(CUiOlpUtilTeachPendant ui)
			: base(ui, EnumOlpUtilSimulationEngine.OlpUtilSimulationEngine)
		{
			m_mainForm = ui;
			// Messages are looked up in the GalleTorMessages resource of this same assembly, so
			// that resource must ship with this class.
			InitMessageHandler("TxEuGalleTor.Common.GalleTorMessages", System.Reflection.Assembly.GetExecutingAssembly());
		}

		#endregion

		#region Properties

	    public CApGalleTorRobot Robot
	    {
            get { return m_robotSystem as CApGalleTorRobot; }
	    }

        public CApGalleTorRoboticOperation CurrOperation
        {
            get { return m_path as CApGalleTorRoboticOperation; }
        }

		#endregion

		#region Overrides
		//-------------------------------

		public override bool LoadOperations(TxObjectList operations)
		{
            if (!base.LoadOperations(operations))
				return false;

            // The path is wrapped only after the base load succeeded and only when a path was set;
            // replacing m_path is what lets CurrOperation return the wrapper.
            if (m_path != null)
            {
                m_path = new CApGalleTorRoboticOperation(m_path);
            }

            return true;
		}

		//-------------------------------
		#endregion

        #region Public Virtual Methods

        public virtual void CreateUpdateSystemFrames()
        {
            // Virtual so subclasses can extend frame handling; the work itself is done by the
            // GalleTor robot setup.
            RobotSetup.CreateUpdateSystemFrames();
        }

        #endregion

		#region Implementation

		/// <summary>
		/// Get license Key
		/// </summary>
		protected override string LicenseKey
		{
			get { return CGalleTorConst.LicenseKey; }
		}

        internal CApGalleTorRobotSetup RobotSetup
        {
            get { return m_robotSetup as CApGalleTorRobotSetup; }
        }

        #endregion


        #region IUiRobot Interface implementation

        protected void StoreApplicationSettings(CUiOlpUtilTxForm ui, CCtrlOlpUtilOperationBrowser locationBrowserControl)
        {
            TxFormSettings.StoreFormValue(ui, "JumpToLocChecked", locationBrowserControl.JumpToLocChecked);
        }

        protected void RestoreApplicationSettings(CUiOlpUtilTxForm ui, CCtrlOlpUtilOperationBrowser locationBrowserControl)
        {
            //Jump to Location
            object jumpToLoc;
            TxFormSettings.RestoreFormValue(ui, "JumpToLocChecked", out jumpToLoc);
            // When no value was stored, the checkbox keeps its current state.
            if (jumpToLoc != null)
            {
                // The stored value is read back as text such as "True" or "False" and parsed into
                // the checkbox state.
                var bJumpToLoc = bool.Parse(jumpToLoc as string);
                locationBrowserControl.JumpToLocChecked = bJumpToLoc;
            }
        }

        #endregion
    }
}

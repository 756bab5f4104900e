using System.Windows.Forms;
using TxEuGalleTor.Common;
using TxEuGalleTor.RobotSetup;

namespace TxEuGalleTor.ControllerVersions
{
    /// <summary>
    /// Edits what the robot is in its virtual controller (VRC): its mechanism (VRC) name and the task that runs its
    /// program. The form lays its controls out in code.
    /// </summary>
    public class CUiGalleTorVrcConnection : CUiGalleTorDialog
    {
        #region Members

        private CApGalleTorRobotSetup m_app;

        private TextBox m_txtVrcName;
        private TextBox m_txtTaskName;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the robot's VRC name and task name.
        /// </summary>
        /// <param name="app">the robot setup application</param>
        public CUiGalleTorVrcConnection(CApGalleTorRobotSetup app)
            : base("VRC Connection", null)
        {
            m_app = app;
            m_txtVrcName = AddRow("m_txtVrcName", "VRC name:", new TextBox());
            m_txtTaskName = AddRow("m_txtTaskName", "Task name:", new TextBox());
            AddButtons();
            m_txtVrcName.Text = m_app.Robot.VrcName;
            m_txtTaskName.Text = m_app.Robot.VrcTaskName;
        }

        #endregion

        #region Properties

        /// <summary>The robot's mechanism name in the virtual controller.</summary>
        public TextBox TxtVrcName
        {
            get { return m_txtVrcName; }
        }

        /// <summary>The virtual controller's task that runs the robot's program.</summary>
        public TextBox TxtTaskName
        {
            get { return m_txtTaskName; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// OK: sets the names on the robot.
        /// </summary>
        protected override bool ReadUi()
        {
            m_app.Robot.VrcName = m_txtVrcName.Text.Trim();
            m_app.Robot.VrcTaskName = m_txtTaskName.Text.Trim();
            return true;
        }

        #endregion
    }
}

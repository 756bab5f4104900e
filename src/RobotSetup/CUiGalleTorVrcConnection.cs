using System;
using System.Windows.Forms;
using TxEuOlpUtil;
using TxEuGalleTor.RobotSetup;

namespace TxEuGalleTor.ControllerVersions
{
    public class CUiGalleTorVrcConnection : CUiOlpUtilTxForm
    {
        private CApGalleTorRobotSetup m_app;

        // Only the constructor for now: the dialog is a later issue and its setup button stays disabled.
        public CUiGalleTorVrcConnection(CApGalleTorRobotSetup app)
        {
            m_app = app;
        }
    }
}

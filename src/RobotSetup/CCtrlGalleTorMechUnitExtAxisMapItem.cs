using System;
using System.Drawing;
using System.Windows.Forms;
using Tecnomatix.Engineering;
using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.RobotSetup
{
    /// <summary>
    /// One row of the external-axis mapping dialog: the name of a mechanical unit, the device of the study that
    /// carries it and, for each logical axis of the unit, the joint of that device that moves it.
    /// The control lays its fields out in code.
    /// </summary>
    public class CCtrlGalleTorMechUnitExtAxisMapItem : UserControl
    {
        #region Constants

        private const int C_INT_LABEL_WIDTH = 90;
        private const int C_INT_COMBO_WIDTH = 100;
        private const int C_INT_COMBO_STEP = 104;
        private const int C_INT_MARGIN = 2;
        private const int C_INT_HEIGHT = 40;

        #endregion

        #region Members

        private CApGalleTorRobot m_robot;
        private CApGalleTorMechanicalUnit m_mechUnit;
        private OlpUtilVoidDelegate m_changedCallback;
        private bool m_freezeCallbacks;

        private Label m_lblMechUnit;
        private ComboBox m_cbxDevice;
        private ComboBox[] m_cbxJoints = new ComboBox[0];

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: the unit's fields are created by Init.
        /// </summary>
        public CCtrlGalleTorMechUnitExtAxisMapItem()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The device selected for the mechanical unit; null if none.
        /// </summary>
        public ITxDevice SelectedDevice
        {
            get { return m_cbxDevice.SelectedItem as ITxDevice; }
        }

        /// <summary>
        /// The joints selected for the logical axes of the unit, in the order of its axes;
        /// null as long as an axis has no joint.
        /// </summary>
        public TxJoint[] SelectedJoints
        {
            get
            {
                TxJoint[] joints = new TxJoint[m_cbxJoints.Length];
                for (int i = 0; i < m_cbxJoints.Length; i++)
                {
                    joints[i] = m_cbxJoints[i].SelectedItem as TxJoint;
                    if (joints[i] == null)
                    {
                        return null;
                    }
                }
                return joints;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates the fields of a mechanical unit and shows its current mapping.
        /// </summary>
        /// <param name="robot">the robot the unit belongs to</param>
        /// <param name="mechUnit">the mechanical unit</param>
        /// <param name="nbColumns">number of selection columns of the dialog (the device and the largest number of
        /// axes of its units), so that all rows have the same width</param>
        /// <param name="changedCallback">called when the device or a joint selection changes</param>
        public void Init(CApGalleTorRobot robot, CApGalleTorMechanicalUnit mechUnit, int nbColumns, OlpUtilVoidDelegate changedCallback)
        {
            m_robot = robot;
            m_mechUnit = mechUnit;
            m_changedCallback = changedCallback;
            m_freezeCallbacks = true;

            m_lblMechUnit.Text = mechUnit.Name;

            // one joint combo per logical axis of the unit
            int nbAxes = (mechUnit.MechUnitAxis != null) ? mechUnit.MechUnitAxis.Length : 0;
            m_cbxJoints = new ComboBox[nbAxes];
            for (int i = 0; i < nbAxes; i++)
            {
                ComboBox cbx = new ComboBox();
                cbx.DropDownStyle = ComboBoxStyle.DropDownList;
                cbx.Name = string.Format("m_cbxJoint{0}", i);
                cbx.Location = new Point(C_INT_MARGIN + C_INT_LABEL_WIDTH + (i + 1) * C_INT_COMBO_STEP, C_INT_MARGIN + 8);
                cbx.Size = new Size(C_INT_COMBO_WIDTH, 21);
                cbx.TabIndex = i + 1;
                cbx.SelectedIndexChanged += new EventHandler(OnJointChangedCb);
                Controls.Add(cbx);
                m_cbxJoints[i] = cbx;
            }
            int columns = Math.Max(nbColumns, nbAxes + 1);
            Size = new Size(2 * C_INT_MARGIN + C_INT_LABEL_WIDTH + columns * C_INT_COMBO_STEP, C_INT_HEIGHT);

            // the devices of the study (the robot itself carries no mechanical unit)
            m_cbxDevice.Items.Clear();
            foreach (ITxObject obj in TxApplication.ActiveDocument.GetAllDevices())
            {
                ITxDevice device = obj as ITxDevice;
                if (device != null && device != (ITxDevice)m_robot.Robot)
                {
                    m_cbxDevice.Items.Add(device);
                }
            }

            // current mapping
            ITxDevice currentDevice = GetCurrentDevice();
            if (currentDevice != null && m_cbxDevice.Items.Contains(currentDevice))
            {
                m_cbxDevice.SelectedItem = currentDevice;
            }
            FillJointCombos();
            for (int i = 0; i < nbAxes; i++)
            {
                TxJoint joint = mechUnit.MechUnitAxis[i].Joint;
                if (joint != null && m_cbxJoints[i].Items.Contains(joint))
                {
                    m_cbxJoints[i].SelectedItem = joint;
                }
            }

            m_freezeCallbacks = false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The device the unit is mapped to: its device, else the device of one of its joints.
        /// </summary>
        private ITxDevice GetCurrentDevice()
        {
            COlpUtilDevice device = m_mechUnit.DeviceOrConveyor as COlpUtilDevice;
            if (device != null)
            {
                return device.TxDevice;
            }
            if (m_mechUnit.DeviceOrConveyor != null)
            {
                return m_mechUnit.DeviceOrConveyor.TxObject as ITxDevice;
            }
            if (m_mechUnit.MechUnitAxis != null)
            {
                foreach (CApGalleTorMechanicalUnit.tApGalleTorMechUnitAxis axis in m_mechUnit.MechUnitAxis)
                {
                    if (axis.Joint != null)
                    {
                        return COlpUtilMisc.GetDeviceFromJoint(axis.Joint);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Lists the joints of the selected device in each joint combo.
        /// </summary>
        private void FillJointCombos()
        {
            ITxDevice device = SelectedDevice;
            foreach (ComboBox cbx in m_cbxJoints)
            {
                cbx.Items.Clear();
                if (device == null)
                {
                    continue;
                }
                foreach (ITxObject obj in device.DrivingJoints)
                {
                    if (obj is TxJoint)
                    {
                        cbx.Items.Add(obj);
                    }
                }
            }
        }

        private void OnDeviceChangedCb(object sender, EventArgs e)
        {
            if (m_freezeCallbacks)
            {
                return;
            }
            FillJointCombos();
            NotifyChanged();
        }

        private void OnJointChangedCb(object sender, EventArgs e)
        {
            if (m_freezeCallbacks)
            {
                return;
            }
            NotifyChanged();
        }

        private void NotifyChanged()
        {
            if (m_changedCallback != null)
            {
                m_changedCallback();
            }
        }

        /// <summary>
        /// Creates the unit label and the device combo; the joint combos are created by Init.
        /// </summary>
        private void InitializeComponent()
        {
            m_lblMechUnit = new Label();
            m_cbxDevice = new ComboBox();
            SuspendLayout();
            // 
            // m_lblMechUnit
            // 
            m_lblMechUnit.Name = "m_lblMechUnit";
            m_lblMechUnit.Location = new Point(C_INT_MARGIN, C_INT_MARGIN + 11);
            m_lblMechUnit.Size = new Size(C_INT_LABEL_WIDTH - 4, 20);
            // 
            // m_cbxDevice
            // 
            m_cbxDevice.Name = "m_cbxDevice";
            m_cbxDevice.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cbxDevice.Location = new Point(C_INT_MARGIN + C_INT_LABEL_WIDTH, C_INT_MARGIN + 8);
            m_cbxDevice.Size = new Size(C_INT_COMBO_WIDTH, 21);
            m_cbxDevice.TabIndex = 0;
            m_cbxDevice.SelectedIndexChanged += new EventHandler(OnDeviceChangedCb);
            // 
            // CCtrlGalleTorMechUnitExtAxisMapItem
            // 
            Controls.Add(m_lblMechUnit);
            Controls.Add(m_cbxDevice);
            Name = "CCtrlGalleTorMechUnitExtAxisMapItem";
            Size = new Size(2 * C_INT_MARGIN + C_INT_LABEL_WIDTH + C_INT_COMBO_STEP, C_INT_HEIGHT);
            ResumeLayout(false);
        }

        #endregion
    }
}

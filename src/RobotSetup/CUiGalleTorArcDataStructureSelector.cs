using System;
using System.Windows.Forms;
using TxEuGalleTor.Common;
using TxEuGalleTor.RobotSetup;

namespace TxEuGalleTor.Parts
{
    /// <summary>
    /// Selects the arc data structure (the definition of seamdata, welddata and weavedata) the robot uses.
    /// The form lays its controls out in code.
    /// </summary>
    public class CUiGalleTorArcDataStructureSelector : CUiGalleTorDialog
    {
        #region Members

        private CApGalleTorRobotSetup m_app;

        private ComboBox m_cbxArcDataStructure;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: lists the robot's arc data structures and shows the selected one.
        /// </summary>
        /// <param name="app">the robot setup application</param>
        public CUiGalleTorArcDataStructureSelector(CApGalleTorRobotSetup app)
            : base("Arc Data Structure", null)
        {
            m_app = app;
            m_cbxArcDataStructure = AddRow("m_cbxArcDataStructure", "Arc data structure:", new ComboBox());
            m_cbxArcDataStructure.DropDownStyle = ComboBoxStyle.DropDownList;
            AddButtons();
            InitUi();
            m_cbxArcDataStructure.SelectedIndexChanged += new EventHandler(OnArcDataStructureChangedCb);
        }

        #endregion

        #region Properties

        /// <summary>The combo of the robot's arc data structures.</summary>
        public ComboBox CbxArcDataStructure
        {
            get { return m_cbxArcDataStructure; }
        }

        #endregion

        #region Private methods

        private void InitUi()
        {
            foreach (string structure in m_app.Robot.AvailableArcDataStructures)
            {
                m_cbxArcDataStructure.Items.Add(structure);
            }
            string selected = m_app.Robot.SelectedArcDataStructure;
            if (selected != null && m_cbxArcDataStructure.Items.Contains(selected))
            {
                m_cbxArcDataStructure.SelectedItem = selected;
            }
            OnArcDataStructureChangedCb(null, EventArgs.Empty);
        }

        private void OnArcDataStructureChangedCb(object sender, EventArgs e)
        {
            m_btnOk.Enabled = m_cbxArcDataStructure.SelectedItem != null;
        }

        /// <summary>
        /// OK: sets the selected structure on the robot.
        /// </summary>
        protected override bool ReadUi()
        {
            if (m_cbxArcDataStructure.SelectedItem == null)
            {
                return false;
            }
            m_app.Robot.SelectedArcDataStructure = m_cbxArcDataStructure.SelectedItem.ToString();
            return true;
        }

        #endregion
    }
}

/*
 * Shows a dialog that maps each mechanical unit of the application's robot to a device and to
 * device joints, one joint per logical axis. The constructor reads the unit count from the robot's
 * mechanical unit handler, then InitUi stacks one item control per unit in a scrolling panel and
 * sizes the form around them. Each item gets EnableDisableOkButton as a callback, which enables OK
 * only while every item built so far has a device and joints. OK rejects duplicate devices or
 * repeated joints, then writes the selections back into the handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Plu = TxEuOlpUtil;
using Abb = TxEuGalleTor;
using Tecnomatix.Engineering;


namespace TxEuGalleTor.RobotSetup
{
	public class CUiGalleTorMechUnitExtAxisMapSetup : Plu.CUiOlpUtilTxForm
	{
		#region  CONSTANTS
		/// <summary>
		/// Item tab indices start at this value, so item i gets tab index 4 + i.
		/// </summary>
		const int C_LAST_USED_TAB_INDEX = 4;

		const int  C_MECH_UNIT_ITEM_CTRL_LENGTH = 304;
		const int  C_MECH_UNIT_ITEM_CTRL_WIDTH  = 40;
		const int  C_DOWN_MAPPING_SETUP_DIALOG_SIZE = 80 + 10;
		const int  C_MECH_UNIT_ITEM_CTRL_INIT_X = 2;
		const int  C_MECH_UNIT_ITEM_CTRL_INIT_Y = 2;
		/// <summary>
		/// Vertical distance between items: the 40-pixel item height plus 4 pixels of gap, so item
		/// i sits at y = 2 + 44 * i.
		/// </summary>
		const int  C_MECH_UNIT_ITEM_CTRL_STEP   = 44;
		const int  C_SCROLL_SIZE = 16;
		#endregion

		#region  MEMBERS
		CApGalleTorRobotSetup  m_app;
		CCtrlGalleTorMechUnitExtAxisMapItem[]  m_ctrlMechUnits;
		int m_mechUnitNb;
		/// <summary>
		/// Number of item controls created so far, which bounds the scan in EnableDisableOkButton.
		/// </summary>
		int m_currCtrlNb;
		Abb.Common.CApGalleTorMechanicalUnitHandler  m_mechUnitHandler =  null;
		#endregion

        private System.Windows.Forms.Panel m_casePanel;
		private Button m_btnOk;
		private Button m_btnCancel;

		private Container components = null;
        #region  BUILDER - INIT - DISPOSE
        public CUiGalleTorMechUnitExtAxisMapSetup(CApGalleTorRobotSetup  app)
		{
			InitializeComponent();
			
			m_app = app;

			m_mechUnitHandler = m_app.Robot.MechanicalUnitHandler;
			m_mechUnitNb  = m_mechUnitHandler.MechanicalUnitsCount;
			// InitUi overwrites this value per item; with zero units it stays 0, the OK check
			// scans nothing, and OK stays enabled.
			if (m_mechUnitNb > 0) m_currCtrlNb = 1;

			InitUi();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
        #endregion

		#region INIT UI
		private void InitializeComponent() 
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorMechUnitExtAxisMapSetup));
			this.m_btnOk = new System.Windows.Forms.Button();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_casePanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// m_btnOk
			// 
			resources.ApplyResources(this.m_btnOk, "m_btnOk");
			this.m_btnOk.Name = "m_btnOk";
			this.m_btnOk.Click += new System.EventHandler(this.OkClickCb);
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Click += new System.EventHandler(this.CloseClickCb);
			// 
			// m_casePanel
			// 
			resources.ApplyResources(this.m_casePanel, "m_casePanel");
			this.m_casePanel.Name = "m_casePanel";
			// 
			// CUiGalleTorMechUnitExtAxisMapSetup
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_casePanel);
			this.Controls.Add(this.m_btnOk);
			this.Controls.Add(this.m_btnCancel);
			this.Name = "CUiGalleTorMechUnitExtAxisMapSetup";
			this.ResumeLayout(false);
		}

		private void InitUi()
		{
			// get the maximum number of axis in mechanical units
			// so maximum number of items to be generate to select device joint
			int  maxMechUnitAxisNb = 0;
			int  nbMechUnitAxis = maxMechUnitAxisNb;
			for (int  i = 0;  i < m_mechUnitNb;  ++i)
			{
				// Tracks the largest axis count over all units, so every item is given the same
				// number of joint selectors.
				nbMechUnitAxis = m_mechUnitHandler.MechanicalUnits[i].MechUnitAxis.Length;
				if (nbMechUnitAxis > maxMechUnitAxisNb)
				{
					maxMechUnitAxisNb = nbMechUnitAxis;
				}
			}

			m_ctrlMechUnits = new CCtrlGalleTorMechUnitExtAxisMapItem[m_mechUnitNb];

			int posCtrlY = C_MECH_UNIT_ITEM_CTRL_INIT_Y;
			int maxCtrlSize = 0;
			for (int i = 0; i < m_mechUnitNb; ++i)
			{
				m_ctrlMechUnits[i] = new CCtrlGalleTorMechUnitExtAxisMapItem();
				// Set before Init so that a callback fired while this item initialises scans only
				// items 0 to i, which already exist.
				m_currCtrlNb = i + 1;
				this.m_casePanel.Controls.Add(m_ctrlMechUnits[i]);

				m_ctrlMechUnits[i].ImeMode = System.Windows.Forms.ImeMode.NoControl; 
				if (i > 0)		posCtrlY += C_MECH_UNIT_ITEM_CTRL_STEP;
				m_ctrlMechUnits[i].Location = new System.Drawing.Point(C_MECH_UNIT_ITEM_CTRL_INIT_X, posCtrlY);
				m_ctrlMechUnits[i].Name = string.Format("m_ctrlMechUnit{0}", i);
				m_ctrlMechUnits[i].TabIndex = C_LAST_USED_TAB_INDEX + i;
				m_ctrlMechUnits[i].Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					 | System.Windows.Forms.AnchorStyles.Right);

				Abb.Common.CApGalleTorMechanicalUnit corMechUnit = m_mechUnitHandler.MechanicalUnits[i];
				// Each item gets one more selector than the largest axis count, and the callback
				// that keeps the OK button in step with its selections.
				m_ctrlMechUnits[i].Init(m_app.Robot, corMechUnit, maxMechUnitAxisNb + 1, new Plu.OlpUtilVoidDelegate(this.EnableDisableOkButton));
				if (m_ctrlMechUnits[i].Size.Width > maxCtrlSize)
				{
					maxCtrlSize = m_ctrlMechUnits[i].Size.Width;
				}
			}

			// Form width leaves room for the widest item, a vertical scroll bar and a 20-pixel
			// margin.
			this.Size     = new System.Drawing.Size(maxCtrlSize + C_SCROLL_SIZE + 20,
													m_casePanel.Size.Height + C_DOWN_MAPPING_SETUP_DIALOG_SIZE); 
			// set size => for scroll bar if necessary
			this.m_casePanel.Size = new System.Drawing.Size(maxCtrlSize + C_SCROLL_SIZE, 
														posCtrlY + C_MECH_UNIT_ITEM_CTRL_STEP + C_SCROLL_SIZE); 
			// The minimum size keeps the whole panel and the 80-pixel button strip below it
			// visible.
			this.MinimumSize = new System.Drawing.Size(this.m_casePanel.Size.Width, this.m_casePanel.Size.Height + 80);
			this.Refresh();

			EnableDisableOkButton();
		}
		#endregion

		#region  CB PERSO
		private void EnableDisableOkButton()
		{
			bool  IsDeviceNotDefined = false;
			// OK is disabled if any built item lacks a device or a joint array; with two items
			// where the second has no device, the flag becomes true.
			for (int k = 0; k < m_currCtrlNb; ++k)
			{
				if (m_ctrlMechUnits[k].SelectedDevice == null)			IsDeviceNotDefined = true;
				if (m_ctrlMechUnits[k].SelectedJoints == null)			IsDeviceNotDefined = true;
			}
			m_btnOk.Enabled = ! IsDeviceNotDefined;
		}

		/// <summary>
		/// Reports the first problem found and returns true. Devices and joints are compared with
		/// ==, so equal means the same reference.
		/// </summary>
		private bool IsNotValidated()
		{
			// verif of items check, devices, logical axis mapping etc...
			for (int i = 0; i < m_mechUnitNb; i++)
			{
				// verify if each device is not several times on dialog
				if (m_mechUnitNb > 1)
				{
					ITxDevice device = m_ctrlMechUnits[i].SelectedDevice;
					for (int j = i + 1; j < m_mechUnitNb; j++)
					{
						if(device == m_ctrlMechUnits[j].SelectedDevice)
						{
							m_app.ReportInternalError("Each devices can't be selected for more than one mechanical unit");
							return true;
						}
					}
				}

				// verify if each joint has not been selected several times for logical axis mapping
				if (m_ctrlMechUnits[i].SelectedJoints.Length > 1)
				{
					for (int j = 0; j < m_ctrlMechUnits[i].SelectedJoints.Length; j++)
					{
						TxJoint joint = m_ctrlMechUnits[i].SelectedJoints[j];
						for (int k = j + 1; k < m_ctrlMechUnits[i].SelectedJoints.Length; k++)
						{
							if(joint == m_ctrlMechUnits[i].SelectedJoints[k])
							{
								m_app.ReportInternalError("2 identical joints can't be selected for logical axis of mechanical unit");
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Closes with an OK result but writes nothing back to the handler.
		/// </summary>
		private void CloseClickCb(System.Object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		private void OkClickCb(System.Object sender, System.EventArgs e)
		{
			// verify if each device is not several times on dialog
			if (IsNotValidated())		return;

			// ok so update mechanical handler of application 
			for (int i = 0; i < m_mechUnitNb; i++)
			{
				// Item i is paired with MechanicalUnits[i], which holds because InitUi built each
				// item from the unit at the same index.
				m_mechUnitHandler.SetMechanicalUnitDevice(m_mechUnitHandler.MechanicalUnits[i].Name, m_ctrlMechUnits[i].SelectedDevice);
				// Joint j is mapped to the unit's axis j, so the joint array is expected to be no
				// longer than the unit's axis list.
				for (int j = 0; j < m_ctrlMechUnits[i].SelectedJoints.Length; j++)
				{
					m_mechUnitHandler.SetMechanicalUnitDeviceJoint(m_mechUnitHandler.MechanicalUnits[i].Name, 
						m_mechUnitHandler.MechanicalUnits[i].MechUnitAxis[j].LogicalAxisNumber, 
						m_ctrlMechUnits[i].SelectedJoints[j]);
				}
			}

			// set dialog result
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		#endregion
	}
}

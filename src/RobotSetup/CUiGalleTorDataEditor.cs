/*
 * Base form for the robot data editors. It keeps the application layer and the storage-type flag
 * that subclass constructors pass in, and it exposes the robot through App. Each constructor with
 * arguments calls the virtual InitializeComponent, so a subclass override builds its controls
 * first. CComboDataItem lets a combo list a data object by its decorated name while still giving
 * access to the object and its plain name.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Tecnomatix.Engineering;
using TxEuGalleTor.Common;
using TxEuGalleTor.OlpEditor;
using TxEuOlpUtil;


namespace TxEuGalleTor.RobotSetup
{

	public class CUiGalleTorDataEditor : CUiOlpUtilTxForm
	{
		protected TxEuOlpUtil.COlpUtilApplicationLayer m_app;
		protected bool m_editStorageType;
		protected System.ComponentModel.Container components;
		
		public CUiGalleTorDataEditor()
		{
		}

		public CUiGalleTorDataEditor(CApGalleTorRobotSetup app, bool editStorageType)
		{
			InitializeComponent();

			m_app = app;
			m_editStorageType = editStorageType;
        }

		public CUiGalleTorDataEditor(CApGalleTorOlpEditor app, bool editStorageType)
		{
			InitializeComponent();
			m_app = app;
			m_editStorageType = editStorageType;

		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			
			base.Dispose( disposing );
		}

		/// <summary>
		/// Virtual so a subclass can reach the robot another way; by default it is read through
		/// App.
		/// </summary>
		protected virtual CApGalleTorRobot Robot
		{
			get
			{
				return this.App.Robot;
			}
		}

		protected virtual CApGalleTorRobotSetup App
		{
			get
			{
				// The as-cast yields null when m_app is not a CApGalleTorRobotSetup.
				return m_app as CApGalleTorRobotSetup;
			}
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		protected virtual void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorDataEditor));
			this.SuspendLayout();
			// 
			// CUiGalleTorDataEditor
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "CUiGalleTorDataEditor";
			this.ResumeLayout(false);

		}
		#endregion

		protected void CloseClickCb(object sender, System.EventArgs e)
		{
			this.Close();
		}

		protected class CComboDataItem
		{
			private CApGalleTorData m_data;

			public CComboDataItem(CApGalleTorData data)
			{
				m_data = data;
			}

			public CApGalleTorData Data
			{
				get
				{
					return m_data;
				}
			}

			public string DataName
			{
				get
				{
					return m_data.Name;
				}
			}

			public override string ToString()
			{
				return m_data.DecoratedName;
			}

		}
	}
}

using System.ComponentModel;

using TxEuGalleTor.Common;
using TxEuOlpUtil;



namespace TxEuGalleTor.TeachPendant
{
	public abstract class CCtrlGalleTorMotionParametersEditor : CCtrlOlpUtilMotionParametersEditor
	{
		#region C'tor

		public CCtrlGalleTorMotionParametersEditor()
			:base()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		private CApGalleTorTeachPendant App
		{
			get { return m_app as CApGalleTorTeachPendant; }
		}

        /// <summary>
        /// Null when the edited motion object does not implement this interface.
        /// </summary>
        private IApGalleTorMotionParametrizableObjectWithCommands CurrEditedObj
		{
            get { return CurrEditedData.MotionObject as IApGalleTorMotionParametrizableObjectWithCommands; }
		}

		#endregion

		#region Implementation

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed parts are released only on explicit disposal, not from the finalizer.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CCtrlGalleTorMotionParametersEditor
			// 
			this.Name = "CCtrlGalleTorMotionParametersEditor";
			this.ResumeLayout(false);

		}

		#endregion

		#endregion
	}
}

// Stand-in for the host's OLP framework (TxEuOlpUtil): the application layers of the robot setup and the OLP editor.
using System;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	/// <summary>The application layer of the robot setup: the package creates its main form, the host shows it.</summary>
	public abstract class COlpUtilRobotSetup : COlpUtilApplicationLayer
	{
		protected System.Windows.Forms.Form m_mainForm;
		private readonly bool m_bInvokedFromTeachPendant;

		protected COlpUtilRobotSetup(EnumOlpUtilSimulationEngine engine, bool bInvokedFromTeachPendant) : base(engine)
		{
			m_bInvokedFromTeachPendant = bInvokedFromTeachPendant;
		}

		/// <summary>The setup's main form, which the host shows.</summary>
		public System.Windows.Forms.Form MainForm { get { return m_mainForm; } }

		/// <summary>The setup was opened from the teach pendant (not from the host's robot menu).</summary>
		public bool IsInvokedFromTeachPendant { get { return m_bInvokedFromTeachPendant; } }
	}

	public abstract class COlpUtilOlpEditor : COlpUtilApplicationLayer
	{
		/// <summary>The operation being edited.</summary>
		protected COlpUtilRoboticOperation m_path;

		protected COlpUtilOlpEditor(EnumOlpUtilSimulationEngine engine) : base(engine) { }
		/// <summary>Names of the path parameters that set the fly-by of a location (for the Path Editor's Save As Code).</summary>
		public virtual string[] GetFlybyParametersNames() { return new string[0]; }
		/// <summary>Values of those parameters that make a location a full arrival (no fly-by).</summary>
		public virtual string[] GetFullArrivalFlyByParametersValues() { return new string[0]; }
	}
}

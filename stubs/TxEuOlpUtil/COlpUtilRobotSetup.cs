// Stand-in for the host's OLP framework (TxEuOlpUtil): the application layer of the robot setup.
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
}

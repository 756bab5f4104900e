// Stand-in for the host's OLP framework (TxEuOlpUtil): the dialogs that ask the user how to solve a mismatch
// between the study (host) and the robot controller's cell (RCS): move the host objects or change the RCS frames.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TxEuOlpUtil
{
	public class CUiOlpUtilCellMadaMismatchSolver : Form
	{
		public enum EnumOlpUtilMismatchSolverChoice { None = 0, HostShouldMove = 1, RrsShouldMove = 2 }

		private readonly RadioButton m_rbnHost = new RadioButton();
		private readonly RadioButton m_rbnRrs = new RadioButton();

		public CUiOlpUtilCellMadaMismatchSolver(COlpUtilApplicationLayer app, string message, bool rrsChoiceAvailable)
		{
			Text = "Cell mismatch";
			ClientSize = new Size(420, 170);
			Label lbl = new Label { Text = message, Location = new Point(10, 10), Size = new Size(400, 40) };
			m_rbnHost.Text = "Move the study's objects";
			m_rbnHost.Location = new Point(10, 55); m_rbnHost.Size = new Size(400, 22); m_rbnHost.Checked = true;
			m_rbnRrs.Text = "Change the controller's cell frames";
			m_rbnRrs.Location = new Point(10, 80); m_rbnRrs.Size = new Size(400, 22); m_rbnRrs.Enabled = rrsChoiceAvailable;
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(240, 130) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(330, 130) };
			Controls.AddRange(new Control[] { lbl, m_rbnHost, m_rbnRrs, ok, cancel });
			AcceptButton = ok; CancelButton = cancel;
		}

		public EnumOlpUtilMismatchSolverChoice Choice
		{
			get
			{
				if (m_rbnHost.Checked) return EnumOlpUtilMismatchSolverChoice.HostShouldMove;
				if (m_rbnRrs.Checked) return EnumOlpUtilMismatchSolverChoice.RrsShouldMove;
				return EnumOlpUtilMismatchSolverChoice.None;
			}
		}
	}

	public class CUiOlpUtilRobotOrientationOnRailMismatchSolver : CUiOlpUtilCellMadaMismatchSolver
	{
		public CUiOlpUtilRobotOrientationOnRailMismatchSolver(COlpUtilApplicationLayer app, bool rrsChoiceAvailable)
			: base(app, "The robot's orientation on its rail differs from the controller's.", rrsChoiceAvailable) { }
	}

	public class CUiOlpUtilConveyorOrientationMismatchSolver : CUiOlpUtilCellMadaMismatchSolver
	{
		public CUiOlpUtilConveyorOrientationMismatchSolver(COlpUtilApplicationLayer app)
			: base(app, "The conveyor's orientation differs from the controller's.", true) { }
	}
}

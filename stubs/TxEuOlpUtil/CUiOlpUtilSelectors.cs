// Stand-in for the host's OLP framework (TxEuOlpUtil): its small picker dialogs (a location typed in, a gun or a
// gripper of the study), plain WinForms laid out in code.
using System;
using System.Drawing;
using System.Windows.Forms;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	/// <summary>
	/// A location typed in as X Y Z (mm) and RX RY RZ (degrees, fixed-axis X then Y then Z); OK keeps it in
	/// SelectedAbsoluteLocation and calls the delegate.
	/// </summary>
	public class CUiOlpUtilTxTransformationSelector : CUiOlpUtilTxForm
	{
		private static readonly string[] C_FIELDS = { "X", "Y", "Z", "RX", "RY", "RZ" };
		private readonly NumericUpDown[] m_fields = new NumericUpDown[6];
		private readonly OlpUtilVoidDelegate m_selected;
		private TxTransformation m_location;

		public CUiOlpUtilTxTransformationSelector(string title, TxTransformation location, OlpUtilVoidDelegate selected)
		{
			m_selected = selected;
			m_location = location == null ? new TxTransformation() : new TxTransformation(location);
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(230, 6 * 28 + 48);

			TxVector t = m_location.Translation, r = m_location.RotationRPY_XYZ;
			double[] values = { t.X, t.Y, t.Z, Deg(r.X), Deg(r.Y), Deg(r.Z) };
			for (int i = 0; i < 6; i++)
			{
				Controls.Add(new Label { Text = C_FIELDS[i], Location = new Point(12, 14 + 28 * i), AutoSize = true });
				NumericUpDown n = new NumericUpDown
				{
					Name = "m_num" + C_FIELDS[i],
					Location = new Point(60, 10 + 28 * i),
					Width = 155,
					DecimalPlaces = i < 3 ? 2 : 3,
					Minimum = i < 3 ? -1000000 : -360,
					Maximum = i < 3 ? 1000000 : 360,
				};
				n.Value = (decimal)Math.Max((double)n.Minimum, Math.Min((double)n.Maximum, values[i]));
				m_fields[i] = n;
				Controls.Add(n);
			}
			Button ok = new Button { Name = "m_btnOk", Text = "OK", Location = new Point(60, 6 * 28 + 14), Width = 75 };
			Button cancel = new Button { Name = "m_btnCancel", Text = "Cancel", Location = new Point(140, 6 * 28 + 14), Width = 75, DialogResult = DialogResult.Cancel };
			ok.Click += OnOkClick;
			cancel.Click += (s, e) => Close();
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The location the user confirmed (until then, the one given).</summary>
		public TxTransformation SelectedAbsoluteLocation { get { return new TxTransformation(m_location); } }

		private void OnOkClick(object sender, EventArgs e)
		{
			double[] v = new double[6];
			for (int i = 0; i < 6; i++) v[i] = (double)m_fields[i].Value;
			m_location = new TxTransformation(new TxVector(v[0], v[1], v[2]), new TxVector(Rad(v[3]), Rad(v[4]), Rad(v[5])), TxTransformation.TxRotationType.RPY_XYZ);
			DialogResult = DialogResult.OK;
			if (m_selected != null) m_selected();
			Close();
		}

		private static double Deg(double rad) { return rad * 180.0 / Math.PI; }
		private static double Rad(double deg) { return deg * Math.PI / 180.0; }
	}

	/// <summary>
	/// A modeless list of the study's devices of one kind; choosing one (double click, Enter or Select) keeps it
	/// and calls the delegate.
	/// </summary>
	public abstract class CUiOlpUtilDeviceSelector<T> : CUiOlpUtilTxForm where T : class, ITxDevice
	{
		private readonly ListBox m_list;
		private readonly OlpUtilVoidDelegate m_selected;

		protected CUiOlpUtilDeviceSelector(COlpUtilApplicationLayer app, string title, T current, OlpUtilVoidDelegate selected)
		{
			m_selected = selected;
			Selected = current;
			Text = title;
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			ClientSize = new Size(240, 260);

			m_list = new ListBox { Name = "m_lstDevices", Dock = DockStyle.Fill, DisplayMember = "Name", IntegralHeight = false };
			foreach (ITxObject o in TxApplication.ActiveDocument.Objects)
				if (o is T) m_list.Items.Add(o);
			if (current != null) m_list.SelectedItem = current;
			m_list.DoubleClick += (s, e) => Choose();
			m_list.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Choose(); };

			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
			Button close = new Button { Name = "m_btnClose", Text = "Close" };
			Button select = new Button { Name = "m_btnSelect", Text = "Select" };
			close.Click += (s, e) => Close();
			select.Click += (s, e) => Choose();
			buttons.Controls.Add(close);
			buttons.Controls.Add(select);
			Controls.Add(m_list);
			Controls.Add(buttons);
		}

		/// <summary>The device chosen last (until then, the one given).</summary>
		protected T Selected { get; private set; }

		private void Choose()
		{
			T device = m_list.SelectedItem as T;
			if (device == null) return;
			Selected = device;
			if (m_selected != null) m_selected();
		}
	}

	/// <summary>Picks a gun of the study.</summary>
	public class CUiOlpUtilGunSelector : CUiOlpUtilDeviceSelector<ITxGun>
	{
		public CUiOlpUtilGunSelector(COlpUtilApplicationLayer app, string title, ITxGun current, OlpUtilVoidDelegate selected)
			: base(app, title, current, selected) { }

		public ITxGun Gun { get { return Selected; } }
	}

	/// <summary>Picks a gripper of the study.</summary>
	public class CUiOlpUtilGripperSelector : CUiOlpUtilDeviceSelector<ITxGripper>
	{
		public CUiOlpUtilGripperSelector(COlpUtilApplicationLayer app, string title, ITxGripper current, OlpUtilVoidDelegate selected)
			: base(app, title, current, selected) { }

		public ITxGripper Gripper { get { return Selected; } }
	}
}

// Stand-in for the host's Path Editor (Process Simulate) with the OLP framework's parameter columns (TxEuOlpUtil):
// a grid of the operations and their locations, one column per parameter of the package's OLP editor, and the
// framework's small value dialogs (an integer or a number typed in). Plain WinForms laid out in code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	/// <summary>
	/// The Path Editor: one row per operation and per location (the row's Tag is its object), one column per
	/// parameter (the column's Name is its header). Each cell shows the back end's representation; a cell with
	/// choices is a combo, a cell with a range takes a number in it, a cell that doesn't apply is read-only. An edit
	/// goes to the back end's OnComplexValueChanged (an emptied cell as null), then the row is shown again.
	/// </summary>
	public class CUiOlpUtilPathEditor : CUiOlpUtilTxForm
	{
		public const string C_STR_LOCATION = "Location";
		public const string C_STR_PROCESS = "Process";
		public const string C_STR_GUN_STATE = "Gun State";
		public const string C_STR_POSE_TARGET = "Pose Target";
		public const string C_STR_TRIGGER_FMT = "Trigger {0}";
		private static readonly CultureInfo C = CultureInfo.InvariantCulture;

		private readonly COlpUtilOlpEditor m_app;
		private readonly COlpUtilMotionParametersEditor m_motionEditor;
		private readonly COlpUtilProcessParametersEditor m_processEditor;
		private readonly DataGridView m_grid;
		private readonly CheckBox m_chbJumpToLoc;
		private bool m_bFilling;

		public CUiOlpUtilPathEditor(COlpUtilOlpEditor app, TxObjectList operations)
		{
			m_app = app;
			m_motionEditor = app.CreateMotionParametersEditor();
			m_processEditor = app.CreateProcessParametersEditor();
			Text = "Path Editor";
			ClientSize = new Size(1100, 420);

			m_grid = new DataGridView
			{
				Name = "m_grid", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
				RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.CellSelect, EditMode = DataGridViewEditMode.EditOnEnter,
				AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
			};
			m_chbJumpToLoc = new CheckBox { Name = "m_chbJumpToLoc", Text = "Jump to location", Dock = DockStyle.Top, Checked = app.JumpToLocChecked };
			m_chbJumpToLoc.CheckedChanged += (s, e) => m_app.JumpToLocChecked = m_chbJumpToLoc.Checked;
			Button close = new Button { Name = "m_btnClose", Text = "Close", Dock = DockStyle.Bottom };
			close.Click += (s, e) => Close();
			Controls.Add(m_grid);
			Controls.Add(m_chbJumpToLoc);
			Controls.Add(close);

			List<object> rows = new List<object>();
			foreach (ITxObject o in operations)
			{
				if (!m_app.LoadOperations(new TxObjectList { o })) continue;
				rows.Add(m_app.Path);
				rows.AddRange(m_app.Path.Locations.Cast<object>());
			}
			int nTriggers = rows.OfType<COlpUtilLocation>().Select(l => l.NumRoboticTriggers).DefaultIfEmpty(0).Max();
			List<string> headers = new List<string> { C_STR_LOCATION, C_STR_PROCESS, C_STR_GUN_STATE, C_STR_POSE_TARGET };
			headers.AddRange(m_app.MotionParametersColumns);
			headers.AddRange(m_app.ProcessParametersColumns);
			for (int i = 1; i <= nTriggers; i++) headers.Add(string.Format(C_STR_TRIGGER_FMT, i));
			foreach (string h in headers)
				m_grid.Columns.Add(new DataGridViewTextBoxColumn { Name = h, HeaderText = h, SortMode = DataGridViewColumnSortMode.NotSortable });
			foreach (object o in rows)
			{
				DataGridViewRow row = m_grid.Rows[m_grid.Rows.Add()];
				row.Tag = o;
				FillRow(row);
			}

			m_grid.CurrentCellDirtyStateChanged += (s, e) =>
			{
				if (m_grid.CurrentCell is DataGridViewComboBoxCell && m_grid.IsCurrentCellDirty) m_grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
			};
			m_grid.CellValueChanged += OnCellValueChanged;
			m_grid.DataError += (s, e) => e.ThrowException = false;
			COlpUtilLocation.PathEditorRefreshRequested += OnRefreshRequested;
		}

		/// <summary>The grid: the model of the Path Editor (rows tagged with their objects, columns named by their headers).</summary>
		public DataGridView Grid { get { return m_grid; } }

		/// <summary>The row of a location or an operation, by its name cell; null if none.</summary>
		public DataGridViewRow FindRow(string sName)
		{
			return m_grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => sName.Equals(r.Cells[C_STR_LOCATION].Value));
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			COlpUtilLocation.PathEditorRefreshRequested -= OnRefreshRequested;
			base.OnFormClosed(e);
		}

		private void OnRefreshRequested(COlpUtilLocation loc)
		{
			foreach (DataGridViewRow row in m_grid.Rows)
				if (loc.Equals(row.Tag)) FillRow(row);
		}

		private void SetRowObject(DataGridViewRow row)
		{
			m_motionEditor.MotionObject = row.Tag as IOlpUtilMotionParametrizableObjectWithCommands;
			m_processEditor.MotionObject = row.Tag as IOlpUtilMotionParametrizableObjectWithCommands;
		}

		private COlpUtilParametersEditor EditorOf(string sHeader)
		{
			return m_app.MotionParametersColumns.Contains(sHeader) ? (COlpUtilParametersEditor)m_motionEditor
				: m_app.ProcessParametersColumns.Contains(sHeader) ? m_processEditor : null;
		}

		private static int TriggerNumber(string sHeader)
		{
			int n;
			return sHeader.StartsWith("Trigger ") && int.TryParse(sHeader.Substring(8), out n) ? n : 0;
		}

		/// <summary>Shows the row's cells as the back ends represent them.</summary>
		private void FillRow(DataGridViewRow row)
		{
			m_bFilling = true;
			try
			{
				SetRowObject(row);
				foreach (DataGridViewColumn col in m_grid.Columns)
				{
					string h = col.Name, text = null;
					string[] items = null;
					double min = 0, max = 0;
					COlpUtilParametersEditor editor = EditorOf(h);
					if (h == C_STR_LOCATION) text = row.Tag is COlpUtilRoboticOperation ? ((COlpUtilRoboticOperation)row.Tag).Name : m_motionEditor.GetLocNameRepresentation();
					else if (h == C_STR_PROCESS) text = m_processEditor.GetProcessRepresentation();
					else if (h == C_STR_GUN_STATE) text = m_processEditor.GetGunStateRepresentation();
					else if (h == C_STR_POSE_TARGET) text = m_motionEditor.GetPoseTargetRepresentation();
					else if (TriggerNumber(h) > 0) items = m_processEditor.GetTriggerComplexComboItems(TriggerNumber(h));
					else if (editor != null)
					{
						text = editor.GetComplexRepresentation(h);
						items = editor.GetComplexComboItems(h);
						min = editor.GetComplexMinRange(h);
						max = editor.GetComplexMaxRange(h);
					}
					bool bApplies = text != COlpUtilParametersEditor.C_STR_NOT_APPLICABLE;
					bool bCombo = bApplies && items != null && items.Length > 0;
					DataGridViewCell cell = row.Cells[col.Index];
					if (bCombo != cell is DataGridViewComboBoxCell)
					{
						cell = bCombo ? new DataGridViewComboBoxCell { FlatStyle = FlatStyle.Flat } : (DataGridViewCell)new DataGridViewTextBoxCell();
						row.Cells[col.Index] = cell;
					}
					if (bCombo)
					{
						DataGridViewComboBoxCell combo = (DataGridViewComboBoxCell)cell;
						combo.Items.Clear();
						combo.Items.AddRange(items.Distinct().Cast<object>().ToArray());
						if (text != null && !combo.Items.Contains(text)) combo.Items.Insert(0, text);
					}
					cell.Tag = new CCellState { Text = text, Range = min < max ? new[] { min, max } : null };
					cell.Value = text;
					cell.ReadOnly = !bApplies || editor == null && !(cell is DataGridViewComboBoxCell);
				}
			}
			finally
			{
				m_bFilling = false;
			}
		}

		/// <summary>Applies an edited cell through its back end, then shows the row again.</summary>
		private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (m_bFilling || e.RowIndex < 0 || e.ColumnIndex < 0) return;
			DataGridViewRow row = m_grid.Rows[e.RowIndex];
			DataGridViewCell cell = row.Cells[e.ColumnIndex];
			string h = m_grid.Columns[e.ColumnIndex].Name;
			string value = cell.Value as string;
			if (value != null && value.Trim().Length == 0) value = null;
			CCellState state = (CCellState)cell.Tag;
			DataGridViewComboBoxCell combo = cell as DataGridViewComboBoxCell;
			double[] range = state.Range;
			double d;
			SetRowObject(row);
			if (value == (string.IsNullOrWhiteSpace(state.Text) ? null : state.Text) || combo != null && !combo.Items.Contains(value ?? ""))
			{
				// unchanged, or not one of the choices: shown again as it was
			}
			else if (TriggerNumber(h) > 0)
			{
				if (value != null) m_processEditor.PaintTriggerValueChanged(m_processEditor.GetTrigger(TriggerNumber(h)), value);
			}
			else if (range == null || value == null
				|| double.TryParse(value, NumberStyles.Float, C, out d) && d >= range[0] && d <= range[1])
			{
				COlpUtilParametersEditor editor = EditorOf(h);
				if (editor != null) editor.OnComplexValueChanged(h, value);
			}
			if (IsHandleCreated && m_grid.IsCurrentCellInEditMode) BeginInvoke(new Action(() => { m_grid.EndEdit(); FillRow(row); }));
			else FillRow(row);
		}
	}

	/// <summary>What a cell of the Path Editor shows: its representation and the range of a numeric cell.</summary>
	internal class CCellState
	{
		public string Text;
		public double[] Range;
	}

	/// <summary>A value typed in a numeric field; OK keeps it, Cancel keeps the value given.</summary>
	public abstract class CUiOlpUtilValueSelector : CUiOlpUtilTxForm
	{
		protected readonly NumericUpDown m_numValue;
		private readonly decimal m_initial;
		private bool m_bConfirmed;

		protected CUiOlpUtilValueSelector(string title, string label, decimal value)
		{
			m_initial = value;
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(250, 80);
			Controls.Add(new Label { Text = label, Location = new Point(12, 14), AutoSize = true });
			m_numValue = new NumericUpDown { Name = "m_numValue", Location = new Point(110, 10), Width = 125, Minimum = decimal.MinValue, Maximum = decimal.MaxValue, Value = value };
			Button ok = new Button { Name = "m_btnOk", Text = "OK", Location = new Point(80, 45), Width = 75 };
			Button cancel = new Button { Name = "m_btnCancel", Text = "Cancel", Location = new Point(160, 45), Width = 75, DialogResult = DialogResult.Cancel };
			ok.Click += (s, e) => { m_bConfirmed = true; DialogResult = DialogResult.OK; Close(); };
			Controls.Add(m_numValue);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		protected decimal SelectedValue { get { return m_bConfirmed ? m_numValue.Value : m_initial; } }
	}

	/// <summary>An integer between Min and Max typed in.</summary>
	public class CUiOlpUtilIntValueSelector : CUiOlpUtilValueSelector
	{
		public CUiOlpUtilIntValueSelector(string title, string label, int value) : base(title, label, value) { }
		public int Min { get { return (int)m_numValue.Minimum; } set { m_numValue.Minimum = value; } }
		public int Max { get { return (int)m_numValue.Maximum; } set { m_numValue.Maximum = value; } }
		/// <summary>The value confirmed with OK (else the value given).</summary>
		public int Value { get { return (int)SelectedValue; } }
	}

	/// <summary>A number typed in.</summary>
	public class CUiOlpUtilDoubleValueSelector : CUiOlpUtilValueSelector
	{
		public CUiOlpUtilDoubleValueSelector(string title, string label, double value) : base(title, label, (decimal)value) { }
		public int DecimalPlaces { get { return m_numValue.DecimalPlaces; } set { m_numValue.DecimalPlaces = value; } }
		/// <summary>The value confirmed with OK (else the value given).</summary>
		public double Value { get { return (double)SelectedValue; } }
	}
}

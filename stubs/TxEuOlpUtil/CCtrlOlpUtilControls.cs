// Stand-in for the host's OLP framework (TxEuOlpUtil): its controls, plain WinForms.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace TxEuOlpUtil
{
	/// <summary>A numeric field; a value outside Minimum..Maximum is brought to the nearest bound.</summary>
	public class CCtrlOlpUtilNumericUpDown : NumericUpDown
	{
		/// <summary>The value; a number the user typed counts once read, as when the field is left.</summary>
		public new decimal Value
		{
			get { if (UserEdit) ValidateEditText(); return base.Value; }
			set { base.Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
		}
	}

	/// <summary>Called with the parameter's name and its new text after the user edits a string or enum parameter.</summary>
	public delegate void OlpUtilParametersEditorStringValueChangedDelegate(string param, string val);
	/// <summary>Called with the parameter's name and its new value after the user edits a double parameter.</summary>
	public delegate void OlpUtilParametersEditorDoubleValueChangedDelegate(string param, double val);
	/// <summary>Called with the parameter's name and its new value after the user edits an int parameter.</summary>
	public delegate void OlpUtilParametersEditorIntegerValueChangedDelegate(string param, int val);
	/// <summary>Called with the parameter's name and its new value after the user edits an Int64 parameter.</summary>
	public delegate void OlpUtilParametersEditorInt64ValueChangedDelegate(string param, long val);

	/// <summary>
	/// A titled grid of typed parameters, one row each: name, value, unit. Numbers are checked against their range
	/// (an emptied number cell stands for the undefined value); enum parameters are combos. After each edit by the
	/// user the parameter's delegate is called with (name, value); the Set...Value methods call none.
	/// </summary>
	public class CCtrlOlpUtilParametersEditor : UserControl
	{
		private enum EnumParamKind { String, Double, Int, Int64, Enum }

		private class CParam
		{
			public string Name;
			public EnumParamKind Kind;
			public double Min, Max;
			public Delegate Callback;
			public DataGridViewRow Row;
			public string Text;
		}

		private const int C_COL_NAME = 0, C_COL_VALUE = 1, C_COL_UNIT = 2;
		private readonly Label m_lblTitle;
		private readonly DataGridView m_grid;
		private readonly Dictionary<string, CParam> m_params = new Dictionary<string, CParam>();
		private bool m_bFreeze;

		public CCtrlOlpUtilParametersEditor()
		{
			m_lblTitle = new Label { Name = "m_lblTitle", Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleLeft };
			m_grid = new DataGridView
			{
				Name = "m_grid",
				Dock = DockStyle.Fill,
				AllowUserToAddRows = false,
				AllowUserToDeleteRows = false,
				AllowUserToResizeRows = false,
				RowHeadersVisible = false,
				SelectionMode = DataGridViewSelectionMode.CellSelect,
				MultiSelect = false,
				EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2,
				AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
			};
			m_grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Parameter", HeaderText = "Parameter", ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable, FillWeight = 45 });
			m_grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Value", HeaderText = "Value", SortMode = DataGridViewColumnSortMode.NotSortable, FillWeight = 40 });
			m_grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Unit", HeaderText = "Unit", ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable, FillWeight = 15 });
			m_grid.CellValueChanged += OnCellValueChanged;
			m_grid.CurrentCellDirtyStateChanged += OnCurrentCellDirtyStateChanged;
			m_grid.DataError += (s, e) => { e.ThrowException = false; };
			m_grid.CellClick += (s, e) =>
			{
				// a click in a value cell starts editing it (combos drop down)
				if (e.RowIndex >= 0 && e.ColumnIndex == C_COL_VALUE) m_grid.BeginEdit(true);
			};
			Controls.Add(m_grid);
			Controls.Add(m_lblTitle);
			Size = new Size(300, 200);
		}

		/// <summary>The text shown above the grid.</summary>
		public string Title
		{
			get { return m_lblTitle.Text; }
			set { m_lblTitle.Text = value; }
		}

		/// <summary>Whether the lines between the cells are drawn.</summary>
		public bool DisplayGridEnabled
		{
			get { return m_grid.CellBorderStyle != DataGridViewCellBorderStyle.None; }
			set { m_grid.CellBorderStyle = value ? DataGridViewCellBorderStyle.Single : DataGridViewCellBorderStyle.None; }
		}

		/// <summary>Removes every parameter.</summary>
		public void Clear()
		{
			m_grid.Rows.Clear();
			m_params.Clear();
		}

		#region Adding parameters

		public void AddStringParameter(string name, OlpUtilParametersEditorStringValueChangedDelegate valueChanged, string description = null)
		{
			Add(name, EnumParamKind.String, "", 0, 0, valueChanged, description);
		}

		public void AddDoubleParameter(string name, string unit, double min, double max, OlpUtilParametersEditorDoubleValueChangedDelegate valueChanged, string description = null)
		{
			Add(name, EnumParamKind.Double, unit, min, max, valueChanged, description);
		}

		public void AddIntParameter(string name, string unit, int min, int max, OlpUtilParametersEditorIntegerValueChangedDelegate valueChanged, string description = null)
		{
			Add(name, EnumParamKind.Int, unit, min, max, valueChanged, description);
		}

		public void AddInt64Parameter(string name, string unit, long min, long max, OlpUtilParametersEditorInt64ValueChangedDelegate valueChanged, string description = null)
		{
			Add(name, EnumParamKind.Int64, unit, min, max, valueChanged, description);
		}

		/// <summary>A text parameter the user cannot edit.</summary>
		public void AddReadOnlyStringParameter(string name)
		{
			Add(name, EnumParamKind.String, "", 0, 0, null, null).Row.Cells[C_COL_VALUE].ReadOnly = true;
		}

		/// <summary>A parameter chosen among values, shown as a combo.</summary>
		public void AddEnumParameter(string name, StringCollection values, OlpUtilParametersEditorStringValueChangedDelegate valueChanged)
		{
			CParam p = Add(name, EnumParamKind.Enum, "", 0, 0, valueChanged, null);
			DataGridViewComboBoxCell combo = new DataGridViewComboBoxCell { FlatStyle = FlatStyle.Flat };
			if (values != null) foreach (string v in values) combo.Items.Add(v);
			p.Row.Cells[C_COL_VALUE] = combo;
		}

		private CParam Add(string name, EnumParamKind kind, string unit, double min, double max, Delegate callback, string description)
		{
			if (m_params.ContainsKey(name)) RemoveRow(m_params[name]);
			CParam p = new CParam { Name = name, Kind = kind, Min = min, Max = max, Callback = callback };
			int i = m_grid.Rows.Add(name, null, unit);
			p.Row = m_grid.Rows[i];
			p.Row.Tag = p;
			if (!string.IsNullOrEmpty(description)) p.Row.Cells[C_COL_NAME].ToolTipText = description;
			m_params[name] = p;
			return p;
		}

		private void RemoveRow(CParam p)
		{
			m_grid.Rows.Remove(p.Row);
			m_params.Remove(p.Name);
		}

		#endregion

		#region Values

		public void SetStringValue(string name, string value) { ShowText(name, value); }
		public void SetEnumValue(string name, string value) { ShowText(name, value); }
		public void SetDoubleValue(string name, double value) { ShowText(name, value == COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE ? "" : COlpUtilMisc.DoubleToString(value)); }
		public void SetIntValue(string name, int value) { ShowText(name, value == COlpUtilMisc.C_INT_UNINITIALIZED ? "" : value.ToString()); }
		public void SetInt64Value(string name, long value) { ShowText(name, value == COlpUtilMisc.C_INT_UNINITIALIZED ? "" : value.ToString()); }

		/// <summary>Shows a value in the parameter's cell without calling its delegate.</summary>
		private void ShowText(string name, string text)
		{
			CParam p;
			if (!m_params.TryGetValue(name, out p)) return;
			DataGridViewComboBoxCell combo = p.Row.Cells[C_COL_VALUE] as DataGridViewComboBoxCell;
			if (combo != null && text != null)
			{
				string match = null;
				foreach (object item in combo.Items)
					if (string.Equals(item as string, text, StringComparison.OrdinalIgnoreCase)) { match = (string)item; break; }
				if (match == null) combo.Items.Add(text);
				text = match ?? text;
			}
			m_bFreeze = true;
			try
			{
				p.Text = text;
				p.Row.Cells[C_COL_VALUE].Value = text;
			}
			finally { m_bFreeze = false; }
		}

		#endregion

		#region User edits

		private void OnCurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// a combo's choice counts at once, not when the cell is left
			if (m_grid.IsCurrentCellDirty && m_grid.CurrentCell is DataGridViewComboBoxCell)
				m_grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (m_bFreeze || e.RowIndex < 0 || e.ColumnIndex != C_COL_VALUE) return;
			CParam p = m_grid.Rows[e.RowIndex].Tag as CParam;
			if (p == null) return;
			object cell = m_grid.Rows[e.RowIndex].Cells[C_COL_VALUE].Value;
			string text = cell == null ? "" : cell.ToString().Trim();
			if (!Accept(p, text))
			{
				// not a number in range: the cell goes back to what it was
				ShowText(p.Name, p.Text);
				return;
			}
			p.Text = text;
		}

		/// <summary>Checks the text against the parameter's type and range and calls its delegate.</summary>
		private bool Accept(CParam p, string text)
		{
			switch (p.Kind)
			{
				case EnumParamKind.Double:
				{
					double d = COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE;
					if (text.Length > 0 && (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) || d < p.Min || d > p.Max)) return false;
					OlpUtilParametersEditorDoubleValueChangedDelegate cb = p.Callback as OlpUtilParametersEditorDoubleValueChangedDelegate;
					if (cb != null) cb(p.Name, d);
					return true;
				}
				case EnumParamKind.Int:
				case EnumParamKind.Int64:
				{
					long l = COlpUtilMisc.C_INT_UNINITIALIZED;
					if (text.Length > 0 && (!long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) || l < p.Min || l > p.Max)) return false;
					if (p.Kind == EnumParamKind.Int)
					{
						OlpUtilParametersEditorIntegerValueChangedDelegate cb = p.Callback as OlpUtilParametersEditorIntegerValueChangedDelegate;
						if (cb != null) cb(p.Name, (int)l);
					}
					else
					{
						OlpUtilParametersEditorInt64ValueChangedDelegate cb = p.Callback as OlpUtilParametersEditorInt64ValueChangedDelegate;
						if (cb != null) cb(p.Name, l);
					}
					return true;
				}
				default:
				{
					OlpUtilParametersEditorStringValueChangedDelegate cb = p.Callback as OlpUtilParametersEditorStringValueChangedDelegate;
					if (cb != null) cb(p.Name, text);
					return true;
				}
			}
		}

		#endregion
	}
}

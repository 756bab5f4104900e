// Stand-in for ComponentOne's C1FlexGrid (C1.Win.C1FlexGrid): the grid members the device mapping calls, over DataGridView.
// Row 0 is the grid's fixed header row (the column headers) and column 0 its fixed column (the row headers); the
// scrollable cells are rows 1.. and columns 1.. .
using System;
using System.Collections;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	/// <summary>Alignment of a cell's text.</summary>
	public enum TextAlignEnum { LeftCenter, CenterCenter, RightCenter }

	/// <summary>How Sort orders the rows.</summary>
	[Flags]
	public enum SortFlags { None = 0, Ascending = 1, Descending = 2 }

	/// <summary>The display style of a row or column.</summary>
	public class CellStyle
	{
		private readonly DataGridViewCellStyle m_style;
		internal CellStyle(DataGridViewCellStyle style) { m_style = style; }

		public TextAlignEnum TextAlign
		{
			get
			{
				switch (m_style.Alignment)
				{
					case DataGridViewContentAlignment.MiddleCenter: return TextAlignEnum.CenterCenter;
					case DataGridViewContentAlignment.MiddleRight: return TextAlignEnum.RightCenter;
					default: return TextAlignEnum.LeftCenter;
				}
			}
			set
			{
				m_style.Alignment = value == TextAlignEnum.CenterCenter ? DataGridViewContentAlignment.MiddleCenter
					: value == TextAlignEnum.RightCenter ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
			}
		}
	}

	/// <summary>A row of the grid; its cells are read and written by column index.</summary>
	public class Row
	{
		private readonly C1FlexGrid m_grid;
		private readonly int m_index;
		internal Row(C1FlexGrid grid, int index) { m_grid = grid; m_index = index; }

		public int Index { get { return m_index; } }
		public object this[int col] { get { return m_grid.GetData(m_index, col); } set { m_grid.SetData(m_index, col, value); } }

		public CellStyle StyleDisplay
		{
			get
			{
				DataGridView g = m_grid;
				return new CellStyle(m_index == 0 ? g.ColumnHeadersDefaultCellStyle : g.Rows[m_index - 1].DefaultCellStyle);
			}
		}
	}

	/// <summary>A column of the grid.</summary>
	public class Column
	{
		private readonly C1FlexGrid m_grid;
		private readonly int m_index;
		internal Column(C1FlexGrid grid, int index) { m_grid = grid; m_index = index; }

		private DataGridViewColumn GridColumn { get { return m_index == 0 ? null : ((DataGridView)m_grid).Columns[m_index - 1]; } }

		public int Index { get { return m_index; } }
		public int Width
		{
			get { return m_index == 0 ? m_grid.RowHeadersWidth : GridColumn.Width; }
			set { if (m_index == 0) m_grid.RowHeadersWidth = Math.Max(4, value); else GridColumn.Width = value; }
		}
		/// <summary>Whether the user may edit the column's cells (the fixed column never is).</summary>
		public bool AllowEditing
		{
			get { return m_index != 0 && !GridColumn.ReadOnly; }
			set { if (m_index != 0) GridColumn.ReadOnly = !value; }
		}
		/// <summary>The control the column is edited with; this stand-in keeps it and edits with a text box.</summary>
		public Control Editor
		{
			get { return m_grid.GetEditor(m_index); }
			set { m_grid.SetEditor(m_index, value); }
		}
		public CellStyle StyleDisplay
		{
			get { return new CellStyle(m_index == 0 ? m_grid.RowHeadersDefaultCellStyle : GridColumn.DefaultCellStyle); }
		}
	}

	/// <summary>The rows of the grid, the fixed header row (0) included.</summary>
	public class RowCollection
	{
		private readonly C1FlexGrid m_grid;
		internal RowCollection(C1FlexGrid grid) { m_grid = grid; }
		private DataGridView Grid { get { return m_grid; } }

		public int Count { get { return Grid.Rows.Count + 1; } }
		public Row this[int index]
		{
			get
			{
				if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");
				return new Row(m_grid, index);
			}
		}
		/// <summary>Appends an empty row.</summary>
		public Row Add()
		{
			Grid.Rows.Add();
			return new Row(m_grid, Count - 1);
		}
		/// <summary>Removes a scrollable row (the header row stays).</summary>
		public void Remove(int index)
		{
			if (index >= 1 && index < Count) Grid.Rows.RemoveAt(index - 1);
		}
		/// <summary>Removes count rows from index on; the header row stays.</summary>
		public void RemoveRange(int index, int count)
		{
			for (int r = index + count - 1; r >= index; r--) Remove(r);
		}
	}

	/// <summary>The columns of the grid, the fixed column (0) included.</summary>
	public class ColumnCollection
	{
		private readonly C1FlexGrid m_grid;
		internal ColumnCollection(C1FlexGrid grid) { m_grid = grid; }
		private DataGridView Grid { get { return m_grid; } }

		public int Count { get { return Grid.Columns.Count + 1; } }
		public Column this[int index]
		{
			get
			{
				if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");
				return new Column(m_grid, index);
			}
		}
		/// <summary>Appends an empty text column.</summary>
		public Column Add()
		{
			Grid.Columns.Add(new DataGridViewTextBoxColumn { SortMode = DataGridViewColumnSortMode.NotSortable });
			return new Column(m_grid, Count - 1);
		}
		/// <summary>Removes count columns from index on; the fixed column stays.</summary>
		public void RemoveRange(int index, int count)
		{
			for (int c = index + count - 1; c >= index; c--)
				if (c >= 1 && c < Count) Grid.Columns.RemoveAt(c - 1);
		}
	}

	/// <summary>A grid of rows and columns with a fixed header row and a fixed header column.</summary>
	public class C1FlexGrid : DataGridView
	{
		private readonly Hashtable m_editors = new Hashtable();

		public C1FlexGrid()
		{
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToResizeRows = false;
			SelectionMode = DataGridViewSelectionMode.CellSelect;
			MultiSelect = false;
			EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
			Rows = new RowCollection(this);
			Cols = new ColumnCollection(this);
			CellBeginEdit += OnCellBeginEdit;
			CellDoubleClick += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex >= 0) BeginEdit(true); };
		}

		/// <summary>Raised when the user starts editing a cell; Cancel keeps the cell from being edited.</summary>
		public event RowColEventHandler StartEdit;

		public new RowCollection Rows { get; private set; }
		public ColumnCollection Cols { get; private set; }

		/// <summary>The row of the cursor cell (-1: none).</summary>
		public int Row { get { return CurrentCellAddress.Y < 0 ? -1 : CurrentCellAddress.Y + 1; } }
		/// <summary>The column of the cursor cell (-1: none).</summary>
		public int Col { get { return CurrentCellAddress.X < 0 ? -1 : CurrentCellAddress.X + 1; } }
		/// <summary>The row at the other end of the selection; a selection is a single cell here.</summary>
		public int RowSel { get { return Row; } }
		/// <summary>The column at the other end of the selection; a selection is a single cell here.</summary>
		public int ColSel { get { return Col; } }

		public object GetData(int row, int col)
		{
			DataGridView g = this;
			if (row == 0) return col == 0 ? g.TopLeftHeaderCell.Value : g.Columns[col - 1].HeaderText;
			DataGridViewRow r = g.Rows[row - 1];
			return col == 0 ? r.HeaderCell.Value : r.Cells[col - 1].Value;
		}

		/// <summary>Sets a cell's value; in row 0 it is the column's header text.</summary>
		public bool SetData(int row, int col, object value)
		{
			DataGridView g = this;
			if (row == 0)
			{
				if (col == 0) g.TopLeftHeaderCell.Value = value;
				else g.Columns[col - 1].HeaderText = value == null ? "" : value.ToString();
				return true;
			}
			DataGridViewRow r = g.Rows[row - 1];
			if (col == 0) r.HeaderCell.Value = value;
			else r.Cells[col - 1].Value = value;
			return true;
		}

		/// <summary>Moves the cursor to a scrollable cell.</summary>
		public void Select(int row, int col)
		{
			DataGridView g = this;
			if (row < 1 || col < 1) return;
			g.CurrentCell = g.Rows[row - 1].Cells[col - 1];
		}

		/// <summary>Sorts the scrollable rows on the text of columns col1..col2.</summary>
		public void Sort(SortFlags flags, int col1, int col2)
		{
			EndEdit();
			int sign = (flags & SortFlags.Descending) != 0 ? -1 : 1;
			base.Sort(new RowComparer(Math.Max(1, col1) - 1, col2 - 1, sign));
		}

		/// <summary>Ends the current edit, keeping what was typed.</summary>
		public void FinishEditing() { EndEdit(); }

		internal Control GetEditor(int col) { return m_editors[col] as Control; }
		internal void SetEditor(int col, Control editor) { m_editors[col] = editor; }

		private void OnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			if (StartEdit == null) return;
			RowColEventArgs args = new RowColEventArgs(e.RowIndex + 1, e.ColumnIndex + 1);
			StartEdit(this, args);
			if (args.Cancel) e.Cancel = true;
		}

		private class RowComparer : IComparer
		{
			private readonly int m_first, m_last, m_sign;
			public RowComparer(int first, int last, int sign) { m_first = first; m_last = last; m_sign = sign; }
			public int Compare(object x, object y)
			{
				DataGridViewRow a = (DataGridViewRow)x, b = (DataGridViewRow)y;
				for (int c = m_first; c <= m_last && c < a.Cells.Count; c++)
				{
					int d = string.Compare(Convert.ToString(a.Cells[c].Value), Convert.ToString(b.Cells[c].Value), StringComparison.OrdinalIgnoreCase);
					if (d != 0) return m_sign * d;
				}
				return 0;
			}
		}
	}

	/// <summary>The cell an event is about.</summary>
	public class RowColEventArgs : EventArgs
	{
		public RowColEventArgs(int row, int col) { Row = row; Col = col; }
		public int Row { get; private set; }
		public int Col { get; private set; }
		public bool Cancel { get; set; }
	}

	public delegate void RowColEventHandler(object sender, RowColEventArgs e);
}

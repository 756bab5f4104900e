// Stand-in for the host program (Tecnomatix.Engineering.Ui): its form base, settings store and controls, over WinForms.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Tecnomatix.Engineering.Ui
{
	/// <summary>The host's form base.</summary>
	public class TxForm : Form
	{
	}

	/// <summary>Kind of number a numeric edit control takes.</summary>
	public enum TxNumericEditValueType { Integer, Float }

	/// <summary>Three numeric fields X, Y, Z side by side.</summary>
	public class Tx3DVectorCtrl : UserControl
	{
		private readonly NumericUpDown[] m_fields = new NumericUpDown[3];
		private TxNumericEditValueType m_valueType = TxNumericEditValueType.Float;
		private decimal m_step = 1;
		private bool m_readOnly;

		public Tx3DVectorCtrl()
		{
			string[] names = { "X", "Y", "Z" };
			// three fields side by side; the form that holds the control labels them
			TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1 };
			for (int i = 0; i < 3; i++)
			{
				table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3f));
				NumericUpDown n = new NumericUpDown { Name = "m_num" + names[i], Dock = DockStyle.Fill, Minimum = -1000000, Maximum = 1000000, DecimalPlaces = 2 };
				int axis = i;
				n.ValueChanged += (s, e) => OnValueChanged(axis, e);
				m_fields[i] = n;
				table.Controls.Add(n, i, 0);
			}
			Controls.Add(table);
			Size = new System.Drawing.Size(300, 28);
		}

		public event EventHandler ValueXChanged;
		public event EventHandler ValueYChanged;
		public event EventHandler ValueZChanged;

		public double X { get { return Get(0); } set { Set(0, value); } }
		public double Y { get { return Get(1); } set { Set(1, value); } }
		public double Z { get { return Get(2); } set { Set(2, value); } }

		public double LowerBound
		{
			get { return (double)m_fields[0].Minimum; }
			set { foreach (NumericUpDown n in m_fields) n.Minimum = (decimal)value; }
		}
		public double UpperBound
		{
			get { return (double)m_fields[0].Maximum; }
			set { foreach (NumericUpDown n in m_fields) n.Maximum = (decimal)value; }
		}
		public double StepSize
		{
			get { return (double)m_step; }
			set { m_step = (decimal)value; ReadOnly = m_readOnly; }
		}
		public bool ReadOnly
		{
			get { return m_readOnly; }
			set
			{
				m_readOnly = value;
				foreach (NumericUpDown n in m_fields) { n.ReadOnly = value; n.Increment = value ? 0 : m_step; }
			}
		}
		/// <summary>Whether a pick in the graphic viewer fills the fields; this host has no viewer to pick in.</summary>
		public bool ListenToPick { get; set; }
		public TxNumericEditValueType ValueType
		{
			get { return m_valueType; }
			set
			{
				m_valueType = value;
				foreach (NumericUpDown n in m_fields) n.DecimalPlaces = value == TxNumericEditValueType.Integer ? 0 : 2;
			}
		}

		private double Get(int i) { return (double)m_fields[i].Value; }
		private void Set(int i, double value)
		{
			NumericUpDown n = m_fields[i];
			n.Value = Math.Max(n.Minimum, Math.Min(n.Maximum, (decimal)value));
		}
		private void OnValueChanged(int axis, EventArgs e)
		{
			EventHandler h = axis == 0 ? ValueXChanged : axis == 1 ? ValueYChanged : ValueZChanged;
			if (h != null) h(this, e);
		}
	}

	/// <summary>The host's grid control.</summary>
	public class TxFlexGridExtension : C1.Win.C1FlexGrid.C1FlexGrid
	{
	}

	/// <summary>
	/// Values forms keep between sessions (last folder used, check boxes ...), by form type and key, as text in a
	/// file of the user's application-data folder.
	/// </summary>
	public static class TxFormSettings
	{
		private static Dictionary<string, string> s_values;

		/// <summary>The file the values are kept in.</summary>
		public static string FilePath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TxFormSettings", "settings.txt");
			}
		}

		public static void StoreFormValue(Form form, string key, object value)
		{
			Dictionary<string, string> values = Load();
			string k = Key(form, key);
			if (value == null) values.Remove(k);
			else values[k] = Convert.ToString(value, CultureInfo.InvariantCulture);
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
				List<string> lines = new List<string>();
				foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "=" + kv.Value.Replace("\r", "").Replace("\n", " "));
				File.WriteAllLines(FilePath, lines);
			}
			catch (IOException) { }
			catch (UnauthorizedAccessException) { }
		}

		/// <summary>Gives the stored text, or null when nothing was stored under the key.</summary>
		public static void RestoreFormValue(Form form, string key, out object value)
		{
			string s;
			value = Load().TryGetValue(Key(form, key), out s) ? s : null;
		}

		private static string Key(Form form, string key) { return (form == null ? "" : form.GetType().FullName) + "." + key; }

		private static Dictionary<string, string> Load()
		{
			if (s_values != null) return s_values;
			s_values = new Dictionary<string, string>();
			try
			{
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int i = line.IndexOf('=');
						if (i > 0) s_values[line.Substring(0, i)] = line.Substring(i + 1);
					}
			}
			catch (IOException) { }
			catch (UnauthorizedAccessException) { }
			return s_values;
		}
	}
}

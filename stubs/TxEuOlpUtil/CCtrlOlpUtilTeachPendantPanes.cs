// Stand-in for the host's OLP framework (TxEuOlpUtil): the panes of the teach pendant. The motion and process
// parameters panes (grids of rows whose texts, choices and ranges come from the Path Editor's column back ends, each
// edit going to the back end), the OLP commands editor with its Add menu, and the generic command text dialog.
// Plain WinForms laid out in code.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Ui;

namespace TxEuOlpUtil
{
	/// <summary>
	/// A pane of the teach pendant showing the selection's parameters through a back end of the Path Editor's columns:
	/// each row's text, choices and range come from it, and each edit goes to its OnComplexValueChanged, after which
	/// the rows are shown again.
	/// </summary>
	public class CCtrlOlpUtilRoboticParametersEditor : CCtrlOlpUtilParametersEditor
	{
		protected COlpUtilOperationEditor m_app;
		protected COlpUtilParametersEditor m_roboticParametersEditor;

		/// <summary>Sets the teach pendant and the back end of the pane.</summary>
		public void Init(COlpUtilOperationEditor app, COlpUtilParametersEditor roboticParametersEditor)
		{
			m_app = app;
			m_roboticParametersEditor = roboticParametersEditor;
		}

		/// <summary>Shows the parameters of the selection (null: nothing selected).</summary>
		public void Display(IOlpUtilMotionParametrizableObjectWithCommands obj)
		{
			m_roboticParametersEditor.MotionObject = obj;
			if (obj == null) Clear();
			else DisplayParameters();
		}

		/// <summary>The edited data: the back end, whose MotionObject is the selection.</summary>
		protected COlpUtilParametersEditor CurrEditedData { get { return m_roboticParametersEditor; } }

		/// <summary>The selection when it is one location (else null).</summary>
		protected COlpUtilLocation CurrEditedObjectAsSingleLoc { get { return m_roboticParametersEditor.MotionObject as COlpUtilLocation; } }

		/// <summary>Shows the rows of the selection.</summary>
		protected virtual void DisplayParameters()
		{
			Clear();
		}

		/// <summary>A row of the back end's column: a combo if it has choices, else a text; none if it doesn't apply.</summary>
		protected void DisplayStringParam(string id)
		{
			string text = m_roboticParametersEditor.GetComplexRepresentation(id);
			if (text == COlpUtilParametersEditor.C_STR_NOT_APPLICABLE) return;
			string[] items = m_roboticParametersEditor.GetComplexComboItems(id);
			if (items != null && items.Length > 0)
			{
				StringCollection values = new StringCollection();
				values.AddRange(items.Distinct().ToArray());
				AddEnumParameter(id, values, (p, v) => Apply(p, v));
			}
			else AddStringParameter(id, (p, v) => Apply(p, v));
			SetStringValue(id, text);
		}

		/// <summary>An integer row of the back end's column, within its range.</summary>
		protected void DisplayIntParam(string id)
		{
			string text = m_roboticParametersEditor.GetComplexRepresentation(id);
			if (text == COlpUtilParametersEditor.C_STR_NOT_APPLICABLE) return;
			double min = m_roboticParametersEditor.GetComplexMinRange(id), max = m_roboticParametersEditor.GetComplexMaxRange(id);
			if (min >= max) { min = int.MinValue; max = int.MaxValue; }
			AddIntParameter(id, "", (int)min, (int)max, (p, v) => Apply(p, v == COlpUtilMisc.C_INT_UNINITIALIZED ? null : v.ToString(CultureInfo.InvariantCulture)));
			SetStringValue(id, text);
		}

		/// <summary>A number row of the back end's column, within its range.</summary>
		protected void DisplayDoubleParam(string id)
		{
			string text = m_roboticParametersEditor.GetComplexRepresentation(id);
			if (text == COlpUtilParametersEditor.C_STR_NOT_APPLICABLE) return;
			double min = m_roboticParametersEditor.GetComplexMinRange(id), max = m_roboticParametersEditor.GetComplexMaxRange(id);
			if (min >= max) { min = double.MinValue; max = double.MaxValue; }
			AddDoubleParameter(id, "", min, max, (p, v) => Apply(p, v == COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE ? null : COlpUtilMisc.DoubleToString(v)));
			SetStringValue(id, text);
		}

		/// <summary>Applies a row's edit through the back end (an emptied row as null), then shows the rows again.</summary>
		private void Apply(string id, string value)
		{
			m_roboticParametersEditor.OnComplexValueChanged(id, string.IsNullOrWhiteSpace(value) ? null : value);
			Redisplay();
		}

		/// <summary>Shows the rows again once the grid's edit has ended.</summary>
		protected void Redisplay()
		{
			Action display = () => { if (m_roboticParametersEditor.MotionObject != null) DisplayParameters(); };
			if (IsHandleCreated) BeginInvoke(display);
			else display();
		}
	}

	/// <summary>The teach pendant's motion parameters: one row per motion parameter of the application.</summary>
	public class CCtrlOlpUtilMotionParametersEditor : CCtrlOlpUtilRoboticParametersEditor
	{
		protected override void DisplayParameters()
		{
			Clear();
			foreach (string id in m_app.MotionParametersColumns)
			{
				if (m_roboticParametersEditor.GetComplexMinRange(id) < m_roboticParametersEditor.GetComplexMaxRange(id)) DisplayDoubleParam(id);
				else DisplayStringParam(id);
			}
		}
	}

	/// <summary>
	/// The teach pendant's process parameters: the location's process, its gun's state and values, its weld times and its
	/// paint triggers, besides the back end's columns.
	/// </summary>
	public class CCtrlOlpUtilProcessParametersEditor : CCtrlOlpUtilRoboticParametersEditor
	{
		private const string C_ATTR_COOL_DOWN_TIME = "OLP_SW_COOL_DOWN_TIME";

		private COlpUtilProcessParametersEditor ProcessEditor { get { return (COlpUtilProcessParametersEditor)m_roboticParametersEditor; } }

		protected override void DisplayParameters()
		{
			Clear();
			DisplayProcess();
		}

		/// <summary>The location's process (read-only).</summary>
		protected void DisplayProcess()
		{
			AddReadOnlyStringParameter("Process");
			SetStringValue("Process", ProcessEditor.GetProcessRepresentation());
		}

		/// <summary>The state the gun goes to at the location.</summary>
		protected void DisplayGunState()
		{
			StringCollection states = COlpUtilMisc.GetAllDescriptions(typeof(EnumOlpUtilSwGunState));
			states.Remove("");
			AddEnumParameter("Gun State", states, (p, v) =>
			{
				CurrEditedData.MotionObject.SwGunState = (EnumOlpUtilSwGunState)(COlpUtilMisc.GetEnumFromDescription(typeof(EnumOlpUtilSwGunState), v) ?? EnumOlpUtilSwGunState.UNDEFINED);
				Redisplay();
			});
			SetEnumValue("Gun State", ProcessEditor.GetGunStateRepresentation());
		}

		/// <summary>Whether the robot waits for the gun at the location.</summary>
		protected void DisplayGunWait()
		{
			StringCollection values = COlpUtilMisc.GetAllDescriptions(typeof(EnumOlpUtilBool));
			values.Remove("");
			AddEnumParameter("Gun Wait", values, (p, v) =>
			{
				CurrEditedData.MotionObject.SwGunWait = (EnumOlpUtilBool)(COlpUtilMisc.GetEnumFromDescription(typeof(EnumOlpUtilBool), v) ?? EnumOlpUtilBool.UNDEFINED);
				Redisplay();
			});
			SetEnumValue("Gun Wait", COlpUtilMisc.GetDescription(CurrEditedData.MotionObject.SwGunWait));
		}

		/// <summary>The opening of a servo gun at the location (mm).</summary>
		protected void DisplayServoGunValue() { DisplayLocationDouble("Servo Gun Value", "mm", l => l.SwGunPosition, (l, v) => l.SwGunPosition = v); }

		/// <summary>The position of a pneumatic servo gun at the location (mm).</summary>
		protected void DisplayGunPosition() { DisplayLocationDouble("Gun Position", "mm", l => l.SwGunPosition, (l, v) => l.SwGunPosition = v); }

		/// <summary>The weld's total time (s).</summary>
		protected void DisplayWeldTime() { DisplayLocationDouble("Weld Time", "s", l => l.SwTotalWeldTime, (l, v) => l.SwTotalWeldTime = v); }

		/// <summary>The time the gun cools down after the weld (s).</summary>
		protected void DisplayCoolDownTime()
		{
			DisplayLocationDouble("Cool Down Time", "s", l => l.GetDoubleParameter(C_ATTR_COOL_DOWN_TIME), (l, v) => l.SetDoubleParameter(C_ATTR_COOL_DOWN_TIME, v));
		}

		/// <summary>A number of the single location selected (none for several locations or the operation).</summary>
		private void DisplayLocationDouble(string id, string unit, Func<COlpUtilLocation, double> get, Action<COlpUtilLocation, double> set)
		{
			COlpUtilLocation loc = CurrEditedObjectAsSingleLoc;
			if (loc == null) return;
			AddDoubleParameter(id, unit, 0, 100000, (p, v) => set(loc, v));
			SetDoubleValue(id, get(loc));
		}

		/// <summary>A paint trigger of the location (1-based): its choices, the chosen one applied to the trigger.</summary>
		protected void DisplayTrigger(int iTrigger, COlpUtilRoboticTrigger trigger)
		{
			string id = string.Format(CultureInfo.InvariantCulture, "Trigger {0}", iTrigger);
			StringCollection items = new StringCollection();
			items.AddRange(ProcessEditor.GetTriggerComplexComboItems(iTrigger) ?? new string[0]);
			COlpUtilPaintTrigger paintTrigger = trigger as COlpUtilPaintTrigger;
			AddEnumParameter(id, items, (p, v) =>
			{
				ProcessEditor.PaintTriggerValueChanged(paintTrigger, v);
				Redisplay();
			});
			if (paintTrigger != null) SetEnumValue(id, paintTrigger.Name);
		}
	}

	/// <summary>An item of the commands editor's Add menu: "A|B" is the item B of the submenu A.</summary>
	public class tOlpUtilCommandMenuItem
	{
		public tOlpUtilCommandMenuItem(string label, EventHandler handler)
		{
			Label = label;
			Handler = handler;
		}

		public string Label { get; private set; }
		public EventHandler Handler { get; private set; }
	}

	/// <summary>
	/// The OLP commands of the selected location (or operation): the list, the Add menu (the package's commands, built
	/// from m_additionalCommands), Edit (EditCommand, the framework's text dialog unless the package knows the command)
	/// and Delete. A package's dialog gives its command back through InsertReplaceCommand: it replaces the command being
	/// edited, else it is inserted after the selected command (at the end if none).
	/// </summary>
	public class CCtrlOlpUtilCommandsEditor : UserControl
	{
		protected List<tOlpUtilCommandMenuItem> m_additionalCommands = new List<tOlpUtilCommandMenuItem>();
		protected COlpUtilOperationEditor m_app;
		private readonly ListBox m_lbxCommands;
		private readonly Button m_btnAdd;
		private readonly Button m_btnEdit;
		private readonly Button m_btnDelete;
		private readonly ContextMenu m_cmnAdd = new ContextMenu();
		private TxForm m_currDlg;
		private IOlpUtilMotionParametrizableObjectWithCommands m_obj;
		private int m_iEditedIdx = -1;

		public CCtrlOlpUtilCommandsEditor()
		{
			Label title = new Label { Name = "m_lblCommands", Text = "OLP commands", Dock = DockStyle.Top, Height = 20 };
			m_lbxCommands = new ListBox { Name = "m_lbxCommands", Dock = DockStyle.Fill, IntegralHeight = false };
			m_lbxCommands.DoubleClick += (s, e) => EditSelected();
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32 };
			m_btnAdd = new Button { Name = "m_btnAdd", Text = "Add", Width = 70 };
			m_btnAdd.Click += (s, e) => { if (Commands != null) m_cmnAdd.Show(m_btnAdd, new Point(0, m_btnAdd.Height)); };
			m_btnEdit = new Button { Name = "m_btnEdit", Text = "Edit...", Width = 70 };
			m_btnEdit.Click += (s, e) => EditSelected();
			m_btnDelete = new Button { Name = "m_btnDelete", Text = "Delete", Width = 70 };
			m_btnDelete.Click += (s, e) => DeleteSelected();
			buttons.Controls.AddRange(new Control[] { m_btnAdd, m_btnEdit, m_btnDelete });
			Controls.Add(m_lbxCommands);
			Controls.Add(title);
			Controls.Add(buttons);
		}

		/// <summary>Sets the teach pendant and builds the Add menu from the package's commands.</summary>
		public void Init(COlpUtilOperationEditor app)
		{
			m_app = app;
			m_cmnAdd.MenuItems.Clear();
			foreach (tOlpUtilCommandMenuItem item in m_additionalCommands)
			{
				EventHandler handler = item.Handler;
				EventHandler click = (s, e) => { m_iEditedIdx = -1; handler(s, e); };
				string[] path = item.Label.Split('|');
				Menu parent = m_cmnAdd;
				for (int i = 0; i < path.Length - 1; i++)
				{
					MenuItem sub = parent.MenuItems.Cast<MenuItem>().FirstOrDefault(m => m.Text == path[i]);
					if (sub == null) parent.MenuItems.Add(sub = new MenuItem(path[i]));
					parent = sub;
				}
				parent.MenuItems.Add(new MenuItem(path[path.Length - 1], click));
			}
		}

		/// <summary>The Add menu: the package's commands, "A|B" as the item B of the submenu A.</summary>
		public ContextMenu AddMenu { get { return m_cmnAdd; } }

		/// <summary>The package's dialog shown; a new one closes the one shown before.</summary>
		public TxForm CurrDlg
		{
			get { return m_currDlg; }
			set
			{
				if (m_currDlg != null && m_currDlg != value && !m_currDlg.IsDisposed) m_currDlg.Close();
				m_currDlg = value;
			}
		}

		/// <summary>The commands of the selection: a location's or the operation's (null: several locations).</summary>
		private List<TxRoboticCommand> Commands
		{
			get
			{
				if (m_obj is COlpUtilLocation) return ((COlpUtilLocation)m_obj).TxLocation.Commands;
				if (m_obj is COlpUtilRoboticOperation) return ((COlpUtilRoboticOperation)m_obj).TxOperation.Commands;
				return null;
			}
		}

		private ITxObject Owner
		{
			get { return m_obj is COlpUtilLocation ? (ITxObject)((COlpUtilLocation)m_obj).TxLocation : ((COlpUtilRoboticOperation)m_obj).TxOperation; }
		}

		/// <summary>Shows the commands of the selection (commands are edited on one location or the operation).</summary>
		public void Display(IOlpUtilMotionParametrizableObjectWithCommands obj)
		{
			m_obj = obj;
			m_iEditedIdx = -1;
			CurrDlg = null;
			m_btnAdd.Enabled = m_btnEdit.Enabled = m_btnDelete.Enabled = Commands != null;
			Fill(-1);
		}

		private void Fill(int iSelected)
		{
			m_lbxCommands.Items.Clear();
			if (Commands == null) return;
			foreach (TxRoboticCommand c in Commands) m_lbxCommands.Items.Add(c.Text);
			if (iSelected >= 0 && iSelected < m_lbxCommands.Items.Count) m_lbxCommands.SelectedIndex = iSelected;
		}

		private void EditSelected()
		{
			int idx = m_lbxCommands.SelectedIndex;
			if (Commands == null || idx < 0) return;
			m_iEditedIdx = idx;
			EditCommand(new COlpUtilRoboticCommand(Commands[idx], m_app), idx);
		}

		private void DeleteSelected()
		{
			int idx = m_lbxCommands.SelectedIndex;
			if (Commands == null || idx < 0) return;
			Commands.RemoveAt(idx);
			m_iEditedIdx = -1;
			Fill(Math.Min(idx, Commands.Count - 1));
		}

		/// <summary>Edits a command: the framework edits its text in a dialog.</summary>
		protected virtual void EditCommand(COlpUtilRoboticCommand command, int idx)
		{
			using (CUiOlpUtilCommandTextEditor dlg = new CUiOlpUtilCommandTextEditor(command.Text))
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					m_iEditedIdx = idx;
					InsertReplaceCommand(dlg.CommandText);
				}
				else m_iEditedIdx = -1;
			}
		}

		/// <summary>Lets the package change an element of a customized command being created; true if it did (none on this host).</summary>
		protected virtual bool FilterCustomizedCommandCreationData(TxRoboticCompositeCommandElement element)
		{
			return false;
		}

		/// <summary>Writes a command: it replaces the command being edited, else it is inserted after the selected one.</summary>
		protected void InsertReplaceCommand(string text)
		{
			List<TxRoboticCommand> commands = Commands;
			if (commands == null || string.IsNullOrWhiteSpace(text)) return;
			int idx;
			if (m_iEditedIdx >= 0 && m_iEditedIdx < commands.Count)
			{
				idx = m_iEditedIdx;
				commands[idx].Text = text;
			}
			else
			{
				idx = m_lbxCommands.SelectedIndex >= 0 ? m_lbxCommands.SelectedIndex + 1 : commands.Count;
				commands.Insert(idx, new TxRoboticCommand(text) { Owner = Owner });
			}
			m_iEditedIdx = -1;
			Fill(idx);
		}
	}

	/// <summary>The framework's edit of a command it doesn't know: its text. OK keeps the text typed.</summary>
	public class CUiOlpUtilCommandTextEditor : CUiOlpUtilTxForm
	{
		private readonly TextBox m_tbxCommand;

		public CUiOlpUtilCommandTextEditor(string text)
		{
			Text = "Edit command";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(400, 80);
			m_tbxCommand = new TextBox { Name = "m_tbxCommand", Text = text, Location = new Point(12, 12), Width = 376 };
			Button ok = new Button { Name = "m_btnOk", Text = "OK", Location = new Point(232, 45), Width = 75, DialogResult = DialogResult.OK };
			Button cancel = new Button { Name = "m_btnCancel", Text = "Cancel", Location = new Point(313, 45), Width = 75, DialogResult = DialogResult.Cancel };
			Controls.AddRange(new Control[] { m_tbxCommand, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The command's text as typed.</summary>
		public string CommandText { get { return m_tbxCommand.Text; } }
	}
}

// Stand-in for the host's OLP framework (TxEuOlpUtil): the teach pendant. Its application layer (the operation shown
// and the robot setup of its robot), its form (the location browser and the panes of the selection: the motion and
// process parameters, the package's motion properties, the OLP commands) and the location browser. Plain WinForms
// laid out in code.
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	/// <summary>
	/// The application layer of the teach pendant: the operation it shows (LoadOperations) and the robot setup of the
	/// operation's robot, the package's own robot setup class opened as from the teach pendant.
	/// </summary>
	public abstract class COlpUtilTeachPendant : COlpUtilOperationEditor
	{
		protected COlpUtilRobotSetup m_robotSetup;
		protected CUiOlpUtilTeachPendant m_mainForm;

		protected COlpUtilTeachPendant(CUiOlpUtilTeachPendant ui, EnumOlpUtilSimulationEngine engine) : base(engine)
		{
			m_mainForm = ui;
			if (ui != null) ui.App = this;
		}

		/// <summary>The teach pendant's form, which the host shows.</summary>
		public CUiOlpUtilTeachPendant MainForm { get { return m_mainForm; } }

		/// <summary>Loads the operation to show; the robot setup is created for its robot (once per robot).</summary>
		public override bool LoadOperations(TxObjectList operations)
		{
			TxRobot robot = m_robotSystem == null ? null : m_robotSystem.Robot;
			if (!base.LoadOperations(operations)) return false;
			if (m_robotSetup == null || m_robotSystem.Robot != robot) m_robotSetup = CreateRobotSetup(m_robotSystem.Robot);
			return true;
		}

		/// <summary>The package's robot setup (its concrete class in the package's assembly, built with bInvokedFromTeachPendant).</summary>
		private COlpUtilRobotSetup CreateRobotSetup(TxRobot robot)
		{
			Type own = GetType().Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && typeof(COlpUtilRobotSetup).IsAssignableFrom(t)
				&& t.GetConstructor(new[] { typeof(bool) }) != null);
			if (own == null) return null;
			COlpUtilRobotSetup setup = (COlpUtilRobotSetup)Activator.CreateInstance(own, new object[] { true });
			setup.Init(robot);
			return setup;
		}

		/// <summary>The package's pane of further motion parameters of the selection (null: none).</summary>
		public virtual Control CreateMotionPropertiesPane() { return null; }

		/// <summary>Shows the selection (a location, several locations or the operation) in the package's pane.</summary>
		public virtual void DisplayMotionProperties(Control pane, IOlpUtilMotionParametrizableObjectWithCommands obj) { }

		/// <summary>Several locations selected together, as the package's class of them.</summary>
		public virtual COlpUtilLocationList CreateLocationList(TxObjectList locations) { return new COlpUtilLocationList(locations, this); }
	}

	/// <summary>
	/// The teach pendant's form: the operation's browser on the left, the panes of the selection on the right (motion
	/// parameters, process parameters, the package's motion properties, the OLP commands) and a row of buttons below.
	/// The panes are the package's own classes of the framework's panes, found in its assembly, created when the form loads.
	/// </summary>
	public class CUiOlpUtilTeachPendant : CUiOlpUtilTxForm
	{
		private COlpUtilTeachPendant m_app;
		private readonly CCtrlOlpUtilOperationBrowser m_browser;
		private readonly TableLayoutPanel m_pnlPanes;
		private readonly FlowLayoutPanel m_pnlButtons;
		private CCtrlOlpUtilMotionParametersEditor m_motionPane;
		private CCtrlOlpUtilProcessParametersEditor m_processPane;
		private CCtrlOlpUtilCommandsEditor m_commandsEditor;
		private Control m_propertiesPane;

		public CUiOlpUtilTeachPendant()
		{
			Text = "Teach Pendant";
			ClientSize = new Size(960, 620);
			m_browser = new CCtrlOlpUtilOperationBrowser { Name = "m_browser", Dock = DockStyle.Left, Width = 220 };
			m_browser.SelectionChanged += (s, e) => DisplaySelection();
			m_pnlPanes = new TableLayoutPanel { Name = "m_pnlPanes", Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
			m_pnlPanes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			m_pnlPanes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			m_pnlPanes.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
			m_pnlPanes.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
			m_pnlButtons = new FlowLayoutPanel { Name = "m_pnlButtons", Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
			AddButton("m_btnClose", "Close", (s, e) => Close());
			Controls.Add(m_pnlPanes);
			Controls.Add(m_browser);
			Controls.Add(m_pnlButtons);
		}

		/// <summary>The teach pendant the form belongs to (set when the teach pendant is created with it).</summary>
		public COlpUtilTeachPendant App { get { return m_app; } internal set { m_app = value; } }

		/// <summary>The browser of the operation's locations.</summary>
		public CCtrlOlpUtilOperationBrowser OperationBrowser { get { return m_browser; } }

		/// <summary>Adds a button to the row below the panes.</summary>
		public Button AddButton(string sName, string sText, EventHandler click)
		{
			Button btn = new Button { Name = sName, Text = sText, AutoSize = true };
			btn.Click += click;
			m_pnlButtons.Controls.Add(btn);
			return btn;
		}

		protected override void OnLoad(EventArgs e)
		{
			CreatePanes();
			base.OnLoad(e);
		}

		/// <summary>Creates the panes once the teach pendant has its operation, and shows the operation in the browser.</summary>
		private void CreatePanes()
		{
			if (m_app == null || m_app.Path == null || m_motionPane != null) return;
			Assembly own = m_app.GetType().Assembly;
			m_motionPane = CreateOwn<CCtrlOlpUtilMotionParametersEditor>(own, "m_motionParametersEditor");
			m_motionPane.Init(m_app, m_app.CreateMotionParametersEditor());
			m_motionPane.Title = "Motion parameters";
			m_processPane = CreateOwn<CCtrlOlpUtilProcessParametersEditor>(own, "m_processParametersEditor");
			m_processPane.Init(m_app, m_app.CreateProcessParametersEditor());
			m_processPane.Title = "Process parameters";
			m_commandsEditor = CreateOwn<CCtrlOlpUtilCommandsEditor>(own, "m_commandsEditor");
			m_commandsEditor.Init(m_app);
			m_propertiesPane = m_app.CreateMotionPropertiesPane();
			m_pnlPanes.Controls.Add(m_motionPane, 0, 0);
			m_pnlPanes.Controls.Add(m_processPane, 1, 0);
			if (m_propertiesPane != null)
			{
				m_propertiesPane.Dock = DockStyle.Fill;
				m_pnlPanes.Controls.Add(m_propertiesPane, 0, 1);
			}
			m_pnlPanes.Controls.Add(m_commandsEditor, 1, 1);
			m_browser.Display(m_app);
		}

		/// <summary>The package's class of a pane (its first concrete subclass in the package's assembly), else the framework's.</summary>
		private static T CreateOwn<T>(Assembly own, string sName) where T : Control, new()
		{
			Type t = own.GetTypes().FirstOrDefault(x => !x.IsAbstract && typeof(T).IsAssignableFrom(x) && x.GetConstructor(Type.EmptyTypes) != null);
			T pane = t == null ? new T() : (T)Activator.CreateInstance(t);
			pane.Name = sName;
			pane.Dock = DockStyle.Fill;
			return pane;
		}

		/// <summary>Shows the browser's selection in every pane; a single location is jumped to if asked.</summary>
		private void DisplaySelection()
		{
			object[] selected = m_browser.SelectedObjects;
			IOlpUtilMotionParametrizableObjectWithCommands obj = null;
			if (selected.Length == 1) obj = selected[0] as IOlpUtilMotionParametrizableObjectWithCommands;
			else if (selected.Length > 1)
				obj = m_app.CreateLocationList(new TxObjectList(selected.OfType<COlpUtilLocation>().Select(l => (ITxObject)l.TxLocation)));
			m_motionPane.Display(obj);
			m_processPane.Display(obj);
			if (m_propertiesPane != null) m_app.DisplayMotionProperties(m_propertiesPane, obj);
			m_commandsEditor.Display(obj);
			COlpUtilLocation loc = obj as COlpUtilLocation;
			if (loc != null && m_browser.JumpToLocChecked) m_app.JumpToLocEngine.Jump(loc);
		}
	}

	/// <summary>
	/// The browser of the teach pendant's operation: the operation, then its locations (several may be selected), and
	/// the Jump to location check box.
	/// </summary>
	public class CCtrlOlpUtilOperationBrowser : UserControl
	{
		private readonly ListBox m_lbxLocations;
		private readonly CheckBox m_chbJumpToLoc;
		private object[] m_objects = new object[0];
		private COlpUtilOperationEditor m_app;

		public CCtrlOlpUtilOperationBrowser()
		{
			m_lbxLocations = new ListBox { Name = "m_lbxLocations", Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, IntegralHeight = false };
			m_lbxLocations.SelectedIndexChanged += (s, e) => { if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty); };
			m_chbJumpToLoc = new CheckBox { Name = "m_chbJumpToLoc", Text = "Jump to location", Dock = DockStyle.Bottom };
			m_chbJumpToLoc.CheckedChanged += (s, e) => { if (m_app != null) m_app.JumpToLocChecked = m_chbJumpToLoc.Checked; };
			Controls.Add(m_lbxLocations);
			Controls.Add(m_chbJumpToLoc);
		}

		/// <summary>Raised when the user selects other items.</summary>
		public event EventHandler SelectionChanged;

		/// <summary>The robot is put at each location selected.</summary>
		public bool JumpToLocChecked
		{
			get { return m_chbJumpToLoc.Checked; }
			set { m_chbJumpToLoc.Checked = value; }
		}

		/// <summary>The selected items: the operation or its locations.</summary>
		public object[] SelectedObjects
		{
			get { return m_lbxLocations.SelectedIndices.Cast<int>().Select(i => m_objects[i]).ToArray(); }
		}

		/// <summary>Lists the application's operation and its locations, and selects the first location.</summary>
		public void Display(COlpUtilOperationEditor app)
		{
			m_app = app;
			app.JumpToLocChecked = m_chbJumpToLoc.Checked;
			m_objects = new object[] { app.Path }.Concat(app.Path.Locations).ToArray();
			m_lbxLocations.BeginUpdate();
			m_lbxLocations.Items.Clear();
			m_lbxLocations.Items.Add(app.Path.Name);
			foreach (COlpUtilLocation loc in app.Path.Locations) m_lbxLocations.Items.Add("    " + loc.Name);
			m_lbxLocations.EndUpdate();
			m_lbxLocations.SelectedIndex = m_objects.Length > 1 ? 1 : 0;
		}
	}
}

// Stand-in for the host's OLP framework (TxEuOlpUtil): the application layer of the editors of a robotic operation
// (the OLP editor behind the host's Path Editor), and the back ends of the Path Editor's parameter columns: the motion
// and the process parameters editors, whose cells the package fills and whose edits it applies.
using System;
using System.Linq;
using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Olp;

namespace TxEuOlpUtil
{
	/// <summary>The application layer of an editor of robotic operations: the robot and the operation edited.</summary>
	public abstract class COlpUtilOperationEditor : COlpUtilApplicationLayer
	{
		/// <summary>The operation being edited.</summary>
		protected COlpUtilRoboticOperation m_path;

		protected COlpUtilOperationEditor(EnumOlpUtilSimulationEngine engine) : base(engine)
		{
			LayerRepresentation = TxOlpCommandLayerRepresentation.Default;
		}

		/// <summary>The operation being edited (null: none loaded).</summary>
		public COlpUtilRoboticOperation Path { get { return m_path; } }

		/// <summary>
		/// Loads the operation to edit, the first robotic operation of the list; its robot becomes the robot system
		/// (created once per robot). False if there is no robotic operation with a robot.
		/// </summary>
		public virtual bool LoadOperations(TxObjectList operations)
		{
			TxRoboticOperation op = operations.OfType<TxRoboticOperation>().FirstOrDefault();
			if (op == null || op.Robot == null) return false;
			if (m_robotSystem == null || m_robotSystem.Robot != op.Robot) Init(op.Robot);
			m_path = new COlpUtilRoboticOperation(op, this);
			return true;
		}

		/// <summary>Jump to location: the robot is put at a location whose target the user changes.</summary>
		public bool JumpToLocChecked { get; set; }

		/// <summary>How the host shows data names: Default (plain names) or as commands (with their modules).</summary>
		public TxOlpCommandLayerRepresentation LayerRepresentation { get; set; }

		/// <summary>The headers of the package's motion parameters (the Path Editor's columns, the teach pendant's rows).</summary>
		public virtual string[] MotionParametersColumns { get { return new string[0]; } }
		/// <summary>The back end of the motion parameter columns.</summary>
		public virtual COlpUtilMotionParametersEditor CreateMotionParametersEditor() { return new COlpUtilMotionParametersEditor(this); }
		/// <summary>The back end of the process parameter columns.</summary>
		public virtual COlpUtilProcessParametersEditor CreateProcessParametersEditor() { return new COlpUtilProcessParametersEditor(this); }
	}

	/// <summary>The package's part of the host's Path Editor: it creates the back ends of the parameter columns.</summary>
	public abstract class COlpUtilOlpEditor : COlpUtilOperationEditor
	{
		protected COlpUtilOlpEditor(EnumOlpUtilSimulationEngine engine) : base(engine) { }
		/// <summary>Names of the path parameters that set the fly-by of a location (for the Path Editor's Save As Code).</summary>
		public virtual string[] GetFlybyParametersNames() { return new string[0]; }
		/// <summary>Values of those parameters that make a location a full arrival (no fly-by).</summary>
		public virtual string[] GetFullArrivalFlyByParametersValues() { return new string[0]; }

		/// <summary>The headers of the package's process parameter columns.</summary>
		public virtual string[] ProcessParametersColumns { get { return new string[0]; } }
	}

	/// <summary>
	/// The common part of the column back ends: the object of the row (an operation, a location or several
	/// locations), a cell's text, its choices or numeric range, and the edit applied to the object.
	/// </summary>
	public abstract class COlpUtilParametersEditor
	{
		/// <summary>A cell that does not apply to the row.</summary>
		public const string C_STR_NOT_APPLICABLE = "             ";

		protected COlpUtilOperationEditor m_app;
		protected IOlpUtilMotionParametrizableObjectWithCommands m_motionObj;

		protected COlpUtilParametersEditor(COlpUtilOperationEditor app) { m_app = app; }

		/// <summary>The object of the row being shown or edited.</summary>
		public IOlpUtilMotionParametrizableObjectWithCommands MotionObject { get { return m_motionObj; } set { m_motionObj = value; } }

		protected TxOlpCommandLayerRepresentation LayerRepresentation { get { return m_app.LayerRepresentation; } }

		/// <summary>The text of the cell (null: empty); a column it doesn't know gets null.</summary>
		public virtual string GetComplexRepresentation(string columnHeader) { return null; }
		/// <summary>The choices of the cell (null: not a choice).</summary>
		public virtual string[] GetComplexComboItems(string columnHeader) { return null; }
		/// <summary>Applies the cell's new value (null: emptied); false if the column isn't edited by this back end.</summary>
		public virtual bool OnComplexValueChanged(string columnHeader, string sNewValue) { return false; }
		/// <summary>The range of a numeric cell (equal bounds: not numeric).</summary>
		public virtual double GetComplexMinRange(string columnHeader) { return 0; }
		public virtual double GetComplexMaxRange(string columnHeader) { return 0; }
	}

	/// <summary>The back end of the motion parameter columns (and of the location's name and pose target cells).</summary>
	public class COlpUtilMotionParametersEditor : COlpUtilParametersEditor
	{
		public COlpUtilMotionParametersEditor(COlpUtilOperationEditor app) : base(app) { }

		/// <summary>The name cell: the location's (or the operation's) name.</summary>
		protected internal virtual string GetLocNameRepresentation()
		{
			if (m_motionObj is COlpUtilLocation) return ((COlpUtilLocation)m_motionObj).Name;
			if (m_motionObj is COlpUtilRoboticOperation) return ((COlpUtilRoboticOperation)m_motionObj).Name;
			return null;
		}

		/// <summary>The pose target cell: the pose the location is taught at.</summary>
		protected internal virtual string GetPoseTargetRepresentation()
		{
			COlpUtilLocation loc = m_motionObj as COlpUtilLocation;
			return loc == null ? C_STR_NOT_APPLICABLE : loc.PoseTargetName;
		}

		/// <summary>Removes the motion type of the row's locations (the robot's default applies).</summary>
		protected void RemoveRrsMotionType()
		{
			if (m_motionObj is COlpUtilLocation) ((COlpUtilLocation)m_motionObj).RemoveRrsMotionType();
			else if (m_motionObj is COlpUtilLocationList) foreach (COlpUtilLocation l in (COlpUtilLocationList)m_motionObj) l.RemoveRrsMotionType();
		}
	}

	/// <summary>The back end of the process parameter columns (and of the process, gun state and paint trigger cells).</summary>
	public class COlpUtilProcessParametersEditor : COlpUtilParametersEditor
	{
		private const string C_STR_EDIT_TRIGGER = "Edit...";

		public COlpUtilProcessParametersEditor(COlpUtilOperationEditor app) : base(app) { }

		/// <summary>The process cell: the location's process.</summary>
		public virtual string GetProcessRepresentation()
		{
			COlpUtilLocation loc = m_motionObj as COlpUtilLocation;
			return loc == null ? C_STR_NOT_APPLICABLE : COlpUtilMisc.GetDescription(loc.Process);
		}

		/// <summary>The gun state cell: the state the gun goes to at the location.</summary>
		public virtual string GetGunStateRepresentation()
		{
			return m_motionObj == null ? C_STR_NOT_APPLICABLE : COlpUtilMisc.GetDescription(m_motionObj.SwGunState);
		}

		/// <summary>The choices of the cell of the location's paint trigger (1-based; null: no such trigger).</summary>
		protected internal virtual string[] GetTriggerComplexComboItems(int iTriggerNumber)
		{
			COlpUtilLocation loc = m_motionObj as COlpUtilLocation;
			if (loc == null || iTriggerNumber < 1 || iTriggerNumber > loc.NumRoboticTriggers) return null;
			return new[] { C_STR_EDIT_TRIGGER };
		}

		/// <summary>The user chose an item of a paint trigger's cell: Edit... places the trigger along its axis.</summary>
		protected internal virtual void PaintTriggerValueChanged(COlpUtilPaintTrigger trigger, string sComboItem)
		{
			if (trigger == null || sComboItem != C_STR_EDIT_TRIGGER) return;
			TxTransformation rel = COlpUtilMath.GetRelativeTransformation(trigger.ParentLocation.AbsoluteLocation, trigger.AbsoluteLocation);
			CUiOlpUtilTxTransformationSelector dlg = new CUiOlpUtilTxTransformationSelector(trigger.Name, rel, null);
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				trigger.AbsoluteLocation = trigger.ParentLocation.AbsoluteLocation * dlg.SelectedAbsoluteLocation;
		}

		/// <summary>The trigger of the row's location (1-based; null: none).</summary>
		internal COlpUtilPaintTrigger GetTrigger(int iTriggerNumber)
		{
			COlpUtilLocation loc = m_motionObj as COlpUtilLocation;
			if (loc == null || iTriggerNumber < 1 || iTriggerNumber > loc.NumRoboticTriggers) return null;
			return loc.RoboticTriggers[iTriggerNumber - 1] as COlpUtilPaintTrigger;
		}
	}
}

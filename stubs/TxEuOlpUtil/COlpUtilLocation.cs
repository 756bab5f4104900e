// Stand-in for the host's OLP framework (TxEuOlpUtil): locations and robotic operations as the framework wraps
// the host's objects. A location's motion parameters (motion type, zone, speeds, frames, process ...) are kept as
// parameters (attributes) on the host location.
using System;
using System.Collections.Generic;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	/// <summary>What a location, an operation or a multi-selection of locations shares: motion parameters and commands.</summary>
	public interface IOlpUtilMotionParametrizableObjectWithCommands
	{
		string Comment { get; set; }
		EnumOlpUtilSwGunState SwGunState { get; set; }
		EnumOlpUtilBool SwGunWait { get; set; }
		int GunNumber { get; set; }
		/// <summary>Appends an OLP command (a line of text).</summary>
		COlpUtilRoboticCommand AppendCommand(string text);
		bool IsVia { get; }
		bool IsWeld { get; }
		bool IsSeam { get; }
		bool IsHandling { get; }
		EnumOlpUtilProcess Process { get; }
		bool IsCustomized { get; }
		string CustomizedProcessType { get; }
		TxRRSMotionType RrsMotionType { get; set; }
		bool IsRrsMotionTypeDefined { get; }
		/// <summary>A via location moved with a paint instruction (PaintL, PaintC).</summary>
		bool IsViaPaint { get; set; }
		EnumOlpUtilGunType ActiveGunType { get; }
		bool IsActiveGunAServoGun { get; }
		/// <summary>The robot pose the motion goes to (null: the location's position).</summary>
		TxPose PoseTarget { set; }
		EnumOlpUtilContinuousProcessLocType ContinuousProcessLocType { get; set; }
		/// <summary>The speed override (VelSet's percentage; undefined: none).</summary>
		double RrsOverrideSpeed { get; set; }
		/// <summary>The acceleration override (AccSet's percentage; undefined: none).</summary>
		double RrsOverrideAcceleration { get; set; }
		/// <summary>How the orientation is interpolated (SingArea; UNDEFINED: not set).</summary>
		EnumOlpUtilRrsOrientationInterpolationMode RrsOrientationInterpolationMode { get; set; }
	}

	/// <summary>A robotic location of the host, with its motion and process parameters.</summary>
	public class COlpUtilLocation : IOlpUtilMotionParametrizableObjectWithCommands
	{
		#region Parameter names on the host location
		private const string C_ATTR_MOTION_TYPE = "RRS_MOTION_TYPE";
		private const string C_ATTR_ZONE_NAME = "RRS_ZONE_NAME";
		private const string C_ATTR_OBJECT_FRAME = "RRS_OBJECT_FRAME";
		private const string C_ATTR_TOOL_FRAME = "RRS_TOOL_FRAME";
		private const string C_ATTR_MOUNTED_WORKPIECE_FRAME = "RRS_MOUNTED_WORKPIECE_FRAME";
		private const string C_ATTR_CARTESIAN_SPEED = "RRS_CARTESIAN_POSITION_SPEED";
		private const string C_ATTR_MOTION_TIME = "RRS_MOTION_TIME";
		private const string C_ATTR_OVERRIDE_SPEED = "RRS_OVERRIDE_SPEED";
		private const string C_ATTR_OVERRIDE_ACCELERATION = "RRS_OVERRIDE_ACCELERATION";
		private const string C_ATTR_PROCESS = "OLP_PROCESS";
		private const string C_ATTR_CONTINUOUS_LOC_TYPE = "OLP_CONTINUOUS_PROCESS_LOC_TYPE";
		private const string C_ATTR_EXTERNALS = "OLP_EXTERNALS";
		private const string C_ATTR_POSE_TARGET_NAME = "OLP_POSE_TARGET_NAME";
		private const string C_ATTR_POSE_TARGET_DATA = "OLP_POSE_TARGET_DATA";
		private const string C_ATTR_COMMENT = "OLP_COMMENT";
		private const string C_ATTR_CUSTOMIZED = "OLP_CUSTOMIZED";
		private const string C_ATTR_SPEED_DATA = "OLP_SPEED_DATA";
		private const string C_ATTR_SPOT_DATA = "OLP_SPOT_DATA";
		private const string C_ATTR_BEAD_DATA = "OLP_BEAD_DATA";
		private const string C_ATTR_TRIGG_DATA = "OLP_TRIGG_DATA";
		#endregion

		protected COlpUtilApplicationLayer m_app;
		private readonly ITxRoboticLocationOperation m_loc;
		private COlpUtilRoboticOperation m_parentOp;

		public COlpUtilLocation(COlpUtilLocation loc) : this(loc.m_loc, loc.m_app, loc.m_parentOp) { }

		public COlpUtilLocation(ITxRoboticLocationOperation loc, COlpUtilApplicationLayer app, COlpUtilRoboticOperation parentOp)
		{
			m_loc = loc;
			m_app = app;
			m_parentOp = parentOp;
		}

		#region Host object
		public ITxRoboticLocationOperation TxLocation { get { return m_loc; } }
		private TxObject Obj { get { return (TxObject)m_loc; } }
		public string Name { get { return m_loc.Name; } set { m_loc.Name = value; } }
		public COlpUtilRobotSystem GetRobot() { return m_app.RobotSystem; }
		public COlpUtilRoboticOperation ParentOperation
		{
			get
			{
				if (m_parentOp == null && m_loc.ParentRoboticOperation != null)
					m_parentOp = new COlpUtilRoboticOperation(m_loc.ParentRoboticOperation, m_app);
				return m_parentOp;
			}
		}
		/// <summary>The operation the location belongs to, above seam sub-operations.</summary>
		public COlpUtilRoboticOperation ParentNonSeamOperation
		{
			get
			{
				TxRoboticOperation op = m_loc.ParentRoboticOperation;
				while (op != null && op.Kind == TxRoboticOperationKind.Seam && op.Collection is TxRoboticOperation)
					op = (TxRoboticOperation)op.Collection;
				return op == null ? null : new COlpUtilRoboticOperation(op, m_app);
			}
		}
		public override bool Equals(object obj)
		{
			COlpUtilLocation o = obj as COlpUtilLocation;
			return o != null && o.m_loc == m_loc;
		}
		public override int GetHashCode() { return m_loc.GetHashCode(); }
		public override string ToString() { return Name; }
		#endregion

		#region Parameters
		public string GetStringParameter(string name) { return Obj.GetParameter(name) as string; }
		public void SetStringParameter(string name, string value) { Obj.SetParameter(name, value); }
		public int GetIntParameter(string name)
		{
			object o = Obj.GetParameter(name);
			return o == null ? COlpUtilMisc.C_INT_UNINITIALIZED : Convert.ToInt32(o);
		}
		public void SetIntParameter(string name, int value) { Obj.SetParameter(name, value); }
		public double GetDoubleParameter(string name)
		{
			object o = Obj.GetParameter(name);
			return o == null ? COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE : Convert.ToDouble(o);
		}
		public void SetDoubleParameter(string name, double value)
		{
			if (value == COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE) Obj.RemoveParameter(name);
			else Obj.SetParameter(name, value);
		}
		public bool GetBoolParameter(string name) { object o = Obj.GetParameter(name); return o is bool && (bool)o; }
		public void SetBoolParameter(string name, bool value) { Obj.SetParameter(name, value); }
		public EnumOlpUtilBool GetEnumOlpUtilBoolParameter(string name)
		{
			object o = Obj.GetParameter(name);
			return o == null ? EnumOlpUtilBool.UNDEFINED : (EnumOlpUtilBool)Convert.ToInt32(o);
		}
		public void SetEnumOlpUtilBoolParameter(string name, EnumOlpUtilBool value)
		{
			if (value == EnumOlpUtilBool.UNDEFINED) Obj.RemoveParameter(name);
			else Obj.SetParameter(name, (int)value);
		}
		#endregion

		#region Kind and process
		public bool IsVia { get { return m_loc.LocationKind == TxRoboticLocationKind.Via; } }
		public bool IsWeld { get { return m_loc.LocationKind == TxRoboticLocationKind.Weld; } }
		public bool IsSeam { get { return m_loc.LocationKind == TxRoboticLocationKind.Seam; } }
		public bool IsHandling
		{
			get { return Process == EnumOlpUtilProcess.PositionerHandling || Process == EnumOlpUtilProcess.HANDLING; }
		}
		public EnumOlpUtilProcess Process
		{
			get
			{
				object o = Obj.GetParameter(C_ATTR_PROCESS);
				if (o != null) return (EnumOlpUtilProcess)Convert.ToInt32(o);
				if (IsWeld) return EnumOlpUtilProcess.SpotWeld;
				if (IsSeam) return EnumOlpUtilProcess.Seam;
				return EnumOlpUtilProcess.Undefined;
			}
			set { Obj.SetParameter(C_ATTR_PROCESS, (int)value); }
		}
		/// <summary>
		/// The location's part in its seam: set on the location, else the first location of a seam switches the
		/// process on and the last switches it off.
		/// </summary>
		public virtual EnumOlpUtilContinuousProcessLocType ContinuousProcessLocType
		{
			get
			{
				object o = Obj.GetParameter(C_ATTR_CONTINUOUS_LOC_TYPE);
				if (o != null) return (EnumOlpUtilContinuousProcessLocType)Convert.ToInt32(o);
				TxRoboticOperation seam = m_loc.ParentRoboticOperation;
				if (!IsSeam || seam == null) return EnumOlpUtilContinuousProcessLocType.Undefined;
				List<ITxObject> locs = seam.Children.FindAll(c => c is ITxRoboticLocationOperation);
				if (locs.IndexOf(m_loc) == 0) return EnumOlpUtilContinuousProcessLocType.SeamProcessOn;
				if (locs.IndexOf(m_loc) == locs.Count - 1) return EnumOlpUtilContinuousProcessLocType.SeamProcessOff;
				return EnumOlpUtilContinuousProcessLocType.Undefined;
			}
			set { Obj.SetParameter(C_ATTR_CONTINUOUS_LOC_TYPE, (int)value); }
		}
		public virtual string Comment { get { return GetStringParameter(C_ATTR_COMMENT); } set { SetStringParameter(C_ATTR_COMMENT, value); } }
		/// <summary>A location created by a customized (controller-specific) motion command.</summary>
		public bool IsCustomized { get { return GetBoolParameter(C_ATTR_CUSTOMIZED); } set { SetBoolParameter(C_ATTR_CUSTOMIZED, value); } }
		#endregion

		#region Gun, pick and place, customized
		private const string C_ATTR_SW_GUN_STATE = "OLP_SW_GUN_STATE";
		private const string C_ATTR_SW_GUN_POSITION = "OLP_SW_GUN_POSITION";
		private const string C_ATTR_TRIGGERS = "OLP_PAINT_TRIGGERS";
		private const string C_ATTR_SW_GUN_WAIT = "OLP_SW_GUN_WAIT";
		private const string C_ATTR_SW_TOTAL_WELD_TIME = "OLP_SW_TOTAL_WELD_TIME";
		private const string C_ATTR_TAUGHT_POSE = "OLP_TAUGHT_POSE_DATA";
		private const string C_ATTR_GUN_NUMBER = "OLP_GUN_NUMBER";
		private const string C_ATTR_ORIENTATION_INTERPOLATION = "RRS_ORIENTATION_INTERPOLATION_MODE";
		private const string C_ATTR_CUSTOMIZED_PROCESS_TYPE = "OLP_CUSTOMIZED_PROCESS_TYPE";
		/// <summary>The state a pneumatic gun goes to at a via location (gun backup).</summary>
		public EnumOlpUtilSwGunState SwGunState
		{
			get { object o = Obj.GetParameter(C_ATTR_SW_GUN_STATE); return o == null ? EnumOlpUtilSwGunState.UNDEFINED : (EnumOlpUtilSwGunState)Convert.ToInt32(o); }
			set { Obj.SetParameter(C_ATTR_SW_GUN_STATE, (int)value); }
		}
		public EnumOlpUtilBool SwGunWait { get { return GetEnumOlpUtilBoolParameter(C_ATTR_SW_GUN_WAIT); } set { SetEnumOlpUtilBoolParameter(C_ATTR_SW_GUN_WAIT, value); } }
		public int GunNumber { get { return GetIntParameter(C_ATTR_GUN_NUMBER); } set { SetIntParameter(C_ATTR_GUN_NUMBER, value); } }
		/// <summary>The gun mounted on the robot is a servo gun.</summary>
		public bool IsActiveGunAServoGun { get { return GetRobot() != null && GetRobot().ServoGun != null; } }
		public EnumOlpUtilRrsOrientationInterpolationMode RrsOrientationInterpolationMode
		{
			get { object o = Obj.GetParameter(C_ATTR_ORIENTATION_INTERPOLATION); return o == null ? EnumOlpUtilRrsOrientationInterpolationMode.UNDEFINED : (EnumOlpUtilRrsOrientationInterpolationMode)Convert.ToInt32(o); }
			set { Obj.SetParameter(C_ATTR_ORIENTATION_INTERPOLATION, (int)value); }
		}
		public bool IsPick { get { return Process == EnumOlpUtilProcess.PICK; } }
		public bool IsPlace { get { return Process == EnumOlpUtilProcess.PLACE || Process == EnumOlpUtilProcess.PLACE_NO_RELEASE; } }
		/// <summary>The first location of a seam.</summary>
		public bool IsSeamStart
		{
			get
			{
				if (!IsSeam || ParentOperation == null) return false;
				COlpUtilLocation prev = ParentOperation.GetPreviousLocation(this);
				return prev == null || !prev.IsSeam;
			}
		}
		/// <summary>The process type of a location created by a customized motion command (null: none).</summary>
		public string CustomizedProcessType { get { return GetStringParameter(C_ATTR_CUSTOMIZED_PROCESS_TYPE); } set { SetStringParameter(C_ATTR_CUSTOMIZED_PROCESS_TYPE, value); } }
		/// <summary>The parameters of a customized location: its own string parameters (name as type).</summary>
		public List<TxRoboticParam> Parameters { get { return StringParameters(Obj); } }
		internal static List<TxRoboticParam> StringParameters(TxObject o)
		{
			List<TxRoboticParam> res = new List<TxRoboticParam>();
			foreach (KeyValuePair<string, object> p in o.Parameters)
				if (p.Value is string) res.Add(new TxRoboticStringParam { Type = p.Key, Value = (string)p.Value });
			return res;
		}
		/// <summary>The paint triggers of the location, each as the package's trigger class.</summary>
		public COlpUtilRoboticTrigger[] RoboticTriggers
		{
			get
			{
				List<COlpUtilRoboticTrigger> res = new List<COlpUtilRoboticTrigger>();
				foreach (TxFrame f in Obj.GetParameter(C_ATTR_TRIGGERS) as List<TxFrame> ?? new List<TxFrame>())
				{
					COlpUtilPaintTrigger t = new COlpUtilPaintTrigger(f, this, m_app);
					res.Add(m_app.RobotSystem == null ? t : m_app.RobotSystem.WrapTrigger(t));
				}
				return res.ToArray();
			}
		}
		/// <summary>The OLP commands on the location.</summary>
		public List<COlpUtilRoboticCommand> RoboticCommands
		{
			get { return m_loc.Commands.ConvertAll(c => new COlpUtilRoboticCommand(c, m_app)); }
		}
		public bool HasCommands { get { return m_loc.Commands.Count > 0; } }
		/// <summary>Appends an OLP command; a command's text is kept without its statement terminator ';'.</summary>
		public COlpUtilRoboticCommand AppendCommand(string text)
		{
			TxRoboticCommand cmd = new TxRoboticCommand(COlpUtilRoboticCommand.WithoutTerminator(text)) { Owner = (ITxObject)m_loc };
			m_loc.Commands.Add(cmd);
			return new COlpUtilRoboticCommand(cmd, m_app);
		}
		/// <summary>The opening of a servo gun at the location.</summary>
		/// <summary>The weld's total time, in seconds (undefined: none).</summary>
		public double SwTotalWeldTime { get { return GetDoubleParameter(C_ATTR_SW_TOTAL_WELD_TIME); } set { SetDoubleParameter(C_ATTR_SW_TOTAL_WELD_TIME, value); } }
		/// <summary>The kind of the gun mounted on the robot.</summary>
		public EnumOlpUtilGunType ActiveGunType { get { return IsActiveGunAServoGun ? EnumOlpUtilGunType.SERVO : EnumOlpUtilGunType.PNEUMATIC; } }
		/// <summary>The robot pose the location was taught with (null: none); bCheckOnly only asks whether there is one.</summary>
		public TxPoseData CheckGetTaughtPoseData(bool bCheckOnly) { return Obj.GetParameter(C_ATTR_TAUGHT_POSE) as TxPoseData; }
		public double SwGunPosition { get { return GetDoubleParameter(C_ATTR_SW_GUN_POSITION); } set { SetDoubleParameter(C_ATTR_SW_GUN_POSITION, value); } }
		/// <summary>The robot pose the location is taught at (MoveAbsJ); setting it sets the pose target's name and joints.</summary>
		public TxPose PoseTarget
		{
			set
			{
				PoseTargetName = value == null ? null : value.Name;
				PoseTargetData = value == null ? null : value.PoseData;
			}
		}
		public bool IsViaPaint { get { return GetBoolParameter(C_ATTR_VIA_PAINT); } set { SetBoolParameter(C_ATTR_VIA_PAINT, value); } }
		private const string C_ATTR_VIA_PAINT = "OLP_IS_VIA_PAINT";
		/// <summary>Tells the host's Path Editor to show the location's cells again.</summary>
		public void RefreshPathEditor() { if (PathEditorRefreshRequested != null) PathEditorRefreshRequested(this); }
		/// <summary>Raised when a location asks the Path Editor to show its cells again.</summary>
		public static event Action<COlpUtilLocation> PathEditorRefreshRequested;
		public int NumRoboticTriggers { get { return RoboticTriggers.Length; } }
		public COlpUtilPaintTrigger CreateAndAppendOpenPaintTrigger(string name, TxTransformation location) { return CreatePaintTrigger(name, EnumOlpUtilPaintAction.OPEN_HEAD, null, location); }
		public COlpUtilPaintTrigger CreateAndAppendClosePaintTrigger(string name, TxTransformation location) { return CreatePaintTrigger(name, EnumOlpUtilPaintAction.CLOSE_HEAD, null, location); }
		public COlpUtilPaintTrigger CreateAndAppendChangeBrushPaintTrigger(string name, string brush, TxTransformation location) { return CreatePaintTrigger(name, EnumOlpUtilPaintAction.SET_BRUSH, brush, location); }
		private COlpUtilPaintTrigger CreatePaintTrigger(string name, EnumOlpUtilPaintAction action, string brush, TxTransformation location)
		{
			TxFrame frame = new TxFrame(name, AbsoluteLocation * location);
			frame.AttachTo(m_loc);
			List<TxFrame> triggers = Obj.GetParameter(C_ATTR_TRIGGERS) as List<TxFrame> ?? new List<TxFrame>();
			triggers.Add(frame);
			Obj.SetParameter(C_ATTR_TRIGGERS, triggers);
			COlpUtilPaintTrigger trigger = new COlpUtilPaintTrigger(frame, this, m_app) { PaintAction = action, BrushName = brush };
			return m_app.RobotSystem == null ? trigger : m_app.RobotSystem.WrapTrigger(trigger);
		}
		#endregion

		#region Process data names (the controller package gives them their meaning)
		public virtual string SpeedDataName { get { return GetStringParameter(C_ATTR_SPEED_DATA); } set { SetStringParameter(C_ATTR_SPEED_DATA, value); } }
		public virtual string SpotDataName { get { return GetStringParameter(C_ATTR_SPOT_DATA); } set { SetStringParameter(C_ATTR_SPOT_DATA, value); } }
		public virtual string BeadDataName { get { return GetStringParameter(C_ATTR_BEAD_DATA); } set { SetStringParameter(C_ATTR_BEAD_DATA, value); } }
		public virtual string TriggDataName { get { return GetStringParameter(C_ATTR_TRIGG_DATA); } set { SetStringParameter(C_ATTR_TRIGG_DATA, value); } }
		#endregion

		#region RRS motion parameters
		public TxRRSMotionType RrsMotionType
		{
			get
			{
				object o = Obj.GetParameter(C_ATTR_MOTION_TYPE);
				return o == null ? TxRRSMotionType.Joint : (TxRRSMotionType)Convert.ToInt32(o);
			}
			set { Obj.SetParameter(C_ATTR_MOTION_TYPE, (int)value); }
		}
		/// <summary>The location has a motion type of its own (else the robot's default, joint, applies).</summary>
		public bool IsRrsMotionTypeDefined { get { return Obj.GetParameter(C_ATTR_MOTION_TYPE) != null; } }
		public void RemoveRrsMotionType() { Obj.RemoveParameter(C_ATTR_MOTION_TYPE); }
		/// <summary>The circle point of a circular motion: the first of two consecutive circular locations (the second is the end).</summary>
		public bool IsCircularVia
		{
			get
			{
				COlpUtilRoboticOperation op = ParentOperation;
				if (RrsMotionType != TxRRSMotionType.Circular || op == null) return false;
				COlpUtilLocation next = op.GetNextLocation(this);
				if (next == null || next.RrsMotionType != TxRRSMotionType.Circular) return false;
				int before = 0;
				for (COlpUtilLocation p = op.GetPreviousLocation(this); p != null && p.RrsMotionType == TxRRSMotionType.Circular; p = op.GetPreviousLocation(p)) before++;
				return before % 2 == 0;
			}
		}
		public string RrsZoneName { get { return GetStringParameter(C_ATTR_ZONE_NAME); } set { SetStringParameter(C_ATTR_ZONE_NAME, value); } }
		public double RrsCartesianPositionSpeed { get { return GetDoubleParameter(C_ATTR_CARTESIAN_SPEED); } set { SetDoubleParameter(C_ATTR_CARTESIAN_SPEED, value); } }
		public double RrsMotionTime { get { return GetDoubleParameter(C_ATTR_MOTION_TIME); } set { SetDoubleParameter(C_ATTR_MOTION_TIME, value); } }
		public double RrsOverrideSpeed { get { return GetDoubleParameter(C_ATTR_OVERRIDE_SPEED); } set { SetDoubleParameter(C_ATTR_OVERRIDE_SPEED, value); } }
		public double RrsOverrideAcceleration { get { return GetDoubleParameter(C_ATTR_OVERRIDE_ACCELERATION); } set { SetDoubleParameter(C_ATTR_OVERRIDE_ACCELERATION, value); } }
		#endregion

		#region Frames
		public TxFrame RrsObjectFrame { get { return Obj.GetParameter(C_ATTR_OBJECT_FRAME) as TxFrame; } set { Obj.SetParameter(C_ATTR_OBJECT_FRAME, value); } }
		public TxFrame RrsToolFrame { get { return Obj.GetParameter(C_ATTR_TOOL_FRAME) as TxFrame; } set { Obj.SetParameter(C_ATTR_TOOL_FRAME, value); } }
		public COlpUtilWorkToolOrFrame WorkToolOrRrsToolFrame
		{
			get { return RrsToolFrame == null ? null : new COlpUtilWorkToolOrFrame(GetRobot(), RrsToolFrame); }
			set { RrsToolFrame = value == null ? null : value.Frame; }
		}
		public COlpUtilWorkToolOrFrame WorkToolOrMountedWorkpieceFrame
		{
			get
			{
				TxFrame f = Obj.GetParameter(C_ATTR_MOUNTED_WORKPIECE_FRAME) as TxFrame;
				return f == null ? null : new COlpUtilWorkToolOrFrame(GetRobot(), f);
			}
			set { Obj.SetParameter(C_ATTR_MOUNTED_WORKPIECE_FRAME, value == null ? null : value.Frame); }
		}
		/// <summary>Remote TCP: the robot holds the part and the tool stands in the cell.</summary>
		public bool IsRtcp { get { return WorkToolOrMountedWorkpieceFrame != null; } }
		/// <summary>The frame the location's coordinates are expressed in (the controller package chooses it).</summary>
		protected virtual COlpUtilWorkToolOrFrame ReframeForCoords { get { return new COlpUtilWorkToolOrFrame(GetRobot(), GetRobot().Baseframe); } }
		protected virtual TxFrame RrsFrameSpecificToMountedGun { get { return null; } }
		/// <summary>The line the simulation shows for the location.</summary>
		protected virtual string ControllerSpecificSimProgramView { get { return Name; } }
		public string SimProgramView { get { return ControllerSpecificSimProgramView; } }
		#endregion

		#region Position
		public TxTransformation AbsoluteLocation { get { return m_loc.AbsoluteLocation; } set { m_loc.AbsoluteLocation = value; } }
		/// <summary>The location relative to its reference frame.</summary>
		public TxTransformation RelativeCoordinates
		{
			get
			{
				COlpUtilWorkToolOrFrame reframe = ReframeForCoords;
				return reframe == null ? AbsoluteLocation : COlpUtilMath.GetRelativeTransformation(reframe.AbsoluteLocation, AbsoluteLocation);
			}
			set
			{
				COlpUtilWorkToolOrFrame reframe = ReframeForCoords;
				AbsoluteLocation = reframe == null ? value : reframe.AbsoluteLocation * value;
			}
		}
		public ITxLocatableObject AttachmentParent { get { return m_loc.AttachmentParent; } }
		public void AttachTo(ITxLocatableObject parent) { m_loc.AttachTo(parent); }
		/// <summary>External axis values of the location (null: none).</summary>
		public double[] Externals { get { return Obj.GetParameter(C_ATTR_EXTERNALS) as double[]; } set { Obj.SetParameter(C_ATTR_EXTERNALS, value); } }
		public string PoseTargetName { get { return GetStringParameter(C_ATTR_POSE_TARGET_NAME); } set { SetStringParameter(C_ATTR_POSE_TARGET_NAME, value); } }
		public TxPoseData PoseTargetData { get { return Obj.GetParameter(C_ATTR_POSE_TARGET_DATA) as TxPoseData; } set { Obj.SetParameter(C_ATTR_POSE_TARGET_DATA, value); } }
		#endregion
	}

	/// <summary>An operation of the robot's program with its OLP commands.</summary>
	public class COlpUtilRobotSystemRoboticOperation
	{
		protected COlpUtilApplicationLayer m_app;
		protected readonly TxRoboticOperation m_op;

		public COlpUtilRobotSystemRoboticOperation(TxRoboticOperation op, COlpUtilApplicationLayer app) { m_op = op; m_app = app; }

		/// <summary>The OLP commands of the operation itself.</summary>
		public List<COlpUtilRoboticCommand> RoboticCommands
		{
			get { return m_op.Commands.ConvertAll(c => new COlpUtilRoboticCommand(c, m_app)); }
		}
	}

	/// <summary>A robotic operation of the host as the framework sees it.</summary>
	public class COlpUtilRoboticOperation : COlpUtilRobotSystemRoboticOperation, IOlpUtilMotionParametrizableObjectWithCommands
	{
		public COlpUtilRoboticOperation(TxRoboticOperation op, COlpUtilApplicationLayer app) : base(op, app) { }
		public COlpUtilRoboticOperation(COlpUtilRoboticOperation op) : base(op.m_op, op.m_app) { }

		#region Motion parameters (none at operation level)
		public bool IsVia { get { return false; } }
		public bool IsWeld { get { return false; } }
		public bool IsSeam { get { return false; } }
		public bool IsHandling { get { return false; } }
		public bool IsCustomized { get { return false; } }
		public string CustomizedProcessType { get { return null; } }
		public TxRRSMotionType RrsMotionType { get { return TxRRSMotionType.Joint; } set { } }
		public bool IsRrsMotionTypeDefined { get { return false; } }
		public bool IsViaPaint { get { return false; } set { } }
		public EnumOlpUtilGunType ActiveGunType { get { return EnumOlpUtilGunType.PNEUMATIC; } }
		public bool IsActiveGunAServoGun { get { return false; } }
		public TxPose PoseTarget { set { } }
		public EnumOlpUtilContinuousProcessLocType ContinuousProcessLocType { get { return EnumOlpUtilContinuousProcessLocType.Undefined; } set { } }
		public double RrsOverrideSpeed { get { return COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE; } set { } }
		public double RrsOverrideAcceleration { get { return COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE; } set { } }
		public EnumOlpUtilRrsOrientationInterpolationMode RrsOrientationInterpolationMode { get { return EnumOlpUtilRrsOrientationInterpolationMode.UNDEFINED; } set { } }
		#endregion
		public EnumOlpUtilSwGunState SwGunState { get { return EnumOlpUtilSwGunState.UNDEFINED; } set { } }
		public EnumOlpUtilBool SwGunWait { get { return EnumOlpUtilBool.UNDEFINED; } set { } }
		public int GunNumber { get { return COlpUtilMisc.C_INT_UNINITIALIZED; } set { } }
		public COlpUtilRoboticCommand AppendCommand(string text)
		{
			TxRoboticCommand cmd = new TxRoboticCommand(COlpUtilRoboticCommand.WithoutTerminator(text)) { Owner = m_op };
			m_op.Commands.Add(cmd);
			return new COlpUtilRoboticCommand(cmd, m_app);
		}

		private COlpUtilLocation CreateLocation(string name, TxRoboticLocationKind kind, EnumOlpUtilProcess process, TxTransformation location)
		{
			TxRoboticLocationOperation l = m_op.Add(new TxRoboticLocationOperation(name, kind));
			l.AbsoluteLocation = location;
			if (process != EnumOlpUtilProcess.Undefined) l.SetParameter("OLP_PROCESS", (int)process);
			return new COlpUtilLocation(l, m_app, this);
		}
		public COlpUtilLocation CreateAndAppendViaLocation(string name, TxTransformation location, object unused) { return CreateLocation(name, TxRoboticLocationKind.Via, EnumOlpUtilProcess.Undefined, location); }
		public COlpUtilLocation CreateAndAppendWeldLocation(string name, EnumOlpUtilProcess process, TxTransformation location, object unused) { return CreateLocation(name, TxRoboticLocationKind.Weld, process, location); }
		public COlpUtilLocation CreateAndAppendSeamLocation(string name, TxTransformation location) { return CreateAndAppendSeamLocation(name, location, EnumOlpUtilProcess.Undefined); }
		public COlpUtilLocation CreateAndAppendSeamLocation(string name, TxTransformation location, EnumOlpUtilProcess process)
		{
			if (process == EnumOlpUtilProcess.Undefined)
			{
				object o = m_op.GetParameter("OLP_PROCESS");
				if (o != null) process = (EnumOlpUtilProcess)Convert.ToInt32(o);
			}
			return CreateLocation(name, TxRoboticLocationKind.Seam, process, location);
		}
		/// <summary>The seam sub-operations of a continuous operation.</summary>
		public List<COlpUtilRoboticOperation> SeamOperationList
		{
			get
			{
				List<COlpUtilRoboticOperation> res = new List<COlpUtilRoboticOperation>();
				foreach (ITxObject o in m_op.Children)
				{
					TxRoboticOperation seam = o as TxRoboticOperation;
					if (seam != null && seam.Kind == TxRoboticOperationKind.Seam) res.Add(new COlpUtilRoboticOperation(seam, m_app));
				}
				return res;
			}
		}
		public COlpUtilLocation LastLocation
		{
			get { List<COlpUtilLocation> locs = Locations; return locs.Count == 0 ? null : locs[locs.Count - 1]; }
		}

		/// <summary>The parameters of a customized (seam) operation: its own string parameters (name as type).</summary>
		public List<TxRoboticParam> Parameters { get { return COlpUtilLocation.StringParameters(m_op); } }
		public EnumOlpUtilProcess Process
		{
			get { object o = m_op.GetParameter("OLP_PROCESS"); return o == null ? EnumOlpUtilProcess.Undefined : (EnumOlpUtilProcess)Convert.ToInt32(o); }
		}
		/// <summary>The frame the operation's locations were taught relative to (a moving frame, for auto-teach).</summary>
		public TxFrame TeachedReferenceFrame { get { return m_op.GetParameter("OLP_TEACHED_REFERENCE_FRAME") as TxFrame; } set { m_op.SetParameter("OLP_TEACHED_REFERENCE_FRAME", value); } }
		/// <summary>The robot holds the part (remote TCP) in the operation.</summary>
		public bool IsRtcp { get { List<COlpUtilLocation> l = Locations; return l.Count > 0 && l[0].IsRtcp; } }
		public bool IsScheduler() { return m_op.Kind == TxRoboticOperationKind.Scheduler; }
		public string DownSimulationStartMarkup { get { return COlpUtilProgramFileWriter.DownSimulationStartMarkup(Name); } }
		public string DownSimulationEndMarkup { get { return COlpUtilProgramFileWriter.DownSimulationEndMarkup(Name); } }
		public int GetIntParameter(string name)
		{
			object o = m_op.GetParameter(name);
			return o == null ? COlpUtilMisc.C_INT_UNINITIALIZED : Convert.ToInt32(o);
		}
		public void SetIntParameter(string name, int value) { m_op.SetParameter(name, value); }
		public override bool Equals(object obj)
		{
			COlpUtilRoboticOperation o = obj as COlpUtilRoboticOperation;
			return o != null && o.m_op == m_op;
		}
		public override int GetHashCode() { return m_op.GetHashCode(); }

		public TxRoboticOperation TxOperation { get { return m_op; } }
		public string Name { get { return m_op.Name; } set { m_op.Name = value; } }
		public COlpUtilRobotSystem GetRobot() { return m_app.RobotSystem; }
		public virtual string Comment
		{
			get { return m_op.GetParameter("OLP_COMMENT") as string; }
			set { m_op.SetParameter("OLP_COMMENT", value); }
		}

		/// <summary>The operation's locations, each as the controller package's location class.</summary>
		public List<COlpUtilLocation> Locations
		{
			get
			{
				List<COlpUtilLocation> res = new List<COlpUtilLocation>();
				Collect(m_op, res);
				return res;
			}
		}

		/// <summary>The locations in order, those of seam sub-operations included.</summary>
		private void Collect(TxRoboticOperation op, List<COlpUtilLocation> res)
		{
			foreach (ITxObject o in op.Children)
			{
				TxRoboticOperation seam = o as TxRoboticOperation;
				if (seam != null && seam.Kind == TxRoboticOperationKind.Seam) { Collect(seam, res); continue; }
				ITxRoboticLocationOperation l = o as ITxRoboticLocationOperation;
				if (l == null) continue;
				COlpUtilLocation loc = new COlpUtilLocation(l, m_app, op == m_op ? this : new COlpUtilRoboticOperation(op, m_app));
				if (m_app.RobotSystem != null) m_app.RobotSystem.WrapLocation(ref loc);
				res.Add(loc);
			}
		}

		public COlpUtilLocation GetPreviousLocation(COlpUtilLocation loc)
		{
			List<COlpUtilLocation> locs = Locations;
			int i = locs.IndexOf(loc);
			return i > 0 ? locs[i - 1] : null;
		}

		public COlpUtilLocation GetNextLocation(COlpUtilLocation loc)
		{
			List<COlpUtilLocation> locs = Locations;
			int i = locs.IndexOf(loc);
			return i >= 0 && i + 1 < locs.Count ? locs[i + 1] : null;
		}
	}
}

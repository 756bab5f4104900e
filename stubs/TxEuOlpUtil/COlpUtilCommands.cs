// Stand-in for the host's OLP framework (TxEuOlpUtil): OLP commands (a line of text on a location or an
// operation), robotic triggers, multi-selections of locations, guns, and framework constants.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	public static class COlpUtilConst
	{
		/// <summary>The optional index suffix of a dynamic combo parameter's type ("Speed Data[2]").</summary>
		public static readonly Regex C_REGEX_DYNAMIC_COMBO_PARAMETER_OPTIONAL_INDEX_SUFFIX = new Regex(@"\s*\[\d+\]$");
		/// <summary>The framework's behaviour version a package tests (0: the current one; older behaviours are negative).</summary>
		public static int TuneVersion { get; set; }
	}

	/// <summary>An OLP command. Commands of the default controller (simulation commands) start with '#'.</summary>
	public class COlpUtilRoboticCommand
	{
		private static readonly Regex C_REGEX_SIM_COMMAND = new Regex(@"^\s*#");
		protected COlpUtilApplicationLayer m_app;
		private readonly TxRoboticCommand m_cmd;
		private readonly Dictionary<string, string> m_simKeywords = new Dictionary<string, string>();

		public COlpUtilRoboticCommand(TxRoboticCommand cmd, COlpUtilApplicationLayer app) { m_cmd = cmd; m_app = app; }
		public COlpUtilRoboticCommand(COlpUtilRoboticCommand command) : this(command.m_cmd, command.m_app) { }
		public COlpUtilRoboticCommand(string command, COlpUtilApplicationLayer app) : this(new TxRoboticCommand(command), app) { }

		public TxRoboticCommand TxCommand { get { return m_cmd; } }
		/// <summary>The command's text, with the simulation keywords set on it replaced (a simulation sets them).</summary>
		public string Text { get { return SimulationText; } set { m_cmd.Text = value; } }
		/// <summary>Commands of a customized (XML-defined) command type; this host has none.</summary>
		public bool IsCustomizedCommand { get { return false; } }
		public ArrayList CompositeCommandElements { get { return new ArrayList(); } }
		/// <summary>The lines the command downloads as: its text, one line per line.</summary>
		public string[] DownloadRepresentation { get { return m_cmd.Text.Replace("\r", "").Split('\n'); } }
		public string DownSimulationMarkup { get { return null; } }

		/// <summary>The text of a command line without its trailing ';'.</summary>
		public static string WithoutTerminator(string text)
		{
			return text == null ? null : text.TrimEnd().TrimEnd(';').TrimEnd();
		}

		/// <summary>The default controller's command that puts the active gun in the location's gun state.</summary>
		public static COlpUtilRoboticCommand CreateSimGunToStateCommand(COlpUtilApplicationLayer app) { return new COlpUtilRoboticCommand(C_STR_SIM_GUN_TO_STATE, app); }
		internal const string C_STR_SIM_GUN_TO_STATE = "# GunToLocationState";

		public static bool IsSimulationCommandStringFromDefaultController(string line)
		{
			return line != null && C_REGEX_SIM_COMMAND.IsMatch(line);
		}

		/// <summary>The text of the command with its simulation keywords replaced.</summary>
		public string SimulationText
		{
			get
			{
				string s = m_cmd.Text;
				foreach (KeyValuePair<string, string> k in m_simKeywords) s = s.Replace(k.Key, k.Value);
				return s;
			}
		}
		public void SetSimKeyword(string keyword, ITxObject value) { m_simKeywords[keyword] = value == null ? "" : value.Name; }
		public void SetSimKeyword(string keyword, string value) { m_simKeywords[keyword] = value ?? ""; }
		public void SetSimKeyword(string keyword, double value) { m_simKeywords[keyword] = value.ToString(CultureInfo.InvariantCulture); }
	}

	/// <summary>A trigger placed along the path of a location.</summary>
	public class COlpUtilRoboticTrigger
	{
	}

	/// <summary>
	/// Several locations edited together: a parameter reads as the value all of them share (null or undefined
	/// otherwise) and is written to each of them.
	/// </summary>
	public class COlpUtilLocationList : IOlpUtilMotionParametrizableObjectWithCommands, IEnumerable<COlpUtilLocation>
	{
		protected COlpUtilApplicationLayer m_app;
		protected List<COlpUtilLocation> m_locList = new List<COlpUtilLocation>();

		public COlpUtilLocationList(TxObjectList locList, COlpUtilApplicationLayer app)
		{
			m_app = app;
			foreach (ITxObject o in locList)
			{
				ITxRoboticLocationOperation l = o as ITxRoboticLocationOperation;
				if (l == null) continue;
				COlpUtilLocation loc = new COlpUtilLocation(l, app, null);
				if (app.RobotSystem != null) app.RobotSystem.WrapLocation(ref loc);
				m_locList.Add(loc);
			}
		}
		public COlpUtilLocationList(COlpUtilLocationList list) { m_app = list.m_app; m_locList = list.m_locList; }

		public COlpUtilRobotSystem GetRobot() { return m_app.RobotSystem; }
		/// <summary>The locations, each as the controller package's location class.</summary>
		public IEnumerator<COlpUtilLocation> GetEnumerator() { return m_locList.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
		public virtual string Comment { get { return GetStringParameter(l => l.Comment); } set { SetStringParameter((l, v) => l.Comment = v, value); } }

		private T Common<T>(Func<COlpUtilLocation, T> get, T none)
		{
			if (m_locList.Count == 0) return none;
			T first = get(m_locList[0]);
			foreach (COlpUtilLocation l in m_locList)
				if (!Equals(get(l), first)) return none;
			return first;
		}
		private void ForEach<T>(Action<COlpUtilLocation, T> set, T value) { foreach (COlpUtilLocation l in m_locList) set(l, value); }

		public string GetStringParameter(Func<COlpUtilLocation, string> get) { return Common(get, null); }
		public void SetStringParameter(Action<COlpUtilLocation, string> set, string value) { ForEach(set, value); }
		public double GetDoubleParameter(Func<COlpUtilLocation, double> get) { return Common(get, COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE); }
		public void SetDoubleParameter(Action<COlpUtilLocation, double> set, double value) { ForEach(set, value); }
		public int GetIntParameter(Func<COlpUtilLocation, int> get) { return Common(get, COlpUtilMisc.C_INT_UNINITIALIZED); }
		public void SetIntParameter(Action<COlpUtilLocation, int> set, int value) { ForEach(set, value); }
		public bool GetBoolParameter(Func<COlpUtilLocation, bool> get) { return Common(get, false); }
		public void SetBoolParameter(Action<COlpUtilLocation, bool> set, bool value) { ForEach(set, value); }
		public EnumOlpUtilBool GetEnumOlpUtilBoolParameter(Func<COlpUtilLocation, EnumOlpUtilBool> get) { return Common(get, EnumOlpUtilBool.UNDEFINED); }
		public void SetEnumOlpUtilBoolParameter(Action<COlpUtilLocation, EnumOlpUtilBool> set, EnumOlpUtilBool value) { ForEach(set, value); }

		public bool IsVia { get { return GetBoolParameter(l => l.IsVia); } }
		public bool IsWeld { get { return GetBoolParameter(l => l.IsWeld); } }
		public bool IsSeam { get { return GetBoolParameter(l => l.IsSeam); } }
		public bool IsHandling { get { return GetBoolParameter(l => l.IsHandling); } }
		public EnumOlpUtilProcess Process { get { return Common(l => l.Process, EnumOlpUtilProcess.Undefined); } }
		public bool IsCustomized { get { return GetBoolParameter(l => l.IsCustomized); } }
		public string CustomizedProcessType { get { return GetStringParameter(l => l.CustomizedProcessType); } }
		public TxRRSMotionType RrsMotionType { get { return Common(l => l.RrsMotionType, TxRRSMotionType.Joint); } set { ForEach((l, v) => l.RrsMotionType = v, value); } }
		public bool IsRrsMotionTypeDefined { get { return GetBoolParameter(l => l.IsRrsMotionTypeDefined); } }
		public bool IsViaPaint { get { return GetBoolParameter(l => l.IsViaPaint); } set { SetBoolParameter((l, v) => l.IsViaPaint = v, value); } }
		public EnumOlpUtilGunType ActiveGunType { get { return Common(l => l.ActiveGunType, EnumOlpUtilGunType.PNEUMATIC); } }
		public bool IsActiveGunAServoGun { get { return GetBoolParameter(l => l.IsActiveGunAServoGun); } }
		public TxPose PoseTarget { set { ForEach((l, v) => l.PoseTarget = v, value); } }
		public EnumOlpUtilContinuousProcessLocType ContinuousProcessLocType { get { return Common(l => l.ContinuousProcessLocType, EnumOlpUtilContinuousProcessLocType.Undefined); } set { ForEach((l, v) => l.ContinuousProcessLocType = v, value); } }
		public EnumOlpUtilSwGunState SwGunState { get { return Common(l => l.SwGunState, EnumOlpUtilSwGunState.UNDEFINED); } set { ForEach((l, v) => l.SwGunState = v, value); } }
		public EnumOlpUtilBool SwGunWait { get { return GetEnumOlpUtilBoolParameter(l => l.SwGunWait); } set { SetEnumOlpUtilBoolParameter((l, v) => l.SwGunWait = v, value); } }
		public int GunNumber { get { return GetIntParameter(l => l.GunNumber); } set { SetIntParameter((l, v) => l.GunNumber = v, value); } }
		public double RrsOverrideSpeed { get { return GetDoubleParameter(l => l.RrsOverrideSpeed); } set { SetDoubleParameter((l, v) => l.RrsOverrideSpeed = v, value); } }
		public double RrsOverrideAcceleration { get { return GetDoubleParameter(l => l.RrsOverrideAcceleration); } set { SetDoubleParameter((l, v) => l.RrsOverrideAcceleration = v, value); } }
		public EnumOlpUtilRrsOrientationInterpolationMode RrsOrientationInterpolationMode { get { return Common(l => l.RrsOrientationInterpolationMode, EnumOlpUtilRrsOrientationInterpolationMode.UNDEFINED); } set { ForEach((l, v) => l.RrsOrientationInterpolationMode = v, value); } }
		/// <summary>Appends the command to each location; returns the last one's.</summary>
		public COlpUtilRoboticCommand AppendCommand(string text)
		{
			COlpUtilRoboticCommand cmd = null;
			foreach (COlpUtilLocation l in m_locList) cmd = l.AppendCommand(text);
			return cmd;
		}
	}

	/// <summary>A gun as the framework sees it.</summary>
	public class COlpUtilGun
	{
		protected COlpUtilGun(ITxGun gun) { TxGun = gun; }
		public ITxGun TxGun { get; private set; }
		/// <summary>A gun with joints is a kinematic gun whose first joint is the main one.</summary>
		public static COlpUtilGun WrapGun(ITxGun gun, COlpUtilApplicationLayer app)
		{
			if (gun == null) return null;
			return gun.DrivingJoints.Count > 0 ? new COlpUtilKinematicGunWithMainJoint(gun) : new COlpUtilGun(gun);
		}
	}

	public class COlpUtilKinematicGunWithMainJoint : COlpUtilGun
	{
		public COlpUtilKinematicGunWithMainJoint(ITxGun gun) : base(gun) { }
		public TxJoint MainJoint { get { return TxGun.DrivingJoints[0] as TxJoint; } }
		public TxJoint FirstBalancingJoint { get { return TxGun.DrivingJoints.Count > 1 ? TxGun.DrivingJoints[1] as TxJoint : null; } }
		/// <summary>The main joint's value in a pose of the gun.</summary>
		public double GetMainJointValue(string poseName) { return GetJointValue(0, poseName); }
		public double GetFirstBalancingJointValue(string poseName) { return GetJointValue(1, poseName); }
		private double GetJointValue(int index, string poseName)
		{
			TxPose pose = ((TxDevice)TxGun).GetPoseByName(poseName);
			if (pose == null || pose.PoseData.JointValues.Count <= index) return COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE;
			return Convert.ToDouble(pose.PoseData.JointValues[index]);
		}
	}
}

// Stand-in for the host's OLP framework (TxEuOlpUtil): the robot system (the framework's view of a host robot,
// its settings stored as parameters on the robot) and the wrappers of devices, conveyors and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	/// <summary>A robot as the framework's operations know it.</summary>
	public class COlpUtilRobot
	{
	}

	/// <summary>The framework's view of a host robot; a package derives its own robot class from it.</summary>
	public class COlpUtilRobotSystem : COlpUtilRobot
	{
		protected readonly TxRobot m_txRobot;
		protected readonly COlpUtilApplicationLayer m_app;
		private TxPoseData m_storedPose;
		private TxRobotExternalAxisData[] m_storedExternals;
		private TxRRSServicesProvider m_rrs;
		private const string C_STR_SYSTEM_FILES_FOLDER = "SystemFiles";
		/// <summary>The robot system last created for each host robot.</summary>
		private static readonly ConditionalWeakTable<TxRobot, COlpUtilRobotSystem> s_robotSystems = new ConditionalWeakTable<TxRobot, COlpUtilRobotSystem>();

		public COlpUtilRobotSystem(TxRobot robot, COlpUtilApplicationLayer app)
		{
			m_txRobot = robot;
			m_app = app;
			if (robot != null)
			{
				s_robotSystems.Remove(robot);
				s_robotSystems.Add(robot, this);
			}
		}

		/// <summary>The robot system last created for a host robot (null: none).</summary>
		public static COlpUtilRobotSystem Of(TxRobot robot)
		{
			COlpUtilRobotSystem system;
			return robot != null && s_robotSystems.TryGetValue(robot, out system) ? system : null;
		}

		/// <summary>
		/// Creates the robot system of the application: the package's own class derived from COlpUtilRobotSystem
		/// (found in the application's assembly), or the framework's.
		/// </summary>
		public static COlpUtilRobotSystem Create(TxRobot robot, COlpUtilApplicationLayer app)
		{
			if (robot == null) return null;
			Type own = app.GetType().Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && typeof(COlpUtilRobotSystem).IsAssignableFrom(t)
				&& t.GetConstructor(new[] { typeof(TxRobot), typeof(COlpUtilApplicationLayer) }) != null);
			if (own == null) return new COlpUtilRobotSystem(robot, app);
			return (COlpUtilRobotSystem)Activator.CreateInstance(own, robot, app);
		}

		/// <summary>Replaces a framework location by the package's own location class (none in the framework).</summary>
		public virtual void WrapLocation(ref COlpUtilLocation loc) { }

		/// <summary>Replaces a framework paint trigger by the package's own trigger class (none in the framework).</summary>
		public virtual COlpUtilPaintTrigger WrapTrigger(COlpUtilPaintTrigger trigger) { return trigger; }

		/// <summary>Replaces a framework operation by the package's own operation class (none in the framework).</summary>
		public virtual void WrapOperation(ref COlpUtilRoboticOperation op) { }

		/// <summary>The folder the user last downloaded to.</summary>
		public string DownloadFolderLastSelected { get { return GetStringParameter("OLP_DOWNLOAD_FOLDER_LAST_SELECTED"); } set { SetStringParameter("OLP_DOWNLOAD_FOLDER_LAST_SELECTED", value); } }

		#region Robot
		public TxRobot Robot { get { return m_txRobot; } }
		/// <summary>The simulation option that skips the weld at weld locations (a package keeps it on its robot).</summary>
		public virtual bool SimOptionSkipWeldSimulation { get { return false; } set { } }
		/// <summary>The data files uploaded explicitly, besides the robot's own system modules (a package keeps them on its robot).</summary>
		public virtual System.Collections.Specialized.StringCollection ExplicitelyUploadedDataDefinitionFiles { get { return null; } set { } }
		public COlpUtilApplicationLayer App { get { return m_app; } }
		public string Name { get { return m_txRobot.Name; } }
		public int NumAxes { get { return m_txRobot.DrivingJoints.Count; } }
		public int NumExtAxes { get { return m_txRobot.ExternalAxes.Count; } }
		public string RrsModulePathName { get { return m_txRobot.RrsModulePathName; } }
		public TxFrame Baseframe { get { return m_txRobot.Baseframe; } }
		public TxFrame Toolframe { get { return m_txRobot.Toolframe; } }
		public TxFrame TCPF { get { return m_txRobot.TCPF; } }
		public ITxObject Flange { get { return m_txRobot.Flange; } }
		public TxTransformation AbsoluteLocation { get { return m_txRobot.AbsoluteLocation; } set { m_txRobot.AbsoluteLocation = value; } }
		public ITxDevice ServoGun { get { return m_txRobot.ServoGun; } }
		public TxDevice Rail { get { return m_txRobot.Rail; } }
		public TxJoint RailJoint { get { return m_txRobot.RailJoint; } }
		public bool IsOnRail { get { return m_txRobot.Rail != null; } }
		public TxDevice SwingArm { get { return m_txRobot.SwingArm; } }
		public COlpUtilCompoundEquipment ParentCompoundEquipment
		{
			get { return m_txRobot.Collection is TxCompoundEquipment ? new COlpUtilCompoundEquipment((TxCompoundEquipment)m_txRobot.Collection, m_app) : null; }
		}

		/// <summary>The robot's own joints.</summary>
		public TxObjectList DrivingJoints { get { return m_txRobot.DrivingJoints; } }
		/// <summary>The joints of other devices that the robot's controller drives.</summary>
		public TxObjectList ExternalAxes
		{
			get { return new TxObjectList(m_txRobot.ExternalAxes.Select(a => (ITxObject)a.Joint)); }
		}
		/// <summary>The external axes with their current values.</summary>
		public TxRobotExternalAxisData[] ExternalAxesData
		{
			get { return m_txRobot.ExternalAxes.Select(a => new TxRobotExternalAxisData(a.Joint) { Value = a.Joint.CurrentValue }).ToArray(); }
			set
			{
				if (value == null) return;
				foreach (TxRobotExternalAxisData d in value) if (d.Joint != null) d.Joint.CurrentValue = d.Value;
			}
		}
		public COlpUtilConveyor[] Conveyors
		{
			get { return m_txRobot.Conveyors.Select((c, i) => new COlpUtilConveyor(c, i + 1, m_app)).ToArray(); }
		}
		public int NumConveyors { get { return m_txRobot.Conveyors.Count; } }

		public TxPoseData CurrentPose { get { return m_txRobot.CurrentPose; } set { m_txRobot.CurrentPose = value; } }

		/// <summary>All the locations of the robot's operations in the study's programs, as the package's locations.</summary>
		public COlpUtilLocationList GetAllLocations()
		{
			TxObjectList locations = new TxObjectList();
			foreach (ITxObject o in TxApplication.ActiveDocument.Objects)
			{
				TxRoboticProgram program = o as TxRoboticProgram;
				if (program != null) CollectLocations(program, program.Robot, locations);
			}
			return new COlpUtilLocationList(locations, m_app);
		}
		private void CollectLocations(TxOperation parent, TxRobot robot, TxObjectList locations)
		{
			TxRoboticOperation op = parent as TxRoboticOperation;
			if (op != null && op.Robot != null) robot = op.Robot;
			foreach (ITxObject o in parent.Children)
			{
				if (o is ITxRoboticLocationOperation && robot == m_txRobot && ((TxObject)o).IsValid()) locations.Add(o);
				else if (o is TxOperation) CollectLocations((TxOperation)o, robot, locations);
			}
		}

		public void StorePosition(bool robot, bool externals, bool devices)
		{
			m_storedPose = m_txRobot.CurrentPose;
			m_storedExternals = ExternalAxesData;
		}
		public void RestorePosition()
		{
			if (m_storedPose != null) m_txRobot.CurrentPose = m_storedPose;
			ExternalAxesData = m_storedExternals;
		}
		#endregion

		#region RRS
		/// <summary>The robot's RCS module, loaded when first asked for.</summary>
		public TxRRSServicesProvider RrsServicesProvider
		{
			get { return m_rrs ?? (m_rrs = m_txRobot.RrsServicesProvider); }
		}
		public string RrsWorldFrameId { get { return "WORLD"; } }
		public string RrsBaseFrameId { get { return "BASE"; } }
		public string RrsToolFrameId { get { return "TOOL"; } }
		public string RrsUserFrameId { get { return "USER"; } }
		public string RrsObjectFrameId { get { return "OBJECT"; } }
		/// <summary>The frame standing for the RCS world frame (the robot's base when the study has no World frame).</summary>
		public TxFrame RrsWorldFrame { get { return m_txRobot.WorldFrame ?? m_txRobot.Baseframe; } }
		public string GetRrsExceptionMessage(Exception e) { return e == null ? "" : e.Message; }
		public void SaveRcsData() { RrsServicesProvider.SaveRcsData(); }
		public void RestartRcs() { RrsServicesProvider.Restart(); }
		/// <summary>Stops the robot's RCS module: the robot system lets it go and asks the robot for it when next needed.</summary>
		public void TerminateRcs() { m_rrs = null; }
		#endregion

		#region Files of the robot
		/// <summary>The folder of the robot's system files (data modules), in the robot's folder.</summary>
		public string SystemFilesPrivateFolder
		{
			get { return m_txRobot.RobotPathName == null ? null : Path.Combine(m_txRobot.RobotPathName, C_STR_SYSTEM_FILES_FOLDER); }
		}
		public void CreateDirectory(string path) { Directory.CreateDirectory(path); }
		/// <summary>Copies a file, creating the target's folder; a read-only target is overwritten too.</summary>
		public void CopyFile(string source, string target, bool bOverwrite)
		{
			string folder = Path.GetDirectoryName(Path.GetFullPath(target));
			if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
			if (bOverwrite && File.Exists(target)) File.SetAttributes(target, FileAttributes.Normal);
			File.Copy(source, target, bOverwrite);
		}
		public void DeleteFile(string path)
		{
			if (!File.Exists(path)) return;
			File.SetAttributes(path, FileAttributes.Normal);
			File.Delete(path);
		}
		public void DeleteDirectory(string path, bool bRecursive)
		{
			if (path != null && Directory.Exists(path)) Directory.Delete(path, bRecursive);
		}
		/// <summary>Writes the text to the file, creating its folder.</summary>
		public void WriteFullFile(string path, string text)
		{
			string folder = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
			File.WriteAllText(path, text ?? "");
		}
		#endregion

		#region Parameters stored on the robot
		public object GetObjParameter(string name) { return m_txRobot.GetParameter(name); }
		public void SetObjParameter(string name, object value) { m_txRobot.SetParameter(name, value); }
		public string GetStringParameter(string name) { return m_txRobot.GetParameter(name) as string; }
		public void SetStringParameter(string name, string value) { m_txRobot.SetParameter(name, value); }
		public int GetIntParameter(string name)
		{
			object o = m_txRobot.GetParameter(name);
			return o == null ? COlpUtilMisc.C_INT_UNINITIALIZED : Convert.ToInt32(o);
		}
		public void SetIntParameter(string name, int value) { m_txRobot.SetParameter(name, value); }
		public double GetDoubleParameter(string name)
		{
			object o = m_txRobot.GetParameter(name);
			return o == null ? COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE : Convert.ToDouble(o, System.Globalization.CultureInfo.InvariantCulture);
		}
		public void SetDoubleParameter(string name, double value) { m_txRobot.SetParameter(name, value); }
		#endregion
	}

	/// <summary>A host object the framework works with (a device or a conveyor).</summary>
	public class COlpUtilTxObject
	{
		protected COlpUtilApplicationLayer m_app;
		protected COlpUtilTxObject(ITxObject obj, COlpUtilApplicationLayer app) { TxObject = obj; m_app = app; }
		public ITxObject TxObject { get; private set; }
		public string Name { get { return TxObject.Name; } }
		public override bool Equals(object obj)
		{
			COlpUtilTxObject o = obj as COlpUtilTxObject;
			return o != null && o.TxObject == TxObject;
		}
		public override int GetHashCode() { return TxObject == null ? 0 : TxObject.GetHashCode(); }
	}

	public class COlpUtilDevice : COlpUtilTxObject
	{
		public COlpUtilDevice(ITxDevice device, COlpUtilApplicationLayer app) : base(device, app) { }
		public ITxDevice TxDevice { get { return (ITxDevice)TxObject; } }
		public TxPoseData CurrentPose { get { return TxDevice.CurrentPose; } set { TxDevice.CurrentPose = value; } }
	}

	/// <summary>A conveyor the robot tracks, with its number among the robot's conveyors.</summary>
	public class COlpUtilConveyor : COlpUtilTxObject
	{
		public COlpUtilConveyor(TxConveyor conveyor, int number, COlpUtilApplicationLayer app) : base(conveyor, app) { RobotConveyorNumber = number; }
		protected COlpUtilConveyor(COlpUtilConveyor conveyor) : base(conveyor.TxObject, conveyor.m_app) { RobotConveyorNumber = conveyor.RobotConveyorNumber; }
		public int RobotConveyorNumber { get; private set; }
		public TxConveyor TxConveyor { get { return (TxConveyor)TxObject; } }
		public EnumOlpUtilConveyorType Type { get { return TxConveyor.IsLinear ? EnumOlpUtilConveyorType.LINEAR : EnumOlpUtilConveyorType.CIRCULAR; } }
		/// <summary>Direction of the conveyor's motion, in absolute coordinates.</summary>
		public TxVector Direction { get { return TxConveyor.Direction; } }
		protected virtual TxFrame ConveyorBaseFrame { get { return TxConveyor.BaseFrame; } }
		protected virtual TxFrame ConveyorMovingFrame { get { return TxConveyor.MovingFrame; } }
		public TxFrame BaseFrame { get { return ConveyorBaseFrame; } }
		public TxFrame MovingFrame { get { return ConveyorMovingFrame; } }

		/// <summary>
		/// The conveyor's position (mm): the value of its joint, or else the distance of its moving frame from its base
		/// frame along its direction (setting it moves the moving frame along the direction).
		/// </summary>
		public double CurrentPosition
		{
			get
			{
				TxJoint joint = TxConveyor.DrivingJoints.Count > 0 ? TxConveyor.DrivingJoints[0] as TxJoint : null;
				if (joint != null) return joint.CurrentValue;
				if (TxConveyor.MovingFrame == null || TxConveyor.BaseFrame == null) return 0;
				TxVector offset = TxConveyor.MovingFrame.AbsoluteLocation.Translation - TxConveyor.BaseFrame.AbsoluteLocation.Translation;
				return TxVector.DotProduct(offset, UnitDirection);
			}
			set
			{
				TxJoint joint = TxConveyor.DrivingJoints.Count > 0 ? TxConveyor.DrivingJoints[0] as TxJoint : null;
				if (joint != null)
				{
					joint.CurrentValue = value;
					return;
				}
				if (TxConveyor.MovingFrame == null || TxConveyor.BaseFrame == null) return;
				TxTransformation moving = TxConveyor.MovingFrame.AbsoluteLocation;
				moving.Translation = TxConveyor.BaseFrame.AbsoluteLocation.Translation + UnitDirection * value;
				TxConveyor.MovingFrame.AbsoluteLocation = moving;
			}
		}
		private TxVector UnitDirection
		{
			get
			{
				TxVector dir = new TxVector(Direction ?? new TxVector(1, 0, 0));
				dir.Normalize();
				return dir;
			}
		}
	}

	/// <summary>A compound equipment (robot and rail grouped).</summary>
	public class COlpUtilCompoundEquipment : COlpUtilTxObject
	{
		public COlpUtilCompoundEquipment(TxCompoundEquipment ce, COlpUtilApplicationLayer app) : base(ce, app) { }
		public bool Contains(ITxObject obj) { return ((TxCompoundEquipment)TxObject).Children.Contains(obj); }
		public TxTransformation AbsoluteLocation
		{
			get { return ((TxCompoundEquipment)TxObject).AbsoluteLocation; }
			set { ((TxCompoundEquipment)TxObject).AbsoluteLocation = value; }
		}
	}

	/// <summary>A frame or a work tool used as the tool or reference of a location.</summary>
	public class COlpUtilWorkToolOrFrame
	{
		private readonly ITxLocatableObject m_object;
		public COlpUtilWorkToolOrFrame(COlpUtilRobotSystem robot, TxFrame frame) : this(robot, (ITxLocatableObject)frame) { }
		/// <summary>A work tool (or another placed object) used as a tool.</summary>
		public COlpUtilWorkToolOrFrame(COlpUtilRobotSystem robot, ITxLocatableObject workTool) { Robot = robot; m_object = workTool; }
		public COlpUtilRobotSystem Robot { get; private set; }
		public TxFrame Frame { get { return m_object as TxFrame; } }
		public string Name { get { return m_object == null ? null : m_object.Name; } }
		internal ITxLocatableObject LocatableObject { get { return m_object; } }
		public TxTransformation AbsoluteLocation { get { return m_object == null ? new TxTransformation() : m_object.AbsoluteLocation; } }

		/// <summary>The tool frame (or work tool) is attached to the robot's flange, directly or through other objects.</summary>
		public bool IsAttachedToRobotFlange
		{
			get
			{
				if (m_object == null || Robot == null) return false;
				for (ITxLocatableObject p = m_object.AttachmentParent; p != null; p = p.AttachmentParent)
				{
					if (p == Robot.Flange || p == Robot.Robot) return true;
				}
				return false;
			}
		}

		/// <summary>Deletes the frame (or work tool) from the study, detached from what it was attached to.</summary>
		public void Delete()
		{
			if (m_object == null) return;
			m_object.Detach();
			TxObject o = m_object as TxObject;
			if (o != null) o.Delete();
		}

		public override bool Equals(object obj)
		{
			COlpUtilWorkToolOrFrame o = obj as COlpUtilWorkToolOrFrame;
			return o != null && o.m_object == m_object;
		}
		public override int GetHashCode() { return m_object == null ? 0 : m_object.GetHashCode(); }
	}

	/// <summary>Framework services asked of a host robot.</summary>
	public static class COlpUtilTxRobotExtensions
	{
		/// <summary>All the locations of the robot, through its robot system (null: the robot has none).</summary>
		public static COlpUtilLocationList GetAllLocations(this TxRobot robot)
		{
			COlpUtilRobotSystem system = COlpUtilRobotSystem.Of(robot);
			return system == null ? null : system.GetAllLocations();
		}
	}

	/// <summary>A joint's type and value.</summary>
	public class COlpUtilJointTypeAndValue
	{
		public COlpUtilJointTypeAndValue(TxJoint.TxJointType type, double value) { Type = type; Value = value; }
		public TxJoint.TxJointType Type { get; private set; }
		public double Value { get; private set; }
	}

	/// <summary>Framework constants of mechanical units.</summary>
	public class COlpUtilMechanicalUnit
	{
		public const int C_UNDEFINED_INT_VALUE = -99999;
	}
}

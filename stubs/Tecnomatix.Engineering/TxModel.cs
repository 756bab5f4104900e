// Stand-in for the host program, Siemens Process Simulate (Tecnomatix.Engineering): a plain in-memory model of the
// study's objects. Objects have names and parameters (attributes); locatable objects have absolute locations and
// attachments; devices have joints and poses; robots carry their frames, external axes and the RCS module path.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Tecnomatix.Engineering
{
	public interface ITxObject
	{
		string Name { get; set; }
		ITxObject Collection { get; }
	}

	/// <summary>An object of the study: a name, a parent collection and named parameters.</summary>
	public class TxObject : ITxObject
	{
		private readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
		public TxObject() { }
		public TxObject(string name) { Name = name; }
		public string Name { get; set; }
		public ITxObject Collection { get; set; }

		public object GetParameter(string name)
		{
			object o;
			return m_parameters.TryGetValue(name, out o) ? o : null;
		}
		public void SetParameter(string name, object value)
		{
			if (value == null) m_parameters.Remove(name);
			else m_parameters[name] = value;
		}
		public void RemoveParameter(string name) { m_parameters.Remove(name); }
		public IEnumerable<KeyValuePair<string, object>> Parameters { get { return m_parameters; } }
		public bool IsValid() { return !m_deleted; }
		public virtual void Delete() { m_deleted = true; }
		private bool m_deleted;
		public override string ToString() { return Name; }
	}

	public class TxObjectList : List<ITxObject>
	{
		public TxObjectList() { }
		public TxObjectList(IEnumerable<ITxObject> items) : base(items) { }
	}

	public interface ITxLocatableObject : ITxObject
	{
		TxTransformation AbsoluteLocation { get; set; }
		ITxLocatableObject AttachmentParent { get; }
		void AttachTo(ITxLocatableObject parent);
		void Detach();
	}

	public interface ITxLocatable : ITxLocatableObject { }

	/// <summary>An object placed in the cell; when attached, it follows its attachment parent.</summary>
	public class TxLocatableObject : TxObject, ITxLocatable
	{
		private TxTransformation m_location = new TxTransformation();
		private ITxLocatableObject m_parent;

		public TxLocatableObject() { }
		public TxLocatableObject(string name) : base(name) { }

		public TxTransformation AbsoluteLocation
		{
			get { return m_parent == null ? new TxTransformation(m_location) : m_parent.AbsoluteLocation * m_location; }
			set { m_location = m_parent == null ? new TxTransformation(value) : m_parent.AbsoluteLocation.Inverse * value; }
		}
		public ITxLocatableObject AttachmentParent { get { return m_parent; } }
		public void AttachTo(ITxLocatableObject parent)
		{
			TxTransformation abs = AbsoluteLocation;
			m_parent = parent;
			AbsoluteLocation = abs;
		}
		public void Detach() { AttachTo(null); }
	}

	public enum TxColor { TxColorBrown, TxColorGreen, TxColorRed, TxColorBlue }

	/// <summary>A coordinate frame; a frame created is an object of the active document.</summary>
	public class TxFrame : TxLocatableObject
	{
		public TxFrame() { TxApplication.ActiveDocument.Objects.Add(this); }
		public TxFrame(string name) : base(name) { TxApplication.ActiveDocument.Objects.Add(this); }
		public TxFrame(string name, TxTransformation absolute) : this(name) { AbsoluteLocation = absolute; }
		public TxColor Color { get; set; }
	}

	/// <summary>A joint of a device; its value is in radians (rotational) or mm (prismatic).</summary>
	public class TxJoint : TxObject
	{
		public enum TxJointType { rotational, Prismatic, TxJointTypePrismatic = Prismatic, TxJointTypeRotational = rotational }
		public TxJoint() { }
		public TxJoint(string name, TxJointType type) : base(name) { Type = type; }
		public TxJointType Type { get; set; }
		public double CurrentValue { get; set; }
		public ITxDevice Device { get; set; }
		/// <summary>The link the joint moves (the object frames of mechanical units are attached to it).</summary>
		public ITxLocatableObject ChildLink { get; set; }
		/// <summary>Direction of the joint's axis in absolute coordinates.</summary>
		public TxVector Axis { get; set; }
	}

	/// <summary>Joint values of a device, in its joint order.</summary>
	public class TxPoseData
	{
		public TxPoseData() { JointValues = new ArrayList(); }
		public TxPoseData(TxPoseData other) { JointValues = new ArrayList(other.JointValues); }
		public TxPoseData(ArrayList values) { JointValues = new ArrayList(values); }
		public ArrayList JointValues { get; set; }
	}

	/// <summary>A named pose of a device.</summary>
	public class TxPose : TxObject
	{
		public TxPose(string name, TxPoseData data) : base(name) { PoseData = data; }
		public TxPoseData PoseData { get; set; }
	}

	public interface ITxDevice : ITxLocatableObject
	{
		TxObjectList DrivingJoints { get; }
		TxObjectList PoseList { get; }
		TxPoseData CurrentPose { get; set; }
	}

	/// <summary>A device with joints and poses (gun, gripper, rail, conveyor, positioner ...).</summary>
	public class TxDevice : TxLocatableObject, ITxDevice
	{
		private readonly TxObjectList m_joints = new TxObjectList();
		private readonly TxObjectList m_poses = new TxObjectList();
		public TxDevice() { }
		public TxDevice(string name) : base(name) { }
		public TxObjectList DrivingJoints { get { return m_joints; } }
		public TxObjectList PoseList { get { return m_poses; } }
		public TxJoint AddJoint(string name, TxJoint.TxJointType type)
		{
			TxJoint j = new TxJoint(name, type);
			j.Device = this;
			m_joints.Add(j);
			return j;
		}
		public TxPose AddPose(string name, double[] values)
		{
			TxPose p = new TxPose(name, new TxPoseData(new ArrayList(values)));
			m_poses.Add(p);
			return p;
		}
		public TxPose GetPoseByName(string name)
		{
			foreach (TxPose p in m_poses) if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) return p;
			return null;
		}
		public virtual TxPoseData CurrentPose
		{
			get
			{
				ArrayList v = new ArrayList();
				foreach (TxJoint j in m_joints) v.Add(j.CurrentValue);
				return new TxPoseData(v);
			}
			set
			{
				for (int i = 0; i < m_joints.Count && i < value.JointValues.Count; i++)
					((TxJoint)m_joints[i]).CurrentValue = Convert.ToDouble(value.JointValues[i]);
			}
		}
	}

	/// <summary>The robot's configuration of a location (as the RCS states it).</summary>
	public class TxRobotConfigurationData
	{
		public TxRobotConfigurationData() { }
		public TxRobotConfigurationData(string text) { Text = text; }
		/// <summary>The configuration in the controller's notation (ABB: cf1,cf4,cf6,cfx).</summary>
		public string Text { get; set; }
	}

	/// <summary>An external axis of a robot: a joint of another device driven by the robot's controller.</summary>
	public class TxRobotExternalAxisData
	{
		public TxRobotExternalAxisData(TxJoint joint) { Joint = joint; }
		public TxJoint Joint { get; set; }
		public double Value { get; set; }
		/// <summary>The same as Value.</summary>
		public double JointValue { get { return Value; } set { Value = value; } }
		public ITxDevice Device { get { return Joint == null ? null : Joint.Device; } }
	}

	/// <summary>A robot: its joints, frames, external axes and the folder of its controller (RCS) module.</summary>
	public class TxRobot : TxDevice
	{
		public TxRobot(string name) : base(name)
		{
			Baseframe = new TxFrame(name + "_BASEFRAME");
			Baseframe.AttachTo(this);
			Toolframe = new TxFrame(name + "_TOOLFRAME");
			TCPF = Toolframe;
		}
		/// <summary>Folder of the robot's controller module; its name ends with .(controller), e.g. abb.irc5</summary>
		public string RrsModulePathName { get; set; }
		public TxFrame Baseframe { get; set; }
		public TxFrame Toolframe { get; set; }
		public TxFrame TCPF { get; set; }
		public ITxLocatableObject Flange { get { return Toolframe; } }
		public List<TxRobotExternalAxisData> ExternalAxes { get; } = new List<TxRobotExternalAxisData>();
		public ITxDevice ServoGun { get; set; }
		public TxDevice Rail { get; set; }
		public TxJoint RailJoint { get; set; }
		public TxDevice SwingArm { get; set; }
		public List<ITxObject> MountedTools { get; } = new List<ITxObject>();
		/// <summary>The robot's folder: its controller's configuration files (.cfg) and system modules (.sys).</summary>
		public string RobotPathName { get; set; }
		public List<TxConveyor> Conveyors { get; } = new List<TxConveyor>();
		/// <summary>The study's frame standing for the controller's world frame, if any.</summary>
		public TxFrame WorldFrame { get; set; }
		/// <summary>The robot's signals (robot outputs and inputs).</summary>
		public List<TxPlcSignal> Signals { get; } = new List<TxPlcSignal>();
		private TxRRSServicesProvider m_rrs;
		/// <summary>The robot's controller (RCS) module.</summary>
		public TxRRSServicesProvider RrsServicesProvider { get { return m_rrs ?? (m_rrs = new TxRRSServicesProvider(this)); } }

	}

	/// <summary>A tool mounted on a robot, known by its TCP frame.</summary>
	public class TxRobotWorkTool : TxFrame
	{
		public TxRobotWorkTool(string name) : base(name) { }
	}

	/// <summary>A conveyor: a device moving parts along a direction.</summary>
	public class TxConveyor : TxDevice
	{
		public TxConveyor(string name) : base(name) { Direction = new TxVector(1, 0, 0); IsLinear = true; }
		public bool IsLinear { get; set; }
		public TxVector Direction { get; set; }
		public TxFrame BaseFrame { get; set; }
		public TxFrame MovingFrame { get; set; }
	}

	/// <summary>A compound equipment grouping devices (a robot on its rail).</summary>
	public class TxCompoundEquipment : TxLocatableObject
	{
		public TxCompoundEquipment(string name) : base(name) { }
		public List<ITxObject> Children { get; } = new List<ITxObject>();
	}
}

namespace Tecnomatix.Engineering
{
	/// <summary>A welding gun (a device with poses such as OPEN, SEMIOPEN, CLOSE).</summary>
	public interface ITxGun : ITxDevice { }

	/// <summary>A gripper.</summary>
	public interface ITxGripper : ITxDevice { }

	public class TxGun : TxDevice, ITxGun
	{
		public TxGun(string name) : base(name) { }
	}

	public class TxGripper : TxDevice, ITxGripper
	{
		public TxGripper(string name) : base(name) { }
	}

	/// <summary>A parameter of a customized location or command.</summary>
	public class TxRoboticParam
	{
		public string Type { get; set; }
	}

	public class TxRoboticStringParam : TxRoboticParam
	{
		public string Value { get; set; }
	}

	/// <summary>An element of a customized (composite) command.</summary>
	public class TxRoboticCompositeCommandElement
	{
	}

	/// <summary>The elements a customized command is created from.</summary>
	public class TxRoboticCompositeCommandCreationData
	{
		public TxRoboticCompositeCommandCreationData(System.Collections.ArrayList elements) { Elements = elements; }
		public string Name { get; set; }
		public System.Collections.ArrayList Elements { get; private set; }
	}

	/// <summary>A string element of a customized (composite) command.</summary>
	public class TxRoboticCompositeCommandStringElement : TxRoboticCompositeCommandElement
	{
		public string Type { get; set; }
		public string Value { get; set; }
	}
}

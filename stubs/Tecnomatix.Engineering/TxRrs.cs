// Stand-in for the host's RRS layer (Realistic Robot Simulation) and the robot controller module it loads
// (ABB RCS module): a plain device stand-in holding the RCS cell frames and parameters of one robot.
using System;
using System.Collections.Generic;

namespace Tecnomatix.Engineering
{
	public enum TxRRSStorageType { TxRRS_CELL = 0, Station = 0, Work = 1, TxRRSStorageTypeActual = 2 }

	public enum TxRRSMotionType
	{
		Joint = 1, RRS_MOTION_JOINT = 1, AxisAbsolute = 1, JOINT_VIA = 1, TxRRSMotionTypePTP = 1,
		Linear = 2, Cartesian = 2, LINEAR = 2, LinearMotion = 2, TxRRSMotionTypeLIN = 2,
		Circular = 3, CircularMotion = 3, CIRCULAR_VIA = 3, Circle = 3, TX_CIRCULAR_MOTION = 3, TxRRSMotionTypeCIRC = 3,
	}

	/// <summary>How the RRS calls to the controller module are traced.</summary>
	public enum TxRRSDebugOption { Off = 0, DebugFormatted = 1, DebugHexa = 2 }

	/// <summary>A frame of the RCS cell: its position relative to another cell frame, and the axes that move it.</summary>
	public class TxRRSCellFrame
	{
		public string Id { get; set; }
		public string RelativeToId { get; set; }
		public TxTransformation FramePosition { get; set; }
		public int JointNumbers { get; set; }
	}

	/// <summary>A parameter of the RCS module (its text contents).</summary>
	public class TxRCSParameter
	{
		public TxRCSParameter(string contents) { Contents = contents; }
		public string Contents { get; set; }
	}

	/// <summary>The failure of an RRS call.</summary>
	public class TxRRSException : Exception
	{
		public TxRRSException(string message) : base(message) { }
		public TxRRSException(string message, int statusCode) : base(message) { StatusCode = statusCode; }
		/// <summary>The module's status code (-50: no RRS licence).</summary>
		public int StatusCode { get; private set; }
	}

	/// <summary>The RRS services of one robot's controller module.</summary>
	public class TxRRSServicesProvider
	{
		private readonly Dictionary<string, TxRRSCellFrame> m_frames = new Dictionary<string, TxRRSCellFrame>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, string> m_rcsData = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Loads the module of the robot: its cell frames (base and work frames), and each file &lt;id&gt;.rcs of the module's folder holds the RCS parameter id.
		/// </summary>
		public TxRRSServicesProvider(TxRobot robot)
		{
			Robot = robot;
			// a stationary robot: the controller's world is at the robot's base; the work frames start at identity
			DefineCellFrame("BASE", "WORLD", new TxTransformation(), 0);
			DefineCellFrame("USER", "WORLD", new TxTransformation(), 0);
			DefineCellFrame("OBJECT", "USER", new TxTransformation(), 0);
			DefineCellFrame("TOOL", "BASE", new TxTransformation(), 0);
			string folder = robot.RrsModulePathName;
			if (folder != null && System.IO.Directory.Exists(folder))
			{
				foreach (string file in System.IO.Directory.GetFiles(folder, "*.rcs"))
					m_rcsData[System.IO.Path.GetFileNameWithoutExtension(file)] = System.IO.File.ReadAllText(file);
			}
		}
		public TxRobot Robot { get; private set; }
		public string SelectedToolFrame { get; private set; }
		public string SelectedObjectFrame { get; private set; }

		public TxRRSCellFrame GetCellFrame(TxRRSStorageType storage, string id)
		{
			TxRRSCellFrame f;
			if (id == null || !m_frames.TryGetValue(id, out f)) throw new TxRRSException("RRS: unknown cell frame " + id);
			return new TxRRSCellFrame { Id = f.Id, RelativeToId = f.RelativeToId, FramePosition = new TxTransformation(f.FramePosition), JointNumbers = f.JointNumbers };
		}

		public void ModifyCellFrame(TxRRSStorageType storage, string id, TxTransformation position)
		{
			TxRRSCellFrame f;
			if (id == null || !m_frames.TryGetValue(id, out f)) throw new TxRRSException("RRS: unknown cell frame " + id);
			f.FramePosition = new TxTransformation(position);
		}

		/// <summary>Defines a cell frame of the module (the robot's controller configuration).</summary>
		public void DefineCellFrame(string id, string relativeToId, TxTransformation position, int jointNumbers)
		{
			m_frames[id] = new TxRRSCellFrame { Id = id, RelativeToId = relativeToId, FramePosition = new TxTransformation(position), JointNumbers = jointNumbers };
		}

		public TxRCSParameter GetRCSData(TxRRSStorageType storage, string id)
		{
			string s;
			if (!m_rcsData.TryGetValue(id, out s)) throw new TxRRSException("RRS: unknown parameter " + id);
			return new TxRCSParameter(s);
		}

		public void SetRCSData(TxRRSStorageType storage, string id, string contents) { m_rcsData[id] = contents; }

		public void SelectWorkFrame(string tool, string obj) { SelectedToolFrame = tool; SelectedObjectFrame = obj; }

		/// <summary>Forward kinematics: the tool frame's location relative to the robot base for a pose.</summary>
		public void GetForwardKinematic(TxPoseData pose, TxTransformation result, ref int[] axisMask, TxPoseData poseOut,
			ref string error, ref int[] toolFlag)
		{
			TxPoseData current = Robot.CurrentPose;
			Robot.CurrentPose = pose;
			TxTransformation t = Robot.Baseframe.AbsoluteLocation.Inverse * Robot.Toolframe.AbsoluteLocation;
			Robot.CurrentPose = current;
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					result[i, j] = t[i, j];
			poseOut.JointValues = new System.Collections.ArrayList(pose.JointValues);
			axisMask = new int[pose.JointValues.Count];
			toolFlag = new int[0];
			error = "";
		}

		public void SaveRcsData() { }
		/// <summary>Whether the module runs: Terminate stops it, Restart starts it again.</summary>
		public bool IsRunning { get; private set; } = true;
		public void Terminate() { IsRunning = false; }
		public void Restart() { IsRunning = true; }
	}
}

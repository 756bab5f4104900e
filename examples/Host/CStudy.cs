// The host's part: a study of Process Simulate read from (and written to) a plain text file.
//
//   # comment
//   robot R1 folder=R1 rcs=R1/abb.irc5 joints=6       robot, its folder (.cfg, .sys) and its RCS module folder
//   param ABB_CONTROLLER_VERSION "7.0 RW7"            a parameter (setting) of the last robot
//   localdata "PERS speeddata v1:=[10,500,5000,1000];"  a local data definition of the last robot
//   pose Home j1 j2 j3 j4 j5 j6                      a pose of the last robot (degrees)
//   frame F1 x y z rx ry rz                           a frame (mm, degrees)
//   program P1 robot=R1                               a robotic program
//   operation Op1 via program=P1 [parent=Op0] [KEY=value ...]
//                                                     kinds: via weld continuous seam scheduler pickandplace;
//                                                     attributes, e.g. ABB_OPERATION_STORAGE_TYPE=1 (LOCAL PROC)
//                                                     or CustomData:glueparam=gMy (a custom datum the operation names)
//   location L1 via x y z rx ry rz [motion=joint|linear|circular] [config=c1,c4,c6,cx] [tool=t] [wobj=w]
//            [KEY=value ...]                           attributes, e.g. S4_SPEED_NAME=v100 RRS_ZONE_NAME=z10;
//                                                     tool and wobj are set as the OLP editor sets them;
//                                                     process=SpotWeld|ArcWeld|Dispensing|... the location's process;
//                                                     pose=Home the robot pose the location is taught at (MoveAbsJ)
//   command "text"                                    an OLP command on the last location (or operation)
//   signal di1 1 [at=2.5]                             an input signal of the cell: its value from the simulated time
//                                                     given (seconds, 0 by default)
//   answer 3                                          what the user answers to the next teach-pendant read (in order)
//   robotsignal do1 out [type=Bit]                    a signal of the last robot: out (the robot sets it) or in (the
//                                                     robot reads it; its values come from the signal lines); types
//                                                     Bit, Byte, Word, DWord, Int, DInt, Real
//   device Track joints=1 [prismatic] [values=v1,...]  a device of the study, its joints j1, j2 ... (rotational, or
//                                                     prismatic) and their values (degrees, or mm); the devices carry
//                                                     the robot's mechanical units (external axes)
//   gun G1 [joints=N] ...                             a gun of the study (the gun selector lists them), as a device
//   gripper Gr1 [joints=N] ...                        a gripper of the study (the gripper selector lists them)
//   conveyor CNV1 [joints=1 prismatic values=0]       a linear conveyor of the last robot (its position: its joint)
//   mechunit STN1 7 [8 ...]                           a mechanical unit of the last robot's RCS module and the logical
//                                                     axes it drives (their physical axes follow the robot's joints)
//   link ABB_GUN_MAPPED_TO_gun1 G1                    a parameter of the last robot naming a device of the study
//                                                     (gun and gripper mappings of data, devices of mechanical units)
//   motion is joint, linear or circular (or another name of TxRRSMotionType)
//
// Paths are relative to the study file (Save writes them relative to the folder it writes to).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace Host
{
	public class CStudy
	{
		public readonly Dictionary<string, TxRobot> Robots = new Dictionary<string, TxRobot>(StringComparer.OrdinalIgnoreCase);
		public readonly Dictionary<string, TxFrame> Frames = new Dictionary<string, TxFrame>(StringComparer.OrdinalIgnoreCase);
		public readonly Dictionary<string, TxRoboticProgram> Programs = new Dictionary<string, TxRoboticProgram>(StringComparer.OrdinalIgnoreCase);
		public readonly Dictionary<string, TxRoboticOperation> Operations = new Dictionary<string, TxRoboticOperation>(StringComparer.OrdinalIgnoreCase);
		public string Folder { get; private set; }
		/// <summary>An input signal of the cell taking a value at a simulated time.</summary>
		public class CSignal { public string Name; public object Value; public double Time; }
		public readonly List<CSignal> Signals = new List<CSignal>();
		/// <summary>The user's answers to the teach-pendant reads of a simulation, in order.</summary>
		public readonly List<string> Answers = new List<string>();
		/// <summary>The mechanical units of each robot's RCS module: name and logical axes.</summary>
		public readonly Dictionary<TxRobot, List<KeyValuePair<string, int[]>>> MechanicalUnits = new Dictionary<TxRobot, List<KeyValuePair<string, int[]>>>();
		/// <summary>Tool and wobj settings of locations, applied through the package once a job has the robot.</summary>
		public readonly List<KeyValuePair<TxRoboticLocationOperation, KeyValuePair<string, string>>> Edits = new List<KeyValuePair<TxRoboticLocationOperation, KeyValuePair<string, string>>>();

		private static readonly CultureInfo C = CultureInfo.InvariantCulture;

		public static CStudy Load(string path)
		{
			CStudy study = new CStudy { Folder = Path.GetDirectoryName(Path.GetFullPath(path)) };
			TxApplication.ActiveDocument.Objects.Clear();
			TxRobot robot = null;
			TxRoboticOperation op = null;
			TxRoboticLocationOperation loc = null;
			int lineNo = 0;
			List<KeyValuePair<TxRobot, string[]>> links = new List<KeyValuePair<TxRobot, string[]>>();
			foreach (string raw in File.ReadAllLines(path))
			{
				lineNo++;
				List<string> t = Tokenize(raw);
				if (t.Count == 0) continue;
				bool text = t[0].ToLowerInvariant() == "command" || t[0].ToLowerInvariant() == "answer";
				Dictionary<string, string> kv = t.Where(s => !text && IsKeyValue(s)).ToDictionary(s => s.Substring(0, s.IndexOf('=')), s => s.Substring(s.IndexOf('=') + 1), StringComparer.OrdinalIgnoreCase);
				List<string> pos = t.Where(s => text || !IsKeyValue(s)).ToList();
				switch (pos[0].ToLowerInvariant())
				{
					case "robot":
						robot = new TxRobot(pos[1]);
						int joints = kv.ContainsKey("joints") ? int.Parse(kv["joints"], C) : 6;
						for (int i = 1; i <= joints; i++) robot.AddJoint("j" + i, TxJoint.TxJointType.rotational);
						if (kv.ContainsKey("folder")) robot.RobotPathName = study.PathOf(kv["folder"]);
						if (kv.ContainsKey("rcs")) robot.RrsModulePathName = study.PathOf(kv["rcs"]);
						study.Robots[robot.Name] = robot;
						TxApplication.ActiveDocument.Objects.Add(robot);
						break;
					case "param":
						robot.SetParameter(pos[1], pos[2]);
						break;
					case "localdata":
						robot.SetParameter("ABB_LOCAL_DATA_DEFINITIONS", robot.GetParameter("ABB_LOCAL_DATA_DEFINITIONS") + pos[1] + Environment.NewLine);
						break;
					case "pose":
						robot.AddPose(pos[1], pos.Skip(2).Select(v => double.Parse(v, C) * Math.PI / 180.0).ToArray());
						break;
					case "frame":
						study.Frames[pos[1]] = new TxFrame(pos[1], ToTransformation(pos, 2));
						break;
					case "program":
						TxRoboticProgram prog = new TxRoboticProgram(pos[1]);
						if (kv.ContainsKey("robot")) prog.Robot = study.Robots[kv["robot"]];
						study.Programs[prog.Name] = prog;
						TxApplication.ActiveDocument.Objects.Add(prog);
						break;
					case "operation":
						op = new TxRoboticOperation(pos[1], ParseKind<TxRoboticOperationKind>(pos[2]));
						if (kv.ContainsKey("parent")) study.Operations[kv["parent"]].Add(op);
						else if (kv.ContainsKey("program")) study.Programs[kv["program"]].Add(op);
						op.Robot = (op.Collection as TxRoboticProgram)?.Robot ?? (op.Collection as TxRoboticOperation)?.Robot;
						foreach (KeyValuePair<string, string> p in kv)
							if (p.Key != "parent" && p.Key != "program") op.SetParameter(p.Key, p.Value);
						study.Operations[op.Name] = op;
						loc = null;
						break;
					case "location":
						loc = op.Add(new TxRoboticLocationOperation(pos[1], ParseKind<TxRoboticLocationKind>(pos[2])));
						loc.AbsoluteLocation = ToTransformation(pos, 3);
						foreach (KeyValuePair<string, string> p in kv)
						{
							if (p.Key == "motion") loc.SetParameter("RRS_MOTION_TYPE", (int)ParseKind<TxRRSMotionType>(p.Value));
							else if (p.Key == "process") loc.SetParameter("OLP_PROCESS", (int)ParseKind<EnumOlpUtilProcess>(p.Value));
							else if (p.Key == "pose" || p.Key == "OLP_POSE_TARGET_NAME")
							{
								TxPose pose = op.Robot == null ? null : op.Robot.GetPoseByName(p.Value);
								loc.SetParameter("OLP_POSE_TARGET_NAME", p.Value);
								if (pose != null) loc.SetParameter("OLP_POSE_TARGET_DATA", pose.PoseData);
							}
							else if (p.Key == "config") loc.RobotConfigurationData = new TxRobotConfigurationData(p.Value);
							else if (p.Key == "tool" || p.Key == "wobj") study.Edits.Add(new KeyValuePair<TxRoboticLocationOperation, KeyValuePair<string, string>>(loc, p));
							else loc.SetParameter(p.Key, p.Value);
						}
						break;
					case "command":
						TxRoboticCommand cmd = new TxRoboticCommand(pos[1]);
						if (loc != null) { cmd.Owner = loc; loc.Commands.Add(cmd); }
						else { cmd.Owner = op; op.Commands.Add(cmd); }
						break;
					case "signal":
						double value = double.Parse(pos[2], C);
						study.Signals.Add(new CSignal { Name = pos[1], Value = value == Math.Floor(value) ? (object)(int)value : value, Time = kv.ContainsKey("at") ? double.Parse(kv["at"], C) : 0 });
						break;
					case "answer":
						study.Answers.Add(pos[1]);
						break;
					case "robotsignal":
						TxPlcSignalDataType signalType = kv.ContainsKey("type") ? ParseKind<TxPlcSignalDataType>(kv["type"]) : TxPlcSignalDataType.Bit;
						robot.Signals.Add(pos[2].ToLowerInvariant() == "out" ? (TxPlcSignal)new TxPlcFromRobotSignal(robot.Name + "_" + pos[1], pos[1], signalType)
							: new TxPlcToRobotSignal(robot.Name + "_" + pos[1], pos[1], signalType));
						break;
					case "device":
					case "gun":
					case "gripper":
					case "conveyor":
						string kind = pos[0].ToLowerInvariant();
						TxDevice device = kind == "gun" ? new TxGun(pos[1]) : kind == "gripper" ? new TxGripper(pos[1]) : kind == "conveyor" ? new TxConveyor(pos[1]) : new TxDevice(pos[1]);
						TxJoint.TxJointType type = pos.Contains("prismatic") ? TxJoint.TxJointType.Prismatic : TxJoint.TxJointType.rotational;
						int count = kv.ContainsKey("joints") ? int.Parse(kv["joints"], C) : 0;
						for (int i = 1; i <= count; i++) device.AddJoint("j" + i, type);
						if (kv.ContainsKey("values"))
							device.CurrentPose = new TxPoseData(new System.Collections.ArrayList(kv["values"].Split(',').Select(v => double.Parse(v, C) * (type == TxJoint.TxJointType.Prismatic ? 1 : Math.PI / 180.0)).ToArray()));
						if (device is TxConveyor) robot.Conveyors.Add((TxConveyor)device);
						TxApplication.ActiveDocument.Objects.Add(device);
						break;
					case "mechunit":
						study.AddMechanicalUnit(robot, pos[1], pos.Skip(2).Select(a => int.Parse(a, C)).ToArray());
						break;
					case "link":
						links.Add(new KeyValuePair<TxRobot, string[]>(robot, new[] { pos[1], pos[2] }));
						break;
					default:
						throw new FormatException(string.Format("{0}({1}): unknown object '{2}'", path, lineNo, pos[0]));
				}
			}
			foreach (KeyValuePair<TxRobot, string[]> link in links)
				link.Key.SetParameter(link.Value[0], TxApplication.ActiveDocument.Objects.First(o => o.Name == link.Value[1] && !(o is TxFrame)));
			return study;
		}

		/// <summary>
		/// Configures a mechanical unit in the robot's RCS module: its entry in AuxDataMap, its base, unit and object
		/// cell frames (the unit frame moved by its physical axes) and the logical axis of each physical axis.
		/// </summary>
		private void AddMechanicalUnit(TxRobot robot, string name, int[] logicalAxes)
		{
			List<KeyValuePair<string, int[]>> units;
			if (!MechanicalUnits.TryGetValue(robot, out units)) MechanicalUnits[robot] = units = new List<KeyValuePair<string, int[]>>();
			int physical = robot.DrivingJoints.Count + units.Sum(u => u.Value.Length);
			units.Add(new KeyValuePair<string, int[]>(name, logicalAxes));
			TxRRSServicesProvider rcs = robot.RrsServicesProvider;
			rcs.SetRCSData(TxRRSStorageType.TxRRS_CELL, "AuxDataMap", string.Concat(units.Select(u => "%BEGIN\n" + u.Key + "\n%END\n")));
			int bits = 0;
			foreach (int logical in logicalAxes)
			{
				rcs.SetRCSData(TxRRSStorageType.TxRRS_CELL, "LogicalAxis " + physical, logical.ToString(C));
				bits |= 1 << physical++;
			}
			string unitName = name.ToUpperInvariant();
			rcs.DefineCellFrame(unitName + "_BASE", "WORLD", new TxTransformation(), 0);
			rcs.DefineCellFrame(unitName, unitName + "_BASE", new TxTransformation(), bits);
			rcs.DefineCellFrame(unitName + "_OBJECT", unitName, new TxTransformation(), 0);
		}

		/// <summary>
		/// Writes the study in the form Load reads, its paths relative to folder (where it is written); extra gives the
		/// attributes of a location that the package keeps elsewhere than in its parameters (its tool and wobj).
		/// </summary>
		public void Save(TextWriter w, Func<TxRoboticLocationOperation, IEnumerable<KeyValuePair<string, string>>> extra, string folder)
		{
			foreach (TxRobot robot in Robots.Values)
			{
				w.WriteLine("robot {0}{1}{2} joints={3}", Quote(robot.Name), robot.RobotPathName == null ? "" : " folder=" + Quote(RelativePath(folder, robot.RobotPathName)),
					robot.RrsModulePathName == null ? "" : " rcs=" + Quote(RelativePath(folder, robot.RrsModulePathName)), robot.DrivingJoints.Count);
				foreach (KeyValuePair<string, object> p in robot.Parameters)
				{
					if (p.Key == "ABB_LOCAL_DATA_DEFINITIONS")
					{
						foreach (string line in ((string)p.Value).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
							w.WriteLine("localdata {0}", Quote(line));
					}
					else if (p.Value is string || p.Value is int || p.Value is double) w.WriteLine("param {0} {1}", Quote(p.Key), Quote(Convert.ToString(p.Value, C)));
					else if (p.Value is ITxObject) w.WriteLine("link {0} {1}", p.Key, Quote(((ITxObject)p.Value).Name));
				}
				foreach (TxPose pose in robot.PoseList)
					w.WriteLine("pose {0} {1}", Quote(pose.Name), string.Join(" ", pose.PoseData.JointValues.Cast<object>().Select(v => (Convert.ToDouble(v) * 180.0 / Math.PI).ToString("0.###", C))));
				foreach (TxPlcSignal signal in robot.Signals)
					w.WriteLine("robotsignal {0} {1} type={2}", signal.PrivateName, signal is TxPlcFromRobotSignal ? "out" : "in", signal.DataType);
				foreach (TxConveyor conveyor in robot.Conveyors) SaveDevice(w, "conveyor", conveyor);
				List<KeyValuePair<string, int[]>> units;
				if (MechanicalUnits.TryGetValue(robot, out units))
					foreach (KeyValuePair<string, int[]> u in units) w.WriteLine("mechunit {0} {1}", Quote(u.Key), string.Join(" ", u.Value));
			}
			foreach (TxDevice device in TxApplication.ActiveDocument.Objects.OfType<TxDevice>())
				if (!(device is TxRobot) && !(device is TxConveyor)) SaveDevice(w, device is TxGun ? "gun" : device is TxGripper ? "gripper" : "device", device);
			HashSet<ITxObject> robotFrames = new HashSet<ITxObject>(Robots.Values.SelectMany(r => new ITxObject[] { r.Baseframe, r.Toolframe }));
			Dictionary<string, TxFrame> frames = new Dictionary<string, TxFrame>(StringComparer.OrdinalIgnoreCase);
			foreach (TxFrame f in TxApplication.ActiveDocument.Objects.OfType<TxFrame>())
				if (f.IsValid() && !robotFrames.Contains(f)) frames[f.Name] = f;
			foreach (TxFrame f in frames.Values)
			{
				TxTransformation t = f.AbsoluteLocation;
				TxVector r = t.RotationRPY_XYZ;
				double k = 180.0 / Math.PI;
				w.WriteLine(string.Format(C, "frame {0} {1:0.###} {2:0.###} {3:0.###} {4:0.###} {5:0.###} {6:0.###}", Quote(f.Name),
					t.Translation.X, t.Translation.Y, t.Translation.Z, r.X * k, r.Y * k, r.Z * k));
			}
			foreach (CSignal signal in Signals)
				w.WriteLine(string.Format(C, "signal {0} {1} at={2}", signal.Name, signal.Value, signal.Time));
			foreach (string answer in Answers) w.WriteLine("answer {0}", Quote(answer));
			foreach (TxRoboticProgram program in Programs.Values)
			{
				w.WriteLine("program {0}{1}", Quote(program.Name), program.Robot == null ? "" : " robot=" + Quote(program.Robot.Name));
				foreach (ITxObject o in program.Children) SaveOperation(w, o as TxRoboticOperation, "program=" + Quote(program.Name), extra);
			}
		}

		private void SaveOperation(TextWriter w, TxRoboticOperation op, string owner, Func<TxRoboticLocationOperation, IEnumerable<KeyValuePair<string, string>>> extra)
		{
			if (op == null) return;
			StringBuilder sbOp = new StringBuilder();
			sbOp.AppendFormat("operation {0} {1} {2}", Quote(op.Name), op.Kind.ToString().ToLowerInvariant(), owner);
			foreach (KeyValuePair<string, object> p in op.Parameters)
				if (p.Value is string || p.Value is int) sbOp.Append(' ').Append(p.Key).Append('=').Append(Quote(Convert.ToString(p.Value, C)));
			w.WriteLine(sbOp.ToString());
			foreach (TxRoboticCommand c in op.Commands) w.WriteLine("command {0}", Quote(c.Text));
			foreach (ITxObject o in op.Children)
			{
				TxRoboticLocationOperation loc = o as TxRoboticLocationOperation;
				if (loc == null) { SaveOperation(w, o as TxRoboticOperation, "parent=" + Quote(op.Name), extra); continue; }
				TxTransformation t = loc.AbsoluteLocation;
				TxVector r = t.RotationRPY_XYZ;
				double k = 180.0 / Math.PI;
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat(C, "location {0} {1} {2:0.###} {3:0.###} {4:0.###} {5:0.###} {6:0.###} {7:0.###}", Quote(loc.Name), loc.LocationKind.ToString().ToLowerInvariant(),
					t.Translation.X, t.Translation.Y, t.Translation.Z, r.X * k, r.Y * k, r.Z * k);
				if (loc.RobotConfigurationData != null) sb.Append(" config=").Append(loc.RobotConfigurationData.Text);
				foreach (KeyValuePair<string, object> p in loc.Parameters)
				{
					if (p.Key == "RRS_MOTION_TYPE") sb.Append(" motion=").Append(new[] { "", "joint", "linear", "circular" }[Convert.ToInt32(p.Value)]);
					else if (p.Key == "OLP_PROCESS") sb.Append(" process=").Append((EnumOlpUtilProcess)Convert.ToInt32(p.Value));
					else if (p.Value is string || p.Value is int || p.Value is double) sb.Append(' ').Append(p.Key).Append('=').Append(Quote(Convert.ToString(p.Value, C)));
				}
				if (extra != null) foreach (KeyValuePair<string, string> p in extra(loc)) sb.Append(' ').Append(p.Key).Append('=').Append(Quote(p.Value));
				w.WriteLine(sb.ToString());
				foreach (TxRoboticCommand c in loc.Commands) w.WriteLine("command {0}", Quote(c.Text));
			}
		}

		private static void SaveDevice(TextWriter w, string kind, TxDevice device)
		{
			bool prismatic = device.DrivingJoints.Count > 0 && ((TxJoint)device.DrivingJoints[0]).Type == TxJoint.TxJointType.Prismatic;
			w.WriteLine("{0} {1} joints={2}{3}{4}", kind, Quote(device.Name), device.DrivingJoints.Count, prismatic ? " prismatic" : "", device.DrivingJoints.Count == 0 ? ""
				: " values=" + string.Join(",", device.DrivingJoints.Cast<TxJoint>().Select(j => (j.CurrentValue * (prismatic ? 1 : 180.0 / Math.PI)).ToString("0.###", C))));
		}

		private static string Quote(string s) { return s != null && (s.Length == 0 || s.IndexOfAny(new[] { ' ', '#', '"', '=' }) >= 0) ? "\"" + s.Replace("\"", "\\\"") + "\"" : s; }

		private static bool IsKeyValue(string token) { return Regex.IsMatch(token, @"^[A-Za-z_]\w*(:\w+)?="); }

		private string PathOf(string relative) { return Path.GetFullPath(Path.Combine(Folder, relative)); }

		/// <summary>A path relative to a folder (the folder of the study written), as Load reads it.</summary>
		private static string RelativePath(string folder, string path)
		{
			Uri relative = new Uri(Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar).MakeRelativeUri(new Uri(Path.GetFullPath(path)));
			return Uri.UnescapeDataString(relative.ToString()).Replace('/', Path.DirectorySeparatorChar);
		}

		private static T ParseKind<T>(string s) { return (T)Enum.Parse(typeof(T), s, true); }

		private static TxTransformation ToTransformation(List<string> t, int start)
		{
			double[] v = t.Skip(start).Take(6).Select(s => double.Parse(s, C)).ToArray();
			double k = Math.PI / 180.0;
			return new TxTransformation(new TxVector(v[0], v[1], v[2]), new TxVector(v[3] * k, v[4] * k, v[5] * k), TxTransformation.TxRotationType.RPY_XYZ);
		}

		/// <summary>Splits a line on blanks; double quotes group words (\" is a quote); '#' outside quotes starts a comment.</summary>
		public static List<string> Tokenize(string line)
		{
			List<string> res = new List<string>();
			StringBuilder cur = null;
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (quoted && c == '\\' && i + 1 < line.Length && line[i + 1] == '"') { cur.Append('"'); i++; continue; }
				if (c == '"') { quoted = !quoted; if (cur == null) cur = new StringBuilder(); continue; }
				if (!quoted && c == '#') break;
				if (!quoted && char.IsWhiteSpace(c))
				{
					if (cur != null) { res.Add(cur.ToString()); cur = null; }
					continue;
				}
				(cur ?? (cur = new StringBuilder())).Append(c);
			}
			if (cur != null) res.Add(cur.ToString());
			return res;
		}
	}
}

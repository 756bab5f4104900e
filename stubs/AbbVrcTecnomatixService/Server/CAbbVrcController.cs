// Stand-in for the ABB virtual controller (RobotStudio's VRC): one mechanism's controller running a RAPID module.
// It runs the routine of the program pointer line by line in the time slices asked for: MoveAbsJ moves every joint
// toward the jointtarget together, the joint that moves furthest at the speed's v_tcp in degrees (mm for a prismatic
// joint) per second (vN: N; a speeddata of the module: its first value); the zone is taken as fine. SetDO, Set and
// Reset change output signals, WaitDI waits for an input signal's value, WaitTime waits, a routine name calls that
// routine of the module. A line it cannot run comes back as a message and is passed over.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AbbVrcTecnomatixService;

namespace AbbVrcServer
{
	internal class CAbbVrcController
	{
		private static readonly CultureInfo C = CultureInfo.InvariantCulture;
		private const double C_UNDEFINED_EXTAX = 9E8;
		private static readonly Regex C_REGEX_DATA = new Regex(@"^\s*(?:LOCAL\s+|TASK\s+)?(?:CONST|PERS|VAR)\s+(jointtarget|speeddata)\s+(\w+)\s*:=\s*(.*);", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_PROC = new Regex(@"^\s*(?:LOCAL\s+)?PROC\s+(\w+)\s*\(", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_ENDPROC = new Regex(@"^\s*ENDPROC\b", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MOVEABSJ = new Regex(@"^MoveAbsJ\s+(\[.*\]|\w+)\s*(?:\\\w+)?\s*,\s*(\w+)\s*,", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_SETDO = new Regex(@"^SetDO\s+(\w+)\s*,\s*([\d.]+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_SET_RESET = new Regex(@"^(Set|Reset)\s+(\w+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_WAITDI = new Regex(@"^WaitDI\s+(\w+)\s*,\s*([\d.]+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_WAITTIME = new Regex(@"^WaitTime\s+([\d.]+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_CALL = new Regex(@"^(\w+)$");
		private static readonly Regex C_REGEX_NUMBER = new Regex(@"[-+]?\d+(?:\.\d*)?(?:[eE][-+]?\d+)?");

		private class tModule
		{
			public readonly Dictionary<string, double[]> JointTargets = new Dictionary<string, double[]>(StringComparer.OrdinalIgnoreCase);
			public readonly Dictionary<string, double> Speeds = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
			public readonly Dictionary<string, List<KeyValuePair<int, string>>> Routines = new Dictionary<string, List<KeyValuePair<int, string>>>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>A routine being run: its lines (line number, statement) and the next one.</summary>
		private class tFrame
		{
			public string Routine;
			public List<KeyValuePair<int, string>> Lines;
			public int Next;
		}

		private readonly Action<string> m_log;
		private tModule m_module;
		private List<JointType> m_jointTypes = new List<JointType>();
		private double[] m_pose = new double[0];
		private readonly List<tFrame> m_stack = new List<tFrame>();
		private string m_routine;
		private bool m_bRunning;
		private readonly Dictionary<string, IOSignalType> m_monitored = new Dictionary<string, IOSignalType>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, double> m_outputs = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, double> m_inputs = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
		private readonly List<IOSignalValue> m_changed = new List<IOSignalValue>();
		private readonly List<VrcMessage> m_messages = new List<VrcMessage>();
		// the instruction in progress: a motion (target and joint speed), a wait for a time, a wait for an input
		private double[] m_target;
		private double m_speed;
		private double m_waitTime;
		private KeyValuePair<string, double>? m_waitInput;

		public CAbbVrcController(string mechanism, string moduleFile, Action<string> log)
		{
			Mechanism = mechanism;
			m_log = log;
			LoadProgram(moduleFile);
		}

		public string Mechanism { get; private set; }

		#region Setup
		public bool LoadProgram(string file)
		{
			try
			{
				m_module = ReadModule(file);
				m_log(Mechanism + ": module " + file + " loaded, routines " + string.Join(", ", m_module.Routines.Keys));
				return true;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
			{
				m_log(Mechanism + ": module " + file + " not loaded: " + ex.Message);
				return false;
			}
		}

		public bool SetJointTypes(List<JointType> jointTypes)
		{
			m_jointTypes = jointTypes ?? new List<JointType>();
			return true;
		}

		public bool SetInitialPosition(List<double> pose)
		{
			if (pose == null) return false;
			m_pose = pose.ToArray();
			m_target = null;
			m_log(Mechanism + ": position " + FormatDegrees(m_pose));
			return true;
		}

		public bool SetProgramPointer(string task, string routine)
		{
			List<KeyValuePair<int, string>> lines;
			if (m_module == null || routine == null || !m_module.Routines.TryGetValue(routine, out lines))
			{
				m_log(Mechanism + ": program pointer " + task + "/" + routine + ": no such routine");
				return false;
			}
			m_stack.Clear();
			m_stack.Add(new tFrame { Routine = routine, Lines = lines });
			m_routine = routine;
			m_target = null;
			m_waitTime = 0;
			m_waitInput = null;
			m_log(Mechanism + ": program pointer " + task + "/" + routine);
			return true;
		}

		public bool SetRequiredOutputChannels(List<IOSignalDefinition> signals)
		{
			m_monitored.Clear();
			foreach (IOSignalDefinition s in signals ?? new List<IOSignalDefinition>()) m_monitored[s.IOSignalName] = s.Type;
			return true;
		}

		public List<IOSignalValue> GetRequiredOutputChannelValues()
		{
			return m_monitored.Keys.Select(name => Value(name)).ToList();
		}

		public bool SetInputSignals(List<IOSignalValue> values)
		{
			foreach (IOSignalValue v in values ?? new List<IOSignalValue>())
				m_inputs[v.IOSignalName] = v.Value is bool ? ((bool)v.Value ? 1 : 0) : Convert.ToDouble(v.Value, C);
			return true;
		}

		public bool Start()
		{
			if (m_stack.Count == 0 && m_routine == null) return false;
			m_bRunning = true;
			m_log(Mechanism + ": started");
			Message(VrcMessageSeverity.INFO, "Program started: " + m_routine);
			return true;
		}

		public bool Stop()
		{
			m_bRunning = false;
			m_log(Mechanism + ": stopped");
			return true;
		}
		#endregion

		#region Running
		/// <summary>Runs the program for a time slice (seconds).</summary>
		public void Step(double dt, out List<double> pose, out List<IOSignalValue> changed, out List<VrcMessage> messages)
		{
			double budget = dt;
			while (m_bRunning && budget > 1e-9)
			{
				if (m_target != null) budget = Move(budget);
				else if (m_waitTime > 0)
				{
					double t = Math.Min(m_waitTime, budget);
					m_waitTime -= t;
					budget -= t;
				}
				else if (m_waitInput.HasValue)
				{
					double v;
					if (m_inputs.TryGetValue(m_waitInput.Value.Key, out v) && v == m_waitInput.Value.Value) m_waitInput = null;
					else budget = 0;
				}
				else RunNextLine();
			}
			pose = m_pose.ToList();
			changed = new List<IOSignalValue>(m_changed);
			messages = new List<VrcMessage>(m_messages);
			m_changed.Clear();
			m_messages.Clear();
		}

		/// <summary>Moves the joints toward the target for the time given; returns the time left once there.</summary>
		private double Move(double budget)
		{
			double time = 0;
			for (int i = 0; i < m_pose.Length && i < m_target.Length; i++)
				time = Math.Max(time, Math.Abs(m_target[i] - m_pose[i]) / JointSpeed(i));
			if (time <= budget)
			{
				Array.Copy(m_target, m_pose, Math.Min(m_pose.Length, m_target.Length));
				m_target = null;
				return budget - time;
			}
			for (int i = 0; i < m_pose.Length && i < m_target.Length; i++) m_pose[i] += (m_target[i] - m_pose[i]) * budget / time;
			return 0;
		}

		private double JointSpeed(int i) { return IsPrismatic(i) ? m_speed : m_speed * Math.PI / 180.0; }

		private bool IsPrismatic(int i) { return i < m_jointTypes.Count && m_jointTypes[i] == JointType.Prismatic; }

		private void RunNextLine()
		{
			tFrame frame = m_stack.Count == 0 ? null : m_stack[m_stack.Count - 1];
			if (frame == null)
			{
				m_bRunning = false;
				Message(VrcMessageSeverity.INFO, "Program stopped: end of " + m_routine);
				return;
			}
			if (frame.Next >= frame.Lines.Count)
			{
				m_stack.RemoveAt(m_stack.Count - 1);
				return;
			}
			KeyValuePair<int, string> line = frame.Lines[frame.Next++];
			if (!RunLine(line.Value))
			{
				Message(VrcMessageSeverity.WARNING, string.Format(C, "{0} line {1}: cannot run '{2}'", frame.Routine, line.Key, line.Value));
				m_log(Mechanism + ": cannot run line " + line.Key + ": " + line.Value);
			}
		}

		private bool RunLine(string s)
		{
			Match m;
			List<KeyValuePair<int, string>> lines;
			if ((m = C_REGEX_MOVEABSJ.Match(s)).Success)
			{
				double[] target = JointTarget(m.Groups[1].Value);
				double speed;
				if (target == null || !Speed(m.Groups[2].Value, out speed)) return false;
				m_target = target;
				m_speed = speed;
			}
			else if ((m = C_REGEX_SETDO.Match(s)).Success) SetOutput(m.Groups[1].Value, double.Parse(m.Groups[2].Value, C));
			else if ((m = C_REGEX_SET_RESET.Match(s)).Success) SetOutput(m.Groups[2].Value, m.Groups[1].Value.Equals("Set", StringComparison.OrdinalIgnoreCase) ? 1 : 0);
			else if ((m = C_REGEX_WAITDI.Match(s)).Success) m_waitInput = new KeyValuePair<string, double>(m.Groups[1].Value, double.Parse(m.Groups[2].Value, C));
			else if ((m = C_REGEX_WAITTIME.Match(s)).Success) m_waitTime = double.Parse(m.Groups[1].Value, C);
			else if ((m = C_REGEX_CALL.Match(s)).Success && m_module.Routines.TryGetValue(m.Groups[1].Value, out lines))
				m_stack.Add(new tFrame { Routine = m.Groups[1].Value, Lines = lines });
			else return false;
			return true;
		}

		/// <summary>The joint values (radians, mm) of a jointtarget of the module or written in the line; external axes at 9E9 stay.</summary>
		private double[] JointTarget(string s)
		{
			double[] degrees;
			if (!m_module.JointTargets.TryGetValue(s, out degrees)) degrees = s.StartsWith("[") ? Numbers(s) : null;
			if (degrees == null || degrees.Length < 6) return null;
			double[] target = (double[])m_pose.Clone();
			for (int i = 0; i < target.Length && i < degrees.Length; i++)
				if (Math.Abs(degrees[i]) < C_UNDEFINED_EXTAX) target[i] = IsPrismatic(i) ? degrees[i] : degrees[i] * Math.PI / 180.0;
			return target;
		}

		private bool Speed(string name, out double speed)
		{
			if (m_module.Speeds.TryGetValue(name, out speed)) return true;
			Match m = Regex.Match(name, @"^v(\d+)$", RegexOptions.IgnoreCase);
			speed = m.Success ? double.Parse(m.Groups[1].Value, C) : 0;
			return speed > 0;
		}

		private void SetOutput(string name, double value)
		{
			m_outputs[name] = value;
			if (m_monitored.ContainsKey(name)) m_changed.Add(Value(name));
		}

		/// <summary>An output's value in the type it is monitored as (BIT: bool).</summary>
		private IOSignalValue Value(string name)
		{
			double v;
			m_outputs.TryGetValue(name, out v);
			IOSignalType type;
			m_monitored.TryGetValue(name, out type);
			object value = type == IOSignalType.BIT ? (object)(v != 0) : type == IOSignalType.UNSIGNED_INTEGER ? (object)(uint)v : (int)v;
			return new IOSignalValue { IOSignalName = name, Value = value };
		}

		private void Message(VrcMessageSeverity severity, string text)
		{
			m_messages.Add(new VrcMessage { Severity = severity, Text = Mechanism + ": " + text });
		}
		#endregion

		#region Module
		private static tModule ReadModule(string file)
		{
			tModule module = new tModule();
			List<KeyValuePair<int, string>> routine = null;
			string[] lines = File.ReadAllLines(file);
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				int comment = line.IndexOf('!');
				string s = (comment >= 0 ? line.Substring(0, comment) : line).Trim().TrimEnd(';').Trim();
				Match m;
				if (routine == null && (m = C_REGEX_DATA.Match(line)).Success)
				{
					double[] values = Numbers(m.Groups[3].Value);
					if (m.Groups[1].Value.Equals("jointtarget", StringComparison.OrdinalIgnoreCase)) module.JointTargets[m.Groups[2].Value] = values;
					else if (values.Length > 0) module.Speeds[m.Groups[2].Value] = values[0];
				}
				else if ((m = C_REGEX_PROC.Match(line)).Success) module.Routines[m.Groups[1].Value] = routine = new List<KeyValuePair<int, string>>();
				else if (C_REGEX_ENDPROC.IsMatch(line)) routine = null;
				else if (routine != null && s.Length > 0) routine.Add(new KeyValuePair<int, string>(i + 1, s));
			}
			return module;
		}

		private static double[] Numbers(string s)
		{
			return C_REGEX_NUMBER.Matches(s).Cast<Match>().Select(m => double.Parse(m.Value, C)).ToArray();
		}

		private string FormatDegrees(double[] pose)
		{
			return "(" + string.Join(", ", pose.Select((v, i) => (IsPrismatic(i) ? v : v * 180.0 / Math.PI).ToString("0.##", C))) + ")";
		}
		#endregion
	}
}

// Stand-in for the host's OLP framework (TxEuOlpUtil): the default command executor. A controller package derives
// its executor from it and calls its Simulate* members for the effect of each command: variables and expressions,
// signals, waits, teach-pendant dialogs, guns and relative moves (this file), program flow and procedure calls
// (COlpUtilCommandExecutor.Flow.cs). It also simulates the default controller's commands ("# ..." lines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	public partial class COlpUtilDefaultCommandExecutor
	{
		/// <summary>Seconds the controller needs to take changed external axes into account.</summary>
		protected const double C_DBL_UPDATE_EXTERNALS_DELAY = 0.1;
		private static readonly CultureInfo C = CultureInfo.InvariantCulture;
		private static readonly Regex C_REGEX_NAME = new Regex(@"""[^""]*""|\b[A-Za-z_]\w*(\{[^}]*\})?");
		private static readonly Regex C_REGEX_SIM_SET_VARIABLE = new Regex(@"^#\s*SetVariable\s+(\S+)\s+(.+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_SIM_SET_DATA_VARIABLE = new Regex(@"^#\s*SetDataVariable\s+(\S+)\s+(\S+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_SIM_FUNCTION = new Regex(@"^#\s*(STRLEN|STRFROMREAL|STRTOREAL|MATHABS|MATHSQRT)\s+(\S+)\s+(.+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_SIM_SEND_SIGNAL = new Regex(@"^#\s*SendSignal\s+(\S+)\s+(.+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_SIM_WAIT_SIGNAL = new Regex(@"^#\s*WaitSignal\s+(\S+)\s+(.+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_SIM_WAIT_TIME = new Regex(@"^#\s*WaitTime\s+(.+)$", RegexOptions.IgnoreCase);

		protected COlpUtilMopSim m_sim;
		/// <summary>The controller's assignment symbol and array brackets (used in the messages and array names).</summary>
		protected string m_sMessageSymbolAssignment = "=";
		protected char m_cArrayOpen = '[';
		protected char m_cArrayClose = ']';
		private readonly Dictionary<string, COlpUtilSimVariable> m_variables = new Dictionary<string, COlpUtilSimVariable>(StringComparer.OrdinalIgnoreCase);
		private readonly HashSet<string> m_reportedUndefined = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private COlpUtilRobotModulesHandler m_modulesHandler;

		public COlpUtilDefaultCommandExecutor(COlpUtilMopSim sim) { m_sim = sim; }

		/// <summary>Called when a simulation starts from scratch: the variables are cleared.</summary>
		protected virtual void Init()
		{
			m_variables.Clear();
			m_reportedUndefined.Clear();
			m_modulesHandler = null;
		}
		internal void Reset() { Init(); }

		/// <summary>The robot modules whose procedures commands call (read when first needed).</summary>
		public COlpUtilRobotModulesHandler RobotModulesHandler { get { return m_modulesHandler ?? (m_modulesHandler = COlpUtilRobotModulesHandler.Create(m_sim)); } }

		#region Commands
		/// <summary>Simulates a command: the default controller's "# ..." commands; anything else is reported.</summary>
		public virtual EnumOlpUtilSimulationStatus Simulate(COlpUtilLocation loc, COlpUtilRoboticCommand command)
		{
			string text = CleanCommand(command.Text);
			if (text.Length == 0) return EnumOlpUtilSimulationStatus.SUCCESS;
			if (COlpUtilRoboticCommand.IsSimulationCommandStringFromDefaultController(text))
			{
				EnumOlpUtilSimulationStatus s = SimulateDefaultControllerCommand(loc, text);
				if (s != EnumOlpUtilSimulationStatus.FAILED) return s;
			}
			m_sim.ReportError("SIM_FAILED_TO_SIMULATE_SYNTAX_ERROR", text);
			return EnumOlpUtilSimulationStatus.FAILED;
		}

		/// <summary>The command's text without comments and blanks.</summary>
		protected virtual string CleanCommand(string command) { return (command ?? "").Trim(); }
		internal string Clean(string command) { return CleanCommand(command); }

		/// <summary>When the command runs: as the program reaches it (default), when the robot passes the location, or once it stopped.</summary>
		protected virtual EnumOlpUtilCommandSimulationMode GetCommandSimulationMode(COlpUtilRoboticCommand cmd) { return EnumOlpUtilCommandSimulationMode.IN_SEQUENCE; }
		internal EnumOlpUtilCommandSimulationMode GetSimulationMode(COlpUtilRoboticCommand cmd) { return GetCommandSimulationMode(cmd); }

		private EnumOlpUtilSimulationStatus SimulateDefaultControllerCommand(COlpUtilLocation loc, string text)
		{
			Match m;
			if ((m = C_REGEX_SIM_SET_VARIABLE.Match(text)).Success) return SimulateVariableAssignation(m.Groups[1].Value, m.Groups[2].Value);
			if ((m = C_REGEX_SIM_SET_DATA_VARIABLE.Match(text)).Success)
			{
				COlpUtilSimVariable v = GetSimVariable(m.Groups[2].Value);
				SetVariable(m.Groups[1].Value, new COlpUtilSimDataNameVariable(m.Groups[1].Value, v == null ? m.Groups[2].Value : COlpUtilSimExpression.ToDisplay(v.Value)));
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}
			if ((m = C_REGEX_SIM_FUNCTION.Match(text)).Success)
			{
				object arg = Evaluate(m.Groups[3].Value);
				if (arg == null) return EnumOlpUtilSimulationStatus.SUCCESS;
				object res;
				switch (m.Groups[1].Value.ToUpperInvariant())
				{
					case "STRLEN": res = (decimal)COlpUtilSimExpression.ToDisplay(arg).Length; break;
					case "STRFROMREAL": res = COlpUtilSimExpression.ToDisplay(arg); break;
					case "STRTOREAL": decimal d; res = decimal.TryParse(COlpUtilSimExpression.ToDisplay(arg), NumberStyles.Float, C, out d); break;
					case "MATHABS": res = Math.Abs(COlpUtilSimExpression.ToDecimal(arg)); break;
					default: res = (decimal)Math.Sqrt((double)COlpUtilSimExpression.ToDecimal(arg)); break;
				}
				SetVariable(m.Groups[2].Value, COlpUtilSimVariable.Create(m.Groups[2].Value, res));
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}
			if (text == COlpUtilRoboticCommand.C_STR_SIM_GUN_TO_STATE)
			{
				COlpUtilPneumaticGun gun = GetActiveGun(loc) as COlpUtilPneumaticGun;
				TxPose pose = gun == null || loc == null ? null : gun.GetPose(loc.SwGunState);
				if (pose != null) return SimulateDriveDevice(gun.TxGun, pose, false, null, null);
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}
			if ((m = C_REGEX_SIM_SEND_SIGNAL.Match(text)).Success)
			{
				object v = Evaluate(m.Groups[2].Value);
				return v == null ? EnumOlpUtilSimulationStatus.SUCCESS : SendSignal(m.Groups[1].Value, v is decimal ? (object)(double)(decimal)v : v);
			}
			if ((m = C_REGEX_SIM_WAIT_SIGNAL.Match(text)).Success) return SimulateWaitSignals(loc, m.Groups[1].Value + " == " + m.Groups[2].Value);
			if ((m = C_REGEX_SIM_WAIT_TIME.Match(text)).Success) return SimulateWaitTime(loc, (double)EvaluateArithmeticExpression(m.Groups[1].Value), false, null, null);
			return SimulateDefaultControllerFlow(text);
		}
		#endregion

		#region Variables and expressions
		/// <summary>A variable of the program (the innermost procedure's first, then the program's); null: none.</summary>
		public COlpUtilSimVariable GetSimVariable(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			name = NormalizeName(name);
			COlpUtilSimVariable v;
			foreach (COlpUtilCommandsTraverser frame in m_sim.CallFrames)
				if (frame.Variables.TryGetValue(name, out v)) return v;
			if (m_variables.TryGetValue(name, out v)) return v;
			return m_sim.GlobalVariablesHandler == null ? null : m_sim.GlobalVariablesHandler.GetGlobalVariable(name);
		}

		/// <summary>An array element's name with its index evaluated (a{i+1} -> a{3}).</summary>
		private string NormalizeName(string name)
		{
			name = name.Trim();
			int open = name.IndexOf(m_cArrayOpen);
			if (open <= 0 || name[name.Length - 1] != m_cArrayClose) return name;
			string index = name.Substring(open + 1, name.Length - open - 2);
			string[] parts = index.Split(',');
			for (int i = 0; i < parts.Length; i++)
			{
				object v = Evaluate(parts[i]);
				parts[i] = v == null ? parts[i].Trim() : COlpUtilSimExpression.ToDisplay(v);
			}
			return name.Substring(0, open) + m_cArrayOpen + string.Join(",", parts) + m_cArrayClose;
		}

		/// <summary>Sets a variable where it lives (the innermost procedure, else the program).</summary>
		private void SetVariable(string name, COlpUtilSimVariable value)
		{
			name = NormalizeName(name);
			foreach (COlpUtilCommandsTraverser frame in m_sim.CallFrames)
			{
				if (frame.Variables.ContainsKey(name)) { value.ReferencedVariable = frame.Variables[name].ReferencedVariable; frame.Variables[name] = Rename(value, name); return; }
			}
			COlpUtilCommandsTraverser call = m_sim.CallFrames.FirstOrDefault();
			if (!m_variables.ContainsKey(name) && call != null) { call.Variables[name] = Rename(value, name); return; }
			m_variables[name] = Rename(value, name);
		}
		private static COlpUtilSimVariable Rename(COlpUtilSimVariable v, string name)
		{
			if (v.Name == name) return v;
			COlpUtilSimVariable r = v is COlpUtilSimDataNameVariable ? new COlpUtilSimDataNameVariable(name, ((COlpUtilSimDataNameVariable)v).DataName) : COlpUtilSimVariable.Create(name, v.Value);
			r.ReferencedVariable = v.ReferencedVariable;
			return r;
		}

		/// <summary>var := expression (the value's type makes the variable's); traced.</summary>
		protected EnumOlpUtilSimulationStatus SimulateVariableAssignation(string variable, string expression)
		{
			object v = Evaluate(expression);
			if (v == null) return EnumOlpUtilSimulationStatus.SUCCESS;
			string name = NormalizeName(variable);
			SetVariable(name, COlpUtilSimVariable.Create(name, v));
			m_sim.Trace(name + " " + m_sMessageSymbolAssignment + " " + COlpUtilSimExpression.ToText(v));
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}
		protected void SimulateStringVariableAssignation(string name, string value) { SetVariable(name, new COlpUtilSimStringVariable(name, value)); }
		protected void SimulateDecimalVariableAssignation(string name, decimal value) { SetVariable(name, new COlpUtilSimDecimalVariable(name, value)); }
		protected void SimulateDecimalVariableAssignation(string name, double value) { SimulateDecimalVariableAssignation(name, (decimal)value); }

		/// <summary>A character assigned to a string variable or array element (var := "c", arr{i} := "c"); FAILED: not such an assignment.</summary>
		protected EnumOlpUtilSimulationStatus SimulateQuoteStringAssignment(string command, string variable, string value, string arraySymbols, int arrayStartIndex)
		{
			if (!value.StartsWith("\"") || !value.EndsWith("\"") || value.Length < 2) return EnumOlpUtilSimulationStatus.FAILED;
			return SimulateVariableAssignation(variable, value);
		}

		/// <summary>Replaces the names of variables in a text by their values (strings quoted).</summary>
		public virtual string ReplaceVariables(string expression)
		{
			if (expression == null) return null;
			return C_REGEX_NAME.Replace(expression, m =>
			{
				if (m.Value.StartsWith("\"")) return m.Value;
				COlpUtilSimVariable v = GetSimVariable(m.Value);
				return v == null ? m.Value : v.ValueAsString;
			});
		}

		/// <summary>The value of an expression; null when it fails (reported).</summary>
		protected object Evaluate(string expression)
		{
			try { return COlpUtilSimExpression.Evaluate(expression, ResolveName); }
			catch (Exception e) when (e is COlpUtilSimExpressionException || e is OverflowException || e is FormatException)
			{
				m_sim.ReportError("SIM_FAILED_TO_EVALUATE_EXPRESSION", expression, e.Message);
				return null;
			}
		}

		/// <summary>A name's value: a variable, else a signal the host knows, else 0 (reported once).</summary>
		private object ResolveName(string name)
		{
			COlpUtilSimVariable v = GetSimVariable(name);
			if (v != null) return v is COlpUtilSimDataNameVariable ? (object)((COlpUtilSimDataNameVariable)v).DataName : v.Value;
			object s = GetSignal(name);
			if (s != null) return s;
			if (m_reportedUndefined.Add(name)) m_sim.ReportWarning("SIM_UNDEFINED_VARIABLE", name);
			return 0m;
		}

		/// <summary>A condition's value; names that are no variables are signals (0 until set).</summary>
		private bool EvaluateCondition(string expression, out bool ok)
		{
			ok = true;
			try
			{
				return COlpUtilSimExpression.ToBool(COlpUtilSimExpression.Evaluate(expression, n =>
				{
					COlpUtilSimVariable v = GetSimVariable(n);
					return v != null ? v.Value : (GetSignal(n) ?? 0m);
				}));
			}
			catch (COlpUtilSimExpressionException e)
			{
				m_sim.ReportError("SIM_FAILED_TO_EVALUATE_EXPRESSION", expression, e.Message);
				ok = false;
				return false;
			}
		}

		/// <summary>The numeric value of an expression (C_UNDEFINED when it fails, reported).</summary>
		protected decimal EvaluateArithmeticExpression(string expression)
		{
			object v = Evaluate(expression);
			if (v == null) return (decimal)COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE;
			try { return COlpUtilSimExpression.ToDecimal(v); }
			catch (COlpUtilSimExpressionException e)
			{
				m_sim.ReportError("SIM_FAILED_TO_EVALUATE_EXPRESSION", expression, e.Message);
				return (decimal)COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE;
			}
		}

		/// <summary>Whether a text is a complete condition (names accepted as they are).</summary>
		protected bool IsWellFormedConditionExpression(string expression, Regex operandRegex, Regex leadingOperandRegex)
		{
			if (string.IsNullOrWhiteSpace(expression)) return false;
			try { COlpUtilSimExpression.Evaluate(expression, n => 1m); return true; }
			catch (Exception) { return false; }
		}
		#endregion

		#region Signals
		private object GetSignal(string name)
		{
			return m_sim.EngineServices == null ? null : m_sim.EngineServices.GetSignalValue(name);
		}
		private static double SignalAsDouble(object v)
		{
			if (v == null) return 0;
			if (v is bool) return (bool)v ? 1 : 0;
			try { return Convert.ToDouble(v, C); } catch (FormatException) { return 0; }
		}
		/// <summary>The robot sets a signal (the host traces it).</summary>
		private EnumOlpUtilSimulationStatus SendSignal(string signal, object value)
		{
			if (m_sim.EngineServices != null) m_sim.EngineServices.SendSignal(signal, value);
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <param name="bAfterFullArrival">true: once the robot stopped at the location</param>
		protected EnumOlpUtilSimulationStatus SimulateSendSignal(COlpUtilLocation loc, string signal, int value, bool bAfterFullArrival)
		{
			return SendAfter(loc, bAfterFullArrival, () => SendSignal(signal, value));
		}
		protected EnumOlpUtilSimulationStatus SimulateSendSignal(COlpUtilLocation loc, string signal, double value, bool bAfterFullArrival)
		{
			return SendAfter(loc, bAfterFullArrival, () => SendSignal(signal, value));
		}
		/// <summary>The signal is set after a delay; the program goes on.</summary>
		protected EnumOlpUtilSimulationStatus SimulateSendSignal(COlpUtilLocation loc, string signal, int value, double delay, bool bAfterFullArrival)
		{
			return SendAfter(loc, bAfterFullArrival, () =>
			{
				m_sim.Trace(string.Format(C, "{0} := {1} in {2} s", signal, value, delay));
				m_sim.ScheduleAction(delay, () => SendSignal(signal, value));
				return EnumOlpUtilSimulationStatus.SUCCESS;
			});
		}
		private EnumOlpUtilSimulationStatus SendAfter(COlpUtilLocation loc, bool bAfterFullArrival, Func<EnumOlpUtilSimulationStatus> send)
		{
			if (!bAfterFullArrival) return send();
			return m_sim.PerformActionAfterFullArrival(loc, (l, p) => send(), null);
		}

		/// <summary>A pulse: the signal goes to 1 for the duration, then to 0.</summary>
		protected EnumOlpUtilSimulationStatus SimulateSendPulseSignal(COlpUtilLocation loc, string signal, bool value, double duration, bool bAfterFullArrival, bool bWait)
		{
			return SendAfter(loc, bAfterFullArrival, () => Pulse(signal, value ? 1 : 0, value ? 0 : 1, duration));
		}
		/// <summary>A pulse that inverts the signal for the duration.</summary>
		protected EnumOlpUtilSimulationStatus SimulateSendPulseSignal(COlpUtilLocation loc, string signal, double duration, bool bAfterFullArrival)
		{
			int current = SignalAsDouble(GetSignal(signal)) != 0 ? 1 : 0;
			return SendAfter(loc, bAfterFullArrival, () => Pulse(signal, 1 - current, current, duration));
		}
		private EnumOlpUtilSimulationStatus Pulse(string signal, int value, int after, double duration)
		{
			m_sim.Trace(string.Format(C, "pulse {0} for {1} s", signal, duration));
			SendSignal(signal, value);
			m_sim.ScheduleAction(duration, () => SendSignal(signal, after));
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>Waits until a signal has a value.</summary>
		protected EnumOlpUtilSimulationStatus SimulateWaitSignal(COlpUtilLocation loc, string signal, int value)
		{
			return SimulateWaitSignal(loc, signal, value, COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE, null);
		}
		/// <summary>Waits until a signal has a value, at most maxTime (timeFlag: set TRUE when the time ran out; without it the end is reported).</summary>
		protected EnumOlpUtilSimulationStatus SimulateWaitSignal(COlpUtilLocation loc, string signal, int value, double maxTime, string timeFlag)
		{
			return Wait(signal + " = " + value, () => SignalAsDouble(GetSignal(signal)) == value, maxTime, timeFlag);
		}
		/// <summary>Waits until a condition on signals (and variables) holds.</summary>
		protected EnumOlpUtilSimulationStatus SimulateWaitSignals(COlpUtilLocation loc, string expression)
		{
			return SimulateWaitSignals(loc, expression, COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE, null);
		}
		protected EnumOlpUtilSimulationStatus SimulateWaitSignals(COlpUtilLocation loc, string expression, double maxTime, string timeFlag)
		{
			bool ok;
			EvaluateCondition(expression, out ok);
			if (!ok) return EnumOlpUtilSimulationStatus.SUCCESS;
			return Wait(expression, () => { bool b; return EvaluateCondition(expression, out b); }, maxTime, timeFlag);
		}

		private EnumOlpUtilSimulationStatus Wait(string what, Func<bool> condition, double maxTime, string timeFlag)
		{
			bool bMax = maxTime >= 0;
			if (timeFlag != null) SetVariable(timeFlag, new COlpUtilSimBoolVariable(timeFlag, false));
			if (condition())
			{
				m_sim.Trace("wait until " + what + ": already true");
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}
			double start = m_sim.Now;
			m_sim.Trace("wait until " + what + (bMax ? string.Format(C, " (at most {0} s)", maxTime) : ""));
			m_sim.RegisterWait(new COlpUtilSimWait
			{
				Condition = condition,
				Deadline = bMax ? start + maxTime : double.NaN,
				OnDone = timedOut =>
				{
					if (!timedOut) { m_sim.Trace(string.Format(C, "{0} after {1:0.###} s", what, m_sim.Now - start)); return EnumOlpUtilSimulationStatus.SUCCESS; }
					m_sim.Trace(string.Format(C, "wait until {0}: timed out after {1:0.###} s", what, maxTime));
					if (timeFlag != null) SetVariable(timeFlag, new COlpUtilSimBoolVariable(timeFlag, true));
					else m_sim.ReportError("SIM_WAIT_TIMED_OUT", what, COlpUtilMisc.DoubleToString(maxTime));
					return EnumOlpUtilSimulationStatus.SUCCESS;
				},
			});
			return EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
		}

		/// <summary>Waits a time, then runs the action (null: none).</summary>
		protected EnumOlpUtilSimulationStatus SimulateWaitTime(COlpUtilLocation loc, double time, bool bAfterFullArrival, OlpUtilOnTimeReachedDelegate callback, ArrayList actionParams)
		{
			return SimulateWaitTime(loc, time, EnumOlpUtilWaitTimeType.FLOATING_TIME, bAfterFullArrival, callback, actionParams);
		}
		protected EnumOlpUtilSimulationStatus SimulateWaitTime(COlpUtilLocation loc, double time, EnumOlpUtilWaitTimeType type, bool bAfterFullArrival, OlpUtilOnTimeReachedDelegate callback, ArrayList actionParams)
		{
			Func<EnumOlpUtilSimulationStatus> wait = () =>
			{
				m_sim.Trace(string.Format(C, "{0} {1:0.###} s", type == EnumOlpUtilWaitTimeType.WELDING_TIME ? "weld time" : "wait", time));
				m_sim.RegisterToTimeReachedNotification(type, time, callback, actionParams);
				return EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
			};
			return SendAfter(loc, bAfterFullArrival, wait);
		}
		#endregion

		#region Teach pendant and messages
		/// <summary>A message shown to the operator; a STATE message stays until closed; \MaxTime and break signals are not awaited (the program goes on).</summary>
		protected void SimulateCreateMessageDialog(EnumOlpUtilMsgType type, string title, string message, string button, string module, int id, double maxTime, List<tOlpUtilSignalAndValue> signals, string breakFlag)
		{
			if (type == EnumOlpUtilMsgType.STATE) m_sim.Trace(title + ": " + message);
		}
		protected void SimulateCloseMessageDialog(int id) { }
		protected EnumOlpUtilSimulationStatus SimulateNote(string message)
		{
			m_sim.Trace("note: " + message);
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>The operator picks one of the options; the variable gets its 1-based number.</summary>
		protected void SimulateCreateBlockingSelectionDialog(string title, string message, StringCollection options, string module, int id, double maxTime, List<tOlpUtilSignalAndValue> signals, string breakFlag, string variable)
		{
			Ask(new COlpUtilSimUserRequest { Kind = "SELECTION", Header = title, Message = message, Options = options, MaxTime = maxTime, VariableName = variable }, breakFlag, answer =>
			{
				int n;
				if (!int.TryParse(answer, NumberStyles.Integer, C, out n) || n < 1 || n > options.Count)
				{
					n = 1;
					for (int i = 0; i < options.Count; i++) if (string.Equals(options[i], answer, StringComparison.OrdinalIgnoreCase)) n = i + 1;
				}
				return (decimal)n;
			});
		}

		/// <summary>The operator enters a number (within min and max when given).</summary>
		protected void SimulateCreateGetValueDialog(string header, string message, string module, int id, double minValue, double maxValue, double initValue, bool bAsInteger, double maxTime, List<tOlpUtilSignalAndValue> signals, string breakFlag, string variable)
		{
			Ask(new COlpUtilSimUserRequest { Kind = "NUMBER", Header = header, Message = message, MinValue = minValue, MaxValue = maxValue, InitValue = initValue, AsInteger = bAsInteger, MaxTime = maxTime, VariableName = variable }, breakFlag, answer =>
			{
				decimal d;
				if (!decimal.TryParse(answer, NumberStyles.Float, C, out d)) d = initValue == COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE ? 0 : (decimal)initValue;
				if (minValue != COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE && d < (decimal)minValue) d = (decimal)minValue;
				if (maxValue != COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE && d > (decimal)maxValue) d = (decimal)maxValue;
				return bAsInteger ? decimal.Round(d) : d;
			});
		}

		/// <summary>The operator enters a text.</summary>
		protected void SimulateCreateGetStringDialog(string header, string message, string module, int id, string initString, double maxTime, List<tOlpUtilSignalAndValue> signals, string breakFlag, string variable)
		{
			Ask(new COlpUtilSimUserRequest { Kind = "STRING", Header = header, Message = message, InitString = initString, MaxTime = maxTime, VariableName = variable }, breakFlag, answer => answer);
		}

		protected EnumOlpUtilSimulationStatus SimulateGetDecimalValueFromUser(string title, string message, string variable)
		{
			SimulateCreateGetValueDialog(title, message, "", 0, COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE, COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE, COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE, false, COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE, null, null, variable);
			return EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
		}
		protected EnumOlpUtilSimulationStatus SimulateGetEnumValueFromUser(string title, string message, List<COlpUtilIntAndString> items, string variable)
		{
			StringCollection options = new StringCollection();
			foreach (COlpUtilIntAndString i in items) options.Add(i.StrText);
			SimulateCreateBlockingSelectionDialog(title, message, options, "", 0, COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE, null, null, variable);
			return EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
		}

		/// <summary>
		/// Asks the host (as the user); the answer is taken at the next time interval. No answer: the dialog waits its
		/// MaxTime, then the break flag gets the controller's timeout error number.
		/// </summary>
		private void Ask(COlpUtilSimUserRequest request, string breakFlag, Func<string, object> toValue)
		{
			string answer;
			if (CUiOlpUtilSimulationDialog.UserAnswer != null) answer = CUiOlpUtilSimulationDialog.UserAnswer(request);
			else if (request.Kind == "NUMBER") answer = request.InitValue == COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE ? "0" : COlpUtilMisc.DoubleToString(request.InitValue);
			else if (request.Kind == "STRING") answer = request.InitString ?? "";
			else answer = "1";
			m_sim.Trace(string.Format("{0}: \"{1}\" -> {2}", request.Header, request.Message, answer ?? "no answer"));
			if (breakFlag != null) SetVariable(breakFlag, new COlpUtilSimDecimalVariable(breakFlag, 0));
			if (answer == null && request.MaxTime < 0) { m_sim.RegisterWait(new COlpUtilSimWait { OnDone = t => EnumOlpUtilSimulationStatus.SUCCESS }); return; }
			double now = m_sim.Now;
			m_sim.RegisterWait(new COlpUtilSimWait
			{
				Until = answer == null ? now + request.MaxTime : now,
				OnDone = t =>
				{
					if (answer == null)
					{
						if (breakFlag != null) SetVariable(breakFlag, new COlpUtilSimDecimalVariable(breakFlag, m_sim.MessagingTerminatedByTimeoutErrorNumber));
						return EnumOlpUtilSimulationStatus.SUCCESS;
					}
					if (request.VariableName != null)
					{
						object v = toValue(answer);
						SetVariable(request.VariableName, COlpUtilSimVariable.Create(request.VariableName, v));
						m_sim.Trace(request.VariableName + " " + m_sMessageSymbolAssignment + " " + COlpUtilSimExpression.ToText(v));
					}
					return EnumOlpUtilSimulationStatus.SUCCESS;
				},
			});
		}
		#endregion

		#region Program end and pause
		/// <summary>EXIT: the program ends.</summary>
		protected EnumOlpUtilSimulationStatus SimulateAbort(COlpUtilLocation loc, string command)
		{
			m_sim.ReportNote("SIM_ABORT", loc == null ? command : loc.Name);
			m_sim.AbortSimulation();
			return EnumOlpUtilSimulationStatus.SimEnded;
		}
		/// <summary>STOP: the controller would stop; the simulation notes it and goes on.</summary>
		protected EnumOlpUtilSimulationStatus SimulatePause(COlpUtilLocation loc, string command)
		{
			m_sim.ReportNote("SIM_PAUSE", loc == null ? command : loc.Name);
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}
		#endregion

		#region Guns, devices and relative moves
		protected bool IsActiveGunAServoGun(COlpUtilLocation loc) { return loc.IsActiveGunAServoGun; }

		/// <summary>The gun mounted on the robot (servo, paint or pneumatic); null: none.</summary>
		public COlpUtilGun GetActiveGun(COlpUtilLocation loc)
		{
			COlpUtilRobotSystem robot = m_sim.RobotSystem;
			if (robot == null) return null;
			if (robot.ServoGun is ITxGun) return new COlpUtilServoGun((ITxGun)robot.ServoGun, robot);
			ITxGun gun = robot.Robot.MountedTools.OfType<ITxGun>().FirstOrDefault();
			if (gun == null) return null;
			if (loc != null && loc.Process == EnumOlpUtilProcess.Paint) return m_paintGuns.TryGetValue(gun, out COlpUtilPaintGun pg) ? pg : (m_paintGuns[gun] = new COlpUtilPaintGun(gun));
			return new COlpUtilPneumaticGun(gun);
		}
		private readonly Dictionary<ITxGun, COlpUtilPaintGun> m_paintGuns = new Dictionary<ITxGun, COlpUtilPaintGun>();

		public void OpenPaintGun(COlpUtilPaintGun gun, bool bIsManual) { gun.IsOpen = true; m_sim.Trace("paint gun " + gun.Name + " open"); }
		public void ClosePaintGun(COlpUtilPaintGun gun, bool bIsManual) { gun.IsOpen = false; m_sim.Trace("paint gun " + gun.Name + " closed"); }
		public void ChangePaintBrush(COlpUtilPaintGun gun, string brush, bool bIsManual) { gun.Brush = brush; m_sim.Trace("paint gun " + gun.Name + " brush " + brush); }

		/// <summary>A move along the tool from where the robot is (the location, or the previous relative move).</summary>
		protected EnumOlpUtilSimulationStatus SimulateMoveRelTool(TxVector offset, HybridDictionary extraAttributes, COlpUtilLocation loc)
		{
			return SimulateMoveRelTool(TxRRSMotionType.Joint, offset, extraAttributes, loc);
		}
		protected EnumOlpUtilSimulationStatus SimulateMoveRelTool(TxRRSMotionType motionType, TxVector offset, HybridDictionary extraAttributes, COlpUtilLocation loc)
		{
			return m_sim.MoveRelTool(motionType, offset, extraAttributes, loc);
		}

		/// <summary>Puts a device in a pose (at once), then runs the action.</summary>
		protected EnumOlpUtilSimulationStatus SimulateDriveDevice(ITxDevice device, TxPose pose, bool bWait, OlpUtilOnTimeReachedDelegate callback, ArrayList actionParams)
		{
			device.CurrentPose = pose.PoseData;
			m_sim.Trace(device.Name + " to pose " + pose.Name);
			return callback == null ? EnumOlpUtilSimulationStatus.SUCCESS : callback(actionParams);
		}

		/// <summary>A weld: the gun closes for the weld time, then opens.</summary>
		public virtual EnumOlpUtilSimulationStatus SimulateWeld(COlpUtilLocation loc)
		{
			if (m_sim.RobotSystem != null && m_sim.RobotSystem.SimOptionSkipWeldSimulation)
			{
				m_sim.Trace("weld " + loc.Name + " skipped (simulation settings)");
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}
			COlpUtilGun gun = GetActiveGun(loc);
			string name = gun == null ? "(no gun)" : gun.TxGun.Name;
			COlpUtilPneumaticGun pneum = gun as COlpUtilPneumaticGun;
			TxPose close = pneum == null ? null : pneum.GetPose(EnumOlpUtilSwGunState.CLOSE);
			if (close != null) pneum.TxGun.CurrentPose = close.PoseData;
			m_sim.Trace("weld " + loc.Name + " with " + name);
			double time = loc.GetDoubleParameter("OLP_SW_TOTAL_WELD_TIME");
			OlpUtilOnTimeReachedDelegate open = p =>
			{
				TxPose o = pneum == null ? null : pneum.GetPose(EnumOlpUtilSwGunState.OPEN);
				if (o != null) pneum.TxGun.CurrentPose = o.PoseData;
				return EnumOlpUtilSimulationStatus.SUCCESS;
			};
			if (time > 0) return SimulateWaitTime(loc, time, EnumOlpUtilWaitTimeType.WELDING_TIME, false, open, null);
			return open(null);
		}

		/// <summary>The external axis values at the location (as taught; null: none).</summary>
		public TxRobotExternalAxisData[] GetArrivalExternalAxesData(COlpUtilLocation loc) { return ExternalAxesData(loc); }
		public TxRobotExternalAxisData[] GetDepartureExternalAxesData(COlpUtilLocation loc) { return ExternalAxesData(loc); }
		private TxRobotExternalAxisData[] ExternalAxesData(COlpUtilLocation loc)
		{
			double[] values = loc.Externals;
			if (values == null || m_sim.RobotSystem == null) return null;
			List<TxRobotExternalAxisData> axes = m_sim.RobotSystem.Robot.ExternalAxes;
			TxRobotExternalAxisData[] res = new TxRobotExternalAxisData[Math.Min(values.Length, axes.Count)];
			for (int i = 0; i < res.Length; i++) res[i] = new TxRobotExternalAxisData(axes[i].Joint) { Value = values[i] };
			return res;
		}
		#endregion
	}
}

// Stand-in for the host's OLP framework (TxEuOlpUtil): the program flow of the default command executor. A block
// (IF, FOR, WHILE, TEST) lives in one command list (a location's commands, a procedure's body); its info (the
// controller's regexes) is kept while the block runs; a branch not taken is skipped by scanning forward to the next
// line of the block at the same depth (the controller's start and end block regexes count the depth). Calls run a
// robot module procedure's body as a new command list with its parameters as variables.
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
	/// <summary>An open block of the simulated program, with the index of its first line.</summary>
	public abstract class COlpUtilBlockInfo
	{
		protected COlpUtilMopSim m_sim;
		protected COlpUtilBlockInfo(COlpUtilMopSim sim, Regex regexStart, Regex regexEnd) { m_sim = sim; RegexStart = regexStart; RegexEnd = regexEnd; }
		public Regex RegexStart { get; private set; }
		public Regex RegexEnd { get; private set; }
		internal int StartIndex { get; set; }
	}

	/// <summary>IF / ELSEIF / ELSE / ENDIF.</summary>
	public class COlpUtilIfConditionInfo : COlpUtilBlockInfo
	{
		public COlpUtilIfConditionInfo(COlpUtilMopSim sim, Regex regexIf, Regex regexEndIf, Regex regexElseIfElseEndIf, string ifInstructionFormat)
			: base(sim, regexIf, regexEndIf)
		{
			RegexElseIfElseEndIf = regexElseIfElseEndIf;
			IfInstructionFormat = ifInstructionFormat;
		}
		public Regex RegexElseIfElseEndIf { get; private set; }
		public string IfInstructionFormat { get; private set; }
		public virtual string ElsIfInstructionFormat { get { return "ELSIF {0} THEN"; } }
		/// <summary>A branch of the block was taken.</summary>
		internal bool BranchTaken { get; set; }
	}

	/// <summary>FOR var FROM a TO b [STEP s].</summary>
	public class COlpUtilForLoopInfo : COlpUtilBlockInfo
	{
		public COlpUtilForLoopInfo(COlpUtilMopSim sim, Regex regexFor, Regex regexEndFor, string loopVar, int fromValue, int toValue)
			: this(sim, regexFor, regexEndFor, loopVar, fromValue, toValue, fromValue <= toValue ? 1 : -1) { }
		public COlpUtilForLoopInfo(COlpUtilMopSim sim, Regex regexFor, Regex regexEndFor, string loopVar, int fromValue, int toValue, int stepValue)
			: base(sim, regexFor, regexEndFor)
		{
			LoopVariable = loopVar; FromValue = fromValue; ToValue = toValue; StepValue = stepValue == 0 ? 1 : stepValue;
		}
		public string LoopVariable { get; private set; }
		public int FromValue { get; private set; }
		public int ToValue { get; private set; }
		public int StepValue { get; private set; }
		internal int Current { get; set; }
		internal bool InRange(int v) { return StepValue > 0 ? v <= ToValue : v >= ToValue; }
	}

	/// <summary>WHILE condition DO / ENDWHILE.</summary>
	public class COlpUtilWhileLoopInfo : COlpUtilBlockInfo
	{
		public COlpUtilWhileLoopInfo(COlpUtilMopSim sim, Regex regexWhile, Regex regexEndWhile, string continueCondition)
			: base(sim, regexWhile, regexEndWhile) { ContinueCondition = continueCondition; }
		public string ContinueCondition { get; private set; }
		internal int Iteration { get; set; }
	}

	/// <summary>TEST value / CASE a, b: / DEFAULT: / ENDTEST.</summary>
	public class COlpUtilSwitchConditionInfo : COlpUtilBlockInfo
	{
		public COlpUtilSwitchConditionInfo(COlpUtilMopSim sim, Regex regexSwitch, Regex regexEndSwitch, Regex regexCaseDefaultEndSwitch, string switchInstructionFormat, string switchExpression)
			: base(sim, regexSwitch, regexEndSwitch)
		{
			RegexCaseDefaultEndSwitch = regexCaseDefaultEndSwitch; SwitchInstructionFormat = switchInstructionFormat; SwitchExpression = switchExpression;
		}
		public Regex RegexCaseDefaultEndSwitch { get; private set; }
		public string SwitchInstructionFormat { get; private set; }
		public string SwitchExpression { get; private set; }
		internal object Value { get; set; }
		internal bool CaseTaken { get; set; }
	}

	public partial class COlpUtilDefaultCommandExecutor
	{
		private static readonly Regex C_REGEX_SIM_IF = new Regex(@"^#\s*IF\s+(.+?)\s+THEN\s*$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_SIM_ELSIF = new Regex(@"^#\s*ELSIF\s+(.+?)\s+THEN\s*$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_SIM_ELSE = new Regex(@"^#\s*ELSE\s*$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_SIM_ENDIF = new Regex(@"^#\s*ENDIF\s*$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_SIM_ELSIF_ELSE_ENDIF = new Regex(@"^#\s*(ELSIF|ELSE|ENDIF)\b", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_NONE = new Regex(@"(?!)");

		/// <summary>Lines that open and close blocks, and one-line blocks, in the controller's language.</summary>
		protected virtual Regex ControllerStartBlock { get { return C_REGEX_NONE; } }
		protected virtual Regex ControllerEndBlock { get { return C_REGEX_NONE; } }
		protected virtual Regex[] ControllerInlineBlocks { get { return new Regex[0]; } }

		#region Scanning
		private COlpUtilCommandsTraverser Traverser { get { return m_sim.CurrentTraverser; } }

		/// <summary>The index of the next line matching target at the block's depth, from the next command on (-1: none).</summary>
		private int FindAtSameDepth(Regex target, COlpUtilBlockInfo info)
		{
			COlpUtilCommandsTraverser t = Traverser;
			if (t == null) return -1;
			int depth = 0;
			for (int i = t.Index; i < t.Commands.Count; i++)
			{
				string line = CleanCommand(t.Commands[i].Text);
				if (depth == 0 && target.IsMatch(line)) return i;
				if (IsBlockStart(line, info)) depth++;
				else if (IsBlockEnd(line, info) && --depth < 0) return -1;
			}
			return -1;
		}
		private bool IsBlockStart(string line, COlpUtilBlockInfo info)
		{
			if (ControllerStartBlock.IsMatch(line) || C_REGEX_SIM_IF.IsMatch(line)) return true;
			return info != null && info.RegexStart.IsMatch(line);
		}
		private bool IsBlockEnd(string line, COlpUtilBlockInfo info)
		{
			if (ControllerEndBlock.IsMatch(line) || C_REGEX_SIM_ENDIF.IsMatch(line)) return true;
			return info != null && info.RegexEnd.IsMatch(line);
		}

		/// <summary>Goes to a line (it runs next); skip: to the line after it.</summary>
		private EnumOlpUtilSimulationStatus JumpTo(Regex target, COlpUtilBlockInfo info, bool skip, string what)
		{
			int i = FindAtSameDepth(target, info);
			if (i < 0)
			{
				m_sim.ReportError("SIM_BLOCK_END_NOT_FOUND", what);
				if (Traverser != null) { Traverser.Index = Traverser.Commands.Count; Traverser.Blocks.Clear(); }
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}
			Traverser.Index = skip ? i + 1 : i;
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		private T OpenBlock<T>(string what) where T : COlpUtilBlockInfo
		{
			COlpUtilCommandsTraverser t = Traverser;
			T info = t == null || t.Blocks.Count == 0 ? null : t.Blocks[t.Blocks.Count - 1] as T;
			if (info == null) m_sim.ReportError("SIM_BLOCK_MISMATCH", what);
			return info;
		}
		private void CloseBlock() { COlpUtilCommandsTraverser t = Traverser; if (t != null && t.Blocks.Count > 0) t.Blocks.RemoveAt(t.Blocks.Count - 1); }
		private void PushBlock(COlpUtilBlockInfo info)
		{
			info.StartIndex = Traverser == null ? 0 : Traverser.Index - 1;
			if (Traverser != null) Traverser.Blocks.Add(info);
		}
		#endregion

		#region IF
		protected EnumOlpUtilSimulationStatus SimulateIf(COlpUtilIfConditionInfo info, string condition)
		{
			bool ok;
			bool b = EvaluateCondition(condition, out ok);
			if (Traverser == null) return EnumOlpUtilSimulationStatus.SUCCESS;
			PushBlock(info);
			if (b) { info.BranchTaken = true; m_sim.Trace("IF " + condition.Trim() + ": taken"); return EnumOlpUtilSimulationStatus.SUCCESS; }
			m_sim.Trace("IF " + condition.Trim() + ": not taken");
			return JumpTo(info.RegexElseIfElseEndIf, info, false, string.Format(info.IfInstructionFormat, condition));
		}
		protected EnumOlpUtilSimulationStatus SimulateElseIf(string condition)
		{
			COlpUtilIfConditionInfo info = OpenBlock<COlpUtilIfConditionInfo>("ELSEIF");
			if (info == null) return EnumOlpUtilSimulationStatus.SUCCESS;
			if (info.BranchTaken) return JumpTo(info.RegexEnd, info, false, "ELSEIF");
			bool ok;
			if (EvaluateCondition(condition, out ok)) { info.BranchTaken = true; m_sim.Trace(string.Format(info.ElsIfInstructionFormat, condition.Trim()) + ": taken"); return EnumOlpUtilSimulationStatus.SUCCESS; }
			return JumpTo(info.RegexElseIfElseEndIf, info, false, "ELSEIF");
		}
		protected EnumOlpUtilSimulationStatus SimulateElse()
		{
			COlpUtilIfConditionInfo info = OpenBlock<COlpUtilIfConditionInfo>("ELSE");
			if (info == null) return EnumOlpUtilSimulationStatus.SUCCESS;
			if (info.BranchTaken) return JumpTo(info.RegexEnd, info, false, "ELSE");
			info.BranchTaken = true;
			m_sim.Trace("ELSE: taken");
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}
		protected EnumOlpUtilSimulationStatus SimulateEndIf()
		{
			if (OpenBlock<COlpUtilIfConditionInfo>("ENDIF") != null) CloseBlock();
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>The default controller's # IF / # ELSIF / # ELSE / # ENDIF.</summary>
		private EnumOlpUtilSimulationStatus SimulateDefaultControllerFlow(string text)
		{
			Match m;
			if ((m = C_REGEX_SIM_IF.Match(text)).Success)
				return SimulateIf(new COlpUtilIfConditionInfo(m_sim, C_REGEX_SIM_IF, C_REGEX_SIM_ENDIF, C_REGEX_SIM_ELSIF_ELSE_ENDIF, "# IF {0} THEN"), m.Groups[1].Value);
			if ((m = C_REGEX_SIM_ELSIF.Match(text)).Success) return SimulateElseIf(m.Groups[1].Value);
			if (C_REGEX_SIM_ELSE.IsMatch(text)) return SimulateElse();
			if (C_REGEX_SIM_ENDIF.IsMatch(text)) return SimulateEndIf();
			return EnumOlpUtilSimulationStatus.FAILED;
		}
		#endregion

		#region FOR, WHILE
		protected EnumOlpUtilSimulationStatus SimulateForLoop(COlpUtilForLoopInfo info)
		{
			if (Traverser == null) return EnumOlpUtilSimulationStatus.SUCCESS;
			if (!info.InRange(info.FromValue)) return JumpTo(info.RegexEnd, info, true, "FOR " + info.LoopVariable);
			PushBlock(info);
			info.Current = info.FromValue;
			SimulateDecimalVariableAssignation(info.LoopVariable, (decimal)info.Current);
			m_sim.Trace(string.Format(CultureInfo.InvariantCulture, "FOR {0} = {1} ({2} to {3})", info.LoopVariable, info.Current, info.FromValue, info.ToValue));
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}
		protected EnumOlpUtilSimulationStatus SimulateEndForLoop()
		{
			COlpUtilForLoopInfo info = OpenBlock<COlpUtilForLoopInfo>("ENDFOR");
			if (info == null) return EnumOlpUtilSimulationStatus.SUCCESS;
			info.Current += info.StepValue;
			if (!info.InRange(info.Current)) { CloseBlock(); return EnumOlpUtilSimulationStatus.SUCCESS; }
			SimulateDecimalVariableAssignation(info.LoopVariable, (decimal)info.Current);
			m_sim.Trace(string.Format(CultureInfo.InvariantCulture, "FOR {0} = {1} ({2} to {3})", info.LoopVariable, info.Current, info.FromValue, info.ToValue));
			Traverser.Index = info.StartIndex + 1;
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		protected EnumOlpUtilSimulationStatus SimulateWhileLoop(COlpUtilWhileLoopInfo info)
		{
			COlpUtilCommandsTraverser t = Traverser;
			if (t == null) return EnumOlpUtilSimulationStatus.SUCCESS;
			COlpUtilWhileLoopInfo open = t.Blocks.Count > 0 ? t.Blocks[t.Blocks.Count - 1] as COlpUtilWhileLoopInfo : null;
			if (open != null && open.StartIndex == t.Index - 1) info = open; else PushBlock(info);
			bool ok;
			if (!EvaluateCondition(info.ContinueCondition, out ok))
			{
				CloseBlock();
				return JumpTo(info.RegexEnd, info, true, "WHILE " + info.ContinueCondition);
			}
			info.Iteration++;
			m_sim.Trace(string.Format(CultureInfo.InvariantCulture, "WHILE {0}: iteration {1}", info.ContinueCondition, info.Iteration));
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}
		protected EnumOlpUtilSimulationStatus SimulateEndWhileLoop()
		{
			COlpUtilWhileLoopInfo info = OpenBlock<COlpUtilWhileLoopInfo>("ENDWHILE");
			if (info != null) Traverser.Index = info.StartIndex;
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}
		#endregion

		#region TEST
		protected EnumOlpUtilSimulationStatus SimulateSwitch(COlpUtilSwitchConditionInfo info)
		{
			object v = Evaluate(info.SwitchExpression);
			if (Traverser == null) return EnumOlpUtilSimulationStatus.SUCCESS;
			info.Value = v;
			PushBlock(info);
			return JumpTo(info.RegexCaseDefaultEndSwitch, info, false, string.Format(info.SwitchInstructionFormat, info.SwitchExpression));
		}
		protected EnumOlpUtilSimulationStatus SimulateSwitchCase(string[] values)
		{
			COlpUtilSwitchConditionInfo info = OpenBlock<COlpUtilSwitchConditionInfo>("CASE");
			if (info == null) return EnumOlpUtilSimulationStatus.SUCCESS;
			if (info.CaseTaken) return JumpTo(info.RegexEnd, info, false, "CASE");
			foreach (string s in values)
			{
				object c = Evaluate(s);
				if (c == null || info.Value == null) continue;
				bool equal = c is string || info.Value is string ? COlpUtilSimExpression.ToDisplay(c) == COlpUtilSimExpression.ToDisplay(info.Value)
					: COlpUtilSimExpression.ToDecimal(c) == COlpUtilSimExpression.ToDecimal(info.Value);
				if (!equal) continue;
				info.CaseTaken = true;
				m_sim.Trace(string.Format(info.SwitchInstructionFormat, info.SwitchExpression) + ": CASE " + s.Trim() + " taken");
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}
			return JumpTo(info.RegexCaseDefaultEndSwitch, info, false, "CASE");
		}
		protected EnumOlpUtilSimulationStatus SimulateSwitchDefault()
		{
			COlpUtilSwitchConditionInfo info = OpenBlock<COlpUtilSwitchConditionInfo>("DEFAULT");
			if (info == null) return EnumOlpUtilSimulationStatus.SUCCESS;
			if (info.CaseTaken) return JumpTo(info.RegexEnd, info, false, "DEFAULT");
			info.CaseTaken = true;
			m_sim.Trace(string.Format(info.SwitchInstructionFormat, info.SwitchExpression) + ": DEFAULT taken");
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}
		protected EnumOlpUtilSimulationStatus SimulateEndSwitch()
		{
			if (OpenBlock<COlpUtilSwitchConditionInfo>("ENDTEST") != null) CloseBlock();
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}
		#endregion

		#region RETURN, GOTO
		/// <summary>RETURN value: the procedure ends (its value is traced); outside a procedure the command list ends.</summary>
		protected EnumOlpUtilSimulationStatus SimulateReturn(string expression, Regex startBlock, Regex endBlock)
		{
			object v = Evaluate(expression);
			COlpUtilCommandsTraverser frame = m_sim.CallFrames.FirstOrDefault();
			if (v != null && frame != null) m_sim.Trace(frame.Name + " returns " + COlpUtilSimExpression.ToText(v));
			return SimulateReturn(startBlock, endBlock);
		}
		protected EnumOlpUtilSimulationStatus SimulateReturn(Regex startBlock, Regex endBlock)
		{
			bool bInCall = m_sim.CallFrames.Any();
			while (m_sim.CurrentTraverser != null)
			{
				bool bCall = m_sim.CurrentTraverser.IsCall;
				if (!bInCall) { m_sim.CurrentTraverser.Index = m_sim.CurrentTraverser.Commands.Count; break; }
				m_sim.PopTraverser();
				if (bCall) break;
			}
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>GOTO label: the label's line of the same command list (searched in the direction, then from its start).</summary>
		protected EnumOlpUtilSimulationStatus SimulateGoto(string label, Regex labelRegex, Regex startBlock, Regex endBlock, EnumOlpUtilSimDirection direction)
		{
			COlpUtilCommandsTraverser t = Traverser;
			int found = -1;
			if (t != null)
			{
				for (int i = t.Index; direction == EnumOlpUtilSimDirection.FORWARD && i < t.Commands.Count && found < 0; i++) if (labelRegex.IsMatch(CleanCommand(t.Commands[i].Text))) found = i;
				for (int i = 0; i < t.Commands.Count && found < 0; i++) if (labelRegex.IsMatch(CleanCommand(t.Commands[i].Text))) found = i;
			}
			if (found < 0) { m_sim.ReportError("SIM_LABEL_NOT_FOUND", label); return EnumOlpUtilSimulationStatus.SUCCESS; }
			t.Blocks.RemoveAll(b => b.StartIndex > found || !BlockStillOpenAt(t, b, found));
			t.Index = found + 1;
			m_sim.Trace("GOTO " + label);
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}
		/// <summary>Whether the line at index lies inside the block (before its end).</summary>
		private bool BlockStillOpenAt(COlpUtilCommandsTraverser t, COlpUtilBlockInfo b, int index)
		{
			int depth = 0;
			for (int i = b.StartIndex + 1; i < index && i < t.Commands.Count; i++)
			{
				string line = CleanCommand(t.Commands[i].Text);
				if (IsBlockStart(line, b)) depth++;
				else if (IsBlockEnd(line, b) && --depth < 0) return false;
			}
			return true;
		}
		#endregion

		#region Calls
		/// <summary>Splits a call's arguments at the commas outside brackets and quotes.</summary>
		protected virtual string[] ExtractFunctionCallParameters(string sArgs, out IOlpUtilRobotModuleProcedureAdditionalCallInfo additionalCallInfo)
		{
			additionalCallInfo = null;
			List<string> res = new List<string>();
			int depth = 0, start = 0;
			bool quote = false;
			for (int i = 0; i < sArgs.Length; i++)
			{
				char c = sArgs[i];
				if (c == '"') quote = !quote;
				else if (quote) continue;
				else if (c == '(' || c == '[' || c == m_cArrayOpen) depth++;
				else if (c == ')' || c == ']' || c == m_cArrayClose) depth--;
				else if (c == ',' && depth == 0) { res.Add(sArgs.Substring(start, i - start).Trim()); start = i + 1; }
			}
			string last = sArgs.Substring(start).Trim();
			if (last.Length > 0 || res.Count > 0) res.Add(last);
			return res.ToArray();
		}

		/// <summary>The call's arguments as the procedure's parameter variables; false: they do not match (reported).</summary>
		protected virtual bool GetCheckParameters(IOlpUtilCallableObject procOrOp, string[] paramNames, IOlpUtilRobotModuleProcedureAdditionalCallInfo additionalCallInfo, out COlpUtilSimVariable[] parms)
		{
			List<COlpUtilProcedureParameter> formal = procOrOp.Arguments ?? new List<COlpUtilProcedureParameter>();
			string[] args = paramNames ?? new string[0];
			parms = new COlpUtilSimVariable[0];
			if (formal.Count != args.Length)
			{
				m_sim.ReportError("SIM_PROCEDURE_CALL_WRONG_NUMBER_OF_PARAMETERS", procOrOp.Name, formal.Count, args.Length);
				return false;
			}
			List<COlpUtilSimVariable> res = new List<COlpUtilSimVariable>();
			for (int i = 0; i < formal.Count; i++)
			{
				COlpUtilProcedureParameter p = formal[i];
				COlpUtilSimVariable v;
				if (p is COlpUtilProcedureDataParameter || p is COlpUtilProcedureDataArrayParameter)
				{
					COlpUtilSimVariable arg = GetSimVariable(args[i]);
					v = arg is COlpUtilSimDataNameVariable ? new COlpUtilSimDataNameVariable(p.Name, ((COlpUtilSimDataNameVariable)arg).DataName) : new COlpUtilSimDataNameVariable(p.Name, args[i]);
				}
				else
				{
					object value = Evaluate(args[i]);
					if (value == null) return false;
					try
					{
						if (p is COlpUtilProcedureDoubleParameter) value = COlpUtilSimExpression.ToDecimal(value);
						else if (p is COlpUtilProcedureBoolParameter) value = COlpUtilSimExpression.ToBool(value);
						else if (p is COlpUtilProcedureStringParameter) value = COlpUtilSimExpression.ToDisplay(value);
					}
					catch (COlpUtilSimExpressionException)
					{
						m_sim.ReportError("SIM_PROCEDURE_CALL_WRONG_PARAMETER_TYPE", procOrOp.Name, p.Name, args[i], p.GetType().Name.Replace("COlpUtilProcedure", "").Replace("Parameter", "").ToLowerInvariant());
						return false;
					}
					v = COlpUtilSimVariable.Create(p.Name, value);
				}
				if (p.Direction == EnumOlpUtilParameterDirection.InOut && GetSimVariable(args[i]) != null) v.ReferencedVariable = args[i];
				res.Add(v);
			}
			parms = res.ToArray();
			return true;
		}

		/// <summary>A call without arguments.</summary>
		protected EnumOlpUtilSimulationStatus SimulateCall(string name, bool bIsStatement)
		{
			return SimulateCall(name, new string[0], bIsStatement, null);
		}

		/// <summary>A call of a robot module procedure: its body runs next with its parameters; FAILED: no such procedure.</summary>
		protected EnumOlpUtilSimulationStatus SimulateCall(string name, string[] parameters, bool bIsStatement, IOlpUtilRobotModuleProcedureAdditionalCallInfo additionalCallInfo)
		{
			COlpUtilRobotModuleProcedure proc = RobotModulesHandler.GetProcedure(name);
			if (proc == null) return EnumOlpUtilSimulationStatus.FAILED;
			COlpUtilSimVariable[] parms;
			if (!GetCheckParameters(proc, parameters, additionalCallInfo, out parms)) return EnumOlpUtilSimulationStatus.SUCCESS;
			StringCollection body = proc.GetCallBody(m_sim, additionalCallInfo);
			m_sim.Trace("call " + proc.Name + (parms.Length == 0 ? "" : " (" + string.Join(", ", parms.Select(p => p.ToString())) + ")"));
			COlpUtilCommandsTraverser frame = m_sim.PushCommandsTraverser(body, true, proc.Name);
			foreach (COlpUtilSimVariable p in parms) frame.Variables[p.Name] = p;
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>A procedure ended: its INOUT parameters give their values back to the caller's variables.</summary>
		internal void EndCall(COlpUtilCommandsTraverser frame)
		{
			foreach (COlpUtilSimVariable v in frame.Variables.Values)
				if (v.ReferencedVariable != null) { COlpUtilSimVariable back = Rename(v, v.ReferencedVariable); back.ReferencedVariable = null; SetVariable(v.ReferencedVariable, back); }
		}
		#endregion
	}
}

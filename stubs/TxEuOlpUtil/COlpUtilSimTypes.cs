// Stand-in for the host's OLP framework (TxEuOlpUtil): the small types of the simulation: callbacks and their data,
// simulation variables, signal observers, guns, parallel-task global variables, and the teach-pendant dialogs'
// answers (which a host gives as a user would through CUiOlpUtilSimulationDialog.UserAnswer).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	/// <summary>An action run when the robot reaches (or passes) a location.</summary>
	public delegate EnumOlpUtilSimulationStatus OlpUtilOnLocationReachedDelegate(COlpUtilLocation loc, ArrayList actionParams);

	/// <summary>An action run when a waited time has passed.</summary>
	public delegate EnumOlpUtilSimulationStatus OlpUtilOnTimeReachedDelegate(ArrayList actionParams);

	/// <summary>An action registered for a location, with its parameters.</summary>
	public class COlpUtilOnLocationReachedDelegateData
	{
		public COlpUtilOnLocationReachedDelegateData(COlpUtilLocation loc, OlpUtilOnLocationReachedDelegate callback, ArrayList actionParams)
		{
			Location = loc; Callback = callback; ActionParams = actionParams;
		}
		public COlpUtilLocation Location { get; private set; }
		public OlpUtilOnLocationReachedDelegate Callback { get; private set; }
		public ArrayList ActionParams { get; private set; }
		public EnumOlpUtilSimulationStatus Invoke() { return Callback == null ? EnumOlpUtilSimulationStatus.SUCCESS : Callback(Location, ActionParams); }
	}

	#region Variables
	/// <summary>A variable of the simulated program.</summary>
	public abstract class COlpUtilSimVariable
	{
		protected COlpUtilSimVariable(string name) { Name = name; }
		public string Name { get; private set; }
		/// <summary>The value: decimal, bool or string.</summary>
		public abstract object Value { get; }
		public abstract EnumOlpUtilExpressionType Type { get; }
		/// <summary>The value as written in an expression (strings quoted).</summary>
		public virtual string ValueAsString { get { return COlpUtilSimExpression.ToText(Value); } }
		/// <summary>An INOUT parameter: the caller's variable that gets the value back when the procedure ends.</summary>
		public string ReferencedVariable { get; set; }
		/// <summary>A variable holding a value of any of the simulation's types.</summary>
		public static COlpUtilSimVariable Create(string name, object value)
		{
			if (value is bool) return new COlpUtilSimBoolVariable(name, (bool)value);
			if (value is string) return new COlpUtilSimStringVariable(name, (string)value);
			return new COlpUtilSimDecimalVariable(name, Convert.ToDecimal(value, CultureInfo.InvariantCulture));
		}
		public override string ToString() { return Name + " = " + ValueAsString; }
	}

	public class COlpUtilSimStringVariable : COlpUtilSimVariable
	{
		public COlpUtilSimStringVariable(string name, string value) : base(name) { StringValue = value ?? ""; }
		public string StringValue { get; set; }
		public override object Value { get { return StringValue; } }
		public override EnumOlpUtilExpressionType Type { get { return EnumOlpUtilExpressionType.STRING; } }
	}

	public class COlpUtilSimDecimalVariable : COlpUtilSimVariable
	{
		public COlpUtilSimDecimalVariable(string name, decimal value) : base(name) { DecimalValue = value; }
		public decimal DecimalValue { get; set; }
		public override object Value { get { return DecimalValue; } }
		public override EnumOlpUtilExpressionType Type { get { return EnumOlpUtilExpressionType.NUM; } }
	}

	public class COlpUtilSimBoolVariable : COlpUtilSimVariable
	{
		public COlpUtilSimBoolVariable(string name, bool value) : base(name) { BoolValue = value; }
		public bool BoolValue { get; set; }
		public override object Value { get { return BoolValue; } }
		public override EnumOlpUtilExpressionType Type { get { return EnumOlpUtilExpressionType.BOOL; } }
	}

	/// <summary>A parameter holding the name of a robot data (passed by name).</summary>
	public class COlpUtilSimDataNameVariable : COlpUtilSimVariable
	{
		public COlpUtilSimDataNameVariable(string name, string dataName) : base(name) { DataName = dataName; }
		public string DataName { get; set; }
		public override object Value { get { return DataName; } }
		public override string ValueAsString { get { return DataName; } }
		public override EnumOlpUtilExpressionType Type { get { return EnumOlpUtilExpressionType.DATA; } }
	}

	/// <summary>The variables the tasks of a robot share (parallel tasks).</summary>
	public class COlpUtilGlobalVariablesHandler
	{
		private readonly Dictionary<string, COlpUtilSimVariable> m_vars = new Dictionary<string, COlpUtilSimVariable>(StringComparer.OrdinalIgnoreCase);
		public bool DoInitGlobalVariables { get; set; } = true;
		public void AddGlobalVariable(COlpUtilSimVariable variable) { m_vars[variable.Name] = variable; }
		public COlpUtilSimVariable GetGlobalVariable(string name) { COlpUtilSimVariable v; return m_vars.TryGetValue(name, out v) ? v : null; }
	}
	#endregion

	/// <summary>A signal a dialog watches (\DIBreak, \DOBreak): the dialog ends when it reaches the value.</summary>
	public struct tOlpUtilSignalAndValue
	{
		public tOlpUtilSignalAndValue(string signalName, bool value, bool isBlocking) { SignalName = signalName; Value = value; IsBlocking = isBlocking; }
		public string SignalName;
		public bool Value;
		public bool IsBlocking;
	}

	/// <summary>A numbered item of a list shown to the user ("1 - text").</summary>
	public class COlpUtilIntAndString
	{
		public COlpUtilIntAndString(string text) { StrText = text; }
		public COlpUtilIntAndString(int number, string text) { Number = number; StrText = text; }
		public int Number { get; set; }
		public string StrText { get; set; }
		public override string ToString() { return StrText; }
	}

	/// <summary>A device joint driven as an external axis of the robot, with its index among the external axes.</summary>
	public struct tOlpUtilJointIdAndExtAxisIndex
	{
		public tOlpUtilJointIdAndExtAxisIndex(TxJoint joint, int extAxisIndex) { Joint = joint; ExtAxisIndex = extAxisIndex; }
		public TxJoint Joint;
		public int ExtAxisIndex;
	}

	#region Guns
	/// <summary>A pneumatic gun: its OPEN / SEMIOPEN / CLOSE poses.</summary>
	public class COlpUtilPneumaticGun : COlpUtilGun
	{
		public COlpUtilPneumaticGun(ITxGun gun) : base(gun) { }
		public ITxObject TxObject { get { return TxGun; } }
		public string Name { get { return TxGun.Name; } }
		public TxPose GetPose(EnumOlpUtilSwGunState state)
		{
			string name = COlpUtilMisc.GetDescription(state).ToUpperInvariant();
			foreach (ITxObject p in TxGun.PoseList) if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) return p as TxPose;
			return null;
		}
	}

	/// <summary>A servo gun: its main joint is an external axis of the robot.</summary>
	public class COlpUtilServoGun : COlpUtilKinematicGunWithMainJoint
	{
		private readonly COlpUtilRobotSystem m_robot;
		public COlpUtilServoGun(ITxGun gun, COlpUtilRobotSystem robot) : base(gun) { m_robot = robot; }
		public string Name { get { return TxGun.Name; } }
		public ITxDevice Device { get { return TxGun; } }
		public int MainJointIdx { get { return 0; } }
		/// <summary>The index of the gun's main joint among the robot's external axes (C_INT_UNINITIALIZED: not connected).</summary>
		public int RobotExternalJointIdx
		{
			get
			{
				int i = m_robot == null ? -1 : m_robot.ExternalAxes.IndexOf(MainJoint);
				return i < 0 ? COlpUtilMisc.C_INT_UNINITIALIZED : i;
			}
		}
	}

	/// <summary>A paint gun: open or closed, with its current brush.</summary>
	public class COlpUtilPaintGun : COlpUtilGun
	{
		public COlpUtilPaintGun(ITxGun gun) : base(gun) { }
		public string Name { get { return TxGun.Name; } }
		public bool IsOpen { get; set; }
		public string Brush { get; set; }
	}
	#endregion

	#region Teach pendant dialogs
	/// <summary>What a simulated teach-pendant dialog asks the user.</summary>
	public class COlpUtilSimUserRequest
	{
		/// <summary>NUMBER (TPReadNum, UINumEntry, UINumTune), STRING (UIAlphaEntry), SELECTION (TPReadFK, UIMsgBox, UIListView ...).</summary>
		public string Kind { get; set; }
		public string Header { get; set; }
		public string Message { get; set; }
		/// <summary>The buttons or list items of a selection.</summary>
		public StringCollection Options { get; set; }
		public double MinValue { get; set; } = COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE;
		public double MaxValue { get; set; } = COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE;
		public double InitValue { get; set; } = COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE;
		public string InitString { get; set; }
		public bool AsInteger { get; set; }
		/// <summary>Seconds the dialog waits for an answer (C_UNDEFINED_DOUBLE_VALUE: no limit).</summary>
		public double MaxTime { get; set; } = COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE;
		/// <summary>The program variable that gets the answer.</summary>
		public string VariableName { get; set; }
	}

	/// <summary>The host's simulation dialogs (teach-pendant reads). A host answers in place of the user through UserAnswer.</summary>
	public static class CUiOlpUtilSimulationDialog
	{
		/// <summary>
		/// Answers a request as the user would: a number, a text, or for a selection the option's text or its 1-based
		/// number; null: the user does not answer (the dialog waits until its MaxTime, if any). When no host answers,
		/// the dialog's initial value (or its first option) is taken.
		/// </summary>
		public static Func<COlpUtilSimUserRequest, string> UserAnswer;
	}
	#endregion
}

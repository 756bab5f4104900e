// Stand-in for the host program, Siemens Process Simulate (Tecnomatix.Engineering): the robot's PLC signals. A
// signal has the host's name and the robot's own (private) name, the controller's name of the signal; the engine
// services keep its value as the simulation sets it.
using System;

namespace Tecnomatix.Engineering
{
	public enum TxPlcSignalDataType { Bit, Byte, Word, DWord, Int, DInt, Real }

	/// <summary>A signal's value, read as the signal's type needs it.</summary>
	public class TxPlcValue
	{
		public TxPlcValue(object value) { Value = value; }
		public object Value { get; private set; }
		public bool BooleanValue { get { return Value != null && Convert.ToDouble(Value) != 0; } }
		public int IntValue { get { return Value == null ? 0 : Convert.ToInt32(Value); } }
		public double RealValue { get { return Value == null ? 0 : Convert.ToDouble(Value); } }
	}

	public abstract class TxPlcSignal : TxObject
	{
		protected TxPlcSignal(string name, string privateName, TxPlcSignalDataType dataType) : base(name)
		{
			PrivateName = privateName;
			DataType = dataType;
			Value = new TxPlcValue(0);
		}
		/// <summary>The robot's name of the signal (its name in the controller).</summary>
		public string PrivateName { get; private set; }
		public TxPlcSignalDataType DataType { get; private set; }
		public TxPlcValue Value { get; set; }
	}

	/// <summary>A signal the robot sets (a robot output, monitored by the PLC).</summary>
	public class TxPlcFromRobotSignal : TxPlcSignal
	{
		public TxPlcFromRobotSignal(string name, string privateName, TxPlcSignalDataType dataType) : base(name, privateName, dataType) { }
	}

	/// <summary>A signal the PLC sets for the robot (a robot input).</summary>
	public class TxPlcToRobotSignal : TxPlcSignal
	{
		public TxPlcToRobotSignal(string name, string privateName, TxPlcSignalDataType dataType) : base(name, privateName, dataType) { }
	}
}

// Stand-in for the host program's robotic operations (Process Simulate): programs, compound and robotic
// operations, their locations (with attributes and robot configuration) and the OLP commands on them.
using System;
using System.Collections.Generic;

namespace Tecnomatix.Engineering
{
	public interface ITxOperation : ITxObject { }

	/// <summary>An operation; compound operations hold others.</summary>
	public class TxOperation : TxObject, ITxOperation
	{
		public TxOperation(string name) : base(name) { }
		public List<ITxObject> Children { get; } = new List<ITxObject>();
		public T Add<T>(T child) where T : TxObject
		{
			child.Collection = this;
			Children.Add(child);
			return child;
		}
		public override void Delete()
		{
			base.Delete();
			TxOperation parent = Collection as TxOperation;
			if (parent != null) parent.Children.Remove(this);
		}
	}

	public class TxCompoundOperation : TxOperation
	{
		public TxCompoundOperation(string name) : base(name) { }
	}

	/// <summary>A robotic program: the operations downloaded together to one robot.</summary>
	public class TxRoboticProgram : TxOperation
	{
		public TxRoboticProgram(string name) : base(name) { }
		public TxRobot Robot { get; set; }
	}

	public enum TxRoboticOperationKind { Via, Weld, Continuous, Seam, Scheduler, PickAndPlace }

	/// <summary>A robotic operation: an ordered list of locations (and sub-operations for continuous ones).</summary>
	public class TxRoboticOperation : TxOperation
	{
		public TxRoboticOperation(string name, TxRoboticOperationKind kind) : base(name) { Kind = kind; }
		public TxRoboticOperationKind Kind { get; set; }
		public TxRobot Robot { get; set; }
		/// <summary>OLP commands of the operation itself.</summary>
		public List<TxRoboticCommand> Commands { get; } = new List<TxRoboticCommand>();
	}

	public enum TxRoboticLocationKind { Via, Weld, Seam }

	/// <summary>A location operation (the simulation root can be one).</summary>
	public interface ITxLocationOperation : ITxOperation, ITxLocatableObject { }

	public interface ITxRoboticLocationOperation : ITxLocationOperation
	{
		TxRobotConfigurationData RobotConfigurationData { get; set; }
		TxRoboticOperation ParentRoboticOperation { get; }
		List<TxRoboticCommand> Commands { get; }
		TxRoboticLocationKind LocationKind { get; }
		/// <summary>The robot's external axes' values at the location; null if none.</summary>
		TxRobotExternalAxisData[] RobotExternalAxesData { get; set; }
	}

	/// <summary>A location of a robotic operation.</summary>
	public class TxRoboticLocationOperation : TxLocatableObject, ITxRoboticLocationOperation
	{
		public TxRoboticLocationOperation(string name, TxRoboticLocationKind kind) : base(name) { LocationKind = kind; }
		public TxRoboticLocationKind LocationKind { get; set; }
		public TxRobotConfigurationData RobotConfigurationData { get; set; }
		public TxRobotExternalAxisData[] RobotExternalAxesData { get; set; }
		public TxRoboticOperation ParentRoboticOperation { get { return Collection as TxRoboticOperation; } }
		public List<TxRoboticCommand> Commands { get; } = new List<TxRoboticCommand>();
		public override void Delete()
		{
			base.Delete();
			TxOperation parent = Collection as TxOperation;
			if (parent != null) parent.Children.Remove(this);
		}
	}

	/// <summary>An OLP command: one line of text attached to a location or an operation.</summary>
	public class TxRoboticCommand : TxObject
	{
		public TxRoboticCommand(string text) : base(text) { Text = text; }
		public string Text { get; set; }
		public ITxObject Owner { get; set; }
		public override void Delete()
		{
			base.Delete();
			TxRoboticLocationOperation loc = Owner as TxRoboticLocationOperation;
			if (loc != null) loc.Commands.Remove(this);
			TxRoboticOperation op = Owner as TxRoboticOperation;
			if (op != null) op.Commands.Remove(this);
		}
	}
}

namespace Tecnomatix.Engineering.Olp
{
	/// <summary>
	/// How the Path Editor shows a location's data: Default shows plain data names, Command (the same as NOMENCLATURE)
	/// shows them as the controller's commands name them (with their module).
	/// </summary>
	public enum TxOlpCommandLayerRepresentation { Default = 0, Command = 1, NOMENCLATURE = 1 }
}

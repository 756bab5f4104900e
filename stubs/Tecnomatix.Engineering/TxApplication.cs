// Stand-in for the host program's application object (Process Simulate): display options, the active document
// with its simulation player, and the licence service, which always refuses.
using System;

namespace Tecnomatix.Engineering
{
	public class TxUnitsOptions
	{
		public int LinearDigitsAfterDecimalPoint { get; set; } = 2;
		public int AngularDigitsAfterDecimalPoint { get; set; } = 2;
	}

	public class TxOptions
	{
		public TxUnitsOptions Units { get; } = new TxUnitsOptions();
	}

	public class TxSimulationPlayer
	{
		/// <summary>Time step of the simulation, in seconds.</summary>
		public double TimeInterval { get; set; } = 0.1;
		public bool IsSimulationReset() { return true; }
	}

	public class TxDocument
	{
		public TxSimulationPlayer SimulationPlayer { get; } = new TxSimulationPlayer();
		/// <summary>The study's objects (robots, devices, guns, grippers, programs ...), as the study loader adds them.</summary>
		public TxObjectList Objects { get; } = new TxObjectList();
		/// <summary>The study's devices (robots, guns, grippers, conveyors ...).</summary>
		public TxObjectList GetAllDevices() { return new TxObjectList(Objects.FindAll(o => o is ITxDevice)); }
	}

	/// <summary>The host's OLP services.</summary>
	public class TxOLPUtilities
	{
		/// <summary>Makes the host re-read the robot macros (data files) of the robots; this host keeps no macro cache.</summary>
		public void RefreshRobotMacros() { }
	}

	/// <summary>The host's licence service: this stand-in has no licence to give and refuses every key.</summary>
	public class TxLicenseService
	{
		public bool CheckOut(string key) { return false; }
	}

	public static class TxApplication
	{
		public static TxOptions Options { get; } = new TxOptions();
		public static TxDocument ActiveDocument { get; } = new TxDocument();
		public static TxLicenseService LicenseService { get; } = new TxLicenseService();
		public static void RefreshDisplay() { }
	}
}

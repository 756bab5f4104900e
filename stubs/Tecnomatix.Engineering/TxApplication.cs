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

using TxEuOlpUtil;

namespace TxEuGalleTor.ControllerServices
{
	/// <summary>
	/// The controller services of the GalleTor package, as Process Simulate creates them for an ABB robot.
	/// </summary>
	public class CApGalleTorAbbControllerServices : CApGalleTorControllerServices
	{
	}
}

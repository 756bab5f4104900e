// Stand-in for the host's OLP framework (TxEuOlpUtil): jobs not yet brought in.
namespace TxEuOlpUtil
{
	public abstract class COlpUtilRrsSim : COlpUtilApplicationLayer
	{
		protected COlpUtilRrsSim(EnumOlpUtilSimulationEngine engine) : base(engine) { }
	}
}

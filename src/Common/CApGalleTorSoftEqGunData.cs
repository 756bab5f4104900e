/*
 * Gun data variant that adds soft-equalization queries. As shown, IsSoftEq is false and
 * ReleaseDistance is 0, so only overriding classes report other values. The constructors forward
 * to CApGalleTorGunData.
 */
namespace TxEuGalleTor.Common
{
	public class CApGalleTorSoftEqGunData : CApGalleTorGunData
	{
		public CApGalleTorSoftEqGunData(string definition, string module, TxEuOlpUtil.COlpUtilApplicationLayer app)
			: base(definition, module, app)
		{

		}

		public CApGalleTorSoftEqGunData
			(string definition, string module, int nbParams,
			TxEuOlpUtil.COlpUtilApplicationLayer app)
			: base(definition, module, nbParams, app)
		{
		}

		public CApGalleTorSoftEqGunData
			(string name, TxEuOlpUtil.COlpUtilApplicationLayer app,
			EnumGalleTorDataDeclarationRange decl, int nbOfTips, int plevels,
			bool closure, bool opening, double cntTip1, double cntTip2,
			double maxTip1, double maxTip2, double closeTime1, double closeTime2, double closeTime3,
			double closeTime4, double buildUpP1, double buildUpP2, double buildUpP3,
			double buildUpP4, double openTime2)
			: base(
			name, app, decl, nbOfTips, plevels,
			closure, opening, cntTip1, cntTip2,
			maxTip1, maxTip2, closeTime1, closeTime2, closeTime3,
			closeTime4, buildUpP1, buildUpP2, buildUpP3,
			buildUpP4, openTime2)
		{
			// Assigned after the base constructor runs, so this range takes effect whatever the
			// base set. Unlike the speed and spot data, UNDEFINED is stored as well.
			m_decl = decl;
		}

		#region Common capabilities - Soft equalization gun methods

		public virtual bool IsSoftEq
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// geteqdist
		/// </summary>
		public virtual double ReleaseDistance
		{
			get
			{
				return 0;
			}
		}

		#endregion
	}
}

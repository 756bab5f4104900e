namespace TxEuGalleTor.Common
{
	/// <summary>
	/// CApGalleTorConst - Constants shared by the RAPID data classes.
	/// </summary>
	public class CApGalleTorConst
	{
		#region Undefined values

		/// <summary>
		/// Value of an integer which isn't defined (same sentinel as the process data parameters).
		/// </summary>
		public const int C_INT_UNDEFINED = -99999;

		/// <summary>
		/// Value of a double which isn't defined (same sentinel as the process data parameters).
		/// </summary>
		public const double C_DOUBLE_UNDEFINED = -999999.270471;

		#endregion
	}
}

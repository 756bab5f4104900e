/*
 * Custom seam data record whose type name comes from the robot's SeamDataTypeName rather than a
 * fixed string. The definition-based constructor also reads the declaration range from the
 * definition text.
 */
using System;
using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	public class CApGalleTorSeamData : CApGalleTorCustomData
	{
		#region Constructors

		public CApGalleTorSeamData
			(string definition, string module, COlpUtilApplicationLayer app)
			: base(definition, module, true, app)
		{
			m_decl = GetStorageType(definition);
		}

		public CApGalleTorSeamData
			(string paramDefinition, EnumGalleTorDataDeclarationRange decl,
			string dataType, string name, string definition,
			string module, COlpUtilApplicationLayer app)
			: base(
			paramDefinition, decl, dataType, name,
			definition, module, true, app)
		{

		}

		#endregion

		public override String DataType
		{
			get
			{
				return Robot.SeamDataTypeName;
			}
		}
	}
}

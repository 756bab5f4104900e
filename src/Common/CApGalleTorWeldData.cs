using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    /// <summary>
    /// Represents the robot's weld data item as custom data, passing true to the base for its flag
    /// and taking the type name from Robot. Parsed instances get their declaration range from the
    /// definition's storage type.
    /// </summary>
    public class CApGalleTorWeldData : CApGalleTorCustomData
    {
        public CApGalleTorWeldData(string definition, string module, COlpUtilApplicationLayer app)
            : base(definition, module, true, app)
        {
            m_decl = GetStorageType(definition);
        }

        public CApGalleTorWeldData(string paramDefinition, EnumGalleTorDataDeclarationRange decl,
            string dataType, string name, string definition, string module, COlpUtilApplicationLayer app)
            : base(paramDefinition, decl, dataType, name, definition, module, true, app)
        {
        }

        public override string DataType
        {
            get { return Robot.WeldDataTypeName; }
        }
    }
}

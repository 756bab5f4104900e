namespace TxEuGalleTor.Common
{
    /// <summary>The fluid of a brush data (brushdata.Fluid): 0 keeps the paint gun closed.</summary>
    public enum EnumGalleTorFluidType
    {
        FLUID_NONE = 0,
    }
}

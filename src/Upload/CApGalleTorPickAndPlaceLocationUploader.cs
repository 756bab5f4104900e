using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Olp;

using TxEuOlpUtil;

using TxEuGalleTor.Common;


namespace TxEuGalleTor.Upload
{
  public class CApGalleTorPickAndPlaceLocationUploader
    : CApGalleTorLocationUploader
  {
    public CApGalleTorPickAndPlaceLocationUploader(CApGalleTorUpload app)
      : base(app)
    {
    }



    #region public methods

    public virtual bool
      IsPickAndPlaceMotionLine(string
      line)
    {
      return false;
    }



    public virtual bool
      DoesBufferContainPickAndPlaceMotionLines(string
      buffer)
    {
      return false;
    }



    public virtual CApGalleTorLocation
      UploadLocation(COlpUtilRoboticOperation parentOp, string sLine)
    {
      return null;
    }



    protected virtual CApGalleTorLocation
      CreateLocation(string
      sLocName)
    {
      return null;
    }



    protected override void
      ResetParameters()
    {
      base.ResetParameters();
    }



    protected override CApGalleTorLocation
      WrapLocation(COlpUtilLocation
      loc)
    {
      return null;
    }



    protected override bool
      SetAllParameters(CApGalleTorLocation
      loc,
      bool
      bIsAdditionalLocation)
    {
      SetBasicParameters(loc);

      if (!bIsAdditionalLocation)
      {
        AssignStoredMotionProperties(loc);
      }

      return true;
    }

    #endregion
  }
}

using System.Windows.Forms;

using Tecnomatix.Engineering.Olp;

using TxEuGalleTor.Common;

using TxEuOlpUtil;


namespace TxEuGalleTor.Upload
{
  public class CApGalleTorPickAndPlaceOperationUploader
  {
    protected CApGalleTorUpload m_app;
    protected CApGalleTorViaLocationUploader m_viaLocationUploader;
    protected CApGalleTorPickAndPlaceLocationUploader m_pickAndPlaceLocationUploader;



    public CApGalleTorPickAndPlaceOperationUploader(
      CApGalleTorUpload
      app)
    {
      m_app = app;

      m_viaLocationUploader = new CApGalleTorViaLocationUploader(app);
      m_pickAndPlaceLocationUploader =
        new CApGalleTorPickAndPlaceLocationUploader(app);
    }



    internal CApGalleTorViaLocationUploader
      ViaLocationUploader
    { get { return m_viaLocationUploader; } }



    internal CApGalleTorPickAndPlaceLocationUploader
      PickAndPlaceLocationUploader
    { get { return m_pickAndPlaceLocationUploader; } }



    #region public methods

    public virtual COlpUtilRoboticOperation
      UploadOperation(
      COlpUtilCompoundOperation
      rootOp,
      string
      sOpName,
      string
      sBody)
    {
// Create the operation.

      COlpUtilRoboticOperation
        op = rootOp.CreateAndAppendPickAndPlaceOperation(
        sOpName,
        (COlpUtilRobot)m_app.Robot);
      if (op == null)
      {
        m_app.ReportError(
          "FAILED_TO_CREATE_PICK_AND_PLACE_OPERATION",
          sOpName);
        return
          null;
      }

// Reset the target indices that index targets that don't have names.

      m_app.InlineJointTargetIndex = 1;
      m_app.InlineRobTargetIndex = 1;

// Specify the operation as the current uploaded one.
// Will be used by a lot of external code throughout the entire upload process.

      m_app.CurrentUploadedOperation = op;

// Assign the operation to the moving parent that subsequent commands should be
// appended to as well as an initial current location where first locations should be appended to.

      IOlpUtilMotionParametrizableObjectWithCommands
        currMov = op;

// Reset state variables.

      m_viaLocationUploader.ResetMotionProperties();
      m_pickAndPlaceLocationUploader.ResetMotionProperties();

// Process the body.

      COlpUtilStringReader
        reader = new COlpUtilStringReader(sBody);

      string
        sLine;
      bool
        bIsMultiLineIf = false;

      while ((sLine = reader.NextCleanLine) != null)
      {
        sLine = sLine.Trim();

        CApGalleTorLocation
          location;

        TxOlpUploadCustomizedMotionCommandData
          customizedMotionCommandData;

        if (m_app.UploadCustomizedMotionCommand(
          ref sLine,
          reader,
          out customizedMotionCommandData))
        {
// Uploading of a customized location has already started,
// find out the type of it.

          if (COlpUtilMisc.IsPickLocType(customizedMotionCommandData.LocationType) ||
            COlpUtilMisc.IsPlaceLocType(customizedMotionCommandData.LocationType))
          {
// Copy the stored move properties from the via location uploader
// to the uploader that is responsible for the pick and place locations.

            m_viaLocationUploader.CopyStoredMotionPropertiesTo(
              m_pickAndPlaceLocationUploader);

// Call the pick and place location uploader to
// upload the location.

            location =
              m_pickAndPlaceLocationUploader.UploadCustomizedLocation(
              op,
              customizedMotionCommandData,
              sLine);

            if (location == null)
            {
              continue;
            }
            else
            {
              currMov = location;
            }
          }
          else if (customizedMotionCommandData.LocationType ==
            default(TxOlpLocationType))
          {
// Via location.

            location = m_viaLocationUploader.UploadCustomizedLocation(
              op,
              customizedMotionCommandData,
              sLine);

            if (location == null)
            {
              continue;
            }
            else
            {
              currMov = location;
            }
          }
          else
          {
            m_app.ReportError(
              "UP_WRONG_CUSTOMIZED_LOCATION_TYPE",
              customizedMotionCommandData.LocationType);
            return op;
          }
        }
        else
        {
          TxOlpUploadCustomizedOlpCommandData
            customizedOlpCommandData;

          if (m_app.UploadCustomizedOlpCommand(
            ref sLine,
            reader,
            out customizedOlpCommandData))
          {
            m_app.CheckCustomizedOlpCommandData(customizedOlpCommandData);

            m_app.CreateAndAppendCustomizedOlpCommand(
              currMov,
              customizedOlpCommandData);
          }
          else if (m_viaLocationUploader.IsViaMotionLine(sLine))
          {
            location = m_viaLocationUploader.UploadLocation(
              op,
              sLine);

            if (location != null)
            {
              currMov = location;
            }
          }
          else
          {
            sLine = m_app.GetFullCommand(sLine, reader, ref bIsMultiLineIf);
            m_app.CheckDefaultControllerCommand(
              ref sLine);

            m_app.CheckOlpCommandData(
              ref sLine);

            COlpUtilRoboticCommand
              robCmd = currMov.AppendCommand(sLine);

            if (m_viaLocationUploader.IsMotionProperty(sLine))
            {
              m_viaLocationUploader.StoreMotionProperty(robCmd);
            }
          }
        }
      }


      return op;
    }



    public virtual bool
      DoesBufferContainPickAndPlaceMotionLines(string
      buffer)
    {
      return false;
    }

    #endregion
  }
}

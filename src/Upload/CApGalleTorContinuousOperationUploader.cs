using System;
using System.Windows.Forms;

using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Olp;

using TxEuGalleTor.Common;

using TxEuOlpUtil;


namespace TxEuGalleTor.Upload
{
  public class CApGalleTorContinuousOperationUploader
  {
////////////////////////////////////////////////////////////////////////////////
// CONSTANT DATA MEMBERS BUSINESS
////////////////////////////////////////////////////////////////////////////////

    private const string 
      C_STR_SEAM_NAME_FMT = "{0}Seam{1}";

////////////////////////////////////////////////////////////////////////////////
// DATA MEMBERS
////////////////////////////////////////////////////////////////////////////////

// Stored only to facilitate access to parent app.

    protected CApGalleTorUpload
      m_app;

// Aggregated specialized uploaders managing the different types of locations.

    protected CApGalleTorViaLocationUploader
      m_viaLocationUploader;
    protected CApGalleTorSeamOperationUploader
      m_seamOperationUploader;



    public CApGalleTorContinuousOperationUploader(
      CApGalleTorUpload
      app)
    {
      m_app = app;

      m_viaLocationUploader = new CApGalleTorViaLocationUploader(app);
      m_seamOperationUploader = new CApGalleTorSeamOperationUploader(app);
    }



    #region public properties

    public CApGalleTorViaLocationUploader
      ViaLocationUploader
    { get { return m_viaLocationUploader; } }



    public CApGalleTorSeamOperationUploader
      SeamOperationUploader
    { get { return m_seamOperationUploader; } }

    #endregion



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

      int
        iSeamCount = 1;

      COlpUtilRoboticOperation
        op = rootOp.CreateAndAppendContinuousOperation(
        sOpName,
        (COlpUtilRobot)m_app.Robot);
      if (op == null)
      {
        m_app.ReportError(
          "FAILED_TO_CREATE_CONTINUOUS_OPERATION",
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
      m_seamOperationUploader.ResetMotionProperties();

// Process the body.

      COlpUtilStringReader
        reader = new COlpUtilStringReader(sBody);

      string
        sLine,
        seamBuffer = null;

      bool
        bReadingInNestedSeamInTransition = false,
        bReadingInNestedSeam = false,
        bReadingInNestedSeamAfterTransition = false;

      EnumOlpUtilProcess
        opProcess = EnumOlpUtilProcess.COUNT,
        processBeforeSeam = EnumOlpUtilProcess.COUNT,
        stdOpProcess = EnumOlpUtilProcess.COUNT;
      bool
        bIsMultiLineIf = false;

      while ((sLine = reader.NextCleanLine) != null)
      {
        sLine = sLine.Trim();

        processBeforeSeam = EnumOlpUtilProcess.COUNT;
        EnumOlpUtilPositionInSeam
          posInSeam = EnumOlpUtilPositionInSeam.COUNT;

        CApGalleTorLocation
          location;

        bool
          bIsSeamMotionLine = false,
          bIsViaLocationInSeam = false;

        TxOlpUploadCustomizedMotionCommandData
          customizedMotionCommandData;
        TxOlpUploadCustomizedOlpCommandData
          customizedOlpCommandData;

        if (m_app.UploadCustomizedMotionCommand(
          ref sLine,
          reader,
          out customizedMotionCommandData))
        {
// Uploading of a customized location has already started,
// find out the type of it.

          EnumOlpUtilLocType
            locType =
            COlpUtilMisc.GetLocationType(
            customizedMotionCommandData);

          switch (locType)
          {
            case EnumOlpUtilLocType.VIA:

// Location used for moving arround the work cell.
// A via location inside an open seam belongs to the seam,
// otherwise it marks the end of a seam operation.

              if (bReadingInNestedSeam &&
                !bReadingInNestedSeamInTransition)
              {
                bIsViaLocationInSeam = true;
                break;
              }

              if (seamBuffer != null)
              {
// Finish reading in an open seam operation and
// upload the seam operation.

                m_seamOperationUploader.UploadOperation(
                  op,
                  opProcess,
                  string.Format(
                  C_STR_SEAM_NAME_FMT,
                  op.Name,
                  iSeamCount++),
                  seamBuffer);
                seamBuffer = null;
                bReadingInNestedSeam = false;
                bReadingInNestedSeamInTransition = false;
                bReadingInNestedSeamAfterTransition = false;
              }

// Copy the stored move properties from the parent operation's
// uploaded to the upload operation that is responsible
// for the via locations. 

              m_seamOperationUploader.CopyStoredMotionPropertiesTo(
                m_viaLocationUploader);

// Call the via location uploader to
// upload the location.

              location =
                m_viaLocationUploader.UploadCustomizedLocation(
                op,
                customizedMotionCommandData,
                sLine);

              if (location == null)
              {
                continue;
              }

              currMov = location;

              continue;



            case EnumOlpUtilLocType.BSECT_START:
              bIsSeamMotionLine = true;
              posInSeam = EnumOlpUtilPositionInSeam.SEAM_START;
              stdOpProcess = m_app.GetProcessFromCustomizedCommandData(
                customizedMotionCommandData);
              break;



            case EnumOlpUtilLocType.WELD:
              bIsSeamMotionLine = true;
              posInSeam = EnumOlpUtilPositionInSeam.MIDDLE;
              break;



            case EnumOlpUtilLocType.ESECT_END:
              bIsSeamMotionLine = true;
              posInSeam = EnumOlpUtilPositionInSeam.SEAM_END;
              processBeforeSeam = m_app.GetProcessFromCustomizedCommandData(
                customizedMotionCommandData);
              if (processBeforeSeam == EnumOlpUtilProcess.COUNT &&
                stdOpProcess != EnumOlpUtilProcess.COUNT)
              {
                processBeforeSeam = stdOpProcess;
              }
              break;



            case EnumOlpUtilLocType.RETRN:
              bIsSeamMotionLine = true;
              posInSeam = EnumOlpUtilPositionInSeam.SEAM_VIA;
              processBeforeSeam = m_app.GetProcessFromCustomizedCommandData(
                customizedMotionCommandData);
              break;



            default:
              m_app.ReportError(
                "UP_WRONG_CUSTOMIZED_LOCATION_TYPE",
                customizedMotionCommandData.LocationType);
              continue;
          }
        }
        else
        {
// No customized location motion command is found.
// Check if it is a standard seam motion line.

          bIsSeamMotionLine =
            m_seamOperationUploader.SeamLocationUploader.IsSeamMotionLine(
            sLine,
            out processBeforeSeam,
            out posInSeam);
        }

        if (bIsSeamMotionLine)
        {
// Found a seam motion line.

          if ((seamBuffer != null) && (bReadingInNestedSeamInTransition ||
            bReadingInNestedSeamAfterTransition))
          {
// Finish reading in an open seam operation and
// upload the seam operation.

            m_seamOperationUploader.UploadOperation(
              op,
              opProcess,
              string.Format(
              C_STR_SEAM_NAME_FMT,
              op.Name,
              iSeamCount++),
              seamBuffer);
            seamBuffer = null;
            bReadingInNestedSeam = false;
            bReadingInNestedSeamInTransition = false;
            bReadingInNestedSeamAfterTransition = false;
          }

          opProcess = processBeforeSeam;
        }

        if (m_app.UploadCustomizedOlpCommand(
          ref sLine,
          reader,
          out customizedOlpCommandData))
        {
// Encountered a customized Olp command.

// Ensure that when we're reading in a seam motion line operation
// customized operation commands (e.g. process commands)
// are appended to the seam operation's body buffer.

          if (seamBuffer != null)
          {
            seamBuffer += string.Format(
              "{0}\n",
              sLine);
          }
          else
          {
            m_app.CheckCustomizedOlpCommandData(customizedOlpCommandData);

            m_app.CreateAndAppendCustomizedOlpCommand(
              currMov,
              customizedOlpCommandData);
          }
        }
        else
        {
          if (bIsSeamMotionLine ||
            ((bIsViaLocationInSeam || m_viaLocationUploader.IsViaMotionLine(sLine)) &&
            bReadingInNestedSeam && !bReadingInNestedSeamInTransition))
          {
// Seam motion line or via motion line inside an open seam:
// append the line to the seam buffer.

            m_seamOperationUploader.ReceiveStoredMotionPropertiesFrom(
              m_viaLocationUploader);

            seamBuffer += string.Format(
              "{0}\n",
              sLine);

            if (posInSeam == EnumOlpUtilPositionInSeam.SEAM_START)
            {
              bReadingInNestedSeam = true;
              bReadingInNestedSeamInTransition = false;
              bReadingInNestedSeamAfterTransition = false;
            }
            else if (posInSeam == EnumOlpUtilPositionInSeam.SEAM_END)
            {
              bReadingInNestedSeam = false;
              bReadingInNestedSeamInTransition = true;
              bReadingInNestedSeamAfterTransition = false;
            }
            else if (posInSeam == EnumOlpUtilPositionInSeam.SEAM_VIA)
            {
              bReadingInNestedSeam = false;
              bReadingInNestedSeamInTransition = false;
              bReadingInNestedSeamAfterTransition = true;
            }
          }
          else if (m_viaLocationUploader.IsViaMotionLine(sLine))
          {
// Empty the seam buffer before appending the location no matter what.

            if (seamBuffer != null)
            {
              m_seamOperationUploader.UploadOperation(
                op,
                opProcess,
                string.Format(
                C_STR_SEAM_NAME_FMT,
                op.Name,
                iSeamCount++),
                seamBuffer);
              seamBuffer = null;
              bReadingInNestedSeam = false;
              bReadingInNestedSeamInTransition = false;
              bReadingInNestedSeamAfterTransition = false;

              m_seamOperationUploader.CopyStoredMotionPropertiesTo(
                m_viaLocationUploader);
            }

// Signal via motion line to the via location uploader.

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
// Usual non-location command.

            sLine = m_app.GetFullCommand(sLine, reader, ref bIsMultiLineIf);

// Check if there is a seam operation under construction.

            if (seamBuffer != null)
            {
              seamBuffer += string.Format(
                "{0}\n",
                sLine);
            }
            else
            {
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
      }

// Optionally, check whether there is a seam operation that had been under construction
// and has not been finished yet.

      if (seamBuffer != null)
      {
        COlpUtilRoboticOperation
          seamOp = m_seamOperationUploader.UploadOperation(
          op,
          opProcess,
          string.Format(C_STR_SEAM_NAME_FMT, op.Name, iSeamCount++),
          seamBuffer);
        seamBuffer = null;
        currMov = seamOp.LastLocation;
      }

// Check for dynamic combo data defined in seam operations

      CheckPotentialDynamicComboDataDefinedOnSeamOperations(op);
      return
        op;
    }



    /// <summary>
    /// Seam operations can use dynamic combo data which is defined in the top seam operation. <BR/>
    /// Thereby there are some checks necessary.
    /// </summary>
    /// <param name="contOp">continuous operation</param>
    void
      CheckPotentialDynamicComboDataDefinedOnSeamOperations(
      COlpUtilRoboticOperation
      contOp)
    {
      if (contOp.SeamOperationList == null)
      {
// Operation has no seam operations.

        return;
      }

      COlpUtilLocation
        savedLoc = m_app.CurrentUploadedLocation;

      COlpUtilRoboticOperation
        savedOp = m_app.CurrentUploadedOperation;

      m_app.CurrentUploadedLocation =
        null;

      foreach (COlpUtilRoboticOperation
        seamOp in contOp.SeamOperationList)
      {
        m_app.CurrentUploadedOperation = seamOp;

        foreach (TxRoboticParam
          param in seamOp.Parameters)
        {
          TxRoboticStringParam
            stringParam = param as TxRoboticStringParam;

          if (stringParam != null)
          {
            string
              sParamType = TxEuOlpUtil.COlpUtilConst.C_REGEX_DYNAMIC_COMBO_PARAMETER_OPTIONAL_INDEX_SUFFIX
              .Replace(
              stringParam.Type,
              string
              .Empty);

            string
              sParamValue = stringParam.Value,
              sDynamicValues;

            m_app.CheckPotentialDynamicComboData(
              sParamType,
              sParamValue,
              out
              sDynamicValues);
          }
        }
      }

      m_app.CurrentUploadedLocation =
        savedLoc;

      m_app.CurrentUploadedOperation =
        savedOp;
    }



    internal bool
      DoesBufferContainSeamMotionLines(
      string
      buffer,
      out
      EnumOlpUtilProcess
      process)
    {
      return m_seamOperationUploader.SeamLocationUploader.DoesBufferContainSeamMotionLines(
        buffer,
        out
        process);
    }



    internal bool
      DoesBufferContainViaMotionLines(
      string
      buffer)
    {
      return m_viaLocationUploader.DoesBufferContainViaMotionLines(buffer);
    }

    #endregion
  }
}

using System;
using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.Upload
{
    public class CApGalleTorWeldOperationUploader
    {
        public CApGalleTorWeldOperationUploader(CApGalleTorUpload app)
        {
            m_app = app;

            m_viaLocationUploader = new CApGalleTorViaLocationUploader(app);
            m_weldLocationUploader = new CApGalleTorWeldLocationUploader(app);
        }

        public virtual COlpUtilRoboticOperation UploadOperation(COlpUtilCompoundOperation rootOp, string sOpName, string sBody)
        {
            COlpUtilRoboticOperation op = rootOp.CreateAndAppendWeldOperation(sOpName, m_app.Robot, EnumOlpUtilProcess.Spot);
            if (op == null)
            {
                m_app.ReportError("FAILED_TO_CREATE_WELD_OPERATION", sOpName);
                return null;
            }

            m_app.InlineJointTargetIndex = 1;
            m_app.InlineRobTargetIndex = 1;
            m_app.CurrentUploadedOperation = op;
            IOlpUtilMotionParametrizableObjectWithCommands paramObj = op;

            m_viaLocationUploader.ResetMotionProperties();
            m_weldLocationUploader.ResetMotionProperties();

            COlpUtilStringReader reader = new COlpUtilStringReader(sBody);
            string line;
            bool bIsMultiLineIf = false;
            while ((line = reader.NextCleanLine) != null)
            {
                line = line.Trim();

                //
                // fix gun properties line
                //
                if (m_viaLocationUploader.IsGunStateLine(line))
                {
                    if (!(paramObj is COlpUtilRoboticOperation))
                        m_viaLocationUploader.AssignGunStateParametersToUploadedViaLocation(line, paramObj);
                    else
                        paramObj.AppendCommand(line);

                    continue;
                }

                //
                // ADD MOTION LINE
                //
                CApGalleTorLocation loc;
                EnumOlpUtilProcess process;


                // check if oritinal customized move line
                Tecnomatix.Engineering.Olp.TxOlpUploadCustomizedMotionCommandData motionCommandData;
                if (m_app.UploadCustomizedMotionCommand(ref line, reader, out motionCommandData))
                {
                    switch (motionCommandData.LocationType)
                    {
                        case Tecnomatix.Engineering.Olp.TxOlpLocationType.Via:
                            loc = m_viaLocationUploader.UploadCustomizedLocation(op, motionCommandData, line);
                            if (loc != null)
                                paramObj = loc;

                            break;

                        case Tecnomatix.Engineering.Olp.TxOlpLocationType.Weld:
                            // massive copy, better to store indirectly
                            m_viaLocationUploader.CopyStoredMotionPropertiesTo(m_weldLocationUploader);

                            loc = m_weldLocationUploader.UploadCustomizedLocation(op, motionCommandData, line);
                            if (loc != null)
                                paramObj = loc;

                            break;

                        default:
                            m_app.ReportError("UP_WRONG_CUSTOMIZED_LOCATION_TYPE", motionCommandData.LocationType);
                            break;
                    }

                    continue;
                }

                // check if original customized olp command
                Tecnomatix.Engineering.Olp.TxOlpUploadCustomizedOlpCommandData commandData;
                if (m_app.UploadCustomizedOlpCommand(ref line, reader, out commandData))
                {
                    m_app.CheckCustomizedOlpCommandData(commandData);

                    m_app.CreateAndAppendCustomizedOlpCommand(paramObj, commandData);

                    continue;
                }

                // check weld motion line
                if (m_weldLocationUploader.IsWeldMotionLine(line, out process))
                {
                    // massive copy, better to store indirectly
                    m_viaLocationUploader.CopyStoredMotionPropertiesTo(m_weldLocationUploader);

                    loc = m_weldLocationUploader.UploadLocation(op, line, process);
                    if (loc != null)
                        paramObj = loc;

                    continue;
                }

                // check via motion line
                if (m_viaLocationUploader.IsViaMotionLine(line))
                {
                    loc = m_viaLocationUploader.UploadLocation(op, line);
                    if (loc != null)
                        paramObj = loc;

                    continue;
                }


                //
                // ADD LINE AS COMMAND
                //

                // get full command (command may extend to following lines)
                line = m_app.GetFullCommand(line, reader, ref bIsMultiLineIf);

                m_app.CheckDefaultControllerCommand(ref line);

                m_app.CheckOlpCommandData(ref line);

                var cmd = paramObj.AppendCommand(line);

                if (m_viaLocationUploader.IsMotionProperty(line))
                    m_viaLocationUploader.StoreMotionProperty(cmd);
            }

            return op;
        }

        internal bool DoesBufferContainWeldMotionLines(string buffer, out EnumOlpUtilProcess process)
        {
            return m_weldLocationUploader.DoesBufferContainWeldMotionLines(buffer, out process);
        }

        internal bool DoesBufferContainViaMotionLines(string buffer)
        {
            return m_viaLocationUploader.DoesBufferContainViaMotionLines(buffer);
        }

        #region Protected Vars
        protected CApGalleTorUpload m_app;
        protected CApGalleTorViaLocationUploader m_viaLocationUploader;
        protected CApGalleTorWeldLocationUploader m_weldLocationUploader;
        #endregion
    }
}

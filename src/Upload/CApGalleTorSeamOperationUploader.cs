/*
 * Uploads the body of one seam operation. It creates the operation, then reads the body line by
 * line and routes each line to the first handler that accepts it: customized motion command,
 * customized OLP command, seam motion line, via motion line, and otherwise a plain controller
 * command. A running owner starts as the operation and moves to each newly created location, so
 * the commands that follow a location are attached to it. Motion properties stored from plain
 * commands are copied from the seam uploader into the via uploader before each via line.
 */
using System;

using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Olp;

using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.Upload
{
//==========================================================================
    public class CApGalleTorSeamOperationUploader
    {
        protected CApGalleTorUpload                  m_app;

        /// <summary>
        /// Both uploaders are built once in the constructor and reused for every line of every
        /// uploaded operation.
        /// </summary>
        protected CApGalleTorSeamLocationUploader    m_seamLocationUploader;
        protected CApGalleTorViaLocationUploader     m_viaLocationUploader;

        //======================================================================
        public  CApGalleTorSeamLocationUploader      SeamLocationUploader { get { return m_seamLocationUploader; } }

        //==========================================================================
        public CApGalleTorSeamOperationUploader(CApGalleTorUpload app)
        {
            m_app                       =   app;

            m_seamLocationUploader      =   new CApGalleTorSeamLocationUploader(app);
            m_viaLocationUploader       =   new CApGalleTorViaLocationUploader(app);
        }

        //==========================================================================
        public virtual COlpUtilRoboticOperation UploadOperation(COlpUtilRoboticOperation rootOp, EnumOlpUtilProcess process,
                                                                                string sOpName, string sBody)
        {
            // The process argument is used only to create the operation; inside the loop each
            // IsSeamMotionLine call overwrites it.
            COlpUtilRoboticOperation    op      =   m_app.CreateAndAppendSeamOperation(rootOp, sOpName, process);

            if(op == null)
            {
                m_app.ReportError("FAILED_TO_CREATE_SEAM_OPERATION", sOpName);
                return  null;
            }

            m_app.ResetCustomXmlPerformanceDictionaries();

            m_app.CurrentUploadedOperation  =   op;

            // Plain commands and customized OLP commands go to the owner; until a location is
            // created, this is the operation itself.
            IOlpUtilMotionParametrizableObjectWithCommands  owner   =   op;

            COlpUtilStringReader    reader  =   new COlpUtilStringReader(sBody);

            string                  sLine;
            // Declared outside the loop so GetFullCommand can carry the multi-line IF state from
            // one line to the next.
            bool                    bIsMultiLineIf              =   false;

            while((sLine = reader.NextCleanLine) != null)
            {
                sLine                       =   sLine.Trim();

                Tecnomatix.Engineering.Olp.TxOlpUploadCustomizedMotionCommandData
                                            customized_location_properties;

                Tecnomatix.Engineering.Olp.TxOlpUploadCustomizedOlpCommandData
                                            custom_command_properties;

                EnumOlpUtilPositionInSeam   position;

                CApGalleTorLocation      loc;

                COlpUtilRoboticCommand      cmd;

                // Customized handlers receive the reader along with the line by reference, and
                // they are tried before the seam and via checks.
                if(m_app.UploadCustomizedMotionCommand(ref sLine, reader, out customized_location_properties))
                {
                    EnumOlpUtilLocType  loc_type    =   COlpUtilMisc.GetLocationType(customized_location_properties);

                    // A customized motion without a location type is uploaded as a via-transit
                    // seam location rather than rejected.
                    if(loc_type == EnumOlpUtilLocType.Undefined)
                    {
                        customized_location_properties.LocationType =   Tecnomatix.Engineering.Olp.TxOlpLocationType.ViaTransit;

                        loc                     =   m_seamLocationUploader.UploadCustomizedLocation(op, customized_location_properties, sLine);

                        if(loc != null)
                            owner               =   loc;
                    }
                    else
                    if(loc_type == EnumOlpUtilLocType.SeamLocation_UnCategorized  ||
                       loc_type == EnumOlpUtilLocType.SeamLocation_ViaTransit     ||
                       loc_type == EnumOlpUtilLocType.SeamLocation_Start          ||
                       loc_type == EnumOlpUtilLocType.SeamLocation_End)
                    {
                        loc                     =   m_seamLocationUploader.UploadCustomizedLocation(op, customized_location_properties, sLine);

                        if(loc != null)
                            owner               =   loc;
                    }
                    else
                    {
                        // Non-seam location types are reported and create nothing, and the owner
                        // stays unchanged.
                        m_app.ReportError("UP_WRONG_CUSTOMIZED_LOCATION_TYPE", loc_type);
                    }
                }
                else
                if(m_app.UploadCustomizedOlpCommand(ref sLine, reader, out custom_command_properties))
                {
                    m_app.CheckCustomizedOlpCommandData(custom_command_properties);
                    m_app.CreateAndAppendCustomizedOlpCommand(owner, custom_command_properties);
                }
                else
                if(m_seamLocationUploader.IsSeamMotionLine(sLine, out process, out position))
                {
                    // The returned location is the last one created (the end point for circular
                    // moves), and it becomes the owner.
                    loc                         =   m_seamLocationUploader.UploadLocation(op, sLine, process, position);

                    if(loc != null)
                    {
                        owner                   =   loc;

                        // Runs after UploadLocation, so for Arc and ElectricDispenser it replaces
                        // the type set in SetAllParameters.
                        SetContinuousProcessLocationType(loc, position);
                    }
                }
                else
                if(m_viaLocationUploader.IsViaMotionLine(sLine))
                {
                    // Motion properties stored by the seam uploader from earlier commands are
                    // copied to the via uploader before the via line is parsed.
                    m_seamLocationUploader.CopyStoredMotionPropertiesTo(m_viaLocationUploader);

                    loc                         =   m_viaLocationUploader.UploadSeamViaLocation(op, sLine);

                    if(loc != null)
                    {
                        owner                   =   loc;

                        // position is the Undefined value left by the failed IsSeamMotionLine
                        // check, so an Arc or ElectricDispenser via location gets StartEnd.
                        SetContinuousProcessLocationType(loc, position);
                    }
                }
                else
                {
                    // GetFullCommand receives the reader and the multi-line IF flag to build the
                    // full command, which is then checked and appended to the current owner.
                    sLine                       =   m_app.GetFullCommand(sLine, reader, ref bIsMultiLineIf);

                    m_app.CheckDefaultControllerCommand(ref sLine);
                    m_app.CheckOlpCommandData(ref sLine);

                    cmd                         =   owner.AppendCommand(sLine);

                    // Motion property commands are also stored, so later seam and via locations
                    // receive them.
                    if(m_seamLocationUploader.IsMotionProperty(sLine))
                        m_seamLocationUploader.StoreMotionProperty(cmd);
                }
            }

            return op;
        }

        //======================================================================
        protected virtual void SetContinuousProcessLocationType(CApGalleTorLocation loc, EnumOlpUtilPositionInSeam position)
        {
            // Only Arc and ElectricDispenser locations get a type here. Start, End and In map
            // directly, and any other position, including Undefined, becomes StartEnd.
            if(loc.Process == EnumOlpUtilProcess.Arc  ||
               loc.Process == EnumOlpUtilProcess.ElectricDispenser)
            {
                if(position == EnumOlpUtilPositionInSeam.Start)
                    loc.ContinuousProcessLocType    =   EnumOlpUtilContinuousProcessLocType.Start;
                else
                if(position == EnumOlpUtilPositionInSeam.End)
                    loc.ContinuousProcessLocType    =   EnumOlpUtilContinuousProcessLocType.End;
                else
                if(position == EnumOlpUtilPositionInSeam.In)
                    loc.ContinuousProcessLocType    =   EnumOlpUtilContinuousProcessLocType.In;
                else
                    loc.ContinuousProcessLocType    =   EnumOlpUtilContinuousProcessLocType.StartEnd;
            }
        }

        //==========================================================================
        internal bool DoesBufferContainSeamMotionLines(string buffer, out EnumOlpUtilProcess process)
        {
            return  m_seamLocationUploader.DoesBufferContainSeamMotionLines(buffer, out process);
        }

        //==========================================================================
        internal void CopyStoredMotionPropertiesTo(CApGalleTorLocationUploader targetUploader)
        {
            m_seamLocationUploader.CopyStoredMotionPropertiesTo(targetUploader);
        }

        //==========================================================================
        internal void ReceiveStoredMotionPropertiesFrom(CApGalleTorLocationUploader sourceUploader)
        {
            // Copies in the reverse direction, from sourceUploader into the seam uploader.
            sourceUploader.CopyStoredMotionPropertiesTo(m_seamLocationUploader);
        }

        //==========================================================================
        internal void ResetMotionProperties()
        {
            // Resets both uploaders so that neither keeps stored motion properties.
            m_viaLocationUploader.ResetMotionProperties();
            m_seamLocationUploader.ResetMotionProperties();
        }
    }
}

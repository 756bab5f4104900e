using TxEuOlpUtil;

namespace TxEuGalleTor.Upload
{
    public class CApGalleTorSchedulerOperationUploader
    {
        public CApGalleTorSchedulerOperationUploader(CApGalleTorUpload app)
        {
            m_app = app;
        }

        public virtual COlpUtilRoboticOperation UploadOperation(COlpUtilCompoundOperation rootOp, string sOpName, string sBody)
        {
            COlpUtilRoboticOperation schedulerOp = rootOp.CreateAndAppendSchedulerOperation(sOpName, m_app.Robot);
            if (schedulerOp == null) {
                m_app.ReportError("FAILED_TO_CREATE_SCHEDULER_OPERATION", sOpName);
                return null;
            }

            m_app.CurrentUploadedOperation = schedulerOp;

            COlpUtilStringReader reader = new COlpUtilStringReader(sBody);

            string line;
            bool bIsMultiLineIf = false;
            while ((line = reader.NextCleanLine) != null)
            {
                Tecnomatix.Engineering.Olp.TxOlpUploadCustomizedOlpCommandData commandData;
                if (m_app.UploadCustomizedOlpCommand(ref line, reader, out commandData))
                {
                    m_app.CheckCustomizedOlpCommandData(commandData);

                    m_app.CreateAndAppendCustomizedOlpCommand(schedulerOp, commandData);
                    continue;
                }

                line = m_app.GetFullCommand(line, reader, ref bIsMultiLineIf);

                m_app.CheckDefaultControllerCommand(ref line);

                m_app.CheckOlpCommandData(ref line);

                AppendCompositeOrStringCommand(schedulerOp, line);
            }

            return schedulerOp;
        }

        protected virtual void AppendCompositeOrStringCommand(COlpUtilRoboticOperation op, string commandText)
        {
            op.AppendCommand(commandText);
        }

        protected CApGalleTorUpload m_app;
    }
}

/*
 * Stores the settings for one VRC connection: server type, host name, port number and program
 * pointer name. The constructor is the only place that writes the fields and the properties only
 * read them, so a value never changes after it is built. A default-constructed instance has null
 * strings and port 0.
 */
using System;



using TxEuOlpUtil;

using Tecnomatix.Engineering;


namespace TxEuGalleTor.Common
{
    internal struct tGalleTorVrcConnectionSettings
    {
        private EnumGalleTorVrcConnectionServerType m_eServerType;
        private string m_sHostName;
        private Int32 m_iPortNumber;
        private string m_sProgramPointer;

        internal tGalleTorVrcConnectionSettings(EnumGalleTorVrcConnectionServerType eServerType, string sHostName,
            Int32 iPortNumber, string sProgramPointerName)
        {
            m_eServerType = eServerType;
            m_sHostName = sHostName;
            m_iPortNumber = iPortNumber;
            m_sProgramPointer = sProgramPointerName;
        }

        internal EnumGalleTorVrcConnectionServerType ServerType
        {
            get { return m_eServerType; }
        }

        internal string HostName
        {
            get { return m_sHostName; }
        }

	    internal Int32 PortNumber
        {
            get { return m_iPortNumber; }
        }

        internal string ProgramPointer
        {
            get { return m_sProgramPointer; }
        }
    }
}

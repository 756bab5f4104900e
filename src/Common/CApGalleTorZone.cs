/*
 * Holds a zone text with an optional TCP accuracy and renders it as an instruction argument.
 * Equality compares both parts exactly, and the hash follows the rendered text.
 */
using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public class CApGalleTorZone
    {
        string m_data;

        /// <summary>
        /// The one-argument constructor leaves this at C_DOUBLE_UNINITIALIZED, which makes ToString
        /// return the data unchanged.
        /// </summary>
        double m_tcpAccuracy = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;

        public CApGalleTorZone(string data)
        {
            m_data = data;
        }

        public CApGalleTorZone(string data, double tcpAcc)
        {
            m_data = data;
            m_tcpAccuracy = tcpAcc;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            CApGalleTorZone zone = (CApGalleTorZone)obj;

            return zone.m_data == m_data && zone.m_tcpAccuracy == m_tcpAccuracy;
        }

        public override string ToString()
        {
            string text = null;

            // With an accuracy set, the result gets a \Z:= suffix; e.g. data z10 with accuracy 5
            // gives z10\Z:= followed by 5 as formatted by DoubleToString.
            if (m_tcpAccuracy == COlpUtilMisc.C_DOUBLE_UNINITIALIZED)
                text = m_data;
            else if (m_tcpAccuracy != COlpUtilMisc.C_DOUBLE_UNINITIALIZED)
                text = string.Format("{0}\\Z:={1}", m_data, COlpUtilMisc.DoubleToString(m_tcpAccuracy));

            return text;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public string Data
        {
            get { return m_data; }
        }

        public double TcpAccuracy
        {
            get { return m_tcpAccuracy; }
        }
    }
}

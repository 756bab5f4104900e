/*
 * Holds the two values of a VelSet instruction and turns them into its text; equality and hashing
 * both follow those two values, so equal objects hash alike.
 */
using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public class CApGalleTorVelSet
    {
        double m_overSpeed = COlpUtilMisc.C_DOUBLE_UNINITIALIZED,
               m_maxSpeed = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;

        public CApGalleTorVelSet(double overSpeed, double maxSpeed)
        {
            m_overSpeed = overSpeed;
            m_maxSpeed = maxSpeed;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            CApGalleTorVelSet velSet = (CApGalleTorVelSet)obj;

            // Exact double comparison, with no tolerance.
            return velSet.m_overSpeed == m_overSpeed && velSet.m_maxSpeed == m_maxSpeed;
        }

        public override string ToString()
        {
            string text = null;

            // If either value is still C_DOUBLE_UNINITIALIZED, the text stays null.
            if (m_overSpeed != COlpUtilMisc.C_DOUBLE_UNINITIALIZED && m_maxSpeed != COlpUtilMisc.C_DOUBLE_UNINITIALIZED)
                text = string.Format("VelSet {0},{1}", COlpUtilMisc.DoubleToString(m_overSpeed),
                    COlpUtilMisc.DoubleToString(m_maxSpeed));

            return text;
        }

        public override int GetHashCode()
        {
            // A null text hashes as the empty string, so all unset objects share one hash code.
            return (ToString() ?? string.Empty).GetHashCode();
        }

        public double OverSpeed
        {
            get { return m_overSpeed; }
        }

        public double MaxSpeed
        {
            get { return m_maxSpeed; }
        }
    }
}

using System;

namespace TxEuGalleTor.Common
{
    ////////////////////////////////////////
    //
    // CApGalleTorAccSet
    //
    // This is class to hold AccSet values.
    // Data Length: 2
    // The value -999999.270471 means the value is not assigned.
    public class CApGalleTorAccSet
    {
        #region Member field

        private double m_overAcc = TxEuOlpUtil.COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
        private double m_ramp = TxEuOlpUtil.COlpUtilMisc.C_DOUBLE_UNINITIALIZED;

        #endregion Member field

        #region Constructor

        public CApGalleTorAccSet(double overAcc, double ramp)
        {
            m_overAcc = overAcc;
            m_ramp = ramp;
        }

        #endregion Constructor

        ////////////////////////////////////////
        //
        // Public properties
        //
        #region Public Property
        /// <summary>
        /// Override default Equals function of Object class
        /// Check the equality between the 2 comparing objects
        /// </summary>
        /// <param name="obj">
        /// The object to be compared
        /// </param>
        /// <returns>
        /// True if the objects are the same type (CApGalleTorAccSet) and has the same m_overAcc and m_ramp values
        /// False if otherwise
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
                return false;
            CApGalleTorAccSet accSet = (CApGalleTorAccSet)obj;
            return accSet.m_overAcc == this.m_overAcc && accSet.m_ramp == this.m_ramp;
        }

        /// <summary>
        /// Override default ToString function of Object class
        /// Return the string value of a CApGalleTorAccSet object in the format of RAPID file
        /// </summary>
        public override string ToString()
        {
            string accset = null;
            if (m_overAcc != TxEuOlpUtil.COlpUtilMisc.C_DOUBLE_UNINITIALIZED && m_ramp != TxEuOlpUtil.COlpUtilMisc.C_DOUBLE_UNINITIALIZED)
            {
                accset = string.Format("AccSet {0},{1}", TxEuOlpUtil.COlpUtilMisc.DoubleToString(m_overAcc), TxEuOlpUtil.COlpUtilMisc.DoubleToString(m_ramp));
            }
            return accset;
        }

        /// <summary>
        /// Override default GetHashCode function of Object class
        /// Return an integer value representing the current object
        /// This functtion is called the most by Hash-based collections
        /// </summary>
        public override int GetHashCode()
        {
            return (this.ToString() ?? string.Empty).GetHashCode();
        }

        public double OverAcc
        {
            get
            {
                return this.m_overAcc;
            }
        }

        public double Ramp
        {
            get
            {
                return this.m_ramp;
            }
        }
        #endregion Public Property
    }
}

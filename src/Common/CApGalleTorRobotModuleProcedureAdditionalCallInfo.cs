/*
 * Collects the switch parameter names and the named optional values for one procedure call.
 * Callers fill it through the two Add methods and read it back through the two properties. Entries
 * are kept in the order they were added.
 */
using System.Collections;
using System.Collections.Specialized;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    /// <summary>
    /// class for passing parameters to CApGalleTorRobot.CreateMocCall method
    /// </summary>
    internal  class CApGalleTorRobotModuleProcedureAdditionalCallInfo : IOlpUtilRobotModuleProcedureAdditionalCallInfo
    {
        internal CApGalleTorRobotModuleProcedureAdditionalCallInfo()
        {}

        /// <summary>
        /// Switch parameters list
        /// </summary>
        internal StringCollection SwitchParameters
        {
            // Returns the stored collection itself, not a copy, so a caller that edits it changes
            // this object's switches.
            get { return m_switches; }
        }

        /// <summary>
        /// Optional parameters
        /// </summary>
        internal tNameAndValue[] OptionalParameters
        {
            get
            {
                // Each read builds a new array sized to the current count, so an empty list gives
                // a zero-length array. tNameAndValue is a struct, so edits to the returned array's
                // elements never reach the stored list.
                tNameAndValue[] paramList = new tNameAndValue[m_optionalParameters.Count];
                int i = 0;
                // Create Moc Name with all attributes
                foreach (tNameAndValue data in m_optionalParameters)
                {
                    paramList[i++] = data;
                }

                return paramList;
            }

        }

        /// <summary>
        /// Add switch parameter
        /// </summary>
        /// <param name="sParamName"></param>
        internal void AddSwitchParam(string sParamName)
        { m_switches.Add(sParamName); }

        /// <summary>
        /// Add optional parameters
        /// </summary>
        /// <param name="sParamName"></param>
        /// <param name="sVal"></param>
        internal void AddOptionalParam(string sParamName, string sVal)
        {
            // Appends without looking for an existing name, so adding the same name twice yields
            // two entries.
            m_optionalParameters.Add(new tNameAndValue(sParamName, sVal));
        }

        #region Private section
        StringCollection m_switches = new StringCollection();

        #region Inner classes
        public struct tNameAndValue
        {
            public tNameAndValue(string name, string value)
            {
                Name = name;
                Value = value;
            }

            public string Name;
            public string Value;
        }
        #endregion

        /// <summary>
        /// Holds boxed tNameAndValue values. The foreach in OptionalParameters unboxes each item
        /// back to tNameAndValue.
        /// </summary>
        ArrayList m_optionalParameters = new ArrayList();
        #endregion
    }
}

using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Reflection;

using Tecnomatix.Engineering;

using TxEuOlpUtil;
using TxEuGalleTor;
using TxEuGalleTor.Common;


namespace TxEuGalleTor.OlpEditor
{
    /// <summary>
    /// Version specific OLP editor
    /// </summary>
    public abstract class CApGalleTorOlpEditor : COlpUtilOlpEditor
    {

        public CApGalleTorOlpEditor() : base(EnumOlpUtilSimulationEngine.ABB_RAPID)
        {
            // Register this string resource table with the string manager
            this.InitMessageHandler("TxEuGalleTor.Common.GalleTorMessages", Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Returns a pointer to the ABB object, if it exists inside of the station that was loaded
        /// </summary>
        public CApGalleTorRobot Robot
        {
            get
            {
                return m_robotSystem as CApGalleTorRobot;
            }
        }

    
        private CApGalleTorRoboticOperation CurrPath
        {
            get
            {
                return m_path as CApGalleTorRoboticOperation;
            }
        }

        /// <summary>
        /// Returns the license key.
        /// </summary>
        protected override string LicenseKey
        {
            get { return CGalleTorConst.LicenseKey; }
        }

        /// <summary>
        /// List all path parameters, used by Path Editor Save As Code dialog.
        /// </summary>
        /// <returns>Package's path parameters</returns>
        public override string[] GetFlybyParametersNames()
        {
            string[] flybyParams = { "Zone Data" };

            return flybyParams;
        }



        /// <summary>
        /// Returns the value of the parameter that is needed for programming a path with a full arrival fly by (for example zone data for UR or fine for ABB).
        /// </summary>
        /// <returns></returns>
        public override string[] GetFullArrivalFlyByParametersValues()
        {
            // Go over zone data to see which one is fine, since there could be more than one name that is fine
            foreach (CApGalleTorZoneData zoneData in Robot.GetAllAvailableZoneData())
            {
                if (zoneData.FinePoint == true)
                {
                    string[] flybyParams = { zoneData.Name };

                    return flybyParams;
                }
            }

            string[] defaultParams = { "fine" };

            return defaultParams;
        }

    }
}

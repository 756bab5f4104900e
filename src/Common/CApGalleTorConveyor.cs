using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    /// <summary>
    /// class representing the conveyor
    /// manage conveyor number 
    /// </summary>
    public class CApGalleTorConveyor: COlpUtilConveyor
    {
        private const string C_STR_DEFAULT_CONVEYOR_MECH_UNIT_NAME_FMT = "CNV{0}";

        /// <summary>
        /// protected internal constructor 
        /// </summary>
        /// <param name="conveyor"></param>
        protected internal CApGalleTorConveyor(COlpUtilConveyor conveyor) : base(conveyor) {}

        /// <summary>
        /// Overwritten to get the base frame to base
        /// </summary>
        protected override TxFrame ConveyorBaseFrame
        {
            get 
            { 
                return Robot.GetMechanicalUnitBaseFrame(ConveyorMechanicalUnitName); 
            }
        }

        /// <summary>
        /// Overwritten to get the flang frame to base
        /// </summary>
        protected override TxFrame ConveyorMovingFrame
        {
            get 
            { 
                return Robot.GetMechanicalUnitObjectFrame(ConveyorMechanicalUnitName); 
            }
        }

        #region Private members
        /// <summary>
        /// Get the robot as CApGalleTorRobot
        /// </summary>
        private CApGalleTorRobot Robot
        {
            get { return m_app.RobotSystem as CApGalleTorRobot; }
        }

        /// <summary>
        /// get the conveyor name
        /// </summary>
        private string ConveyorMechanicalUnitName
        {
            get
            {
                string sName;

                CApGalleTorMechanicalUnit mechUnit = Robot.MechanicalUnitHandler.GetMechanicalUnitByDeviceOrConveyor(TxObject);
                if (null != mechUnit)
                {
                    sName = mechUnit.Name;
                }
                else
                {
                    sName = string.Format(C_STR_DEFAULT_CONVEYOR_MECH_UNIT_NAME_FMT, RobotConveyorNumber);
                }

                return sName;
            }
        }

        #endregion
    }
}

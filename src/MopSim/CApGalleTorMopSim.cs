/*
 * Abstract mop simulation that plugs GalleTor pieces into the base COlpUtilMopSim flow: message
 * resources, a command executor, a command wrapper and a motion-parameter handler. Before each
 * location is simulated, the command executor checks its parameters. Each command is converted to
 * a CApGalleTorRoboticCommand so its device-mapping keywords are set before the base class
 * simulates it. Init must run before locations are simulated, because it creates the executor that
 * the location check uses.
 */
using System.Windows.Forms;
using TxEuGalleTor.Common;
using TxEuGalleTor.RrsSim;
using TxEuGalleTor.Sim;
using System.Reflection;
using Tecnomatix.Engineering;
using TxEuOlpUtil;


namespace TxEuGalleTor.MopSim
{
    /// <summary>
    /// CApGalleTorMopSim class implements a RapidLib application specific robot mop simulation.
    /// </summary>
    public abstract class CApGalleTorMopSim : TxEuOlpUtil.COlpUtilMopSim, IApGalleTorSim
    {
        /// <summary>
        /// Constructor
        /// </summary>
        protected CApGalleTorMopSim() { }

        #region Public methods (Overriden from base)
        public override void Init(ITxObject simulationRoot, TxRobotSimulationEngineServicesProvider engineServices)
        {
            base.Init(simulationRoot, engineServices, "TxEuGalleTor.Common.GalleTorMessages", Assembly.GetExecutingAssembly());

            // The executor is rebuilt only after a reset since the last start; otherwise the
            // existing executor is kept.
            if (HasSimulationBeenResetSinceLastStart)
            {
                m_commandExecutor = new CApGalleTorCommandExecutor(this);
            }
        }

        public override EnumOlpUtilSimulationStatus SimulateLocation(EnumOlpUtilBool bWaitReached)
        {
            // The check runs before the base class moves the robot to the location.
            CheckLocationParameters(m_currentSimulatedLoc);
            return base.SimulateLocation(bWaitReached);
        }

        protected override EnumOlpUtilSimulationStatus SimulateCommand()
        {
            // A command not already of the GalleTor type is wrapped, so the cast below always
            // yields a non-null object.
            if (!(m_currentSimulatedCommand is CApGalleTorRoboticCommand))
            {
                m_currentSimulatedCommand = new CApGalleTorRoboticCommand(m_currentSimulatedCommand);
            }
            (m_currentSimulatedCommand as CApGalleTorRoboticCommand).SetDeviceMappingSimKeywords();

            return (base.SimulateCommand());
        }
        #endregion

        #region Public properties
        public CApGalleTorRobot Robot
        {
            get { return m_robotSystem as CApGalleTorRobot; }
        }

        public override int MessagingTerminatedByTimeoutErrorNumber { get{ return 1078; } }
        public override int MessagingTerminatedBySignalErrorNumber { get { return 1079; } }
        public override int MessagingTerminatedByUserInputErrorNumber { get { return 0; } }
        #endregion

        #region Protected methods (Overriden from base)
        protected override string LicenseKey { get { return CGalleTorConst.LicenseKey; } }

        /// <summary>
        /// The handler is passed by ref so that the caller keeps using the GalleTor handler built
        /// around the original one.
        /// </summary>
        protected override void WrapMopMotionParamsHandler(ref COlpUtilMopMotionParamsHandler mopMotionParamsHandler)
        {
            mopMotionParamsHandler = new CApGalleTorMopMotionParamsHandler(mopMotionParamsHandler);
        }
        #endregion

        #region Private methods
        private CApGalleTorCommandExecutor CommandExecutor
        {
            // The as cast yields null if the executor is of another type.
            get { return m_commandExecutor as CApGalleTorCommandExecutor;  }
        }

        private void CheckLocationParameters(COlpUtilLocation loc)
        {
            CommandExecutor.CheckLocationParameters(loc);
        }
        #endregion
    }
}

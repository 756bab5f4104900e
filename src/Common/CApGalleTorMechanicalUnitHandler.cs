/*
 * Builds the robot's list of mechanical units from the RCS "AuxDataMap" data, creating one unit
 * for each name that follows a "%BEGIN" line. Init runs four steps in order: it collects the
 * units, maps conveyors and robot external axes to them, applies the robot parameters that name
 * each unit's device and joints, and then reports inconsistencies. The remaining methods look
 * units up by name, device or conveyor, walk the RRS cell frame tree through RelativeToId to find
 * base locations or a link to the tool frame, and translate robot external axis indexes into
 * logical or physical axis numbers. m_mechUnitList is the shared state: it is null when Init stops
 * early or the RCS lists no units, and every lookup then returns null, zero or -99999.
 */
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public class CApGalleTorMechanicalUnitHandler
    {
        // holds all available mechanical units with helpful information
        private static Regex C_REGEX_BEGIN = new Regex(@"^%BEGIN");

        // mech unit name which may represent a conveyor
        private static readonly Regex C_REGEX_CONVEYOR_MECH_UNIT_NAME =
            new Regex(@"CNV(\d+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Id of the robot object parameter that holds a unit's device; {0} is the upper-cased unit
        /// name, so "rail1" gives "ABB_MECH_UNIT_RAIL1".
        /// </summary>
        private const string C_STR_MECH_UNIT_DEVICE = "ABB_MECH_UNIT_{0}";

        /// <summary>
        /// Id of the string parameter that holds the joint name for one logical axis of a unit,
        /// e.g. unit "cnv1" and axis 7 give "ABB_MECH_UNIT_CNV1_LOGICAL_AXIS_7".
        /// </summary>
        private const string C_STR_MECH_UNIT_DEVICE_JOINT = "ABB_MECH_UNIT_{0}_LOGICAL_AXIS_{1}";
        /// <summary>
        /// RCS data id whose text lists the mech units; GetAllAvailableMechanicalUnitsFromRCS reads
        /// it.
        /// </summary>
        private const string C_RRS_PARAM_ID_AUX_DATA_MAP = "AuxDataMap";
        /// <summary>
        /// Highest logical axis number that the external axis mapping tries.
        /// </summary>
        private const int C_MAX_LOGICAL_AXIS_NUM = 12;

        /// <summary>
        /// Returned by the axis number lookups when nothing matches, so callers must test for it
        /// before using the result as an axis number.
        /// </summary>
        private const int c_INVALID_INT = -99999;

        // the robot this handler is attached to
        private readonly CApGalleTorRobot m_robot;

        // a rail in the cell is basically defined by RRS frame which is not called "World" but rather holds the mechUnitName
        private string m_railRrsMechUnitId;

        // the mech units
        private CApGalleTorMechanicalUnit[] m_mechUnitList;



        // constructor
        public CApGalleTorMechanicalUnitHandler(CApGalleTorRobot robot)
        {
            // The robot must be set before Init, because Init reads the robot's application, RRS
            // provider and parameters.
            m_robot = robot;
            Init();
        }

        // public functions
        public CApGalleTorMechanicalUnit[] MechanicalUnits
        {
            // The array itself, or null when no units were built.
            get { return m_mechUnitList; }
        }

        public int MechanicalUnitsCount
        {
            get
            {
                if (m_mechUnitList == null)
                    return 0;
                return m_mechUnitList.Length;
            }
        }

        public string RrsRailMechUnitId
        {
            get
            {
                // The value is cached, but null also means "no rail", so for a robot whose base
                // frame is relative to the world frame the RRS lookup runs again on each access.
                if (m_railRrsMechUnitId == null && m_robot.RrsServicesProvider != null)
                {
                    TxRRSCellFrame basePlaneFrame = m_robot.RrsServicesProvider.GetCellFrame(TxRRSStorageType.TxRRS_CELL,
                        m_robot.RrsBaseFrameId);
                    // A robot base frame that hangs off any frame other than the RRS world is
                    // taken to sit on a rail, and the parent frame id is used as the rail unit's
                    // name; e.g. a parent of "RAIL1" gives "RAIL1".
                    if (basePlaneFrame.RelativeToId != m_robot.RrsWorldFrameId)
                        m_railRrsMechUnitId = basePlaneFrame.RelativeToId;
                }
                return m_railRrsMechUnitId;
            }
        }

        public string RrsRailBaseFrameId
        {
            get
            {
                // Null when there is no rail, or when the parent frame id does not exactly match a
                // unit name, since GetMechanicalUnitByName compares with ==.
                if (RrsRailMechUnitId == null)
                    return null;
                CApGalleTorMechanicalUnit mechUnit = GetMechanicalUnitByName(RrsRailMechUnitId);
                if (mechUnit == null)
                    return null;
                return mechUnit.RrsBaseFrameName;
            }
        }

        public bool IsRrsBaseCoordinated
        {
            // True exactly when the robot base frame is relative to a frame other than the RRS
            // world frame.
            get { return RrsRailMechUnitId != null; }
        }

        public TxTransformation RrsRailBaseLocationInRrsWorld
        {
            get
            {
                if (RrsRailMechUnitId == null)
                    return null;
                // Returns the FramePosition stored in the rail unit's _BASE cell frame.
                return GetRrsMechUnitBaseLocation(RrsRailMechUnitId);
            }
        }

        /// <summary>
        /// Init may be called again; it clears the list first, so a run that stops early leaves no
        /// units at all.
        /// </summary>
        public void Init()
        {
            m_mechUnitList = null;

            // Without a simulation engine no mech units are built.
            if (m_robot.App.SimulationEngine == EnumOlpUtilSimulationEngine.NoSimulationEngine)
                return;
            // Units are only built for an RRS simulation application, for a download application
            // that does not insert simulation markups, or when the active document's simulation
            // player is reset.
            if (!(m_robot.App is COlpUtilRrsSim ||
                  (m_robot.App is COlpUtilDownload &&
                   !(m_robot.App as COlpUtilDownload).InsertSimulationMarkups) ||
                  TxApplication.ActiveDocument.SimulationPlayer.IsSimulationReset()))
                return;
            // The order matters: units must exist before axis mapping, the parameter step then
            // replaces devices that differ and sets joints and external indexes, and
            // CheckConsistency compares the final devices with the parameter devices.
            CheckGetMechanicalUnits();
            CheckMechanicalUnitExternalAxesInfo();
            UpdateMechanicalUnitsWithRobotParameters();
            CheckConsistency();
        }

        public void CheckMechanicalUnitExternalAxesInfo()
        {
            if (m_mechUnitList == null)
                return;


            // A mech unit can represent a conveyor. So at first we check if there is a conveyor which corresponds to this mech unit by checking its name. 
            // Then we check recursively which robot axe can actuate this mech unit. External robot axe is mapped to MechUnit is the joints are coherent.
            // It's done in opposite side too.
            for (int i = 0; i < m_mechUnitList.Length; ++i)
            {
                // The name only has to contain "CNV" followed by digits, in any case; e.g. "Cnv2"
                // yields conveyor number 2, which is Conveyors[1].
                Match conveyorNameMatch = C_REGEX_CONVEYOR_MECH_UNIT_NAME.Match(m_mechUnitList[i].Name);
                if (conveyorNameMatch != null && conveyorNameMatch.Success)
                {
                    // get the conveyor number
                    ushort convNum = (ushort)COlpUtilMisc.StringToInt(conveyorNameMatch.Groups[1].Value);
                    // Conveyor numbers in names are 1-based; a number above NumConveyors reports
                    // an error and the unit keeps no device.
                    if (convNum <= m_robot.NumConveyors)
                        m_mechUnitList[i].DeviceOrConveyor = m_robot.Conveyors[convNum - 1];
                    else
                        m_robot.App.ReportError("MADA_CONVEYOR_NOT_FOUND_IN_STUDY", m_mechUnitList[i].Name);
                }
            }

            // same logic as for the omron import to map logicalaxes to robot external axes
            int maxLogicalAxisNumber = m_robot.NumAxes;
            // Each external axis j, counted from 0, takes the lowest logical axis number above the
            // last mapped one, starting above NumAxes, that some non-conveyor connected unit
            // actuates. E.g. with NumAxes 6 and units actuating 7 and 9, axis 0 maps to 7 and axis
            // 1, searching from 8, maps to 9. If no number matches, that axis stays unmapped and
            // the next axis searches the same range.
            for (int j = 0; j < m_robot.NumExtAxes; ++j)
            {
                for (int k = maxLogicalAxisNumber + 1; k <= C_MAX_LOGICAL_AXIS_NUM; ++k)
                {
                    bool axisMapped = false;
                    // Every matching unit gets the mapping, not only the first one found.
                    for (int l = 0; l < m_mechUnitList.Length; ++l)
                    {
                        // In the Init path joints are still unassigned here, so IsConnected is
                        // true for every unit that has axes.
                        if (!(m_mechUnitList[l].DeviceOrConveyor is COlpUtilConveyor) &&
                            m_mechUnitList[l].IsConnected && m_mechUnitList[l].ActuatesLogicalAxis(k))
                        {
                            // move axis to proper logical axis number
                            m_mechUnitList[l].SetLogicalToTuneExternalAxisMap(k, j);
                            axisMapped = true;
                        }
                    }
                    if (axisMapped)
                    {
                        maxLogicalAxisNumber = k;
                        break;
                    }
                }
            }

            // Units still without a device take the device of their first axis that has a joint;
            // ComputeTuneDevice only sets the device while it is null.
            for (int i = 0; i < m_mechUnitList.Length; ++i)
            {
                if (m_mechUnitList[i].DeviceOrConveyor == null)
                    m_mechUnitList[i].ComputeTuneDevice();
            }
        }

        // logicalAxe = 1,2,3...
        //  = 0 if only rail axe
        // = 7,8,9,10,11... for additional axes 
        public int GetExternalIndexByLogicalAxisNumberToBeMounted(int logicalAxe)
        {
            // Default is NumExtAxes, the index just after the last existing external axis.
            int externalAxisIndex = m_robot.NumExtAxes;
            if (m_mechUnitList == null)
                return externalAxisIndex;
            foreach (CApGalleTorMechanicalUnit unit in m_mechUnitList)
            {
                if (unit.MechUnitAxis == null)
                    continue;
                foreach (CApGalleTorMechanicalUnit.tApGalleTorMechUnitAxis mechUnitAxis in unit.MechUnitAxis)
                {
                    // Every axis with a higher logical number overwrites the result, so the last
                    // such axis in list order wins; e.g. for logicalAxe 7 and axes 8 (index 1)
                    // then 9 (index 2) the result is 2. An unmapped axis yields -99999.
                    if (logicalAxe < mechUnitAxis.LogicalAxisNumber)
                        externalAxisIndex = mechUnitAxis.RobotExternalJointIdx;
                }
            }
            return externalAxisIndex;
        }

        // search for a specific mech unit by its parameters
        public CApGalleTorMechanicalUnit GetMechanicalUnitByDeviceOrConveyor(
            ITxObject deviceOrConveyor)
        {
            if (m_mechUnitList == null)
                return null;
            foreach (CApGalleTorMechanicalUnit mechUnit in m_mechUnitList)
            {
                // Compares the wrapped TxObject by reference.
                if (mechUnit.DeviceOrConveyor != null && mechUnit.DeviceOrConveyor.TxObject == deviceOrConveyor)
                    return mechUnit;
            }
            return null;
        }

        public CApGalleTorMechanicalUnit GetMechanicalUnitByName(string unitName)
        {
            if (m_mechUnitList == null)
                return null;
            foreach (CApGalleTorMechanicalUnit mechUnit in m_mechUnitList)
            {
                // Name match is exact and case-sensitive.
                if (mechUnit.Name == unitName)
                    return mechUnit;
            }
            return null;
        }

        // get the device for a mech unit
        public COlpUtilDevice GetMechanicalUnitDevice(string mechUnitName)
        {
            string id = string.Format(C_STR_MECH_UNIT_DEVICE, mechUnitName.ToUpperInvariant());

            ITxDevice device;

            // Null when the parameter is unset or is not an ITxDevice; each call wraps the device
            // in a new COlpUtilDevice, so callers compare results with Equals.
            device = m_robot.GetObjParameter(id) as ITxDevice;
            if (device == null)
                return null;
            return new COlpUtilDevice(device, m_robot.App);
        }

        public void SetMechanicalUnitDevice(string mechUnitName, ITxDevice device)
        {
            string id = string.Format(C_STR_MECH_UNIT_DEVICE, mechUnitName.ToUpperInvariant());
            // Stored under the upper-cased name, so Get and Set agree whatever case the caller
            // uses.
            m_robot.SetObjParameter(id, device);
        }

        // get the device join for a mech unit
        // logAxe = 1,2,3,..,NumAxes, NumAxes + 1,...
        public TxJoint GetMechanicalUnitDeviceJoint(string mechUnitName, int logAxe)
        {
            string id =
                string.Format(C_STR_MECH_UNIT_DEVICE_JOINT, mechUnitName.ToUpperInvariant(), logAxe);
            // The joint is stored by name and resolved on the unit's current device parameter, so
            // it is null when no device parameter is set.
            string jointName = m_robot.GetStringParameter(id);
            COlpUtilDevice mechUnitDevice = GetMechanicalUnitDevice(mechUnitName);
            if (mechUnitDevice == null)
                return null;
            return COlpUtilMisc.GetJointIdByName(mechUnitDevice.TxDevice, jointName);
        }

        public void SetMechanicalUnitDeviceJoint(string mechUnitName, int logAxe, TxJoint joint)
        {
            string id =
                string.Format(C_STR_MECH_UNIT_DEVICE_JOINT, mechUnitName.ToUpperInvariant(), logAxe);

            // joint must not be null, since its Name is read.
            m_robot.SetStringParameter(id, joint.Name);
        }

        public TxTransformation GetRrsMechUnitBaseLocation(string mechUnit)
        {
            if (m_robot.RrsServicesProvider == null)
                return null;

            // Null when the unit name is unknown.
            string id = GetRrsMechUnitBaseFrameId(mechUnit);
            if (id == null)
                return null;

            TxRRSCellFrame cellFrame = null;

            try
            {
                cellFrame = m_robot.RrsServicesProvider.GetCellFrame(TxRRSStorageType.TxRRS_CELL, id);
            }
            catch
            {
                cellFrame = null;
            }

            // The _BASE frame's stored FramePosition, relative to whatever frame it names in
            // RelativeToId.
            if (cellFrame != null)
                return cellFrame.FramePosition;

            return null;
        }

        public TxTransformation GetRrsMechUnitObjectLocationInMechUnitBase(string mechUnit)
        {
            if (m_robot.RrsServicesProvider == null)
                return null;

            // The walk starts at the frame whose id equals the unit name itself.
            string initialFrameId = mechUnit;

            string baseFrameId = GetRrsMechUnitBaseFrameId(mechUnit);

            string targetFrameId = initialFrameId;

            TxTransformation result = new TxTransformation();
            TxRRSCellFrame cellFrame = null;
            do
            {
                try
                {
                    cellFrame = m_robot.RrsServicesProvider.GetCellFrame(TxRRSStorageType.TxRRS_CELL,
                        targetFrameId);
                }
                catch
                {
                    cellFrame = null;
                }

                if (cellFrame != null)
                {
                    // Premultiplying by each parent frame composes the chain: for frame A relative
                    // to B, and B relative to the base, the result is B*A. The loop stops at the
                    // unit base, the RRS world or the tool frame, or when a lookup fails, in which
                    // case only the frames found so far are included and a failed first lookup
                    // returns the identity.
                    result = cellFrame.FramePosition*result;
                    targetFrameId = cellFrame.RelativeToId;
                }
            } while (cellFrame != null &&
                     targetFrameId != baseFrameId &&
                     targetFrameId != m_robot.RrsWorldFrameId &&
                     targetFrameId != m_robot.RrsToolFrameId);

            return result;
        }

        public bool IsRrsMechUnitBaseRelativeToRobotTool(string mechUnit)
        {
            if (m_robot.RrsServicesProvider == null)
                return false;

            string baseFrameId = GetRrsMechUnitBaseFrameId(mechUnit);
            string targetFrameId = baseFrameId;
            TxRRSCellFrame cellFrame = null;
            do
            {
                try
                {
                    cellFrame = m_robot.RrsServicesProvider.GetCellFrame(TxRRSStorageType.TxRRS_CELL,
                        targetFrameId);
                }
                catch
                {
                    cellFrame = null;
                }

                if (cellFrame != null)
                    targetFrameId = cellFrame.RelativeToId;
            } while (cellFrame != null &&
                     targetFrameId != m_robot.RrsWorldFrameId &&
                     targetFrameId != m_robot.RrsToolFrameId);

            // True when the chain from the unit's base frame reaches the tool frame before the
            // world frame; if the first lookup fails the base frame id itself is compared with the
            // tool frame id.
            return targetFrameId == m_robot.RrsToolFrameId;
        }

        public string GetRrsMechUnitBaseFrameId(string mechUnit)
        {
            if (mechUnit == null)
                return null;

            CApGalleTorMechanicalUnit foundUnit = GetMechanicalUnitByName(mechUnit);
            if (foundUnit == null)
                return null;
            return foundUnit.RrsBaseFrameName;
        }

        public string GetRrsMechUnitObjectFrameId(string mechUnit)
        {
            if (mechUnit == null)
                return null;

            CApGalleTorMechanicalUnit foundUnit = GetMechanicalUnitByName(mechUnit);
            if (foundUnit == null)
                return null;
            return foundUnit.RrsObjectFrameName;
        }

        public int GetLogicalAxisNumFromRobotExternalAxisIndex(int robotExternalAxisIndex)
        {
            if (m_mechUnitList == null)
                return c_INVALID_INT;
            foreach (CApGalleTorMechanicalUnit mechUnit in m_mechUnitList)
            {
                // The first unit whose device owns that external joint and which has an axis
                // mapped to the index answers.
                if (mechUnit.ActuatesRobotExternalAxis(robotExternalAxisIndex))
                    return mechUnit.GetLogicalAxisNumFromRobotExternalAxisIndex(robotExternalAxisIndex);
            }
            return c_INVALID_INT;
        }

        public int GetConveyorLogicalAxisNum(COlpUtilConveyor conveyor)
        {
            if (m_mechUnitList == null)
                return c_INVALID_INT;
            foreach (CApGalleTorMechanicalUnit mechUnit in m_mechUnitList)
            {
                // Index 0 exists whenever MechUnitAxis is not null, because a unit only builds its
                // axis array when it found at least one axis.
                if (mechUnit.DeviceOrConveyor != null && mechUnit.DeviceOrConveyor.Equals(conveyor) && mechUnit.MechUnitAxis != null)
                    return mechUnit.MechUnitAxis[0].LogicalAxisNumber;
            }
            return c_INVALID_INT;
        }

        public int GetPhysicalAxisIndexFromRobotExternalAxisIndex(int robotExternalAxisIndex)
        {
            if (m_mechUnitList == null)
                return c_INVALID_INT;
            foreach (CApGalleTorMechanicalUnit mechUnit in m_mechUnitList)
            {
                if (mechUnit.ActuatesRobotExternalAxis(robotExternalAxisIndex))
                    return mechUnit.GetPhysicalAxisIndexFromRobotExternalAxisIndex(robotExternalAxisIndex);
            }
            return c_INVALID_INT;
        }

        public string GetRrsConveyorBaseFrameId(COlpUtilConveyor conveyor)
        {
            if (m_mechUnitList == null)
                return null;
            foreach (CApGalleTorMechanicalUnit mechUnit in m_mechUnitList)
            {
                // Equals is called on the conveyor, so conveyor must not be null, while a unit's
                // DeviceOrConveyor may be.
                if (conveyor.Equals(mechUnit.DeviceOrConveyor))
                    return mechUnit.RrsBaseFrameName;
            }
            return null;
        }

        public TxTransformation GetRrsConveyorBaseLocationInRrsWorld(COlpUtilConveyor conveyor)
        {
            if (m_mechUnitList == null)
                return null;
            foreach (CApGalleTorMechanicalUnit mechUnit in m_mechUnitList)
            {
                if (conveyor.Equals(mechUnit.DeviceOrConveyor))
                    return GetRrsMechUnitBaseLocation(mechUnit.Name);
            }
            return null;
        }

        // get all available mech units from RCS and create proper mechanical unit class
        private void CheckGetMechanicalUnits()
        {
            // One unit per listed name, so a duplicated name yields two units; each unit
            // constructor reads its axes from the RCS at once.
            StringCollection mechUnits = GetAllAvailableMechanicalUnitsFromRCS();
            if (mechUnits == null || mechUnits.Count == 0)
                return;
            m_mechUnitList = new CApGalleTorMechanicalUnit[mechUnits.Count];
            int arrCount = 0;
            foreach (string mechUnit in mechUnits)
            {
                m_mechUnitList[arrCount++] = new CApGalleTorMechanicalUnit(m_robot, mechUnit);
            }
        }

        // update the mech units by using the robot parameters which are acces through the RareEntryPoint
        private void UpdateMechanicalUnitsWithRobotParameters()
        {
            if (m_mechUnitList == null)
                return;
            for (int i = 0; i < m_mechUnitList.Length; ++i)
            {
                // look for a device with the ABB_MECH_UNIT_<mechUnitName> robot parameter set
                COlpUtilDevice mechUnitDevice = GetMechanicalUnitDevice(m_mechUnitList[i].Name);
                // update?
                if (mechUnitDevice != null &&
                    (m_mechUnitList[i].DeviceOrConveyor == null ||
                     m_mechUnitList[i].DeviceOrConveyor.Equals(mechUnitDevice) == false))
                {
                    // A device named by the robot parameter overrides one set from the conveyor
                    // name or from mapped joints.
                    m_mechUnitList[i].DeviceOrConveyor = mechUnitDevice;
                }

                // check the mech unit axes and see if the corresponding joint has been mapped
                if (m_mechUnitList[i].MechUnitAxis == null)
                    continue;
                // Counts the position in the axis array so the write below can reach the stored
                // element.
                int axisIndex = 0;
                foreach (CApGalleTorMechanicalUnit.tApGalleTorMechUnitAxis axis in m_mechUnitList[i].MechUnitAxis)
                {
                    TxJoint axisJoint = GetMechanicalUnitDeviceJoint(m_mechUnitList[i].Name, axis.LogicalAxisNumber);
                    if (axisJoint != null)
                    {
                        // The axis type is a struct, so the foreach variable is a copy; writing
                        // through the array element that MechUnitAxis returns changes the unit's
                        // own axis.
                        m_mechUnitList[i].MechUnitAxis[axisIndex].Joint = axisJoint;
                    }
                    axisIndex++;
                }
            }

            // link axis joints to external robot joints
            for (int i = 0; i < m_robot.NumExtAxes; ++i)
            {
                // Rebuilds RobotExternalJointIdx from joint identity, overwriting indexes set
                // during axis mapping for axes whose joint equals external axis i.
                TxJoint externalJoint = m_robot.ExternalAxes[i] as TxJoint;
                for (int j = 0; j < m_mechUnitList.Length; ++j)
                {
                    if (m_mechUnitList[j].MechUnitAxis == null)
                        continue;
                    for (int k = 0; k < m_mechUnitList[j].MechUnitAxis.Length; ++k)
                    {
                        if (m_mechUnitList[j].MechUnitAxis[k].Joint == externalJoint)
                        {
                            m_mechUnitList[j].MechUnitAxis[k].RobotExternalJointIdx = i;
                        }
                    }
                }
            }
        }

        // check the consistency of the mech units
        private void CheckConsistency()
        {
            // check if there are any mech units
            if (m_mechUnitList == null)
                return;
            for (int i = 0; i < m_mechUnitList.Length; ++i)
            {
                // get the Abb_Mech_Unit parameter device
                COlpUtilDevice mechUnitDevice = GetMechanicalUnitDevice(m_mechUnitList[i].Name);
                // check if mech unit actuates only one device -  no device found?
                if (m_mechUnitList[i].DeviceOrConveyor == null)
                {
                    // Reported for units whose device could not be found from the conveyor name,
                    // the joints or the parameter.
                    m_robot.App.ReportError("ABB_NO_DEVICE_FOUND_FOR_MECH_UNIT", m_mechUnitList[i].Name);
                }
                    // devices do not match?
                else if (m_mechUnitList[i].DeviceOrConveyor.Equals(mechUnitDevice) == false)
                {
                    // get the names of the devices that do not match
                    string devName1 = "";
                    if (m_mechUnitList[i].DeviceOrConveyor != null)
                        devName1 = m_mechUnitList[i].DeviceOrConveyor.Name;
                    string devName2 = "";
                    if (mechUnitDevice != null)
                        devName2 = mechUnitDevice.Name;
                    // A mismatch is only reported when the parameter names a device; a unit with a
                    // device but no parameter device passes silently.
                    if (devName2 != "") // in the case that the study imported into another study
                        m_robot.App.ReportError("ABB_MECH_UNIT_ACTUATES_JOINTS_FROM_TWO_DIFFERENT_DEVICES", m_mechUnitList[i].Name,
                            devName1, devName2);
                }
            }
        }

        // get all mech units from the RCS
        private StringCollection GetAllAvailableMechanicalUnitsFromRCS()
        {
            if (m_robot.RrsServicesProvider == null)
                return null;

            TxRCSParameter rcsData = null;

            try
            {
                rcsData = m_robot.RrsServicesProvider.GetRCSData(TxRRSStorageType.TxRRS_CELL, C_RRS_PARAM_ID_AUX_DATA_MAP);
            }
            catch
            {
                rcsData = null;
            }
            // Missing or empty data leaves the handler with no units.
            if (rcsData == null || rcsData.Contents == null || rcsData.Contents == "")
                return null;
            StringCollection result = new StringCollection();
            COlpUtilStringReader rcsReader = new COlpUtilStringReader(rcsData.Contents);
            string buffer;
            // Each line that starts with "%BEGIN" is followed by the unit name, which the next
            // NextCleanLine call reads and consumes.
            while ((buffer = rcsReader.NextCleanLine) != null)
            {
                if (C_REGEX_BEGIN.IsMatch(buffer))
                    result.Add(rcsReader.NextCleanLine);
            }
            return result;
        }
    }
}

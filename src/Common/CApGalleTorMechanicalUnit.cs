using System;
using System.Collections;
using System.Collections.Specialized;
using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    /// <summary>
    /// One mechanical unit of a robot, read from the RCS once, at construction. m_axes stays null
    /// when there is no RRS provider, no frame is found or no joint bit is set, and every query
    /// below treats null as "no axes".
    /// </summary>
    public class CApGalleTorMechanicalUnit
    {
        // holds information about one mechanical unit on a robot
        // a mech unit reprsents a number of axis
        // we get this axis information by reading the RCS which contains RRS data
        // the RCS holds for each mech unit a coordinate system with name "<mech_unit_name>_OBJECT"
        // this coordinate system is absolute to the mech unit and the child axes
        // we move down the coordinate system tree until we find the mechbase or the robot base coordinate system
        // on the way we collect the axes

        // mech units are described as RRS coordinate systems in the RCS
        // each mech unit has an object frame named <mech_unit_name>_OBJECT and a base frame <mech_unit_name>_BASE
        private const string C_STR_RRS_MECH_UNIT_BASE_FRAME_SUFFIX = "_BASE";

        private const string C_STR_RRS_MECH_UNIT_OBJECT_FRAME_SUFFIX = "_OBJECT";

        // logical axis have to be stored as RobotParameters with Id "LogicalAxis {0}"
        private const string C_STR_LOGICAL_AXIS_PARAM_ID_FMT = "LogicalAxis {0}";

        /// <summary>
        /// Marks "no logical number" and "no external joint". It is never a real index, so a lookup
        /// by a real index never matches an unmapped axis.
        /// </summary>
        private const int c_INVALID_INT = -99999;

        // the corresponding robot
        private CApGalleTorRobot m_robot;

        // mech unit information
        private string m_name;

        private string m_baseName;
        private COlpUtilTxObject m_deviceOrConveyor;
        private tApGalleTorMechUnitAxis[] m_axes;


        public CApGalleTorMechanicalUnit(CApGalleTorRobot robot, string mechUnitName)
        {
            m_robot = robot;
            m_name = mechUnitName;
            // Upper-cased, so "Rail0_1" gives "RAIL0_1_BASE". The frame walk compares against it
            // ignoring case.
            m_baseName = mechUnitName.ToUpperInvariant() + C_STR_RRS_MECH_UNIT_BASE_FRAME_SUFFIX;
            // Must run after the name fields are set, because the walk starts at the object frame
            // derived from m_name and stops at m_baseName.
            BuildAxesInfo();
        }

        public string Name
        {
            get { return m_name; }
        }

        public string RrsBaseFrameName
        {
            get { return m_baseName; }
        }

        public string RrsObjectFrameName
        {
            get { return m_name.ToUpperInvariant() + C_STR_RRS_MECH_UNIT_OBJECT_FRAME_SUFFIX; }
        }

        public COlpUtilTxObject DeviceOrConveyor
        {
            get { return m_deviceOrConveyor; }
            set { m_deviceOrConveyor = value; }
        }

        public tApGalleTorMechUnitAxis[] MechUnitAxis
        {
            get { return m_axes; }
        }

        public bool IsConnected
        {
            get
            {
                if (m_axes == null)
                    return false;
                foreach (tApGalleTorMechUnitAxis axis in m_axes)
                {
                    if (axis.Joint == null)
                        return true;
                    foreach (TxJoint extAxisJoint in m_robot.ExternalAxes)
                    {
                        if (axis.Joint == extAxisJoint)
                            return true;
                    }
                }
                return false;
            }
        }

        public bool ActuatesLogicalAxis(int logicalAxisNumber)
        {
            if (m_axes == null)
                return false;
            foreach (tApGalleTorMechUnitAxis axis in m_axes)
            {
                if (axis.LogicalAxisNumber == logicalAxisNumber)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True only when both hold: this unit's device equals the device owning that external
        /// joint, and one of its axes was mapped to that index.
        /// </summary>
        public bool ActuatesRobotExternalAxis(int externalAxisIndex)
        {
            if (m_deviceOrConveyor == null)
                return false;

            TxJoint externalJoint = m_robot.ExternalAxes[externalAxisIndex] as TxJoint;
            if (externalJoint == null)
                return false;
            ITxDevice device = COlpUtilMisc.GetDeviceFromJoint(externalJoint);
            if (device == null)
                return false;
            COlpUtilDevice dev = new COlpUtilDevice(device, m_robot.App);
            if (m_deviceOrConveyor.Equals(dev) == false)
                return false;

            foreach (tApGalleTorMechUnitAxis axis in m_axes)
            {
                if (axis.RobotExternalJointIdx == externalAxisIndex)
                    return true;
            }
            return false;
        }

        // map the logical to the external robot joint number
        public void SetLogicalToTuneExternalAxisMap(int logicalAxisNumber, int robotExternalJointIndex)
        {
            // get the axis which corresponds to the logical axis number and set the external joint index
            if (m_axes == null)
                return;
            // Indexing the array changes the stored struct in place, while a foreach over m_axes
            // would only change a copy. Only the first axis with the given logical number is
            // mapped.
            for (int i = 0; i < m_axes.Length; ++i)
            {
                if (m_axes[i].LogicalAxisNumber == logicalAxisNumber)
                {
                    TxJoint extAxisJoint = m_robot.ExternalAxes[robotExternalJointIndex] as TxJoint;
                    if (extAxisJoint == null)
                    {
                        // report internal error!
                        m_robot.App.ReportInternalError("No joint found for external axe {0} of {1}", robotExternalJointIndex,
                            m_robot.Name);
                    }
                    m_axes[i].SetJointAndRobotExternalJointIndex(extAxisJoint, robotExternalJointIndex);
                    break;
                }
            }
        }

        public void ComputeTuneDevice() // RS or Conveyor
        {
            if (m_axes == null)
                return;
            // The first axis with a joint decides the device. A device already set, by conveyor
            // name or by robot parameter, is never replaced.
            foreach (tApGalleTorMechUnitAxis axis in m_axes)
            {
                if (axis.Joint != null)
                {
                    ITxDevice device = COlpUtilMisc.GetDeviceFromJoint(axis.Joint);
                    if (m_deviceOrConveyor == null)
                        m_deviceOrConveyor = new COlpUtilDevice(device, m_robot.App);
                }
            }
        }

        public int GetLogicalAxisNumFromRobotExternalAxisIndex(int robotExternalAxisIndex)
        {
            if (m_axes == null)
                return c_INVALID_INT;
            foreach (tApGalleTorMechUnitAxis axis in m_axes)
            {
                if (axis.RobotExternalJointIdx == robotExternalAxisIndex)
                    return axis.LogicalAxisNumber;
            }
            return c_INVALID_INT;
        }

        public int GetPhysicalAxisIndexFromRobotExternalAxisIndex(int robotExternalAxisIndex)
        {
            if (m_axes == null)
                return c_INVALID_INT;
            foreach (tApGalleTorMechUnitAxis axis in m_axes)
            {
                if (axis.RobotExternalJointIdx == robotExternalAxisIndex)
                    return axis.PhysicalAxisIndex;
            }
            return c_INVALID_INT;
        }

        // build axis information by getting information from the RCS
        private void BuildAxesInfo()
        {
            if (m_robot.RrsServicesProvider == null)
                return;


            ArrayList mechUnitAxis = new ArrayList();
            // walk up the RRS tree until one of the following condition is met
            // - no more frame ids exist
            // - base frame id or world frame id is equal to the robot frame ids
            TxRRSCellFrame cellFrame = null;
            // The walk starts at the object frame and follows RelativeToId towards the robot,
            // collecting the joint bits of every frame it passes.
            string targetFrameName = RrsObjectFrameName; // Cell_Object or Rail0_1_Object
            if (m_name == null)
                return;
            do
            {
                // get frame information from RCS
                try
                {
                    // A failed or throwing lookup ends the walk, keeping the axes collected so
                    // far.
                    cellFrame = m_robot.RrsServicesProvider.GetCellFrame(TxRRSStorageType.TxRRS_CELL, targetFrameName);
                }
                catch
                {
                    cellFrame = null;
                }

                if (cellFrame != null)
                {
                    // expand the bit vector of the cell frame joint numbers to extract the physical axis indexes
                    BitVector32 jointBits =
                        COlpUtilMisc.RrsGetCellFrameJointNumbersToBitVector32(cellFrame.JointNumbers);
                    if (jointBits.Data != 0)
                    {
                        int idx = c_INVALID_INT;
                        // Bit i set adds physical axis index i, lowest first, so Data 5 (bits 0
                        // and 2) adds 0 and 2. CreateMask() is bit 0 and each CreateMask(prev) is
                        // one bit higher. The loop stops at 32 because CreateMask throws when
                        // given the top bit. A bit set in two frames on the path adds its index
                        // twice.
                        for (int i = 0; i < 32; ++i)
                        {
                            if (i == 0)
                                idx = BitVector32.CreateMask();
                            else
                                idx = BitVector32.CreateMask(idx);

                            if (jointBits[idx])
                                mechUnitAxis.Add(i);
                        }
                    }
                    // The next frame is the parent. The walk stops once the parent is the base
                    // frame (compared ignoring case) or the world frame id (compared exactly), so
                    // the bits of that last frame are never read.
                    targetFrameName = cellFrame.RelativeToId;
                }
                // quit scanning the tree
                // - when we reach the base frame
                // - when we reach the robot world frame
            } while (cellFrame != null &&
                     targetFrameName.ToUpperInvariant() != m_baseName.ToUpperInvariant() &&
                     targetFrameName != m_robot.RrsWorldFrameId);
            // did we find axes?
            if (mechUnitAxis.Count == 0)
                return;
            // yes! store them in our mech unit class
            m_axes = new tApGalleTorMechUnitAxis[mechUnitAxis.Count];
            // Axes keep the walk order, object frame first.
            int arrCount = 0;
            foreach (int physicalAxis in mechUnitAxis)
            {
                int logicalAxis = PhysicalAxisToLogicalAxis(physicalAxis);
                m_axes[arrCount++] = new tApGalleTorMechUnitAxis(this, logicalAxis, physicalAxis);
            }
        }

        /// <summary>
        /// Physical index 3 reads parameter "LogicalAxis 3" and parses its contents. A missing or
        /// throwing lookup gives c_INVALID_INT.
        /// </summary>
        private int PhysicalAxisToLogicalAxis(int physicalAxis)
        {
            string paramId = string.Format(C_STR_LOGICAL_AXIS_PARAM_ID_FMT, physicalAxis.ToString());
            TxRCSParameter rcsData2 = null;

            try
            {
                rcsData2 = m_robot.RrsServicesProvider.GetRCSData(TxRRSStorageType.TxRRS_CELL, paramId);
            }
            catch
            {
                rcsData2 = null;
            }

            if (rcsData2 != null)
            {
                return COlpUtilMisc.StringToInt(rcsData2.Contents);
            }

            return c_INVALID_INT;
        }


        // struct which holds the axis information of one mech unit
        public struct tApGalleTorMechUnitAxis
        {
            /// <summary>
            /// This is a value type: copies from a foreach or a property read don't change the
            /// stored element, so setters only take effect through an array index.
            /// </summary>
            private TxJoint m_joint; // the associated teknomatix joint
            private int m_logicalAxisNumber;
            private int m_physicalAxisIndex;
            private int m_robotExternalJointIdx; // the corresponding robot axis index
            private CApGalleTorMechanicalUnit m_mechUnit; // the parent mech unit

            internal tApGalleTorMechUnitAxis(CApGalleTorMechanicalUnit mechUnit, int logicalAxis,
                int physicalAxis)
            {
                m_mechUnit = mechUnit;
                m_logicalAxisNumber = logicalAxis;
                m_physicalAxisIndex = physicalAxis;
                m_joint = null;
                // Starts unmapped, so it matches no real external index until
                // SetJointAndRobotExternalJointIndex or the setter runs.
                m_robotExternalJointIdx = c_INVALID_INT;
            }

            internal int LogicalAxisNumber
            {
                get { return m_logicalAxisNumber; }
            }

            internal int PhysicalAxisIndex
            {
                get { return m_physicalAxisIndex; }
            }

            internal TxJoint Joint
            {
                get { return m_joint; }
                set { m_joint = value; }
            }

            internal int RobotExternalJointIdx
            {
                get { return m_robotExternalJointIdx; }
                set { m_robotExternalJointIdx = value; }
            }

            internal void SetJointAndRobotExternalJointIndex(TxJoint joint, int robotExternalJointIdx)
            {
                m_joint = joint;
                m_robotExternalJointIdx = robotExternalJointIdx;
            }
        }
    }
}

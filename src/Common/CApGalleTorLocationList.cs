/*
 * Presents a selection of robot locations as one editable object. Each property reads one
 * parameter from every location in the inherited m_locList and reports a single combined value.
 * Name, number and flag parameters go through the base GetXParameter/SetXParameter helpers, which
 * receive the private per-location accessor methods at the end of the class as delegates. Object
 * and enum parameters are combined inline: the getter returns the shared value only when every
 * location has one and all are equal, otherwise null or UNDEFINED. Their setters write the same
 * value to every location in list order.
 */
using System;
using Tecnomatix.Engineering;
using TxEuOlpUtil;


namespace TxEuGalleTor.Common
{
    /// <summary>
    /// Declares no fields of its own, so every value comes from or goes to the locations held by
    /// the base class, and this class caches nothing between calls.
    /// </summary>
    public class CApGalleTorLocationList : COlpUtilLocationList, IApGalleTorMotionParametrizableObjectWithCommands
    {
        /// <summary>
        /// Hands the object list and application layer to the base constructor unchanged; how the
        /// objects become location wrappers is decided there.
        /// </summary>
        public CApGalleTorLocationList(TxObjectList locList, COlpUtilApplicationLayer app)
            : base(locList, app)
        {
        }

        /// <summary>
        /// Builds this wrapper from an existing location list through the base constructor. The
        /// items must still be CApGalleTorLocation instances, because every property below casts
        /// each item to that type.
        /// </summary>
        public CApGalleTorLocationList(COlpUtilLocationList locList)
            : base(locList)
        {
        }

        /// <summary>
        /// Name parameters such as this one leave the combining rule to the base string helper and
        /// only pass it the matching private accessor pair. So the result for a mixed or empty
        /// selection is whatever that helper returns.
        /// </summary>
        public string SpotDataName
        {
            get
            {
                return GetStringParameter(GetSpotDataName);
            }
            set
            {
                SetStringParameter(SetSpotDataName, value);
            }
        }

        public string GunDataName
        {
            get
            {
                return GetStringParameter(GetGunDataName);
            }
            set
            {
                SetStringParameter(SetGunDataName, value);
            }
        }

        public string SpeedDataName
        {
            get
            {
                return GetStringParameter(GetSpeedDataName);
            }
            set
            {
                SetStringParameter(SetSpeedDataName, value);
            }
        }

        /// <summary>
        /// Returns the speed object shared by all locations, compared with Equals. Trace for speeds
        /// A, A, B: speed0 becomes A, the second passes Equals, and the third fails, so the result
        /// is null. A location with no speed also gives null at once. An empty list gives null
        /// because speed0 is never set, so null covers none, mixed and empty alike.
        /// </summary>
        public CApGalleTorSpeed Speed
        {
            get
            {
                CApGalleTorSpeed speed0 = null;

                // Each item is cast with as and then dereferenced directly, so every list item
                // must be a CApGalleTorLocation for this loop to run.
                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    CApGalleTorSpeed speed = loc.Speed;

                    if (speed == null)
                    {
                        return null;
                    }

                    // The first non-null speed becomes the reference value, and each later
                    // location is compared against it rather than against its neighbour.
                    if (speed0 == null)
                    {
                        speed0 = speed;
                    }
                    else if (!speed0.Equals(speed))
                    {
                        return null;
                    }
                }

                return speed0;
            }
            // Writes the same value to every location in list order; an empty list leaves nothing
            // changed. Assigning null passes null to each location, after which the getter reports
            // null.
            set
            {
                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    loc.Speed = value;
                }
            }
        }

        /// <summary>
        /// Read-only combination with the same rule as Speed. string.Equals here is ordinal and
        /// case-sensitive, so "a" and "A" count as different and the result is null.
        /// </summary>
        public string MotionTypeString
        {
            get
            {
                string motionTypeString0 = null;

                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    string motionTypeString = loc.MotionTypeString;

                    if (motionTypeString == null)
                    {
                        return null;
                    }

                    if (motionTypeString0 == null)
                    {
                        motionTypeString0 = motionTypeString;
                    }
                    else if (!motionTypeString0.Equals(motionTypeString))
                    {
                        return null;
                    }
                }

                return motionTypeString0;
            }
        }

        /// <summary>
        /// Delegates to the base string helper in the same way as SpotDataName, through the
        /// GetZoneDataName/SetZoneDataName pair.
        /// </summary>
        public string ZoneDataName
        {
            get
            {
                return GetStringParameter(GetZoneDataName);
            }
            set
            {
                SetStringParameter(SetZoneDataName, value);
            }
        }

        /// <summary>
        /// Uses the same all-equal-or-null rule as Speed and relies on CApGalleTorZone.Equals. If
        /// that type keeps the default object Equals, only identical references count as equal.
        /// </summary>
        public CApGalleTorZone Zone
        {
            get
            {
                CApGalleTorZone zone0 = null;

                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    CApGalleTorZone zone = loc.Zone;

                    if (zone == null)
                    {
                        return null;
                    }

                    if (zone0 == null)
                    {
                        zone0 = zone;
                    }
                    else if (!zone0.Equals(zone))
                    {
                        return null;
                    }
                }

                return zone0;
            }
            // Assigns the one given zone value to every location, so afterwards the getter sees
            // equal values and returns it, unless a location turns the value into null.
            set
            {
                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    loc.Zone = value;
                }
            }
        }

        /// <summary>
        /// Read-only through the list, with no setter here. It is combined with the same ordinal
        /// string comparison as MotionTypeString, so null means some location has no value or the
        /// values differ.
        /// </summary>
        public string CntProcess
        {
            get
            {
                string cntProcess0 = null;

                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    string cntProcess = loc.CntProcess;

                    if (cntProcess == null)
                    {
                        return null;
                    }

                    if (cntProcess0 == null)
                    {
                        cntProcess0 = cntProcess;
                    }
                    else if (!cntProcess0.Equals(cntProcess))
                    {
                        return null;
                    }
                }

                return cntProcess0;
            }
        }

        /// <summary>
        /// Tool data name is combined by the base string helper; the separate UpdateAttachment
        /// overload for tool data is what pushes tool data objects to the locations.
        /// </summary>
        public string ToolDataName
        {
            get
            {
                return GetStringParameter(GetToolDataName);
            }
            set
            {
                SetStringParameter(SetToolDataName, value);
            }
        }

        public string WobjDataName
        {
            get
            {
                return GetStringParameter(GetWobjDataName);
            }
            set
            {
                SetStringParameter(SetWobjDataName, value);
            }
        }

        public string LoadDataName
        {
            get
            {
                return GetStringParameter(GetLoadDataName);
            }
            set
            {
                SetStringParameter(SetLoadDataName, value);
            }
        }

        public string BeadDataName
        {
            get
            {
                return GetStringParameter(GetBeadDataName);
            }
            set
            {
                SetStringParameter(SetBeadDataName, value);
            }
        }

        public string TriggDataName
        {
            get
            {
                return GetStringParameter(GetTriggDataName);
            }
            set
            {
                SetStringParameter(SetTriggDataName, value);
            }
        }

        public string SeamDataName
        {
            get
            {
                return GetStringParameter(GetSeamDataName);
            }
            set
            {
                SetStringParameter(SetSeamDataName, value);
            }
        }

        public string WeldDataName
        {
            get
            {
                return GetStringParameter(GetWeldDataName);
            }
            set
            {
                SetStringParameter(SetWeldDataName, value);
            }
        }

        public string WeaveDataName
        {
            get
            {
                return GetStringParameter(GetWeaveDataName);
            }
            set
            {
                SetStringParameter(SetWeaveDataName, value);
            }
        }

        /// <summary>
        /// Numeric parameters use the base double helper in the same way as the name properties.
        /// The result is a plain double, so unlike the object properties it cannot signal a mixed
        /// selection with null.
        /// </summary>
        public double BeadDistance
        {
            get
            {
                return GetDoubleParameter(GetBeadDistance);
            }
            set
            {
                SetDoubleParameter(SetBeadDistance, value);
            }
        }

        /// <summary>
        /// Integer parameters go through the base int helper with the GetBeadNumber/SetBeadNumber
        /// pair; like the doubles, the value type gives no null for a mixed selection.
        /// </summary>
        public int BeadNumber
        {
            get
            {
                return GetIntParameter(GetBeadNumber);
            }
            set
            {
                SetIntParameter(SetBeadNumber, value);
            }
        }

        public int WeldProgramNumber
        {
            get
            {
                return GetIntParameter(GetWeldProgramNumber);
            }
            set
            {
                SetIntParameter(SetWeldProgramNumber, value);
            }
        }

        public double AccelerationRamp
        {
            get
            {
                return GetDoubleParameter(GetAccelerationRamp);
            }
            set
            {
                SetDoubleParameter(SetAccelerationRamp, value);
            }
        }

        /// <summary>
        /// Combined like Speed: the first non-null AccSet becomes the reference, and each later one
        /// must Equal it, or the result is null.
        /// </summary>
        public CApGalleTorAccSet AccSet
        {
            get
            {
                CApGalleTorAccSet accSet0 = null;

                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    CApGalleTorAccSet accSet = loc.AccSet;

                    if (accSet == null)
                    {
                        return null;
                    }

                    if (accSet0 == null)
                    {
                        accSet0 = accSet;
                    }
                    else if (!accSet0.Equals(accSet))
                    {
                        return null;
                    }
                }

                return accSet0;
            }
            // Writes the same AccSet value to every location, including null if null is passed.
            set
            {
                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    loc.AccSet = value;
                }
            }
        }

        public double MaxSpeed
        {
            get
            {
                return GetDoubleParameter(GetMaxSpeed);
            }
            set
            {
                SetDoubleParameter(SetMaxSpeed, value);
            }
        }

        /// <summary>
        /// Same all-equal-or-null scheme as Speed and AccSet, using CApGalleTorVelSet.Equals for
        /// the comparison.
        /// </summary>
        public CApGalleTorVelSet VelSet
        {
            get
            {
                CApGalleTorVelSet velSet0 = null;

                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    CApGalleTorVelSet velSet = loc.VelSet;

                    if (velSet == null)
                    {
                        return null;
                    }

                    if (velSet0 == null)
                    {
                        velSet0 = velSet;
                    }
                    else if (!velSet0.Equals(velSet))
                    {
                        return null;
                    }
                }

                return velSet0;
            }
            set
            {
                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    loc.VelSet = value;
                }
            }
        }

        /// <summary>
        /// UNDEFINED serves as both the not-set marker and the mixed result. A location reporting
        /// UNDEFINED returns UNDEFINED at once, two locations with different defined flags also
        /// return UNDEFINED, and an empty list returns the initial UNDEFINED. Enum values compare
        /// with !=, so no Equals override is involved.
        /// </summary>
        public EnumOlpUtilOnOff ConfJFlag
        {
            get
            {
                EnumOlpUtilOnOff confJFlag0 = EnumOlpUtilOnOff.UNDEFINED;

                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    EnumOlpUtilOnOff confJFlag = loc.ConfJFlag;

                    if (confJFlag == EnumOlpUtilOnOff.UNDEFINED)
                    {
                        return EnumOlpUtilOnOff.UNDEFINED;
                    }

                    // This seed check is reliable because an UNDEFINED location already returned
                    // above. After the first location, confJFlag0 always holds a defined value.
                    if (confJFlag0 == EnumOlpUtilOnOff.UNDEFINED)
                    {
                        confJFlag0 = confJFlag;
                    }
                    else if (confJFlag0 != confJFlag)
                    {
                        return EnumOlpUtilOnOff.UNDEFINED;
                    }
                }

                return confJFlag0;
            }
            // Writing UNDEFINED is accepted and puts UNDEFINED on every location, after which the
            // getter reports UNDEFINED for the selection.
            set
            {
                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    loc.ConfJFlag = value;
                }
            }
        }

        /// <summary>
        /// Same rules as ConfJFlag, applied to each location's ConfLFlag: UNDEFINED for an empty,
        /// partly undefined or mixed selection.
        /// </summary>
        public EnumOlpUtilOnOff ConfLFlag
        {
            get
            {
                EnumOlpUtilOnOff confLFlag0 = EnumOlpUtilOnOff.UNDEFINED;

                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    EnumOlpUtilOnOff confLFlag = loc.ConfLFlag;

                    if (confLFlag == EnumOlpUtilOnOff.UNDEFINED)
                    {
                        return EnumOlpUtilOnOff.UNDEFINED;
                    }

                    if (confLFlag0 == EnumOlpUtilOnOff.UNDEFINED)
                    {
                        confLFlag0 = confLFlag;
                    }
                    else if (confLFlag0 != confLFlag)
                    {
                        return EnumOlpUtilOnOff.UNDEFINED;
                    }
                }

                return confLFlag0;
            }
            set
            {
                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    loc.ConfLFlag = value;
                }
            }
        }

        /// <summary>
        /// TCP zone and TCP speed are doubles handled by the base double helper, so a mixed
        /// selection yields whatever number that helper chooses.
        /// </summary>
        public double TcpZone
        {
            get
            {
                return GetDoubleParameter(GetTcpZone);
            }
            set
            {
                SetDoubleParameter(SetTcpZone, value);
            }
        }

        public double TcpSpeed
        {
            get
            {
                return GetDoubleParameter(GetTcpSpeed);
            }
            set
            {
                SetDoubleParameter(SetTcpSpeed, value);
            }
        }

        /// <summary>
        /// These flag values go through the base EnumOlpUtilBool helper rather than an inline loop,
        /// so their result for a mixed selection is set by that helper.
        /// </summary>
        public EnumOlpUtilBool ConcFlag
        {
            get
            {
                return GetEnumOlpUtilBoolParameter(GetConcFlag);
            }
            set
            {
                SetEnumOlpUtilBoolParameter(SetConcFlag, value);
            }
        }

        public EnumOlpUtilBool NoConcFlag
        {
            get
            {
                return GetEnumOlpUtilBoolParameter(GetNoConcFlag);
            }
            set
            {
                SetEnumOlpUtilBoolParameter(SetNoConcFlag, value);
            }
        }

        public EnumOlpUtilBool InPosFlag
        {
            get
            {
                return GetEnumOlpUtilBoolParameter(GetInPosFlag);
            }
            set
            {
                SetEnumOlpUtilBoolParameter(SetInPosFlag, value);
            }
        }

        public EnumOlpUtilBool CorrFlag
        {
            get
            {
                return GetEnumOlpUtilBoolParameter(GetCorrFlag);
            }
            set
            {
                SetEnumOlpUtilBoolParameter(SetCorrFlag, value);
            }
        }

        /// <summary>
        /// Forwards the work object data to each location in list order; the attachment itself is
        /// done by CApGalleTorLocation.UpdateAttachment. An exception from one location stops the
        /// loop, so earlier locations stay updated and later ones are left untouched.
        /// </summary>
        public void UpdateAttachment(CApGalleTorWobjData wobjdata)
        {
            foreach (COlpUtilLocation _loc in m_locList)
            {
                CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                loc.UpdateAttachment(wobjdata);
            }
        }

        /// <summary>
        /// Tool data overload with the same per-location forwarding and the same partial update if
        /// one location throws.
        /// </summary>
        public void UpdateAttachment(CApGalleTorToolData tooldata)
        {
            foreach (COlpUtilLocation _loc in m_locList)
            {
                CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                loc.UpdateAttachment(tooldata);
            }
        }

        /// <summary>
        /// Unlike the EnumOlpUtilBool flags, this is a plain bool obtained by casting the base bool
        /// helper's result. At this level a selection has no third state for a mixed value.
        /// </summary>
        public bool SMEQ
        {
            get
            {
                return (bool) GetBoolParameter(GetSMEQ);
            }
            set
            {
                SetBoolParameter(SetSMEQ, value);
            }
        }

        /// <summary>
        /// Same cast-to-bool pattern as SMEQ, using the GetQuickRelease/SetQuickRelease pair.
        /// </summary>
        public bool QuickRelease
        {
            get
            {
                return (bool)GetBoolParameter(GetQuickRelease);
            }
            set
            {
                SetBoolParameter(SetQuickRelease, value);
            }
        }

        /// <summary>
        /// Read-only, since only a getter accessor exists for this offset, so it cannot be changed
        /// through the list.
        /// </summary>
        public double GunCompensationOffsetZ
        {
            get
            {
                return GetDoubleParameter(GetGunCompensationOffsetZ);
            }
        }

        /// <summary>
        /// Combined like Speed, using CApGalleTorPathAccLim.Equals. Any location without a limit,
        /// or any difference between locations, gives null.
        /// </summary>
        public CApGalleTorPathAccLim PathAccLim
        {
            get
            {
                CApGalleTorPathAccLim pathAccLim0 = null;

                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    CApGalleTorPathAccLim pathAccLim = loc.PathAccLim;

                    if (pathAccLim == null)
                    {
                        return null;
                    }

                    if (pathAccLim0 == null)
                    {
                        pathAccLim0 = pathAccLim;
                    }
                    else if (!pathAccLim0.Equals(pathAccLim))
                    {
                        return null;
                    }
                }

                return pathAccLim0;
            }
            // Writes the same path acceleration limit to every location in list order.
            set
            {
                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    loc.PathAccLim = value;
                }
            }
        }

        /// <summary>
        /// Same all-equal-or-null rule for the world acceleration limit, and its setter writes the
        /// one value to every location.
        /// </summary>
        public CApGalleTorWorldAccLim WorldAccLim
        {
            get
            {
                CApGalleTorWorldAccLim worldAccLim0 = null;

                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    CApGalleTorWorldAccLim worldAccLim = loc.WorldAccLim;

                    if (worldAccLim == null)
                    {
                        return null;
                    }

                    if (worldAccLim0 == null)
                    {
                        worldAccLim0 = worldAccLim;
                    }
                    else if (!worldAccLim0.Equals(worldAccLim))
                    {
                        return null;
                    }
                }

                return worldAccLim0;
            }
            set
            {
                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    loc.WorldAccLim = value;
                }
            }
        }

        /// <summary>
        /// Uses the same scheme as ConfJFlag, with EnumGalleTorMotionProcessMode.UNDEFINED as the
        /// result for an empty, partly undefined or mixed selection.
        /// </summary>
        public EnumGalleTorMotionProcessMode MotionProcessModeSet
        {
            get
            {
                EnumGalleTorMotionProcessMode motionProcessModeSet0 = EnumGalleTorMotionProcessMode.UNDEFINED;

                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    EnumGalleTorMotionProcessMode motionProcessModeSet
                        = loc.MotionProcessModeSet;

                    // An undefined mode on any single location ends the scan at once, without
                    // looking at the remaining locations.
                    if (motionProcessModeSet == EnumGalleTorMotionProcessMode.UNDEFINED)
                    {
                        return EnumGalleTorMotionProcessMode.UNDEFINED;
                    }

                    if (motionProcessModeSet0 == EnumGalleTorMotionProcessMode.UNDEFINED)
                    {
                        motionProcessModeSet0 = motionProcessModeSet;
                    }
                    else if (motionProcessModeSet0 != motionProcessModeSet)
                    {
                        return EnumGalleTorMotionProcessMode.UNDEFINED;
                    }
                }

                return motionProcessModeSet0;
            }
            // Setting a mode writes it to every location, so a later read returns that mode unless
            // it is UNDEFINED.
            set
            {
                foreach (COlpUtilLocation _loc in m_locList)
                {
                    CApGalleTorLocation loc = _loc as CApGalleTorLocation;
                    loc.MotionProcessModeSet = value;
                }
            }
        }

        /// <summary>
        /// Does not consult the locations: the getter returns UNDEFINED for any selection, and the
        /// setter discards the value it is given.
        /// </summary>
        public EnumGalleTorOperationStorageType OperationStorageType
        {
            get
            {
                return EnumGalleTorOperationStorageType.UNDEFINED;
            }
            set
            {
            }
        }

        /// <summary>
        /// Read from the robot rather than from the locations, so the value is the same whatever
        /// locations are selected. It depends on Robot resolving to a CApGalleTorRobot.
        /// </summary>
        public EnumOlpUtilBool PayloadsInWristCoords
        {
            get
            {
                return Robot.SimOptionPayloadInWristCoords;
            }
        }

        /// <summary>
        /// Overrides the base Comment so that reads and writes go through each
        /// CApGalleTorLocation's own Comment property, by way of the base string helper.
        /// </summary>
        public override string Comment
        {
            get
            {
                return GetStringParameter(GetComment);
            }
            set
            {
                SetStringParameter(SetComment, value);
            }
        }

        /// <summary>
        /// Casts the base GetRobot result with as, so it gives null when the robot is not a
        /// CApGalleTorRobot.
        /// </summary>
        private CApGalleTorRobot Robot
        {
            get
            {
                return GetRobot() as CApGalleTorRobot;
            }
        }

        /// <summary>
        /// The private Get/Set pairs below are the delegates passed to the base parameter helpers.
        /// Each takes one location from the helper, casts it to CApGalleTorLocation and reads or
        /// writes a single property.
        /// </summary>
        private string GetSpotDataName(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).SpotDataName;
        }

        /// <summary>
        /// Requires loc to be a CApGalleTorLocation, because the result of the as-cast is
        /// dereferenced directly in the assignment.
        /// </summary>
        private void SetSpotDataName(COlpUtilLocation loc, string val)
        {
            (loc as CApGalleTorLocation).SpotDataName = val;
        }

        private string GetGunDataName(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).GunDataName;
        }

        private void SetGunDataName(COlpUtilLocation loc, string val)
        {
            (loc as CApGalleTorLocation).GunDataName = val;
        }

        private string GetSpeedDataName(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).SpeedDataName;
        }

        private void SetSpeedDataName(COlpUtilLocation loc, string val)
        {
            (loc as CApGalleTorLocation).SpeedDataName = val;
        }

        private string GetZoneDataName(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).ZoneDataName;
        }

        private void SetZoneDataName(COlpUtilLocation loc, string val)
        {
            (loc as CApGalleTorLocation).ZoneDataName = val;
        }

        private string GetToolDataName(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).ToolDataName;
        }

        private void SetToolDataName(COlpUtilLocation loc, string val)
        {
            (loc as CApGalleTorLocation).ToolDataName = val;
        }

        private string GetWobjDataName(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).WobjDataName;
        }

        private void SetWobjDataName(COlpUtilLocation loc, string val)
        {
            (loc as CApGalleTorLocation).WobjDataName = val;
        }

        private string GetLoadDataName(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).LoadDataName;
        }

        private void SetLoadDataName(COlpUtilLocation loc, string val)
        {
            (loc as CApGalleTorLocation).LoadDataName = val;
        }

        private string GetBeadDataName(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).BeadDataName;
        }

        private void SetBeadDataName(COlpUtilLocation loc, string val)
        {
            (loc as CApGalleTorLocation).BeadDataName = val;
        }

        private string GetTriggDataName(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).TriggDataName;
        }

        private void SetTriggDataName(COlpUtilLocation loc, string val)
        {
            (loc as CApGalleTorLocation).TriggDataName = val;
        }

        private string GetSeamDataName(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).SeamDataName;
        }

        private void SetSeamDataName(COlpUtilLocation loc, string val)
        {
            (loc as CApGalleTorLocation).SeamDataName = val;
        }

        private string GetWeldDataName(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).WeldDataName;
        }

        private void SetWeldDataName(COlpUtilLocation loc, string val)
        {
            (loc as CApGalleTorLocation).WeldDataName = val;
        }

        private string GetWeaveDataName(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).WeaveDataName;
        }

        private void SetWeaveDataName(COlpUtilLocation loc, string val)
        {
            (loc as CApGalleTorLocation).WeaveDataName = val;
        }

        /// <summary>
        /// Numeric accessors follow the same pattern, supplying double or int values to the base
        /// numeric helpers used by the number properties above.
        /// </summary>
        private double GetBeadDistance(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).BeadDistance;
        }

        private void SetBeadDistance(COlpUtilLocation loc, double val)
        {
            (loc as CApGalleTorLocation).BeadDistance = val;
        }

        private int GetBeadNumber(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).BeadNumber;
        }

        private void SetBeadNumber(COlpUtilLocation loc, int val)
        {
            (loc as CApGalleTorLocation).BeadNumber = val;
        }

        private int GetWeldProgramNumber(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).WeldProgramNumber;
        }

        private void SetWeldProgramNumber(COlpUtilLocation loc, int val)
        {
            (loc as CApGalleTorLocation).WeldProgramNumber = val;
        }

        private double GetAccelerationRamp(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).AccelerationRamp;
        }

        private void SetAccelerationRamp(COlpUtilLocation loc, double val)
        {
            (loc as CApGalleTorLocation).AccelerationRamp = val;
        }

        private double GetMaxSpeed(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).MaxSpeed;
        }

        private void SetMaxSpeed(COlpUtilLocation loc, double val)
        {
            (loc as CApGalleTorLocation).MaxSpeed = val;
        }

        private double GetTcpZone(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).TcpZone;
        }

        private void SetTcpZone(COlpUtilLocation loc, double val)
        {
            (loc as CApGalleTorLocation).TcpZone = val;
        }

        private double GetTcpSpeed(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).TcpSpeed;
        }

        private void SetTcpSpeed(COlpUtilLocation loc, double val)
        {
            (loc as CApGalleTorLocation).TcpSpeed = val;
        }

        /// <summary>
        /// EnumOlpUtilBool accessors feed the base flag helper used by ConcFlag, NoConcFlag,
        /// InPosFlag and CorrFlag.
        /// </summary>
        private EnumOlpUtilBool GetConcFlag(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).ConcFlag;
        }

        private void SetConcFlag(COlpUtilLocation loc, EnumOlpUtilBool val)
        {
            (loc as CApGalleTorLocation).ConcFlag = val;
        }

        private EnumOlpUtilBool GetNoConcFlag(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).NoConcFlag;
        }

        private void SetNoConcFlag(COlpUtilLocation loc, EnumOlpUtilBool val)
        {
            (loc as CApGalleTorLocation).NoConcFlag = val;
        }

        private EnumOlpUtilBool GetInPosFlag(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).InPosFlag;
        }

        private void SetInPosFlag(COlpUtilLocation loc, EnumOlpUtilBool val)
        {
            (loc as CApGalleTorLocation).InPosFlag = val;
        }

        private EnumOlpUtilBool GetCorrFlag(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).CorrFlag;
        }

        private void SetCorrFlag(COlpUtilLocation loc, EnumOlpUtilBool val)
        {
            (loc as CApGalleTorLocation).CorrFlag = val;
        }

        /// <summary>
        /// Plain bool accessors used by SMEQ and QuickRelease, whose getters cast the helper's
        /// result back to bool.
        /// </summary>
        private bool GetSMEQ(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).SMEQ;
        }

        private void SetSMEQ(COlpUtilLocation loc, bool val)
        {
            (loc as CApGalleTorLocation).SMEQ = val;
        }

        private bool GetQuickRelease(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).QuickRelease;
        }

        private void SetQuickRelease(COlpUtilLocation loc, bool val)
        {
            (loc as CApGalleTorLocation).QuickRelease = val;
        }

        /// <summary>
        /// Only a getter exists for this offset, matching the read-only GunCompensationOffsetZ
        /// property.
        /// </summary>
        private double GetGunCompensationOffsetZ(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).GunCompensationOffsetZ;
        }

        /// <summary>
        /// Accessor pair for the Comment override. It reads the location's Comment, not the list's,
        /// so the override does not call back into itself.
        /// </summary>
        private string GetComment(COlpUtilLocation loc)
        {
            return (loc as CApGalleTorLocation).Comment;
        }

        private void SetComment(COlpUtilLocation loc, string val)
        {
            (loc as CApGalleTorLocation).Comment = val;
        }
    }
}

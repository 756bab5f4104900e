/*
 * Turns the motion settings of each simulated location into RRS engine calls and RCS data writes:
 * speed or motion time, fly-by zones, configuration control, acceleration limits, work frames and
 * payload. Init stores the location, and SetRrsMotionParams then applies modal parameters first,
 * then speed, zone and concurrency, then frames and load, and finally selects the motion type. One
 * tGalleTorRrsParams value caches what was last sent. Most setters compare against that cache and
 * skip the engine call when nothing changed. Setting a cached frame or zone back to null or zero
 * forces it to be resent for the next location.
 */
using System;
using Tecnomatix.Engineering;
using TxEuGalleTor.Common;
using TxEuOlpUtil;

namespace TxEuGalleTor.RrsSim {
  /// <summary>
  /// Derived classes can override the virtual properties and the GetTcpSpeed and IsZoneSimulated
  /// hooks. They share the same cache through the protected m_currentRrsParams and
  /// m_currentSimulatedLoc fields.
  /// </summary>
  public class CApGalleTorMotionParamsHandler {
    public const string C_RRS_CONFIG_CONTROL_CONFJ = "ConfJ";
    public const string C_RRS_CONFIG_CONTROL_CONFL = "ConfL";
    public const string C_RRS_CONFIG_CONTROL_ON = "On";
    public const string C_RRS_CONFIG_CONTROL_OFF = "Off";
    /// <summary>
    /// The default speed cap is in mm/s, the unit SetVelSet logs for MaxSpeed. SetSpeed clamps the
    /// scaled TCP speed to the cached MaxSpeed.
    /// </summary>
    public const double C_DEFAULT_MAX_SPEED = 5000.0;
    /// <summary>
    /// The default override, and also the divisor in SetSpeed. An override of 50 gives a scale of
    /// 0.5, which halves both the TCP speed and the orientation speed.
    /// </summary>
    public const double C_DEFAULT_OVERRIDE_SPEED = 100.0;
    /// <summary>
    /// Seeds both OverrideAcc and AccelRamp in SetDefaultRrsMotionParams. It is only cached there;
    /// SetAccSet is what sends values to the engine.
    /// </summary>
    public const double C_DEFAULT_ACCELERATION = 80.0;

    private enum EnumGalleTorOrientationInterpolationType {
      VAR, // Variable orientation speed
      CONST, // Constant orientation speed
      JOINT // Equivalent to RAPID command MoveJ
    }
    /// <summary>
    /// The numeric values matter. Types with no dedicated engine call in
    /// SetCartesianPositionAcceleration are written to RCS with their integer value: PATH_ACC_RESET
    /// is 4, PATH_DEC_RESET is 5, WORLD_ACCELERATION is 10 and WORLD_ACC_RESET is 11.
    /// </summary>
    private enum EnumGalleTorCartesianPositionAccelerationType {
      C_RRS_CART_POS_ACC_PATH_ACCELERATION = 1,
      C_RRS_CART_POS_ACC_PATH_DECELERATION,
      C_RRS_CART_POS_ACC_PATH_ACCELERATION_AND_DECELERATION,
      C_RRS_CART_POS_ACC_PATH_ACC_RESET,
      C_RRS_CART_POS_ACC_PATH_DEC_RESET,

      C_RRS_CART_POS_ACC_WORLD_ACCELERATION = 10,
      C_RRS_CART_POS_ACC_WORLD_ACC_RESET
    }
    /// <summary>
    /// Cache of the values last pushed to the engine. It is a struct held in a field, so its
    /// members are updated in place through m_currentRrsParams. A null frame or zone and a zero
    /// speed, time or zone make the next matching setter resend.
    /// </summary>
    protected struct tGalleTorRrsParams {
      public TxFrame ObjectFrame;
      public COlpUtilWorkToolOrFrame ToolFrame;
      public COlpUtilWorkToolOrFrame RemoteTcpFrame;
      public CApGalleTorToolData MountedToolData;
      public double OverrideSpeed;
      public double MaxSpeed;
      public double OverrideAcc;
      public double AccelRamp;
      public EnumOlpUtilOnOff ConfJ;
      public EnumOlpUtilOnOff ConfL;
      public bool FlyBy;
      public int ConcLevel;
      public tApGalleTorLoadDataVal Load;
      public CApGalleTorLoadData GripLoadData;
      public TxRRSMotionType MotionType;
      public double TcpSpeed;
      public double OriSpeed;
      public double MotionTime;
      public double TcpZone;
      public CApGalleTorZoneData ZoneData;
    };

    /// <summary>
    /// Tolerance for the speed, motion time and TCP zone setters. A new value within 0.001 of the
    /// cached one is not resent.
    /// </summary>
    private const double C_EPSILON_DOUBLE = 0.001d;
    private const string C_RCS_PARAM_TIME_COMPENSATION = "TimeCompensation";
    private const string C_RCS_PARAM_PHYSICAL_AXIS_SCALE = "PhysicalAxisScale";
    private const string C_RCS_PARAM_LOGICAL_AXIS_SCALE = "LogicalAxisScale";
    private const string C_RCS_PARAM_LOGICAL_AXIS_SCALE_VALUE_FMT = "{0};{1}";
    private const string C_RCS_PARAM_AXIS_SCALE_VALUE_FMT = "{0};{1}";
    private const string C_RCS_PARAM_SET_CARTESIAN_POSITION_ACCELERATION = "SetCartesianPositionAcceleration";
    private const string C_RCS_PARAM_CARTESIAN_POSITION_ACCELERATION_VALUE_FMT = "{0};{1}";
    private const string C_RCS_PARAM_MOTION_PROCESS_MODE_SET = "MotionProcessModeSet";
    private const string C_RCS_PARAM_LOAD_MASS = "tooldata.tload.mass";
    private const string C_RCS_PARAM_LOAD_COG_X = "tooldata.tload.cog.x";
    private const string C_RCS_PARAM_LOAD_COG_Y = "tooldata.tload.cog.y";
    private const string C_RCS_PARAM_LOAD_COG_Z = "tooldata.tload.cog.z";
    private const string C_RCS_PARAM_LOAD_AOM_Q1 = "tooldata.tload.aom.q1";
    private const string C_RCS_PARAM_LOAD_AOM_Q2 = "tooldata.tload.aom.q2";
    private const string C_RCS_PARAM_LOAD_AOM_Q3 = "tooldata.tload.aom.q3";
    private const string C_RCS_PARAM_LOAD_AOM_Q4 = "tooldata.tload.aom.q4";
    private const string C_RCS_PARAM_LOAD_IX = "tooldata.tload.ix";
    private const string C_RCS_PARAM_LOAD_IY = "tooldata.tload.iy";
    private const string C_RCS_PARAM_LOAD_IZ = "tooldata.tload.iz";
    private const int C_RRS_DEFAULT_TIME_COMPENSATION = 3;
    /// <summary>
    /// Parameter ids passed to SetFlybyCriteriaParameter. SetTcpZone sends id 1, and
    /// SetFlybyZoneData sends ids 2 to 6 together.
    /// </summary>
    private const int C_RRS_FLYBY_PARAM_PZONE_TCP = 1;
    private const int C_RRS_FLYBY_PARAM_PZONE_ORI = 2;
    private const int C_RRS_FLYBY_PARAM_PZONE_EAX = 3;
    private const int C_RRS_FLYBY_PARAM_ZONE_ORI = 4;
    private const int C_RRS_FLYBY_PARAM_ZOME_LEAX = 5;
    private const int C_RRS_FLYBY_PARAM_ZONE_REAX = 6;
    /// <summary>
    /// Limit used by HandleConcFlag. The sixth consecutive concurrent via point exceeds it and
    /// resets the counter to 0.
    /// </summary>
    private const int C_MAX_CONC_LEVEL = 5;
    /// <summary>
    /// True while a tool's TCP is temporarily shifted by the tip wear offset in SetMountedToolTcpf.
    /// While it is set, that method does not apply the shift again.
    /// </summary>
    private bool m_toolDataChanged = false;
    /// <summary>
    /// Keeps the RW515 SOFTEQ branch of GetToolData from reporting TOOLDATA_NOT_SET more than once
    /// per handler instance.
    /// </summary>
    private bool m_toolDataNotSetDisplayed = false;
    protected CApGalleTorRrsSim m_app;
    protected COlpUtilRrsHandler m_rrsHandler;
    protected CApGalleTorLocation m_currentSimulatedLoc;
    protected tGalleTorRrsParams m_currentRrsParams;

    public CApGalleTorMotionParamsHandler(CApGalleTorRrsSim app, COlpUtilRrsHandler rrsHandler) {
      m_app = app;
      m_rrsHandler = rrsHandler;
    }

    /// <summary>
    /// Returns false until Init has supplied a location, even if the cached FlyBy flag is set.
    /// </summary>
    public virtual bool CurrFlyByMode {
      get {
        if (m_currentSimulatedLoc == null) {
          return false;
        }

        return m_currentRrsParams.FlyBy;
      }
    }
    /// <summary>
    /// Reads the current location's motion type, so Init must already have run. A type other than
    /// PTP, LIN or CIRC is reported and treated as PTP, and CIRC becomes LIN in auto-teach or
    /// single-location motion. HandleMotionParameterConf and SetRrsMotionParams both read this
    /// property, and the report is repeated on each read.
    /// </summary>
    public virtual TxRRSMotionType CurrMotionType {
      get {
        TxRRSMotionType motionType = m_currentSimulatedLoc.RrsMotionType;
        if (motionType != TxRRSMotionType.TxRRSMotionTypePTP &&
            motionType != TxRRSMotionType.TxRRSMotionTypeLIN &&
            motionType != TxRRSMotionType.TxRRSMotionTypeCIRC) {
          m_app.ReportError("UNSUPPORTED_MOTION_TYPE_USING_PTP",
              motionType.ToString());
          motionType = TxRRSMotionType.TxRRSMotionTypePTP;
        }

        if (motionType == TxRRSMotionType.TxRRSMotionTypeCIRC) {
          // Convert Circular to LIN if AutoTeach mode
          if (m_app.AutoTeach || m_app.IsMotionToSingleLocation) {
            motionType = TxRRSMotionType.TxRRSMotionTypeLIN;
          }
        }

        return motionType;
      }
    }
    /// <summary>
    /// True while HandleConcFlag is counting a run of consecutive concurrent via points.
    /// </summary>
    public virtual bool IsConc {
      get {
        return (m_currentRrsParams.ConcLevel != 0);
      }
    }
    public double CurrOverrideAcc {
      get {
        return m_currentRrsParams.OverrideAcc;
      }
    }
    public double CurrAccelRamp {
      get {
        return m_currentRrsParams.AccelRamp;
      }
    }
    /// <summary>
    /// Set by callers. While it is non-null, SetLoad adds this grip load to the location or tool
    /// load for every location.
    /// </summary>
    public CApGalleTorLoadData CurrGripLoadData {
      get {
        return m_currentRrsParams.GripLoadData;
      }
      set {
        m_currentRrsParams.GripLoadData = value;
      }
    }

    /// <summary>
    /// Must be called before SetRrsMotionParams and the other handlers, which dereference the
    /// stored location without a null check.
    /// </summary>
    public virtual void Init(CApGalleTorLocation currentLocation) {
      m_currentSimulatedLoc = currentLocation;
    }

    /// <summary>
    /// Resets the engine's frames, configuration control and time compensation. Speeds,
    /// acceleration, zone and motion type are written only to the cache and reach the engine
    /// through later setters. Zeroing TcpSpeed, OriSpeed, MotionTime and TcpZone, and nulling
    /// ZoneData, makes the next SetSpeed and SetZone resend. Caching PTP gives
    /// HandleMotionParameterConf its previous type to compare against.
    /// </summary>
    public virtual void SetDefaultRrsMotionParams() {
      SetDefaultFrames();
      SetConfigControl(C_RRS_CONFIG_CONTROL_CONFJ, EnumOlpUtilOnOff.On);
      SetConfigControl(C_RRS_CONFIG_CONTROL_CONFL, EnumOlpUtilOnOff.On);
      TurnOnTimeCompensation();
      m_currentRrsParams.MaxSpeed = C_DEFAULT_MAX_SPEED;
      m_currentRrsParams.OverrideSpeed = C_DEFAULT_OVERRIDE_SPEED;
      m_currentRrsParams.OverrideAcc = C_DEFAULT_ACCELERATION;
      m_currentRrsParams.AccelRamp = C_DEFAULT_ACCELERATION;
      m_currentRrsParams.ConcLevel = 0;
      m_currentRrsParams.Load = new tApGalleTorLoadDataVal(-1,
        new TxVector(), new TxTransformation(), new TxVector());
      m_currentRrsParams.TcpSpeed = 0;
      m_currentRrsParams.OriSpeed = 0;
      m_currentRrsParams.MotionTime = 0;
      m_currentRrsParams.TcpZone = 0;
      m_currentRrsParams.ZoneData = null;
      m_currentRrsParams.MotionType = TxRRSMotionType.TxRRSMotionTypePTP;
    }

    public virtual void SetRrsMotionParams() {
      // Handle motion parameters
      // Important to handle confj & confl before speed, or you risk getting a differen motion than expected
      // since speed could be set to a high value and then set back to another, and that will result in a different
      // motion.
      HandleModalMotionParameters();

      // Handle mode specific parameters
      SetSpeed();
      // Runs after SetSpeed and before HandleConcFlag. It may change the fly-by mode that
      // CurrFlyByMode reports.
      SetZone();
      HandleConcFlag();

      // Common parameters
      SetFrames();
      SetLoad();

      // Check for mismatches between Motion Type and Types
      m_currentRrsParams.MotionType = CurrMotionType;

      m_app.ReportDebugNote("SelectMotionType " + m_currentRrsParams.MotionType);
      // MotionType is cached only after HandleMotionParameterConf has compared against the old
      // value. The next location therefore sees this one's type as the previous one.
      m_app.RrsEngineServices.SelectMotionType(m_currentRrsParams.MotionType);
    }

    /// <summary>
    /// Turns fly-by off through the cached flag only. The cached ZoneData and TcpZone stay as they
    /// were.
    /// </summary>
    public virtual void ForceFullArrivalZoneSettings() {
      SelectFlyByMode(false);
    }

    public virtual void HandleMotionParameterAccSet() {
      SetAccSet(m_currentSimulatedLoc.RrsOverrideAcceleration, 
                m_currentSimulatedLoc.AccelerationRamp, 
                false);
    }
    /// <summary>
    /// Each value is skipped on its own when uninitialized. Unlike the speed setters, a given value
    /// is always sent, with no epsilon check. When isNodalValues is true the engine receives the
    /// values but the cache keeps the modal ones. For example, SetAccSet(50, uninitialized, false)
    /// caches and sends acceleration 50 and leaves the ramp untouched.
    /// </summary>
    public void SetAccSet(double dOverrideAcc, double dAccelRamp,
                          bool isNodalValues) {
      if (dOverrideAcc != COlpUtilMisc.C_DOUBLE_UNINITIALIZED) {

        if (!isNodalValues) {
          m_currentRrsParams.OverrideAcc = dOverrideAcc;
        }

        m_app.ReportDebugNote("Set Acceleration {0}", 
                              dOverrideAcc.ToString());
        m_app.RrsEngineServices.SetAllJointsAccelerations(dOverrideAcc,
            TxRRSAccelerationType.TxRRSAccelerationTypeBoth);
      }

      if (dAccelRamp != COlpUtilMisc.C_DOUBLE_UNINITIALIZED) {

        if (!isNodalValues) {
          m_currentRrsParams.AccelRamp = dAccelRamp;
        }

        m_app.ReportDebugNote("Set Acceleration Ramp {0}", 
                              dAccelRamp.ToString());
        m_app.RrsEngineServices.SetAllJointsJerks(dAccelRamp, 
            TxRRSAccelerationType.TxRRSAccelerationTypeBoth);
      }
    }

    /// <summary>
    /// Builds a 1-based mapping from each robot external axis to its physical axis and sends it. It
    /// then writes scale factors for external and logical axes. If any external axis has no
    /// physical axis, the method reports it and returns before sending the mapping or any scale. A
    /// failed mapping call is reported, and the scales are still written.
    /// </summary>
    public void SetRrsExternalAxesMapping() {
      int[] mapping = new int[m_app.Robot.NumExtAxes];

      for (int ax = 0; ax < m_app.Robot.NumExtAxes; ax++) {
        int physicalIndex = m_app.Robot.MechanicalUnitHandler.GetPhysicalAxisIndexFromRobotExternalAxisIndex(ax);
        if (physicalIndex == COlpUtilMisc.C_INT_UNINITIALIZED) {
          m_app.ReportError("ABB_SIM_FAILED_TO_SET_EXTERNAL_AXES_MAPPING_NO_PHYSICAL_AXIS_MATCHES_EXTERNAL",
                            ax + 1);
          return;
        }
        // For example, external axis 0 with physical index 6 is stored as 7 in the mapping array.
        mapping[ax] = physicalIndex + 1;
        m_app.ReportDebugNote("SetRrsExternalAxesMapping {0} -> {1}", ax, physicalIndex);
      }

      try {
        m_app.RrsEngineServices.SetExternalsMapping(mapping);
      }
      catch (Exception e) {
        m_app.ReportInternalError("TxRobotSimulationRRSServiceProvider error in SetExternalsMapping with exception : {0}\n Wrong external axis info in RCS",
                                  m_app.Robot.GetRrsExceptionMessage(e));
      }

      // Set scaleings

      for (int ax = 0; ax < m_app.Robot.NumExtAxes; ax++) {
        // Get joint type physical joint
        TxJoint joint = m_app.Robot.ExternalAxes[ax] as TxJoint;
        int physicalIndex = m_app.Robot.MechanicalUnitHandler.GetPhysicalAxisIndexFromRobotExternalAxisIndex(ax);

        // Prismatic axes get a scale of MToMm(1.0) and rotary axes get 1.0. The physical index is
        // passed as returned, without the +1 used in the mapping array.
        if (joint.Type == TxJoint.TxJointType.TxJointTypePrismatic) {
          SetPhysicalAxisScale(physicalIndex, COlpUtilMath.MToMm(1.0));
        } else {
          SetPhysicalAxisScale(physicalIndex, 1.0);
        }
      }

      for (int ax = 0; ax < m_app.Robot.NumAxes; ax++) {
        // Get joint type physical joint
        TxJoint joint = m_app.Robot.DrivingJoints[ax] as TxJoint;
        int logicalIndex = ax + 1; // T@P uses 1-based logical index.

        if (joint.Type == TxJoint.TxJointType.TxJointTypePrismatic) {
          SetLogicalAxisScale(logicalIndex, COlpUtilMath.MToMm(1.0));
        } else {
          SetLogicalAxisScale(logicalIndex, 1.0);
        }
      }
    }

    /// <summary>
    /// Only the ConfJ and ConfL names are cached; any other name goes to the engine uncached. A
    /// value other than On or Off is still cached, but no engine call is made.
    /// </summary>
    public void SetConfigControl(string confType,
                                 EnumOlpUtilOnOff val) {
      m_app.ReportDebugNote("SetConfigControl {0} {1}",
                            confType, val.ToString());

      switch (confType) {
        case C_RRS_CONFIG_CONTROL_CONFJ:
          m_currentRrsParams.ConfJ = val;
          break;
        case C_RRS_CONFIG_CONTROL_CONFL:
          m_currentRrsParams.ConfL = val;
          break;
        default:
          break;
      }

      switch (val) {
        case EnumOlpUtilOnOff.On:
          m_app.RrsEngineServices.SetConfigurationControl(confType,
              C_RRS_CONFIG_CONTROL_ON);
          break;
        case EnumOlpUtilOnOff.Off:
          m_app.RrsEngineServices.SetConfigurationControl(confType,
              C_RRS_CONFIG_CONTROL_OFF);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// WristShortestWay selects joint interpolation and Off selects variable interpolation. Any
    /// other mode is logged but sends nothing. Nothing is cached, so HandleMotionParameterSingarea
    /// resends the mode for every location that sets one.
    /// </summary>
    public void SetSingarea(EnumOlpUtilRrsOrientationInterpolationMode mode) {
      m_app.ReportDebugNote("SetSingarea {0}", mode.ToString());
      switch (mode) {
        case EnumOlpUtilRrsOrientationInterpolationMode.WristShortestWay:
          m_app.RrsEngineServices.SelectOrientationInterpolationMode(
              TxRRSInterpolationMode.TxRRSInterpolationModeJoint, 0);
          break;
        case EnumOlpUtilRrsOrientationInterpolationMode.Off:
          m_app.RrsEngineServices.SelectOrientationInterpolationMode(
              TxRRSInterpolationMode.TxRRSInterpolationModeVar, 0);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Returns early when the load equals the cached one. The load is cached before the mass check,
    /// so a rejected non-positive mass is remembered. If the same load comes again, it returns at
    /// the equality check without a new report. An accepted load is written as separate RCS keys
    /// for mass, centre of gravity, quaternion and inertia.
    /// </summary>
    public void SetLoadData(tApGalleTorLoadDataVal load) {
      if (load.Equals(m_currentRrsParams.Load)) {
        return;
      }

      m_currentRrsParams.Load = load;

      double mass = load.Mass;
      if (mass <= 0) {
        m_app.ReportError("S4_NEGATIVE_OR_NULL_LOAD_MASS");

        return;
      }

      m_app.ReportDebugNote("Set Mass {0}", mass.ToString());
      m_app.ModifyRcsData(C_RCS_PARAM_LOAD_MASS, mass);

      m_app.ReportDebugNote("Set Center of Gravity {0}",
                            load.CenterOfGravity.ToString());
      m_app.ModifyRcsData(C_RCS_PARAM_LOAD_COG_X, load.CenterOfGravity.X);
      m_app.ModifyRcsData(C_RCS_PARAM_LOAD_COG_Y, load.CenterOfGravity.Y);
      m_app.ModifyRcsData(C_RCS_PARAM_LOAD_COG_Z, load.CenterOfGravity.Z);

      TxVector v;
      double q1, q2, q3, q4;
      // Only the four quaternion outputs are written. The vector output is not used.
      COlpUtilMath.TransformationToQuaternion(load.AxesOfMoment, out v,
                                              out q1, out q2, out q3, out q4);

      m_app.ModifyRcsData(C_RCS_PARAM_LOAD_AOM_Q1, q1);
      m_app.ModifyRcsData(C_RCS_PARAM_LOAD_AOM_Q2, q2);
      m_app.ModifyRcsData(C_RCS_PARAM_LOAD_AOM_Q3, q3);
      m_app.ModifyRcsData(C_RCS_PARAM_LOAD_AOM_Q4, q4);

      m_app.ModifyRcsData(C_RCS_PARAM_LOAD_IX, load.Inertia.X);
      m_app.ModifyRcsData(C_RCS_PARAM_LOAD_IY, load.Inertia.Y);
      m_app.ModifyRcsData(C_RCS_PARAM_LOAD_IZ, load.Inertia.Z);
    }

    /// <summary>
    /// Selects the TOOL and OBJECT work frames, resets the user frame to identity, and places the
    /// object frame at the robot's world frame. It then sets the robot's TCPF. The cached
    /// ObjectFrame and ToolFrame are not touched.
    /// </summary>
    internal void SetDefaultFrames() {
      m_rrsHandler.SelectWorkFrames("TOOL", "OBJECT");
      m_app.RrsEngineServices.ModifyCellFrame(TxRRSStorageType.TxRRSStorageTypeActual,
                                              Robot.RrsUserFrameId,
                                              new TxTransformation());
      m_rrsHandler.SetObjectFrame(m_app.Robot.RrsWorldFrame,
                                  m_app.Robot.RrsWorldFrame.AbsoluteLocation);
      m_rrsHandler.SetTCPF(m_app.Robot.TCPF);
    }

    /// <summary>
    /// Only caches the values. SetSpeed applies them later. An uninitialized argument leaves the
    /// previous modal value in place.
    /// </summary>
    internal void SetVelSet(double dOverrideSpeed, double dMaxSpeed) {
      if (dOverrideSpeed != COlpUtilMisc.C_DOUBLE_UNINITIALIZED) {
        m_app.ReportDebugNote("Store OverrideSpeed {0}%", dOverrideSpeed);
        m_currentRrsParams.OverrideSpeed = dOverrideSpeed;
      }

      if (dMaxSpeed != COlpUtilMisc.C_DOUBLE_UNINITIALIZED) {
        m_app.ReportDebugNote("Store MaxSpeed {0}mm/s", dMaxSpeed);
        m_currentRrsParams.MaxSpeed = dMaxSpeed;
      }
    }

    /// <summary>
    /// On sends the world acceleration limit after MToMm conversion. Off sends the reset type with
    /// 0. A null argument or any other state does nothing, so the previous limit stays.
    /// </summary>
    internal void SetWorldAccLim(CApGalleTorWorldAccLim worldAccLim) {
      if (worldAccLim == null) return;
      switch (worldAccLim.Active) {
        case EnumOlpUtilOnOff.On:
          double accLim = COlpUtilMath.MToMm(worldAccLim.AccLim);
          if (accLim != COlpUtilMisc.C_DOUBLE_UNINITIALIZED) {
            SetCartesianPositionAcceleration(
                EnumGalleTorCartesianPositionAccelerationType.C_RRS_CART_POS_ACC_WORLD_ACCELERATION,
                accLim);
          }
          break;
        case EnumOlpUtilOnOff.Off:
          SetCartesianPositionAcceleration(
              EnumGalleTorCartesianPositionAccelerationType.C_RRS_CART_POS_ACC_WORLD_ACC_RESET,
              0.0);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Acceleration and deceleration are handled independently. False sends the matching reset, and
    /// True sends the limit after MToMm, so an AccMax of 2 goes out as 2000. True with an
    /// uninitialized maximum sends nothing for that direction.
    /// </summary>
    internal void SetPathAccLim(CApGalleTorPathAccLim pathAccLim) {
      if (pathAccLim == null) return;

      switch (pathAccLim.AccLim) {
        case EnumOlpUtilBool.False:
          SetCartesianPositionAcceleration(
            EnumGalleTorCartesianPositionAccelerationType.C_RRS_CART_POS_ACC_PATH_ACC_RESET,
            0.0);
          break;
        case EnumOlpUtilBool.True:
          double accMax = pathAccLim.AccMax;
          if (accMax != COlpUtilMisc.C_DOUBLE_UNINITIALIZED) {
            SetCartesianPositionAcceleration(
                EnumGalleTorCartesianPositionAccelerationType.C_RRS_CART_POS_ACC_PATH_ACCELERATION,
                COlpUtilMath.MToMm(accMax));
          }
          break;
        default:
          break;
      }

      switch (pathAccLim.DecelLim) {
        case EnumOlpUtilBool.False:
          SetCartesianPositionAcceleration(
            EnumGalleTorCartesianPositionAccelerationType.C_RRS_CART_POS_ACC_PATH_DEC_RESET,
            0.0);
          break;
        case EnumOlpUtilBool.True:
          double decelMax = pathAccLim.DecelMax;
          if (decelMax != COlpUtilMisc.C_DOUBLE_UNINITIALIZED) {
            SetCartesianPositionAcceleration(
                EnumGalleTorCartesianPositionAccelerationType.C_RRS_CART_POS_ACC_PATH_DECELERATION,
                COlpUtilMath.MToMm(decelMax));
          }
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Writes the enum's description string to RCS. UNDEFINED writes nothing, so the mode sent
    /// earlier stays active.
    /// </summary>
    internal void SetMotionProcessMode(EnumGalleTorMotionProcessMode mode) {
      if (mode == EnumGalleTorMotionProcessMode.UNDEFINED) return;
      m_app.ModifyRcsData(C_RCS_PARAM_MOTION_PROCESS_MODE_SET,
                          COlpUtilMisc.GetDescription(mode));
    }

    /// <summary>
    /// The location's own load takes priority over the mounted tool's load. The grip load is then
    /// combined on top. When neither source applies and there is no grip load, nothing is sent and
    /// RCS keeps the previous load. With only a grip load, the base is a zero-mass load.
    /// </summary>
    internal void SetLoad() {
      bool bDoSetLoad = false;
      tApGalleTorLoadDataVal load = new tApGalleTorLoadDataVal(0, new TxVector(), new TxTransformation(), new TxVector());

      if (m_currentSimulatedLoc != null) {
        CApGalleTorLoadData locLoad = m_currentSimulatedLoc.LoadData;
        if (locLoad != null) {
          // The location holds Load data, this has priority
          load = locLoad.Val;
          bDoSetLoad = true;
        } else if (m_currentRrsParams.MountedToolData != null) {
          // Otherwise the used Tool might hold Load data
          load = m_currentRrsParams.MountedToolData.Load;
          bDoSetLoad = true;
        }
      }

      if (m_currentRrsParams.GripLoadData != null) {
        // The mount frame defaults to the robot tool frame. An RTCP location uses its object
        // frame, and otherwise the ToolFrame cached by SetFrames is used. When the mount frame is
        // the robot tool frame itself, the relative transformation is identity.
        TxTransformation mountFrameLoc = m_app.Robot.Toolframe.AbsoluteLocation;
        if (m_currentSimulatedLoc != null) {
          if (m_currentSimulatedLoc.IsRtcp) {
            if (m_currentSimulatedLoc.RrsObjectFrame != null) {
              mountFrameLoc = m_currentSimulatedLoc.RrsObjectFrame.AbsoluteLocation;
            }
          } else {
            if (m_currentRrsParams.ToolFrame != null) {
              mountFrameLoc = m_currentRrsParams.ToolFrame.AbsoluteLocation;
            }
          }
        }

        TxTransformation relativeLoc = COlpUtilMath.GetRelativeTransformation(
            m_app.Robot.Toolframe.AbsoluteLocation, mountFrameLoc);

        // With payload in wrist coordinates, the grip centre of gravity is used without
        // transformation.
        if (m_app.Robot.SimOptionPayloadInWristCoords == EnumOlpUtilBool.True) {
          relativeLoc = new TxTransformation();
        }

        load = CombineLoadData(relativeLoc, load, m_currentRrsParams.GripLoadData.Val);

        bDoSetLoad = true;
      }

      if (bDoSetLoad) {
        SetLoadData(load);
      }
    }

    /// <summary>
    /// Builds a key from the cached modal values, so identical modal states produce identical keys.
    /// After SetDefaultRrsMotionParams the key ends with [ConfJ=On][ConfL=On].
    /// </summary>
    internal string BuildRrsMotionKeyFromModalMotionParameters() {
      return String.Format(
                        "[OverrideSpeed={0}][MaxSpeed={1}][OverrideAcc={2}][AccelRamp={3}][ConfJ={4}][ConfL={5}]",
                        COlpUtilMisc.DoubleToString(m_currentRrsParams.OverrideSpeed),
                        COlpUtilMisc.DoubleToString(m_currentRrsParams.MaxSpeed),
                        COlpUtilMisc.DoubleToString(m_currentRrsParams.OverrideAcc),
                        COlpUtilMisc.DoubleToString(m_currentRrsParams.AccelRamp),
                        m_currentRrsParams.ConfJ,
                        m_currentRrsParams.ConfL);
    }

    /// <summary>
    /// Clears the cached ToolFrame when the relocated frame is that frame. The next
    /// SetMountedToolTcpf then sends the TCPF again.
    /// </summary>
    internal void NotifyRobotSystemFrameRelocation(COlpUtilWorkToolOrFrame systemFrame) {
      if (systemFrame.Equals(m_currentRrsParams.ToolFrame)) {
        m_currentRrsParams.ToolFrame = null;
      }
    }

    /// <summary>
    /// Speed precedence is: a positive WeldSpeed from a seam location's weld data, then the
    /// location's explicit TcpSpeed, then the speed data's VTcp. The result has not yet been scaled
    /// by the override. SetSpeed has checked the speed data for null, but not Speed.
    /// </summary>
    protected virtual double GetTcpSpeed() {
      CApGalleTorSpeedData speedData = m_currentSimulatedLoc.SpeedData;
      CApGalleTorSpeed speed = m_currentSimulatedLoc.Speed;
      if (m_currentSimulatedLoc.IsSeam && (m_currentSimulatedLoc.WeldData != null)) {
        double weldSpeed = GetWeldSpeedInDataStructure(
            m_currentSimulatedLoc.WeldData);

        if (weldSpeed > 0) {
          m_app.ReportDebugNote(
              "WeldSpeed defined in WeldData {0} overrides SpeedData",
              m_currentSimulatedLoc.WeldDataName);
          return weldSpeed;
        }
      }

      double tcpSpeed = speed.TcpSpeed;

      if (tcpSpeed == COlpUtilMisc.C_DOUBLE_UNINITIALIZED) {
        tcpSpeed = speedData.VTcp;
      } else {
        m_app.ReportDebugNote("TcpSpeed {0} mm overwrites VTcp form SpeedData {1}",
                              tcpSpeed.ToString(), speedData.Name);
      }
      return tcpSpeed;
    }

    /// <summary>
    /// In auto-teach this returns false, so SetZone skips zone handling and switches fly-by off.
    /// </summary>
    protected virtual bool IsZoneSimulated() {
      return (m_app.AutoTeach == false);
    }

    private CApGalleTorRobot Robot {
      get {
        return m_app.Robot;
      }
    }

    /// <summary>
    /// Switching between RTCP and mounted-tool mode clears the other mode's cached frame, so
    /// switching back resends it.
    /// </summary>
    private void SetFrames() {
      if (m_currentSimulatedLoc.IsRtcp) {
        m_app.ReportDebugNote("SetMountedWorkpieceFrames");
        SetMountedWorkpieceFrames();

        // TCPF or OBJECT_FRAME might be moved at Blink, we have no control of
        // this, so we must always update this as null.
        m_currentRrsParams.ObjectFrame = null;
        m_currentRrsParams.ToolFrame = null;
      } else {
        m_app.ReportDebugNote("SetMountedToolFrames");
        SetMountedToolFrames();
        // SetMountedToolFrames ran before this line and saw the old RemoteTcpFrame. Clearing it
        // here makes a later return to RTCP resend the remote TCP.
        m_currentRrsParams.RemoteTcpFrame = null;
      }
    }

    /// <summary>
    /// A non-null RemoteTcpFrame here means the previous location was RTCP. Work-frame selection is
    /// then disabled while the object frame and TCPF change, and re-enabled afterwards with TOOL
    /// and OBJECT. That reverses the OBJECT/TOOL selection made in RTCP mode.
    /// </summary>
    private void SetMountedToolFrames() {
      if (m_currentRrsParams.RemoteTcpFrame != null) {
        m_rrsHandler.DisableSelectWorkFramesRrsService();
      }

      SetMountedToolObjectFrame();
      CApGalleTorToolData toolData = GetToolData();
      SetMountedToolTcpf(toolData);

      if (m_currentRrsParams.RemoteTcpFrame != null) {
        m_rrsHandler.EnableSelectWorkFramesRrsService();
        m_rrsHandler.SelectWorkFrames("TOOL", "OBJECT");
      }
    }

    /// <summary>
    /// The object frame comes from the workobject data if present, else from the location's frame,
    /// else the world frame. Engine calls happen only when the chosen frame differs from the cached
    /// one. A moving base outside line simulation falls back to the static world frame if its
    /// mechanical unit is missing or is a conveyor. The cache keeps the frame chosen before that
    /// fallback.
    /// </summary>
    private void SetMountedToolObjectFrame() {
      CApGalleTorWobjData wobjData = GetWobjData();

      TxFrame objFrame;
      if (wobjData != null) {
        objFrame = m_app.Robot.GetCreateObjectFrame(wobjData);
      } else {
        objFrame = m_currentSimulatedLoc.RrsObjectFrame;
      }

      if (objFrame == null) {
        objFrame = m_app.Robot.RrsWorldFrame;  // Fallback to world frame
      }

      if (objFrame != m_currentRrsParams.ObjectFrame) {
        m_currentRrsParams.ObjectFrame = objFrame;

        bool bMovingBase = m_app.Robot.IsMovingObjectFrame(wobjData);

        if (bMovingBase && !m_app.IsLineSimulation) {
          CApGalleTorMechanicalUnit mechUnit
            = m_app.Robot.MechanicalUnitHandler.GetMechanicalUnitByName(
            wobjData.UfMec);

          if (mechUnit == null || mechUnit.DeviceOrConveyor is COlpUtilConveyor) {
            bMovingBase = false;
            objFrame = m_app.Robot.RrsWorldFrame;  // Fallback to world frame
          }
        }

        if (bMovingBase) {
          m_app.ReportDebugNote("SetMovingBaseObjectFrame " +
                                 objFrame.Name);
          SetMovingBaseObjectFrame(objFrame, wobjData);
        } else {
          m_app.ReportDebugNote("SetObjectFrame " + objFrame.Name); 
          // For a static object frame, the user frame is reset to identity, then the object frame
          // is set against the world frame's location.
          m_app.RrsEngineServices.ModifyCellFrame(
                              TxRRSStorageType.TxRRSStorageTypeActual,
                              Robot.RrsUserFrameId,
                              new TxTransformation());
          m_rrsHandler.SetObjectFrame(objFrame, 
                                      m_app.Robot.RrsWorldFrame.AbsoluteLocation);
        }
      }
    }

    /// <summary>
    /// Without tool data the location's own frame is used. With tip wear active (RW515 or later, an
    /// RCS version string present, a positive offset and no pending shift), the TCP is moved by
    /// minus the offset along Z, multiplied on the right, before the tool frame is created. An
    /// offset of 2 gives a translation of (0,0,-2).
    /// </summary>
    private void SetMountedToolTcpf(CApGalleTorToolData toolData) {
      COlpUtilWorkToolOrFrame tcpFrame;
      TxTransformation tmpTool = null;
      m_currentRrsParams.MountedToolData = toolData;

      if (toolData != null) {
        // TIP WEAR CODE START
        if (m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW515 && m_app.Robot.RcsVersionString != null && m_app.Robot.TipWearOffset > 0 && !m_toolDataChanged) {
            tmpTool = toolData.Tcp;
            TxTransformation wearOff = new TxTransformation(new TxVector(0, 0, 0 - m_app.Robot.TipWearOffset), new TxVector(0, 0, 0), TxTransformation.TxRotationType.TxRotationTypeQuaternion);
            toolData.Tcp = new TxTransformation(toolData.Tcp * wearOff);
            tcpFrame = m_app.Robot.GetCreateToolFrame(toolData);
            m_toolDataChanged = true;
        } else {
            tcpFrame = m_app.Robot.GetToolFrame(toolData);
        }
        // TIP WEAR CODE END
      } else {
        tcpFrame = m_currentSimulatedLoc.WorkToolOrRrsToolFrame;
      }

      if (tcpFrame != null) {
          // While a positive wear offset exists, the TCPF is resent for every location, even when
          // the frame equals the cached one.
          if (!tcpFrame.Equals(m_currentRrsParams.ToolFrame) || m_app.Robot.TipWearOffset > 0) {
            m_currentRrsParams.ToolFrame = tcpFrame;
            m_app.ReportDebugNote("SetTCPF " + tcpFrame.Name); 
            m_rrsHandler.SetTCPF(tcpFrame);
            // TIP WEAR CODE START
            if (tmpTool != null) {
                toolData.Tcp = new TxTransformation(tmpTool);
                tcpFrame = m_app.Robot.GetCreateToolFrame(toolData);
                m_toolDataChanged = false;
            }
          }
      // TIP WEAR CODE END
      }

    }

    /// <summary>
    /// RTCP mode. The remote TCP comes from the tool data, optionally shifted by the tip wear
    /// offset, or from the location's workpiece frame. It is written as the TOOL cell frame
    /// relative to the world frame. USER and OBJECT are then reset to identity, the robot tool
    /// frame becomes the RCS reference, and OBJECT and TOOL are selected in reverse of mounted-tool
    /// mode.
    /// </summary>
    private void SetMountedWorkpieceFrames() {
      CApGalleTorToolData toolData = GetToolData();
      TxTransformation tmpTool = null;

      COlpUtilWorkToolOrFrame remoteTcpFrame;
      if (toolData != null) {
          // TIP WEAR CODE START
          if (m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW515 && m_app.Robot.RcsVersionString != null && m_app.Robot.TipWearOffset > 0) {
            tmpTool = toolData.Tcp;
            TxTransformation rel = COlpUtilMath.GetRelativeTransformation(m_app.Robot.RrsWorldFrame.AbsoluteLocation, toolData.Tcp);
            TxTransformation wearOff = new TxTransformation(new TxVector(0, 0, 0 - m_app.Robot.TipWearOffset), new TxVector(0, 0, 0), TxTransformation.TxRotationType.TxRotationTypeQuaternion);
            toolData.Tcp = new TxTransformation(toolData.Tcp * wearOff);
            remoteTcpFrame = m_app.Robot.GetCreateToolFrame(toolData);
          } else {
            // TIP WEAR CODE END
            remoteTcpFrame = m_app.Robot.GetToolFrame(toolData);
          } // TIP WEAR CODE 
      } else {
        remoteTcpFrame = m_currentSimulatedLoc.WorkToolOrMountedWorkpieceFrame;
      }

      if (remoteTcpFrame != null) {
        // This early return also skips the USER and OBJECT resets, the reference frame and the
        // frame selection below. They are resent only when the remote TCP changes or a wear offset
        // is active.
        if (remoteTcpFrame.Equals(m_currentRrsParams.RemoteTcpFrame) && m_app.Robot.TipWearOffset <= 0) {
          return;
        }

        m_currentRrsParams.RemoteTcpFrame = remoteTcpFrame; // TIP WEAR remote Tcp has been changed for TIP WEAR
        m_app.ReportDebugNote("Set Remote TCP " + remoteTcpFrame.Name);

        TxTransformation relativeTcp = COlpUtilMath.GetRelativeTransformation(
            m_app.Robot.RrsWorldFrame.AbsoluteLocation,
            remoteTcpFrame.AbsoluteLocation);

        // TIP WEAR remote TCP is now relative to world, since rcs-tcp is at rob0_tip0
        m_app.RrsEngineServices.ModifyCellFrame(
                                     TxRRSStorageType.TxRRSStorageTypeActual,
                                     "TOOL",
                                     relativeTcp);

        // TIP WEAR CODE START
        if (tmpTool != null) {
            toolData.Tcp = new TxTransformation(tmpTool);
            remoteTcpFrame = m_app.Robot.GetCreateToolFrame(toolData);
        }
        // TIP WEAR CODE END
      }

      // These run even when the remote TCP frame is null.
      m_app.RrsEngineServices.ModifyCellFrame(
                                  TxRRSStorageType.TxRRSStorageTypeActual,
                                  "USER", new TxTransformation());
      m_app.RrsEngineServices.ModifyCellFrame(
                                  TxRRSStorageType.TxRRSStorageTypeActual,
                                  "OBJECT", new TxTransformation());
      m_app.RrsEngineServices.SetReferenceFrameForRCS(
                                  m_app.Robot.Toolframe);
      m_rrsHandler.SelectWorkFrames("OBJECT", "TOOL");
    }

    /// <summary>
    /// Makes the object frame the RCS reference and resets the user frame. It then writes the
    /// object frame relative to the mechanical unit's frame under that unit's RRS frame id and
    /// selects it. A missing frame id or a failed write is reported and returns before selection.
    /// By then the reference and user frames have already changed.
    /// </summary>
    private void SetMovingBaseObjectFrame(TxFrame objectFrame, CApGalleTorWobjData wobjData) {

      TxFrame mechUnitRefFrame = m_app.Robot.GetMechanicalUnitObjectFrame(wobjData.UfMec);
      if (mechUnitRefFrame == null) {
        m_app.ReportInternalError("Failed to GetMechanicalUnitObjectFrame in cell");
        return;
      }

      m_app.RrsEngineServices.SetReferenceFrameForRCS(objectFrame);
      m_app.RrsEngineServices.ModifyCellFrame(
                                  TxRRSStorageType.TxRRSStorageTypeActual,
                                  Robot.RrsUserFrameId,
                                  new TxTransformation());

      TxTransformation objFrameInMechUnitsTransformation =
          COlpUtilMath.GetRelativeTransformation(
              mechUnitRefFrame.AbsoluteLocation,
              objectFrame.AbsoluteLocation);

      string rrsObjectFrameId = m_app.Robot.MechanicalUnitHandler.GetRrsMechUnitObjectFrameId(
        wobjData.UfMec);

      if (rrsObjectFrameId == null) {
        m_app.ReportError("ABB_SIM_RRS_OBJECT_FRAME_ID_NOT_FOUND_FOR_MECH_UNIT",
                          wobjData.UfMec);
        return;
      }

      try {
        m_app.RrsEngineServices.ModifyCellFrame(
                                    TxRRSStorageType.TxRRSStorageTypeActual,
                                    rrsObjectFrameId, objFrameInMechUnitsTransformation);
      } catch (System.Exception exp) {
        string err = m_app.Robot.GetRrsExceptionMessage(exp);
        m_app.ReportError("RRS_MODIFY_CELL_FRAME_FAILED",
                          rrsObjectFrameId, err);
        return;
      }
      m_rrsHandler.SelectObjectWorkFrame(rrsObjectFrameId);
    }

    /// <summary>
    /// Returns null in every missing case. A null result with a name is reported. A null without a
    /// name is silent and means the caller uses the location frame or the world frame.
    /// </summary>
    private CApGalleTorWobjData GetWobjData() {
      CApGalleTorWobjData wobjData = m_currentSimulatedLoc.WobjData;
      if (wobjData == null) {
        string wobjDataName = m_currentSimulatedLoc.WobjDataName;
        if (wobjDataName != null) {
          // Named Wobj with missing WobjData
          m_app.ReportError("S4_WOBJDATA_NOT_FOUND", wobjDataName);
        }
      }
      return wobjData;
    }

    /// <summary>
    /// A named but missing tool is reported as TOOLDATA_NOT_FOUND on each call. An unnamed tool is
    /// reported only once on RW515 or later with SOFTEQ. It is reported on every call for other
    /// spot types unless the location is a dummy relative move, and it is silent for SOFTEQ on
    /// older controllers. All of these return null.
    /// </summary>
    private CApGalleTorToolData GetToolData() {
      CApGalleTorToolData toolData = m_currentSimulatedLoc.ToolData;
      if (toolData == null) {
        string toolDataName = m_currentSimulatedLoc.ToolDataName;
        if (toolDataName == null) {
          if (m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW515 &&
              m_app.Robot.SpotWareType == EnumGalleTorSpotWareType.SOFTEQ) {
            if (m_toolDataNotSetDisplayed == false) {
              m_app.ReportError("TOOLDATA_NOT_SET");
              m_toolDataNotSetDisplayed = true;
            }
          } else if ((m_app.Robot.SpotWareType != EnumGalleTorSpotWareType.SOFTEQ) && !m_app.IsDummyRelMoveLocation(m_currentSimulatedLoc)) {
            m_app.ReportError("TOOLDATA_NOT_SET");
          }
        } else {
          m_app.ReportError("TOOLDATA_NOT_FOUND", toolDataName);
        }
      }
      return toolData;
    }

    private void HandleModalMotionParameters() {

      // Always update motion parameters.
      // We could optimize this and only update parameters that have changed,
      // but we do not know the initial state (if some parameter has been
      // changed out of our control).

      HandleMotionParameterVelSet();
      HandleMotionParameterAccSet();
      HandleMotionParameterConf();
      HandleMotionParameterSingarea();

      // These settings apply only on RW60 or later. A null limit object sends nothing, so earlier
      // limits stay in force.
      if (m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW60) {

        if (m_currentSimulatedLoc.PathAccLim != null) {
          SetPathAccLim(m_currentSimulatedLoc.PathAccLim);
        }

        if (m_currentSimulatedLoc.WorldAccLim != null) {
          SetWorldAccLim(m_currentSimulatedLoc.WorldAccLim);
        }

        SetMotionProcessMode(m_currentSimulatedLoc.MotionProcessModeSet);
      }
    }

    private void HandleMotionParameterVelSet() {
      SetVelSet(m_currentSimulatedLoc.RrsOverrideSpeed, 
                m_currentSimulatedLoc.MaxSpeed);
    }

    private void HandleMotionParameterConf() {
      EnumOlpUtilOnOff confJFlag = m_currentSimulatedLoc.ConfJFlag;
      EnumOlpUtilOnOff confLFlag = m_currentSimulatedLoc.ConfLFlag;

      // When switching motion type, always update ConfJ/L to previous manual
      // value if not setting a new manual value.
      if (CurrMotionType != m_currentRrsParams.MotionType) {
        if (confJFlag == EnumOlpUtilOnOff.None) {
          confJFlag = m_currentRrsParams.ConfJ;
        }
        if (confLFlag == EnumOlpUtilOnOff.None) {
          confLFlag = m_currentRrsParams.ConfL;
        }

        // After a type change, both flags are resent even if unchanged. For example, going from
        // PTP to LIN with both flags None resends the cached ConfJ and ConfL.
        SetConfigControl(C_RRS_CONFIG_CONTROL_CONFJ, confJFlag);
        SetConfigControl(C_RRS_CONFIG_CONTROL_CONFL, confLFlag);
      } else {
        // With the same motion type, only an explicit flag that differs from the cache is sent.
        // For example, a cached On with a location value of Off sends Off, while None sends
        // nothing.
        if ((confJFlag != EnumOlpUtilOnOff.None) && confJFlag != m_currentRrsParams.ConfJ) {
          SetConfigControl(C_RRS_CONFIG_CONTROL_CONFJ, confJFlag);
        }

        if ((confLFlag != EnumOlpUtilOnOff.None) && confLFlag != m_currentRrsParams.ConfL) {
          SetConfigControl(C_RRS_CONFIG_CONTROL_CONFL, confLFlag);
        }
      }
    }

    private void HandleMotionParameterSingarea() {
      EnumOlpUtilRrsOrientationInterpolationMode interpolationMode = m_currentSimulatedLoc.RrsOrientationInterpolationMode;
      if (interpolationMode != EnumOlpUtilRrsOrientationInterpolationMode.None) {
        SetSingarea(interpolationMode);
      }
    }

    /// <summary>
    /// Missing speed data is reported and the method returns, so the engine keeps its previous
    /// speed. A location motion time takes precedence over speeds. Otherwise the TCP and
    /// orientation speeds are scaled by the override and sent.
    /// </summary>
    private void SetSpeed() {
      CApGalleTorSpeedData speedData = m_currentSimulatedLoc.SpeedData;
      CApGalleTorSpeed speed = m_currentSimulatedLoc.Speed;

      if (speedData == null) {
        string speedDataName = m_currentSimulatedLoc.SpeedDataName;
        if (speedDataName != null) {
          // named SpeedData not found
          m_app.ReportError("S4_SPEEDDATA_NOT_FOUND", speedDataName);
        } else {
          // all motions must have speed data
          m_app.ReportWarning("S4_SPEEDDATA_NOT_SET");
        }
        return;
      }

      if (speed.MotionTime != COlpUtilMisc.C_DOUBLE_UNINITIALIZED) {
        SetMotionTime(speed.MotionTime);
        return;
      }

      // For example, an override of 50 with a TCP speed of 1000 gives 500. With MaxSpeed 300 this
      // is warned about and clamped to 300.
      double scaleSpeed = m_currentRrsParams.OverrideSpeed / C_DEFAULT_OVERRIDE_SPEED;

      double tcpSpeed = GetTcpSpeed();

      tcpSpeed *= scaleSpeed;

      if (tcpSpeed > m_currentRrsParams.MaxSpeed) {
        m_app.ReportWarning("S4_SPEED_TOO_HIGH", tcpSpeed, m_currentRrsParams.MaxSpeed);
        tcpSpeed = m_currentRrsParams.MaxSpeed;
      }

      SetTcpSpeed(tcpSpeed);

      // The orientation speed always comes from VOri, is not clamped by MaxSpeed, and is converted
      // from degrees to radians in SetOrientationSpeed.
      double oriSpeedDegrees = speedData.VOri * scaleSpeed;

      SetOrientationSpeed(oriSpeedDegrees);
    }

    /// <summary>
    /// Zeroing the cached MotionTime means a later SetMotionTime with the previous time is sent
    /// again.
    /// </summary>
    private void SetTcpSpeed(double dTcpSpeed) {
      if (Math.Abs(dTcpSpeed - m_currentRrsParams.TcpSpeed) > C_EPSILON_DOUBLE) {
        m_app.ReportDebugNote("Set TCP Speed {0} mm/s", dTcpSpeed.ToString());
        m_app.RrsEngineServices.SetCartesianPositionSpeed(dTcpSpeed);

        m_currentRrsParams.TcpSpeed = dTcpSpeed;
        m_currentRrsParams.MotionTime = 0;
      }
    }

    private void SetOrientationSpeed(double dOriSpeed) {
      if (Math.Abs(dOriSpeed - m_currentRrsParams.OriSpeed) > C_EPSILON_DOUBLE) {
        m_app.ReportDebugNote("Set Orientation Speed {0} deg/s", dOriSpeed);
        m_app.RrsEngineServices.SetCartesianOrientationSpeed(0,
                                    COlpUtilMath.DegToRad(dOriSpeed));

        m_currentRrsParams.OriSpeed = dOriSpeed;
        m_currentRrsParams.MotionTime = 0;
      }
    }

    /// <summary>
    /// Zeroing both cached speeds means a return to speed-based motion resends them.
    /// </summary>
    internal void SetMotionTime(double dMotionTime) {
      if (Math.Abs(dMotionTime - m_currentRrsParams.MotionTime) > C_EPSILON_DOUBLE) {
        m_app.ReportDebugNote("Set Motion Time {0} s", dMotionTime);
        m_app.RrsEngineServices.SetMotionTime(dMotionTime);

        m_currentRrsParams.MotionTime = dMotionTime;
        m_currentRrsParams.TcpSpeed = 0;
        m_currentRrsParams.OriSpeed = 0;
      }
    }

    /// <summary>
    /// With no zone data, fly-by is off and a named but missing zone or a via point is reported.
    /// Non-fine zone data turns on fly-by with the location's TCP accuracy or PathZoneTcp, plus the
    /// zone's remaining parameters. A fine point uses fly-by only when the location gives a TCP
    /// accuracy. In that case ZoneData is cached without sending its other values.
    /// </summary>
    private void SetZone() {
      bool bFlyby = false;

      if (IsZoneSimulated()) {
        CApGalleTorZoneData zoneData = m_currentSimulatedLoc.ZoneData;
        CApGalleTorZone zone = m_currentSimulatedLoc.Zone;

        if (zoneData == null) {
          string zoneDataName = m_currentSimulatedLoc.ZoneDataName;
          if (zoneDataName != null) {
            // named ZoneData not found
            m_app.ReportError("S4_ZONEDATA_NOT_FOUND", zoneDataName);
          } else if (m_currentSimulatedLoc.IsVia) {
            // via point must have zone data
            m_app.ReportWarning("S4_ZONEDATA_NOT_SET");
          }
        } else if (!zoneData.FinePoint) {
          bFlyby = true;

          double tcpZone = zone.TcpAccuracy;
          if (tcpZone == COlpUtilMisc.C_DOUBLE_UNINITIALIZED) {
            tcpZone = zoneData.PathZoneTcp;
          } else {
            m_app.ReportDebugNote(
              "TcpZone {0} mm overwrites PathZoneTcp from ZoneData {1}",
              tcpZone.ToString(), zoneData.Name);
          }

          SetTcpZone(tcpZone);
          SetFlybyZoneData(zoneData);
        } else {
          double tcpZone = zone.TcpAccuracy;
          if (tcpZone != COlpUtilMisc.C_DOUBLE_UNINITIALIZED) {
            bFlyby = true;
            SetTcpZone(tcpZone);
          } else {
            // Zeroing the cache makes the next non-zero TCP zone resend.
            m_currentRrsParams.TcpZone = 0;
          }
          m_currentRrsParams.ZoneData = zoneData;
        }
      }

      // Always called, so a location that is not simulated or has no zone data turns fly-by off.
      SelectFlyByMode(bFlyby);
    }

    private void SetTcpZone(double dTcpZone) {
      if (Math.Abs(dTcpZone - m_currentRrsParams.TcpZone) > C_EPSILON_DOUBLE) {
        m_app.ReportDebugNote("Set Flyby TcpZone {0}", dTcpZone.ToString());
        m_app.RrsEngineServices.SetFlybyCriteriaParameter(C_RRS_FLYBY_PARAM_PZONE_TCP, dTcpZone);
        m_currentRrsParams.TcpZone = dTcpZone;
      }
    }

    /// <summary>
    /// Compares against the cached zone with Equals. The orientation zone and the rotational
    /// external-axis zone are converted from degrees to radians, and the other values are passed
    /// unchanged.
    /// </summary>
    private void SetFlybyZoneData(CApGalleTorZoneData zoneData) {
      if (!zoneData.Equals(m_currentRrsParams.ZoneData)) {

        m_app.ReportDebugNote("Set Flyby ZoneData {0}", zoneData.Name);
        m_app.RrsEngineServices.SetFlybyCriteriaParameter(C_RRS_FLYBY_PARAM_PZONE_ORI, zoneData.PathZoneOri);
        m_app.RrsEngineServices.SetFlybyCriteriaParameter(C_RRS_FLYBY_PARAM_PZONE_EAX, zoneData.PathZoneExt);
        m_app.RrsEngineServices.SetFlybyCriteriaParameter(C_RRS_FLYBY_PARAM_ZONE_ORI, COlpUtilMath.DegToRad(zoneData.ZoneOri));
        m_app.RrsEngineServices.SetFlybyCriteriaParameter(C_RRS_FLYBY_PARAM_ZOME_LEAX, zoneData.ZoneLinExt);
        m_app.RrsEngineServices.SetFlybyCriteriaParameter(C_RRS_FLYBY_PARAM_ZONE_REAX, COlpUtilMath.DegToRad(zoneData.ZoneRotExt));

        m_currentRrsParams.ZoneData = zoneData;
      }
    }

    /// <summary>
    /// Calls the engine only when the mode differs from the cached flag.
    /// </summary>
    private void SelectFlyByMode(bool bFlyBy) {
      if (bFlyBy != m_currentRrsParams.FlyBy) {
        m_app.ReportDebugNote("Select FlyBy Mode {0}", bFlyBy);
        m_app.RrsEngineServices.SelectFlybyMode(bFlyBy);
        m_currentRrsParams.FlyBy = bFlyBy;
      }
    }

    /// <summary>
    /// Writes C_RRS_DEFAULT_TIME_COMPENSATION to the TimeCompensation RCS key. It is called from
    /// SetDefaultRrsMotionParams.
    /// </summary>
    private void TurnOnTimeCompensation() {
      m_app.ReportDebugNote("TurnOnTimeCompensation");
      m_app.ModifyRcsData(C_RCS_PARAM_TIME_COMPENSATION,
                          C_RRS_DEFAULT_TIME_COMPENSATION);
    }

    /// <summary>
    /// Counts consecutive concurrent via points outside auto-teach. Any other location resets the
    /// count. Five in a row raise the level to 5. The sixth raises a warning and resets it to 0, so
    /// IsConc is false for that location.
    /// </summary>
    private void HandleConcFlag() {
      if (!m_app.AutoTeach && m_currentSimulatedLoc.IsVia && (m_currentSimulatedLoc.ConcFlag == EnumOlpUtilBool.True)) {
        m_currentRrsParams.ConcLevel++;
        if (m_currentRrsParams.ConcLevel > C_MAX_CONC_LEVEL) {
          m_app.ReportWarning("S4_TOO_MANY_CONSECUTIVE_CONC_MOTIONS", C_MAX_CONC_LEVEL);
          m_currentRrsParams.ConcLevel = 0;
        }
      } else {
        m_currentRrsParams.ConcLevel = 0;
      }
    }

    /// <summary>
    /// Writes the index, a semicolon and the formatted scale under the PhysicalAxisScale key.
    /// SetLogicalAxisScale below uses the same layout under the LogicalAxisScale key.
    /// </summary>
    private void SetPhysicalAxisScale(int physicalAxisIndex, double scale) {
      string value = String.Format(C_RCS_PARAM_AXIS_SCALE_VALUE_FMT, 
                                   physicalAxisIndex.ToString(), 
                                   COlpUtilMisc.DoubleToString(scale));
      m_app.ModifyRcsData(C_RCS_PARAM_PHYSICAL_AXIS_SCALE, value);
    }

    private void SetLogicalAxisScale(int logicalAxisIndex, double scale) {
      string value = String.Format(C_RCS_PARAM_LOGICAL_AXIS_SCALE_VALUE_FMT, 
                                   logicalAxisIndex.ToString(), 
                                   COlpUtilMisc.DoubleToString(scale));
      m_app.ModifyRcsData(C_RCS_PARAM_LOGICAL_AXIS_SCALE, value);
    }

    /// <summary>
    /// The three path types map to engine calls for the forward, reverse or both directions. Resets
    /// and world types are written to RCS as the type's integer, a semicolon and the value. For
    /// example, WORLD_ACC_RESET with 0 is written as 11 followed by the formatted 0.
    /// </summary>
    private void SetCartesianPositionAcceleration(
                    EnumGalleTorCartesianPositionAccelerationType eAccelType, 
                    double dAccelValue) {

      m_app.ReportDebugNote("SetCartesianPositionAcceleration {0} {1}", 
                            eAccelType, 
                            COlpUtilMisc.DoubleToString(dAccelValue));

      switch (eAccelType) {
        case EnumGalleTorCartesianPositionAccelerationType.
                                    C_RRS_CART_POS_ACC_PATH_ACCELERATION:
          m_app.RrsEngineServices.SetCartesianPositionAcceleration(dAccelValue,
              TxRRSAccelerationType.TxRRSAccelerationTypeForward);
          break;
        case EnumGalleTorCartesianPositionAccelerationType.
                                      C_RRS_CART_POS_ACC_PATH_DECELERATION:
          m_app.RrsEngineServices.SetCartesianPositionAcceleration(dAccelValue,
              TxRRSAccelerationType.TxRRSAccelerationTypeReverse);
          break;
        case EnumGalleTorCartesianPositionAccelerationType.
                                      C_RRS_CART_POS_ACC_PATH_ACCELERATION_AND_DECELERATION:
          m_app.RrsEngineServices.SetCartesianPositionAcceleration(dAccelValue,
              TxRRSAccelerationType.TxRRSAccelerationTypeBoth);
          break;
        default:
          string value = String.Format(
            C_RCS_PARAM_CARTESIAN_POSITION_ACCELERATION_VALUE_FMT,
            (int)eAccelType,
            COlpUtilMisc.DoubleToString(dAccelValue));
          m_app.ModifyRcsData(C_RCS_PARAM_SET_CARTESIAN_POSITION_ACCELERATION,
                              value);
          break;
      }
    }

    /// <summary>
    /// Masses add, and the grip centre of gravity is transformed into the tool frame before a
    /// mass-weighted average. For example, a 10 kg tool at z 100 and a 5 kg grip at z 250 give 15
    /// kg at z 150. Axes of moment come from the tool load, and the inertias are added component by
    /// component.
    /// </summary>
    private tApGalleTorLoadDataVal CombineLoadData(
        TxTransformation tcpfInToolframe,
        tApGalleTorLoadDataVal toolLoad,
        tApGalleTorLoadDataVal gripLoad) {
      // Method to approximate the resulting load values, valid when the tool added
      // is small in comparison to the total load.

      tApGalleTorLoadDataVal load;
      load = new tApGalleTorLoadDataVal();
      load.Mass = toolLoad.Mass + gripLoad.Mass;

      TxVector gripCOG = tcpfInToolframe.Transform(gripLoad.CenterOfGravity);

      TxVector m1 = toolLoad.Mass * toolLoad.CenterOfGravity;
      TxVector m2 = gripLoad.Mass * gripCOG;
      load.CenterOfGravity = (m1 + m2) / load.Mass;

      load.AxesOfMoment = toolLoad.AxesOfMoment;
      load.Inertia = toolLoad.Inertia + gripLoad.Inertia;
      return load;
    }

    /// <summary>
    /// Returns 0 when the weld's custom data type or its WeldSpeed parameter is missing.
    /// GetTcpSpeed then falls back to normal speeds. A unit of m/min is converted to mm/s, so 1.2
    /// becomes 20. Any other or empty unit returns the raw value.
    /// </summary>
    private double GetWeldSpeedInDataStructure(CApGalleTorWeldData weldData) {
      double weldSpeed = 0;

      CApGalleTorCustomDataType weldCustomDataType =
        m_app.Robot.GetCustomDataTypeByName(weldData.DataType);

      if (weldCustomDataType == null) {
        return weldSpeed;
      }

      var paramSpeed =
          weldCustomDataType.GetCustomDataParam("WeldSpeed");

      if (paramSpeed == null || paramSpeed.Index == COlpUtilMisc.C_INT_UNINITIALIZED) {
        return weldSpeed;
      }

      weldSpeed = weldData.GetDoubleParam(paramSpeed.Index);
      var paramDoubleSpeed =
          weldCustomDataType.GetCustomDataParam("WeldSpeed")
          as CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble;

      if (paramDoubleSpeed == null
          || paramDoubleSpeed.Unit == null
          || paramDoubleSpeed.Unit.Length <= 0) {
        return weldSpeed;
      }

      if (paramDoubleSpeed.Unit ==
          COlpUtilMisc.GetDescription(EnumOlpUtilSpeedUnit.MPerMin)) {
        weldSpeed = COlpUtilMath.MPerMinToMmPerS(weldSpeed);
      }

      return weldSpeed;
    }
  }
}

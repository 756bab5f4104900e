// Stand-in for the enums of the host's OLP framework (TxEuOlpUtil). Spellings that the project's files use for one
// meaning share one value, so that what one file writes another reads.
namespace TxEuOlpUtil
{
	public enum EnumOlpUtilBool
	{
		[COlpUtilDescription("")] UNDEFINED = -1, Unknown = -1, NOT_INITIALIZED = -1,
		[COlpUtilDescription("False")] FALSE = 0, False = 0,
		[COlpUtilDescription("True")] TRUE = 1, True = 1, Yes = 1, ON = 1,
		ADD_LOC_TO_UPDATE_CONC_TARGET = 2,
	}

	public enum EnumOlpUtilOnOff
	{
		[COlpUtilDescription("")] UNDEFINED = -1, Undefined = -1, None = -1,
		[COlpUtilDescription("Off")] OFF = 0, Off = 0,
		[COlpUtilDescription("On")] ON = 1, On = 1,
	}

	public enum EnumOlpUtilAxis
	{
		[COlpUtilDescription("")] UNDEFINED = 0,
		[COlpUtilDescription("X")] X_AXIS = 1,
		[COlpUtilDescription("Y")] Y_AXIS = 2,
		[COlpUtilDescription("Z")] Z_AXIS = 3,
	}

	public enum EnumOlpUtilPaintAction { UNDEFINED = 0, OPEN_HEAD = 1, OpenBrush = 1, CLOSE_HEAD = 2, CloseBrush = 2, SET_BRUSH = 3, ChangeBrush = 3 }

	public enum EnumOlpUtilSimulationEngine { NoSimulationEngine = 0, OlpUtilSimulationEngine, ENG_VALSIM, OPSIM, RRS, ABB_RAPID, Kawasaki, ROBOGUIDE, VisualComponents }

	public enum EnumOlpUtilConveyorType { LINEAR = 0, Linear = 0, CIRCULAR = 1 }

	public enum EnumOlpUtilContinuousProcessLocType
	{
		Undefined = 0,
		Conc = 1, INTERMEDIATE = 1, In = 1,
		NoConc = 2, NOT_APPLICABLE = 2,
		SeamProcessOn = 3, START = 3, Start = 3,
		SeamProcessOff = 4, END = 4, End = 4,
		StartEnd = 5, RETRACT = 6,
	}

	public enum EnumOlpUtilPositionInSeam { Undefined = 0, COUNT = 0, Start = 1, SEAM_START = 1, In = 2, MIDDLE = 2, End = 3, SEAM_END = 3, SEAM_VIA = 4 }

	public enum EnumOlpUtilLocType
	{
		[COlpUtilDescription("")] Undefined = 0,
		[COlpUtilDescription("Via")] VIA = 1, SeamLocation_ViaTransit = 1,
		[COlpUtilDescription("Weld")] WELD = 2, SeamLocation_UnCategorized = 2,
		[COlpUtilDescription("BSECT_START")] BSECT_START = 3, SeamLocation_Start = 3,
		[COlpUtilDescription("ESECT_END")] ESECT_END = 4, SeamLocation_End = 4,
		[COlpUtilDescription("RETRN")] RETRN = 5,
		[COlpUtilDescription("Pick")] PICK = 6,
		[COlpUtilDescription("Place")] PLACE = 7,
	}

	public enum EnumOlpUtilProcess
	{
		[COlpUtilDescription("")] Undefined = 0, COUNT = 0, NO_PROCESS = 0,
		[COlpUtilDescription("SpotWeld")] SpotWeld = 1, SPOT_WELD = 1, Spot = 1, SPOT_WELDING = 1, RESISTANCE_WELD = 1,
		[COlpUtilDescription("Seam")] Seam = 2, ARC_WELD = 2,
		[COlpUtilDescription("ArcWeld")] ArcWeld = 3, SEAM = 3, Arc = 3, ARC = 3, ARC_WELDING = 3, WELD_SEAM = 3,
		[COlpUtilDescription("Dispensing")] Dispensing = 4, DISP = 4, DISPENSE = 4, BEAD = 4, ElectricDispenser = 4,
		[COlpUtilDescription("Paint")] Paint = 5, PAINT = 5,
		[COlpUtilDescription("LaserWeld")] LaserWeld = 6, LASER_WELDING = 6, LASER_WELD_CUT = 6,
		[COlpUtilDescription("Hemming")] Hemming = 7,
		[COlpUtilDescription("PositionerHandling")] PositionerHandling = 8,
		[COlpUtilDescription("Handling")] HANDLING = 9, HANDLE_ADV = 9,
		[COlpUtilDescription("Pick")] PICK = 10,
		[COlpUtilDescription("Place")] PLACE = 11, PLACE_NO_RELEASE = 12,
		[COlpUtilDescription("Nut")] Nut = 13, NUT_WELD = 13,
		[COlpUtilDescription("NutRun")] NutRun = 14,
		[COlpUtilDescription("Stud")] STUD_WELD = 15, STUD_WELDING = 15,
		[COlpUtilDescription("Rivet")] Rivet = 16, RIVETING = 16,
		[COlpUtilDescription("FlowD")] FlowD = 17,
		[COlpUtilDescription("Measure")] Measure = 18, VERIFY_POINT = 18,
		DISPENSE_ICON = 25, WeldSpotPneu = 26, ARC_SENSORS = 19, FIRST_TOUCH = 20, FUSION_WELD = 21, PLASMA_CUT = 22, PROJECTION_WELD = 23, SERVO_RESISTANCE_WELD = 24,
	}

	public enum EnumOlpUtilSwGunState
	{
		[COlpUtilDescription("")] UNDEFINED = 0,
		[COlpUtilDescription("Open")] OPEN = 1, Open = 1,
		[COlpUtilDescription("SemiOpen")] SEMIOPEN = 2, SEMI_OPEN = 2, SemiOpen = 2,
		[COlpUtilDescription("Close")] CLOSE = 3, CLOSED = 3, Close = 3,
	}

	public enum EnumOlpUtilSimCommandsDownloadType { AS_COMMENTS = 0, Comment = 0, Remove = 1 }
	public enum EnumOlpUtilDownloadOptionScheduleType { Mod = 0, Merge = 1 }
	public enum EnumOlpUtilExpressionType { NUM, BOOL, STRING, DATA }
	public enum EnumOlpUtilGunType { PNEUMATIC, PNEUME = 0, SERVO, PNEUMATIC_SERVO, ACTIVE_GUN, LAYER_GUN }
	public enum EnumOlpUtilMsgType { NOTIFICATION, STATE }
	public enum EnumOlpUtilParameterDirection { In, InOut }
	public enum EnumOlpUtilReturnType { UNDEFINED, NONE, BOOL, DOUBLE, STRING, DATA, BOOL_ARRAY, DOUBLE_ARRAY, STRING_ARRAY, DATA_ARRAY }
	/// <summary>When a location's command runs: when the program reaches it, when the robot passes the location, or once the robot stopped there.</summary>
	public enum EnumOlpUtilCommandSimulationMode { IN_SEQUENCE = 0, DEFAULT = 0, AT_LOCATION = 1, AFTER_FULL_ARRIVAL = 2 }
	public enum EnumOlpUtilSimDirection { FORWARD, BACKWARD }
	public enum EnumOlpUtilSimulationMessageSeverity { NONE, DEBUG, INFO, WARNING, ERROR, SEVERE }
	/// <summary>
	/// The outcome of a simulated step. The executor's spelling and the simulator's share values: SUCCESS = SimContinue
	/// (go on), FAILED_BLOCKING = SimDoNotContinue (the program waits for a callback), ERROR = SimError. FAILED: the
	/// command was not simulated (a caller may try another way; the program goes on). SimEnded: nothing left.
	/// </summary>
	public enum EnumOlpUtilSimulationStatus { SUCCESS = 0, SimContinue = 0, FAILED_BLOCKING = 1, SimDoNotContinue = 1, ERROR = 2, SimError = 2, FAILED = 3, SimEnded = 4 }
	public enum EnumOlpUtilSpeedUnit { MmPerS, MPerMin }
	public enum EnumOlpUtilWaitTimeType { WELDING_TIME, FLOATING_TIME }
	public enum EnumOlpUtilRrsOrientationInterpolationMode
	{
		UNDEFINED = 0, None = 0,
		/// <summary>SingArea\Off: orientation interpolated (RRS: variable).</summary>
		Off = 1, SINGULARITY_AVOIDANCE_OFF = 1, UNINTERPOLATED = 1,
		/// <summary>SingArea\Wrist: the wrist takes the shortest way (RRS: joint).</summary>
		Wrist = 2, SINGULARITY_AVOIDANCE = 2, SHOULDER_2 = 2, WristShortestWay = 2,
		CONSTANT_ORIENTATION = 3, INTERPOLATE_END_ORIENTATION = 4,
	}
}

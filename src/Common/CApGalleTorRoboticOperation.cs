using System.Collections.Generic;

using Tecnomatix.Engineering;

using RobotToolTool = System.Collections.Generic.KeyValuePair<Tecnomatix.Engineering.ITxObject, Tecnomatix.Engineering.ITxObject>;
using RobotWobjStation = System.Collections.Generic.KeyValuePair<Tecnomatix.Engineering.ITxObject, Tecnomatix.Engineering.ITxObject>;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// CApGalleTorRoboticOperation - robotic operation; motion parameters are not supported at operation level.
	/// </summary>
	public class CApGalleTorRoboticOperation
		: COlpUtilRoboticOperation, IApGalleTorMotionParametrizableObjectWithCommands
	{
		private const string C_ATTR_OP_STORAGE_TYPE = "ABB_OPERATION_STORAGE_TYPE";

		public CApGalleTorRoboticOperation(COlpUtilRoboticOperation op)
			: base(op)
		{
		}

		#region IApGalleTorMotionParametrizableObjectWithCommands

		#region Spot/Spray members

		/// <summary>
		///  Name of welding Spot instruction data (spotdata). (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public string SpotDataName
		{
			get
			{
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Name of welder gun instruction data (gundata). (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public string GunDataName
		{
			get
			{
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Name of speed instruction data (speeddata). (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public string SpeedDataName
		{
			get
			{
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Speed instruction data (speeddata). (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public CApGalleTorSpeed Speed
		{
			get
			{
				return null;
			}
			set
			{

			}
		}

		/// <summary>
		/// Zone instruction data (zonedata) TCP zone. (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public string ZoneDataName
		{
			get
			{
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Zone instruction data (zonedata) TCP zone. (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public CApGalleTorZone Zone
		{
			get
			{
				return null;
			}
			set
			{

			}
		}

		/// <summary>
		/// Tool instruction data (tooldata). (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public string ToolDataName
		{
			get
			{
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Wobj instruction data (wobjdata). (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public string WobjDataName
		{
			get
			{
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Name of load instruction data (loaddata). (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public string LoadDataName
		{
			get
			{
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Name of conveyor tracking trigg instruction data (triggdata). (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public string TriggDataName
		{
			get
			{
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Name of welding bead characteristics data (welddata). (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public string BeadDataName
		{
			get
			{
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Name of welding seam characteristics data (seamdata). (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public string SeamDataName
		{
			get
			{
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Name of welding process characteristics data (weldata). (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public string WeldDataName
		{
			get
			{
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Name of weaving motion characteristics data (weavedata). (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public string WeaveDataName
		{
			get
			{
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Welding process bead number. (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public int BeadNumber
		{
			get
			{
				return CApGalleTorConst.C_INT_UNDEFINED;
			}
			set
			{

			}
		}

		/// <summary>
		/// Welding process program number (weldprg_no). (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public int WeldProgramNumber
		{
			get
			{
				return CApGalleTorConst.C_INT_UNDEFINED;
			}
			set
			{

			}
		}

		/// <summary>
		/// The maximum motion speed at Arc.
		/// </summary>
		public double MaxSpeed
		{
			get
			{
				return CApGalleTorConst.C_DOUBLE_UNDEFINED;
			}
			set
			{

			}
		}

		/// <summary>
		/// AccelerationRamp
		/// </summary>
		public double AccelerationRamp
		{
			get
			{
				return CApGalleTorConst.C_DOUBLE_UNDEFINED;
			}
			set
			{

			}
		}

		/// <summary>
		/// Velocity settings. (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public CApGalleTorVelSet VelSet
		{
			get
			{
				return null;
			}
			set
			{

			}
		}

		/// <summary>
		/// Acceleration settings. (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		public CApGalleTorAccSet AccSet
		{
			get
			{
				return null;
			}
			set
			{

			}
		}

		/// <summary>
		/// ConfJFlag.\On - Find path with axes in the range +-360 [rad]\Off - Find path with axes in the range +-2*360 [rad]
		/// </summary>
		public EnumOlpUtilOnOff ConfJFlag
		{
			get
			{
				return EnumOlpUtilOnOff.UNDEFINED;
			}
			set
			{

			}
		}

		/// <summary>
		/// ConfLFlag.\On - Linear movements are limited to about 1/3 of qMAXWORK.
		/// \Off - Linear movements are limited to about 2 x qMAXWORK.
		/// Additionally, if qMAXTUNE is defined for the manipulator, axis 4 and axis 6 cannot rotate more than about 3/2 x qMAXTUNE.
		/// </summary>
		public EnumOlpUtilOnOff ConfLFlag
		{
			get
			{
				return EnumOlpUtilOnOff.UNDEFINED;
			}
			set
			{

			}
		}

		public double TcpZone
		{
			get
			{
				return CApGalleTorConst.C_DOUBLE_UNDEFINED;
			}
			set
			{

			}
		}

		public double TcpSpeed
		{
			get
			{
				return CApGalleTorConst.C_DOUBLE_UNDEFINED;
			}
			set
			{

			}
		}

		public EnumOlpUtilBool ConcFlag
		{
			get
			{
				return (EnumOlpUtilBool)CApGalleTorConst.C_INT_UNDEFINED;
			}
			set
			{

			}
		}

		/// <summary>
		/// Determines whether fine point is concurrent with the following stop point or not.
		/// </summary>
		public EnumOlpUtilBool NoConcFlag
		{
			get
			{
				return (EnumOlpUtilBool)CApGalleTorConst.C_INT_UNDEFINED;
			}
			set
			{

			}
		}

		public EnumOlpUtilBool InPosFlag
		{
			get
			{
				return (EnumOlpUtilBool)CApGalleTorConst.C_INT_UNDEFINED;
			}
			set
			{

			}
		}

		public EnumOlpUtilBool CorrFlag
		{
			get
			{
				return (EnumOlpUtilBool)CApGalleTorConst.C_INT_UNDEFINED;
			}
			set
			{

			}
		}

		public string CntProcess
		{
			get
			{
				return string.Empty;
			}
		}

		public string MotionTypeString
		{
			get
			{
				return string.Empty;
			}
		}

		public double BeadDistance
		{
			get
			{
				return CApGalleTorConst.C_DOUBLE_UNDEFINED;
			}
			set
			{

			}
		}

		/// <summary>
		/// Update attachment to the given wobjdata. (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		/// <param name="wobjdata">New wobjdata.</param>
		public void UpdateAttachment(CApGalleTorWobjData wobjdata)
		{

		}

		/// <summary>
		/// Update attachment to the given tooldata. (not supported for CApGalleTorRoboticOperation).
		/// </summary>
		/// <param name="tooldata">New tooldata.</param>
		public void UpdateAttachment(CApGalleTorToolData tooldata)
		{

		}

		public bool SMEQ
		{
			get
			{
				return false;
			}
			set
			{

			}
		}

		public bool QuickRelease
		{
			get
			{
				return false;
			}
			set
			{

			}
		}

		public double GunCompensationOffsetZ
		{
			get
			{
				return CApGalleTorConst.C_DOUBLE_UNDEFINED;
			}
		}

		public CApGalleTorPathAccLim PathAccLim
		{
			get
			{
				return null;
			}
			set
			{

			}
		}

		public CApGalleTorWorldAccLim WorldAccLim
		{
			get
			{
				return null;
			}
			set
			{

			}
		}

		public EnumGalleTorMotionProcessMode MotionProcessModeSet
		{
			get
			{
				return EnumGalleTorMotionProcessMode.UNDEFINED;
			}
			set
			{

			}
		}

		public EnumGalleTorOperationStorageType OperationStorageType
		{
			get
			{
				return (EnumGalleTorOperationStorageType)GetIntParameter(C_ATTR_OP_STORAGE_TYPE);
			}
			set
			{
				SetIntParameter(C_ATTR_OP_STORAGE_TYPE, (int)value);
			}
		}

		public EnumOlpUtilBool PayloadsInWristCoords
		{
			get
			{
				return Robot.SimOptionPayloadInWristCoords;
			}
		}

		#endregion

		public override string Comment
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		private CApGalleTorRobot Robot
		{
			get
			{
				return GetRobot() as CApGalleTorRobot;
			}
		}

		#endregion

	}

}

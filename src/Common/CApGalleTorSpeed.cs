/*
 * Value pairing a speed data name with at most one optional override, either a TCP speed or a
 * motion time; an unset override holds the undefined marker. ToString renders the instruction
 * argument text and drives GetHashCode, while Equals compares the three fields directly.
 */
using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// CApGalleTorSpeed
	/// </summary>
	public class CApGalleTorSpeed
	{
		private string m_data;
		/// <summary>
		/// Both overrides default to the undefined marker, and the typed constructor sets at most
		/// one of them.
		/// </summary>
		private double m_tcpSpeed = CApGalleTorConst.C_DOUBLE_UNDEFINED;
		private double m_motionTime = CApGalleTorConst.C_DOUBLE_UNDEFINED;

		/// <summary>
		/// CApGalleTorSpeed
		/// </summary>
		public CApGalleTorSpeed(string data)
		{
			m_data = data;
		}

		/// <summary>
		/// CApGalleTorSpeed
		/// </summary>
		public CApGalleTorSpeed(string data, EnumGalleTorSpeedAdditionalParamType type, double val)
		{
			m_data = data;
			switch (type)
			{
				case EnumGalleTorSpeedAdditionalParamType.TCP_SPEED:
					m_tcpSpeed = val;
					break;
				case EnumGalleTorSpeedAdditionalParamType.MOTION_TIME:
					m_motionTime = val;
					break;
				// Any other type value leaves both overrides undefined, so the object behaves like
				// the name-only form.
				default:
					break;
			}
		}

		/// <summary>
		/// Equals
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}
			else
			{
				CApGalleTorSpeed speed = (CApGalleTorSpeed)obj;
				return speed.m_data == m_data
					&& speed.m_tcpSpeed == m_tcpSpeed
					&& speed.m_motionTime == m_motionTime;
			}
		}

		/// <summary>
		/// ToString
		/// </summary>
		public override string ToString()
		{
			string speedStr = null;
			// Only one suffix is written. Data "v100" with TCP speed 250 renders as v100\V:=
			// followed by 250 as formatted by DoubleToString.
			if (m_tcpSpeed == CApGalleTorConst.C_DOUBLE_UNDEFINED
				&& m_motionTime == CApGalleTorConst.C_DOUBLE_UNDEFINED)
			{
				speedStr = m_data;
			}
			else if (m_tcpSpeed != CApGalleTorConst.C_DOUBLE_UNDEFINED)
			{
				speedStr = string.Format("{0}\\V:={1}", m_data, COlpUtilMisc.DoubleToString(m_tcpSpeed));
			}
			else if (m_motionTime != CApGalleTorConst.C_DOUBLE_UNDEFINED)
			{
				speedStr = string.Format("{0}\\T:={1}", m_data, COlpUtilMisc.DoubleToString(m_motionTime));
			}
			return speedStr;
		}

		/// <summary>
		/// GetHashCode
		/// </summary>
		public override int GetHashCode()
		{
			// Hashing the rendered text gives objects that are equal under Equals the same hash,
			// because equal fields render the same string.
			return ToString().GetHashCode();
		}

		/// <summary>
		/// Data
		/// </summary>
		public string Data
		{
			get
			{
				return m_data;
			}
		}

		/// <summary>
		/// TcpSpeed
		/// </summary>
		public double TcpSpeed
		{
			get
			{
				return m_tcpSpeed;
			}
		}

		/// <summary>
		/// MotionTime
		/// </summary>
		public double MotionTime
		{
			get
			{
				return m_motionTime;
			}
		}
	}
}

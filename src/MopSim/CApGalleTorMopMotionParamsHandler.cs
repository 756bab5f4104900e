/*
 * Turns a location's speed and zone data into the motion control values used in simulation. Init
 * wraps the base's simulated location in a CApGalleTorLocation and then copies per-location
 * overrides into m_currentMopParams, so CurrLoc, GetControlParameter and Zone rely on Init having
 * run. In speed mode the TCP speed is scaled by an override percentage and capped at a max speed.
 * A zone is either the named zone data, if allowed, or a TCP accuracy in mm mapped onto fine,
 * medium, coarse or nodecel. C_UNDEFINED_VALUE marks unset values throughout.
 */
#region Using directives

using Tecnomatix.Engineering;

using TxEuOlpUtil;

using TxEuGalleTor.Common;

#endregion

namespace TxEuGalleTor.MopSim
{
	public class CApGalleTorMopMotionParamsHandler : COlpUtilMopMotionParamsHandler
	{
		/// <summary>
		/// Motion parameters held between calls: the constructor sets defaults and
		/// CheckLocationParameters replaces a field only when the location gives a positive value.
		/// </summary>
		protected struct tGalleTorMopParams
		{
			public double OverrideSpeed;
			public double MaxSpeed;
			public double OverrideAcceleration;
		}

		/// <summary>
		/// Sentinel compared by exact equality to mean "not set" for motion time, TCP speed, TCP
		/// accuracy and acceleration; GetControlParameter also returns it when no speed data
		/// exists.
		/// </summary>
		private const double C_UNDEFINED_VALUE = -999999.270471;

		protected tGalleTorMopParams	m_currentMopParams;

		public CApGalleTorMopMotionParamsHandler(COlpUtilMopMotionParamsHandler mopParams)
			:	base(mopParams)
		{
			// default MOP parameters
			m_currentMopParams.OverrideSpeed = 100;
			m_currentMopParams.MaxSpeed = 5000;
			m_currentMopParams.OverrideAcceleration = C_UNDEFINED_VALUE;
		}


		#region overloaded methods
		///<summary>Initialize movement parameters</summary>
		public override void Init(COlpUtilLocation currentLocation)
		{
			base.Init(currentLocation);
			// Re-wraps the location stored by base.Init so that CurrLoc, which casts with as,
			// yields a CApGalleTorLocation for the check below; it must follow base.Init.
			m_currentSimulatedLoc = new CApGalleTorLocation(m_currentSimulatedLoc);

			CheckLocationParameters();
		}
		#endregion overloaded methods

		#region private methods
		protected override TxMotionControlType MotionControlType
		{
			get
			{
				// A location with no motion time set is driven by speed; any other value selects
				// duration mode, where GetControlParameter returns the motion time.
				return (m_currentSimulatedLoc.RrsMotionTime == C_UNDEFINED_VALUE)	?
					TxMotionControlType.Speed										:
					TxMotionControlType.Duration;
			}
		}

		protected override double GetControlParameter(TxMotionControlType controlType)
		{
			CApGalleTorSpeedData speedData = CurrLoc.SpeedData;
			CApGalleTorSpeed speed = CurrLoc.Speed;

			// Without speed data neither mode has a value: an unset name only warns, while a name
			// that resolves to nothing is an error.
			if (null == speedData)
			{
				string speedDataName = CurrLoc.SpeedDataName;
				if (null == speedDataName)
					m_sim.ReportWarning("S4_SPEEDDATA_NOT_SET");
				else
					m_sim.ReportError("S4_SPEEDDATA_NOT_FOUND", speedDataName);

				return C_UNDEFINED_VALUE;
			}

			if (controlType == TxMotionControlType.Duration)
			{
				return speed.MotionTime;
			}

			// The override is a percentage, so 100 keeps the speed; e.g. VTcp 1000 with override
			// 50 gives 500.
			double vTransformation = m_currentMopParams.OverrideSpeed / 100.0;
			double vTcp = speed.TcpSpeed;
			// A TCP speed set on the location itself takes precedence over the speed data's VTcp.
			if (vTcp == C_UNDEFINED_VALUE)
			{
				vTcp = speedData.VTcp;
			}
			else
			{
				m_sim.ReportDebugNote("TcpSpeed {0} mm overwrites VTcp from SpeedData {1}",
					vTcp.ToString(), speedData.Name);
			}
			vTcp *= vTransformation;

			// Capping comes after the override: override 150 on VTcp 4000 gives 6000, which is
			// warned and clamped to the default max of 5000.
			if (vTcp > m_currentMopParams.MaxSpeed)
			{
				m_sim.ReportWarning("S4_SPEED_TOO_HIGH", vTcp, m_currentMopParams.MaxSpeed);
				vTcp = m_currentMopParams.MaxSpeed;
			}

			return vTcp;
		}

		protected override string Zone
		{
			get
			{
				CApGalleTorZoneData zoneData = CurrLoc.ZoneData;
				CApGalleTorZone zone = CurrLoc.Zone;

				// Missing zone data: a named but unresolved zone is an error and yields null, a
				// via point with no name warns and yields null, and any other location falls back
				// to fine.
				if (null == zoneData)
				{
					string zoneDataName = CurrLoc.ZoneDataName;
					if (null != zoneDataName)
						m_sim.ReportError("S4_ZONEDATA_NOT_FOUND", zoneDataName);
					else if (CurrLoc.IsVia)
						m_sim.ReportWarning("S4_ZONEDATA_NOT_SET");
					else
						return "fine";

					return null;
				}

				// Check if default zone is allowed
				if (IsMopZoneAllowed(zoneData.Name))
				{
					return zoneData.Name;
				}

				if (!zoneData.FinePoint)
				{
					double pathZoneTcp = zone.TcpAccuracy;
					if (pathZoneTcp == C_UNDEFINED_VALUE)
					{
						pathZoneTcp = zoneData.PathZoneTcp;
					}
					else
					{
						m_sim.ReportDebugNote("TcpZone {0} mm overwrites PathZoneTcp from ZoneData {1}",
							pathZoneTcp.ToString(), zoneData.Name);
					}
					return GetZoneFromTcpZone(pathZoneTcp);
				}

				// Fine-point zone data stays fine unless the location sets its own TCP accuracy.
				double tcpZone = zone.TcpAccuracy;
				return (tcpZone != C_UNDEFINED_VALUE) ? GetZoneFromTcpZone(tcpZone) : "fine";
			}
		}

		private CApGalleTorLocation CurrLoc
		{
			get { return m_currentSimulatedLoc as CApGalleTorLocation; }
		}

		///<summary>Check some location parameters, which are not provided by standard MOP</summary>
		private void CheckLocationParameters()
		{
			double newMaxSpeed = CurrLoc.MaxSpeed;
			double newOverrideSpeed = CurrLoc.RrsOverrideSpeed;
			double newOverrideAccel = CurrLoc.RrsOverrideAcceleration;

			// Zero, negative values and the sentinel leave the current value in m_currentMopParams
			// unchanged.
			if (0 < newMaxSpeed)
				m_currentMopParams.MaxSpeed = newMaxSpeed;

			if (0 < newOverrideSpeed)
				m_currentMopParams.OverrideSpeed = newOverrideSpeed;

			if (0 < newOverrideAccel)
				m_currentMopParams.OverrideAcceleration = newOverrideAccel;
		}

		private string GetZoneFromTcpZone(double tcpZone)
		{
			string zone;
			// Bounds in mm are exclusive at the top: 0.5 gives fine, 1 up to under 30 medium, 50
			// coarse, and 120 or more nodecel.
			if (tcpZone < 1.0)
			{
				zone = "fine";
			}
			else if (tcpZone < 30.0)
			{
				zone = "medium";
			}
			else if (tcpZone < 120.0)
			{
				zone = "coarse";
			}
			else
			{
				zone = "nodecel";
			}
			m_sim.ReportDebugNote("TcpZone {0} mapped to zone {1}", tcpZone.ToString(), zone);

			return zone;
		}

		#endregion private methods
	}
}

/*
 * Robot command that replaces device-mapping placeholders in its text and builds unit activate and
 * deactivate commands. SetDeviceMappingSimKeywords scans the command Text for "${Gun..." and
 * "${Gripper..." placeholders and looks up the named data on the current robot. It then resolves
 * the gun or gripper mapped to that data. The placeholder text is handed to SetSimKeyword together
 * with the resolved object, joint or joint value. Robot is re-read from the application layer's
 * robot system on each access.
 */
using System;
using System.Collections.Generic;
using Tecnomatix.Engineering;

using TxEuOlpUtil;
using UnitMap = System.Collections.Generic.Dictionary<string, string>;
using UnitMapEntry = System.Collections.Generic.KeyValuePair<string, string>;
using RobotToolStation = System.Collections.Generic.KeyValuePair<Tecnomatix.Engineering.ITxObject, Tecnomatix.Engineering.ITxObject>;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// CApGalleTorRoboticCommand - robot command that resolves device mapping simulation keywords.
	/// </summary>
	public class CApGalleTorRoboticCommand : COlpUtilRoboticCommand
	{

		/// <summary>
		/// Each pattern matches a placeholder such as "${Gun : g1}", case-insensitively, with
		/// optional spaces around the colon. Group 1 captures the data name, "g1" in that example.
		/// </summary>
		private static readonly System.Text.RegularExpressions.Regex
			C_REGEX_SIM_KEYWORD_GUN_BY_DATA_NAME =
				new System.Text.RegularExpressions.Regex
					(@"\$\{Gun\s*\:\s*(\w+)\s*\}",
					System.Text.RegularExpressions.RegexOptions.IgnoreCase);

		private static readonly System.Text.RegularExpressions.Regex
			C_REGEX_SIM_KEYWORD_GUN_MAIN_JOINT_BY_DATA_NAME =
				new System.Text.RegularExpressions.Regex
					(@"\$\{GunMainJoint\s*\:\s*(\w+)\s*\}",
					System.Text.RegularExpressions.RegexOptions.IgnoreCase);

		/// <summary>
		/// The value forms take two names, as in "${GunMainJointValue:dataName:jointName}", and
		/// group 2 captures the joint name passed to the value lookup.
		/// </summary>
		private static readonly System.Text.RegularExpressions.Regex
			C_REGEX_SIM_KEYWORD_GUN_MAIN_JOINT_VALUE_BY_DATA_NAME =
				new System.Text.RegularExpressions.Regex
					(@"\$\{GunMainJointValue\s*\:\s*(\w+)\s*\:\s*(\w+)\s*}",
					System.Text.RegularExpressions.RegexOptions.IgnoreCase);

		private static readonly System.Text.RegularExpressions.Regex
			C_REGEX_SIM_KEYWORD_GUN_BALANCING_JOINT_BY_DATA_NAME =
				new System.Text.RegularExpressions.Regex
					(@"\$\{GunBalancingJoint\s*\:\s*(\w+)\s*\}",
					System.Text.RegularExpressions.RegexOptions.IgnoreCase);

		private static readonly System.Text.RegularExpressions.Regex
			C_REGEX_SIM_KEYWORD_GUN_BALANCING_JOINT_VALUE_BY_DATA_NAME =
				new System.Text.RegularExpressions.Regex
					(@"\$\{GunBalancingJointValue\s*\:\s*(\w+)\s*\:\s*(\w+)\s*}",
					System.Text.RegularExpressions.RegexOptions.IgnoreCase);

		private static readonly System.Text.RegularExpressions.Regex
			C_REGEX_SIM_KEYWORD_GRIPPER_BY_DATA_NAME =
				new System.Text.RegularExpressions.Regex
					(@"\$\{Gripper\s*\:\s*(\w+)\s*\}",
					System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		
		/// <summary>
		/// Keywords that the factory methods below place before the mechanical unit name.
		/// </summary>
		private const string C_STR_DEACT_UNIT = "DeActUnit";
		private const string C_STR_ACT_UNIT = "ActUnit";


		/// <summary>
		/// Yields null when the application's robot system is not a CApGalleTorRobot.
		/// </summary>
		private CApGalleTorRobot Robot
		{
			get
			{
				return m_app.RobotSystem as CApGalleTorRobot;
			}
		}

		

		/// <summary>
		/// Constructor that gets COlpUtilRoboticCommand object which is the base object of the robot command.
		/// </summary>
		/// <param name="command">robot command.</param>
		public CApGalleTorRoboticCommand(COlpUtilRoboticCommand command)
			: base(command)
		{
		}

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public CApGalleTorRoboticCommand(string command, COlpUtilApplicationLayer app)
			: base(command, app)
		{
		}

		public static CApGalleTorRoboticCommand CreateSimActUnitCommand(COlpUtilApplicationLayer app, CApGalleTorMechanicalUnit mechUnit)
		{
			// A unit named "M7" gives the command text "ActUnit M7".
			return new CApGalleTorRoboticCommand(string.Format("{0} {1}", C_STR_ACT_UNIT, mechUnit.Name), app);
		}

		public static CApGalleTorRoboticCommand CreateSimDeActUnitCommand(COlpUtilApplicationLayer app, CApGalleTorMechanicalUnit mechUnit)
		{
			return new CApGalleTorRoboticCommand(string.Format("{0} {1}", C_STR_DEACT_UNIT, mechUnit.Name), app);
		}

		internal void SetDeviceMappingSimKeywords()
		{
			// Each placeholder kind is resolved once, because Match finds only the first
			// occurrence; a second placeholder of the same kind is not handled here.
			string cmd = Text;
			if (cmd != null)
			{
				// The Contains check skips all regex work for commands without guns, since every
				// gun placeholder begins with this prefix.
				if (cmd.Contains("${Gun"))
				{
					System.Text.RegularExpressions.Match match = C_REGEX_SIM_KEYWORD_GUN_BY_DATA_NAME.Match(cmd);
					if (match != null && match.Success)
					{
						string dataName = match.Groups[1].Value;
						CApGalleTorData data = Robot.GetDataByName(dataName);
						// Whatever object the robot returns for the data, including null, is
						// passed on unchanged.
						SetSimKeyword(match.Value, (ITxObject)Robot.GetGunMappedToData(data));
					}
					// This runs regardless of the previous match. The Gun pattern needs a colon
					// right after "Gun", so it cannot match "${GunMainJoint:" and both kinds can
					// resolve from one command.
					match = C_REGEX_SIM_KEYWORD_GUN_MAIN_JOINT_BY_DATA_NAME.Match(cmd);
					if (match != null && match.Success)
					{
						string dataName = match.Groups[1].Value;
						CApGalleTorData data = Robot.GetDataByName(dataName);
						ITxGun gun = Robot.GetGunMappedToData(data);
						if (gun == null)
						{
							// A missing gun, or one whose wrapper is not a main-joint kinematic
							// gun, resolves to an empty string instead of an object.
							SetSimKeyword(match.Value, string.Empty);
						}
						else
						{
							COlpUtilKinematicGunWithMainJoint gunWithMainJoint
								= COlpUtilGun.WrapGun(gun, m_app) as COlpUtilKinematicGunWithMainJoint;
							if (gunWithMainJoint != null)
							{
								SetSimKeyword(match.Value, (ITxObject)gunWithMainJoint.MainJoint);
							}
							else
							{
								SetSimKeyword(match.Value, string.Empty);
							}
						}
					}
					match = C_REGEX_SIM_KEYWORD_GUN_MAIN_JOINT_VALUE_BY_DATA_NAME.Match(cmd);
					if (match != null && match.Success)
					{
						string dataName = match.Groups[1].Value;
						string mainJointName = match.Groups[2].Value;
						// The value starts as the undefined marker. It stays undefined unless the
						// gun wraps with a non-null main joint, and in that case the marker is
						// what gets passed.
						double mainJointValue = CApGalleTorConst.C_DOUBLE_UNDEFINED;
						CApGalleTorData data = Robot.GetDataByName(dataName);
						ITxGun gun = Robot.GetGunMappedToData(data);
						if (gun != null)
						{
							COlpUtilKinematicGunWithMainJoint gunWithMainJoint
								= COlpUtilGun.WrapGun(gun, m_app) as COlpUtilKinematicGunWithMainJoint;
							if (gunWithMainJoint != null && gunWithMainJoint.MainJoint != null)
							{
								mainJointValue = gunWithMainJoint.GetMainJointValue(mainJointName);
							}
						}
						SetSimKeyword(match.Value, mainJointValue);
					}
					match = C_REGEX_SIM_KEYWORD_GUN_BALANCING_JOINT_BY_DATA_NAME.Match(cmd);
					if (match != null && match.Success)
					{
						string dataName = match.Groups[1].Value;
						CApGalleTorData data = Robot.GetDataByName(dataName);
						ITxGun gun = Robot.GetGunMappedToData(data);
						if (gun == null)
						{
							SetSimKeyword(match.Value, string.Empty);
						}
						else
						{
							COlpUtilKinematicGunWithMainJoint gunWithMainJoint
								= COlpUtilGun.WrapGun(gun, m_app) as COlpUtilKinematicGunWithMainJoint;
							if (gunWithMainJoint != null)
							{
								// The balancing-joint keyword uses the first balancing joint of
								// the same main-joint wrapper.
								SetSimKeyword(match.Value, (ITxObject)gunWithMainJoint.FirstBalancingJoint);
							}
							else
							{
								SetSimKeyword(match.Value, string.Empty);
							}
						}
					}
					match = C_REGEX_SIM_KEYWORD_GUN_BALANCING_JOINT_VALUE_BY_DATA_NAME.Match(cmd);
					if (match != null && match.Success)
					{
						string dataName = match.Groups[1].Value;
						string balancingJointName = match.Groups[2].Value;
						double balancingJointValue = CApGalleTorConst.C_DOUBLE_UNDEFINED;
						CApGalleTorData data = Robot.GetDataByName(dataName);
						ITxGun gun = Robot.GetGunMappedToData(data);
						if (gun != null)
						{
							COlpUtilKinematicGunWithMainJoint gunWithMainJoint
								= COlpUtilGun.WrapGun(gun, m_app) as COlpUtilKinematicGunWithMainJoint;
							if (gunWithMainJoint != null && gunWithMainJoint.FirstBalancingJoint != null)
							{
								balancingJointValue = gunWithMainJoint.GetFirstBalancingJointValue(balancingJointName);
							}
						}
						SetSimKeyword(match.Value, balancingJointValue);
					}
				}
				if (cmd.Contains("${Gripper"))
				{
					// Gripper placeholders are checked independently of gun ones, so one command
					// may carry both kinds.
					System.Text.RegularExpressions.Match match = C_REGEX_SIM_KEYWORD_GRIPPER_BY_DATA_NAME.Match(cmd);
					if (match != null && match.Success)
					{
						string dataName = match.Groups[1].Value;
						CApGalleTorData data = Robot.GetDataByName(dataName);
						SetSimKeyword(match.Value, (ITxObject)Robot.GetGripperMappedToData(data));
					}
				}
			}
		}

	}
}

using System;
using System.IO;
using System.Reflection;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.ControllerServices
{
	/// <summary>
	/// Summary description for CApGalleTorControllerServices.
	/// </summary>
	public abstract class CApGalleTorControllerServices : COlpUtilControllerServices
	{
		#region Regular expression deifnition
		/// <summary>
		/// Matches lines such as -manipulator_type "NAME", ignoring case. The captured name cannot
		/// contain a double quote.
		/// </summary>
		static private readonly Regex C_REGEX_MANIPULATOR_TYPE_DEF = new Regex( @"^-\s*manipulator_type\s+""([^""]+)""", RegexOptions.IgnoreCase );
		#endregion

		#region Constructor
		public CApGalleTorControllerServices() : base( EnumOlpUtilSimulationEngine.ENG_VALSIM )
		{
			InitMessageHandler( "TxEuGalleTor.Common.GalleTorMessages", Assembly.GetExecutingAssembly() );

			m_cellConfigHandler = new CApGalleTorCellConfigHandler( this );
		}
		#endregion
		#region Properties
		/// <summary>
		/// Get the license key
		/// </summary>
		protected override string LicenseKey
		{
			get { return CGalleTorConst.LicenseKey; }
		}

		/// <summary>
		/// Gets the robot system
		/// </summary>
		public CApGalleTorRobot Robot
		{
			get { return m_robotSystem as CApGalleTorRobot; }
		}
		#endregion
		#region Virtual methodds
		/// <summary>
		/// Returns the controller versions that are supported.
		/// </summary>
		/// <returns>array of the supported controller version</returns>
		public override string[] GetAvailableControllerVersions()
		{
			StringCollection listDescription = COlpUtilMisc.GetAllDescriptions( typeof(EnumGalleTorControllerVersion) );
			string[] controllerVersions = new string[listDescription.Count];
			listDescription.CopyTo( controllerVersions, 0 );
			return controllerVersions;
		}

		/// <summary>
		/// Returns a list of the manipulator types that are supported.
		/// </summary>
		/// <returns>array of the supported manipulator types</returns>
		public override string[] GetAvailableManipulatorTypes()
		{
			// A null or missing module directory gives an empty list and reports no error.
			string sPath = m_robotSystem.RrsModulePathName;
			if ( sPath == null || Directory.Exists( sPath ) == false )
			{
				return new string[0];
			}
			// extract the controller configuration file name
			Match match = Regex.Match( sPath, @"\.(\w+)$" );
			if ( match != null && match.Success )
			{
				string sCtrlName	= match.Groups[1].Value;
				string sfCfg		= Path.Combine( sPath, sCtrlName + ".cfg" );
				COlpUtilFileReader reader = new COlpUtilFileReader(this);
				// For omnicore, irc5.cfg is used when omnicore.cfg is absent.
				if ( sCtrlName == "omnicore" )
				{
					// back up verification for old versions
					if ( File.Exists( sfCfg ) == false )
					{
						sfCfg = Path.Combine( sPath, "irc5.cfg" );
					}
				}
				// Both a missing and an unreadable file end here: an error is reported and the
				// list is empty.
				if ( reader.OpenFile( sfCfg ) == false )
				{
					ReportError( "CANNOT_OPEN_FILE_FOR_READING", sfCfg );
					return new string[0];
				}
				string[] arrType = ReadAvailableManipulatorTypesFromFile( reader );
				reader.Close();
				return arrType;
			}
			else
			{
				// A path with no dot suffix cannot name a configuration file, so this is an
				// internal error.
				ReportInternalError( "CApGalleTorControllerServices.GetAvailableManipulatorTypes: RrsModulePathName '{0}', does not end with '.(controller)'",
					sPath );
				return new string[0];
			}
		}

		/// <summary>
		/// Checks if current robot configuration is valid.
		/// Checks if Controller Version and RCS Version are the same.
		/// If RCS Value is undefined, no verification is made
		/// </summary>
		/// <returns>true if current configuration is valid, false otherwise</returns>
		public override bool ValidateControllerSpecificRCSParameters()
		{
			// Without a GalleTor robot there is nothing to compare, so the configuration is
			// accepted.
			if ( Robot == null ) return true;
			EnumGalleTorControllerVersion ctrlVirtualVersion = Robot.ControllerVersion;
			EnumGalleTorControllerVersion rcsVersion;
			if ( ! Robot.GetRcsVersion( out rcsVersion ) )
			{
				return true; // rcs version unknwon : no verification
			}
			// A version mismatch only raises a warning. The configuration is still reported as
			// valid.
			if ( ctrlVirtualVersion != rcsVersion )
			{
				ReportWarning( "INCOMPATIBLE_CONTROLLER_AND_RCS_VERSIONS",
					COlpUtilMisc.GetDescription( ctrlVirtualVersion ), COlpUtilMisc.GetDescription( rcsVersion ) );
				return true;
			}
			return true;
		}

		/// <summary>
		/// Tells if the robot control software supports multiple robots control
		/// </summary>
		public override bool IsMultiRobotSystemSupported
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the VRC program pointer support flag
		/// </summary>
		protected override bool IsVrcProgramPointerSupported
		{
			get { return true; }
		}
		#endregion

		#region Auxiliary functions
		private string[] ReadAvailableManipulatorTypesFromFile( COlpUtilFileReader re )
		{
			StringCollection listType = new StringCollection();
			string sLine;
			// NextCleanLine returns null at the end of the file.
			while ( (sLine = re.NextCleanLine) != null )
			{
				Match match = C_REGEX_MANIPULATOR_TYPE_DEF.Match( sLine );
				if ( match != null && match.Success )
				{
					// Names are kept in file order, and duplicates are kept.
					listType.Add( match.Groups[1].Value );
				}
			}
			string[] arrTypeName = new string[listType.Count];
			listType.CopyTo( arrTypeName, 0 );
			return arrTypeName;
		}
		#endregion
	}
}

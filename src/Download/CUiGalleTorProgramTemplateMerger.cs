/*
 * Dialog that turns a chosen program file into a template by replacing its routine body and its
 * data declarations with tags. Init sets up CGalleTorSubstitutionInfo and the free-text path box,
 * which SetSelectedFileName fills and which TemplatePath reads back. AddBodyReplacementTags puts a
 * Body tag in place of the body found under the start marker named by sCase.
 * AddDataReplacementTags reads the file's declarations into the shared m_programFileData list and
 * folds each run of one type into a single tag. It then places tags for the remaining types after
 * matching section headers or after the last placed tag.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text.RegularExpressions;

using System.Windows.Forms;

using Tecnomatix.Engineering;

using TxEuOlpUtil;

using TxEuOlpUtil.Download;

using TxEuGalleTor.Common;

namespace TxEuGalleTor.Download
{
	/// <summary>
	/// Summary description for CUiGalleTorProgramTemplateMerger.
	/// </summary>
	public class CUiGalleTorProgramTemplateMerger : UiOlpUtilProgramTemplateMerger
	{
		private System.ComponentModel.Container components = null;

		private const string C_STR_LINK_SEPARATOR = "  <==>  ";
		private const string C_STR_TMP_FILE_PREFIX = "Tun";
		private const string C_STR_TAG_BODY = @"(.+)";
		/// <summary>
		/// The fifteen lower-case tag names a template gets. AddDataReplacementTags copies them
		/// into a fresh list on each call and removes entries from that copy, not from this array.
		/// </summary>
		private string[] C_LIST_TEMPLATE_DATA_TAGS = { "Robtarget".ToLower(), 
			"Jointtarget".ToLower(),
			"Wobjdata".ToLower(), 
			"Gundata".ToLower(), 
			"Tooldata".ToLower(), 
			"Loaddata".ToLower(), 
			"Speeddata".ToLower(), 
			"Zonedata".ToLower(), 
			"Spotdata".ToLower(), 
			"Beaddata".ToLower(), 
			"Triggdata".ToLower(), 
			"Seamdata".ToLower(), 
			"Welddata".ToLower(), 
			"Weavedata".ToLower(), 
			"Customdata".ToLower() };

		public CUiGalleTorProgramTemplateMerger( CApGalleTorDownload app, 
			Regex regxStartBloc, 
			Regex regxEndBloc,
			string sMainTemplateFileExtension,
			string sMainFileExtension,
			string[] sAuxiliaryTemplateFileExtension,
			string[] sAuxiliaryFileExtension ) 
			: base( (COlpUtilDownload) app, 
			regxStartBloc, 
			regxEndBloc,
			sMainTemplateFileExtension,
			sMainFileExtension,
			sAuxiliaryTemplateFileExtension,
			sAuxiliaryFileExtension ) 
		{
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Properties
		public CGalleTorSubstitutionInfo SubstitutionInfo
		{
			get { return m_oSubstitutionInfo as CGalleTorSubstitutionInfo; }
		}

		/// <summary>
		/// Get the download application.
		/// </summary>
		public CApGalleTorDownload App
		{
			get { return m_app as CApGalleTorDownload; }
		}

		/// <summary>
		/// Gets the path to the template file.
		/// </summary>
		protected override string TemplatePath
		{
			get { return m_tbxTemplateFile.Text; }
		}

		/// <summary>
		/// Gets the regex for a body bloc.
		/// </summary>
		protected override Regex BodyRegex
		{
			// Singleline lets (.+) run across line breaks, so one match covers the whole body
			// text.
			get { return new Regex(C_STR_TAG_BODY, RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.Multiline); }
		}
		#endregion
		#region Auxiliary functions
		protected override void AddBodyReplacementTags(
			string sCase,
			string sPath,
			ref string sContents)
		{
			Regex regxBody = BodyRegex;

			bool bIsOk = false;
			int iStartBloc = 0;
			int iLength = 0;
			Match match = m_regxStartBloc.Match( sContents );
			// Takes the first start marker whose group 1 equals sCase; without one the contents
			// stay unchanged.
			while ( match != null && match.Success )
			{
				if ( match.Groups[1].Value == sCase ) 
				{
					bIsOk = true;
					break;
				}
				match = match.NextMatch();
			}
			if(bIsOk) 
			{
				iStartBloc = match.Index;
				if(iStartBloc < 0) bIsOk = false;
				iStartBloc += match.Length;
			}
			else 
			{
				return;
			}

			// The end marker is searched only after the start, so iLength is the body's length
			// counted from just past the start marker.
			match = m_regxEndBloc.Match( sContents.Substring(iStartBloc) );
			if ( match != null && match.Success )
			{
				iLength = match.Index;
			}
			else
			{
				return;
			}

			string sParamsStart = COlpUtilProgramTemplate.TagParamFormat("operation", sPath);
			string sBodyTagStart = "<Body " + sParamsStart + ">";
			// An empty body gets the tag on its own indented line. The body regex then sees an
			// empty string, finds no match, and nothing more is replaced.
			if(iLength == 0)
			{
				sBodyTagStart = "  " + sBodyTagStart + "\r\n  ";
				sContents = sContents.Insert( iStartBloc, sBodyTagStart );
			}
			Match matchBody = regxBody.Match( sContents.Substring(iStartBloc, iLength) );
			if(matchBody != null && matchBody.Success)
			{
				// Since (.+) spans the whole body, the body is cut out and the Body tag takes its
				// place. A body '  MoveL p1;\r\n' of 13 characters becomes just the tag.
				sContents = sContents.Substring(0, iStartBloc + matchBody.Index) + sBodyTagStart +
					sContents.Substring(iStartBloc + matchBody.Index + matchBody.Groups[1].Value.Length);
			}

		}
		protected override void AddDataReplacementTags(ref string sContents)
		{
			StringCollection arrDataTags = new StringCollection();
			arrDataTags.AddRange(C_LIST_TEMPLATE_DATA_TAGS);
			
			// Fills the shared list with the declarations of the selected file; the field is
			// passed by ref, which a property could not be.
			App.Robot.ReadDataDefinitions(
				m_tbxTemplateFile.Text, 
				ref SubstitutionInfo.m_programFileData,
				true,
				false);

			string sActDataType = string.Empty;
			int iStart = 0;
			int iStop = 0;
			foreach(CApGalleTorData data in SubstitutionInfo.m_programFileData)
			{
				string sLine =  data.ToString();
				if(sActDataType != data.DataType)
				{
					// When the type changes, the finished run becomes one '<type>' tag, and that
					// type leaves the list of missing tags. A run is only folded here when iStart
					// is above zero. String.Replace swaps every copy of the span's text, not just
					// the one at iStart.
					if(iStop > 0 && iStart > 0)
					{
						iStop -= iStart;
						sContents = sContents.Replace(
							sContents.Substring( iStart, iStop ), 
							"<" + sActDataType + ">");
						arrDataTags.Remove(sActDataType);
					}
					// The greedy pattern keeps the text up to the last ':=', for example 'CONST
					// num n1:=5;' gives 'CONST num n1:='. The new run is located in the already
					// edited text.
					string sDeclarationStart = Regex.Replace(sLine, "(.+:=)(.+)", "$1");
					iStart = sContents.IndexOf(sDeclarationStart);
					sActDataType = data.DataType;
					iStop = sContents.IndexOf(";", iStart) + 1;
				} 
				else 
				{
					string sDeclarationStart = Regex.Replace(sLine, "(.+:=)(.+)", "$1");
					iStop = sContents.IndexOf(";", sContents.IndexOf(sDeclarationStart)) + 1;
				}
			}
			// Folds the last run, which the loop leaves open.
			if(iStop > 0)
			{
				iStop -= iStart;
				sContents = sContents.Replace(
					sContents.Substring( iStart, iStop ), 
					"<" + sActDataType + ">");
				arrDataTags.Remove(sActDataType);
			}
			// iStart plus the tag length, that is type length plus two brackets, for example 3 + 2
			// for 'num'. With no data at all this is 2.
			int iIndex = iStart + sActDataType.Length + 2;
			//Traitement des data types spéciaux
			Regex regxPoint = new Regex(@"\s+" + @"\!\#.+\-+" + @".+?([^\!^\#^\-^\r^\n]+)" 
				+ @"\s+" + @"\!\#.+\-+" + @".+?");
			
			// Matches come from the text before the inserts below, so iCountLength sums the
			// inserted lengths to shift each later position.
			Match match = regxPoint.Match(sContents);
			int iCountLength = 0;
			for(; match != null && match.Success; match = match.NextMatch()) 
			{
				string sVal = match.Groups[1].Value;
				string sDataType = string.Empty;
				// The header title picks the tag type. A title not listed here leaves sDataType
				// empty, which is never in the tag list. The robtarget variants other than
				// ROBTARGET have no entry in that list either.
				switch(sVal)
				{
					case "ROBTARGET":
						sDataType = "Robtarget";
						break;
					case "VIAROBTARGET":
						sDataType = "Viarobtarget";
						break;
					case "WELDROBTARGET":
						sDataType = "Weldrobtarget";
						break;
					case "SEAMROBTARGET":
						sDataType = "Seamrobtarget";
						break;
					case "PICKANDPLACEROBTARGET":
						sDataType = "Pickandplacerobtarget";
						break;
					case "HOMEPOSITION":
						sDataType = "Jointtarget";
						break;
					case "WOBJ DATA":
						sDataType = "Wobjdata";
						break;
					case "GUN DATA":
						sDataType = "Gundata";
						break;
					case "TOOL DATA": 
						sDataType = "Tooldata";
						break;
					case "LOAD DATA": 
						sDataType = "Loaddata";
						break;
					case "SPEED DATA": 
						sDataType = "Speeddata";
						break;
					case "ZONE DATA": 
						sDataType = "Zonedata";
						break;
					case "SPOT DATA": 
						sDataType = "Spotdata";
						break;
					case "BEAD DATA": 
						sDataType = "Beaddata";
						break;
					case "TRIGG DATA": 
						sDataType = "Triggdata";
						break;
					case "SEAM DATA": 
						sDataType = "Seamdata";
						break;
					case "WELD DATA": 
						sDataType = "Welddata";
						break;
					case "WEAVE DATA": 
						sDataType = "Weavedata";
						break;
					case "CUSTOM DATA": 
						sDataType = "Customdata";
						break;
				}
				// A type already folded or already placed is skipped, so each tag appears once.
				if(arrDataTags.Contains(sDataType.ToLower()))
				{
					string sAdd = string.Format("  <{0}>", sDataType.ToLower());
					int iStartAdd = match.Index + match.Length + iCountLength;
					iCountLength += sAdd.Length;
					sContents = sContents.Insert(iStartAdd, sAdd);
					arrDataTags.Remove(sDataType.ToLower());
					iIndex = iStartAdd + sAdd.Length;
				}

			}
			//Insertion des types de data non présents dans le programme
			foreach(string sDataType in arrDataTags)
			{
				// For example 'tooldata' adds '\r\n<tooldataTitle>\r\n  <tooldata>'; the remaining
				// types are chained at iIndex in list order.
				string sAdd = string.Format("\r\n<{0}Title>\r\n  <{0}>", sDataType);
				sContents = sContents.Insert(iIndex, sAdd);
				iIndex += sAdd.Length;
			}
			sContents = sContents.Insert(iIndex, "\r\n");
		}
		protected override void SetSelectedFileName()
		{
			CUiOlpUtilOpenFileDialog sf = new CUiOlpUtilOpenFileDialog( m_app );
			
			sf.CheckFileExists = true;
			sf.Multiselect = false;
			sf.Filter = "Mod file (*.mod)|*.mod|Prg file (*.prg)|*.prg" ;
			sf.RestoreDirectory = true;
			
			// Determine the initial directory
			string sInitialDirectory = App.RobotSystem.DownloadFolderLastSelected;
			// Starts in the last download folder, otherwise the robot's private folder, and only
			// if that folder exists.
			if ( sInitialDirectory == null )
			{
				sInitialDirectory = App.Robot.PrivateFolder;
			}

			if ( sInitialDirectory != null && Directory.Exists( sInitialDirectory ) )
			{
				sf.InitialDirectory = sInitialDirectory;
			}
			
			string sFilename = "";
			if( sf.ShowDialog() == DialogResult.OK )
			{
				sFilename = sf.FileName;
				m_tbxTemplateFile.Text = sFilename;
				if(sFilename != null && sFilename != string.Empty)
				{
					// 'main.prg' gives the extension 'prg' and the template extension 'tprg'.
					m_sMainFileExtension = Path.GetExtension(sFilename).Substring(1);
					m_sMainTemplateFileExtension = string.Format("t{0}", m_sMainFileExtension);
				}
			}
		}

		protected override void Init()
		{
			// Creates the substitution info before base.Init runs and switches to the free-text
			// path box that TemplatePath reads.
			m_oSubstitutionInfo = new CGalleTorSubstitutionInfo(App);
			m_tbxTemplateFile.Visible = true;
			m_cbxTemplateFiles.Visible = false;
			base.Init();
		}
		#endregion
		#region Classe CGalleTorSubstitutionInfo
		/// <summary>
		/// cette classe contient toutes les informations de substition utilisées
		/// </summary>
		public class CGalleTorSubstitutionInfo : COlpUtilSubstitutionInfo
		{
			/// <summary>
			/// Declarations of the selected program, filled by ReadDataDefinitions and walked in
			/// order by AddDataReplacementTags.
			/// </summary>
			protected internal ArrayList	    m_programFileData;

			#region Constructors
			/// <summary>
			/// Constructeur par défaut.
			/// Inititialise les membres.
			/// </summary>
			public CGalleTorSubstitutionInfo( CApGalleTorDownload app )
			{
				m_programFileData = new ArrayList();
			}
			#endregion
			#region Properties
			/// <summary>
			/// Obtient les données du fichier programme en  cours.
			/// </summary>
			public ArrayList ProgramFileData
			{
				get { return m_programFileData; }
			}
			#endregion
		}
		#endregion
	}
}

// Stand-in for the host's OLP framework (TxEuOlpUtil): the download of robotic programs. The base class drives the
// package's overrides in order: Init (robot system), the host's licence check, then for each program the file name,
// PerformPreDownloadActions, each operation's path information and each of its locations' information,
// PerformPostDownloadActions and WriteProgramFilesToDisk; it returns the files generated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	public abstract class COlpUtilDownload : COlpUtilApplicationLayer
	{
		protected List<CUiOlpUtilMultiFilesViewer.tOlpUtilTabAndFile> m_generatedTabsAndFiles = new List<CUiOlpUtilMultiFilesViewer.tOlpUtilTabAndFile>();
		/// <summary>The programs to download.</summary>
		protected TxObjectList m_roboticPrograms = new TxObjectList();
		private COlpUtilRoboticProgram m_currentProgram;

		protected COlpUtilDownload(EnumOlpUtilSimulationEngine engine) : base(engine) { }

		#region The package's part
		/// <summary>Sets the programs to download and the robot system (the robot of the first program).</summary>
		public virtual void Init(TxObjectList roboticPrograms)
		{
			m_roboticPrograms = new TxObjectList(roboticPrograms);
			TxRoboticProgram first = roboticPrograms.Count > 0 ? roboticPrograms[0] as TxRoboticProgram : null;
			if (first != null)
			{
				Init(first.Robot);
				m_currentProgram = new COlpUtilRoboticProgram(first, this);
			}
		}
		public virtual void AddToMainBody(string sLine) { }
		protected virtual string MainProgramFileFilter { get { return null; } }
		protected internal virtual string MainProgramFileDefaultExtension { get { return null; } }
		protected virtual bool PerformPreDownloadActions() { return true; }
		protected virtual void DownloadPathInformation(COlpUtilRoboticOperation op) { }
		protected virtual void DownloadLocationInformation(COlpUtilLocation loc) { }
		protected virtual bool PerformPostDownloadActions() { return true; }
		protected virtual bool WriteProgramFilesToDisk() { return true; }
		#endregion

		#region State of the download
		public string MainProgramFileName { get; private set; }
		public string MainProgramBaseName { get { return MainProgramFileName == null ? null : Path.GetFileNameWithoutExtension(MainProgramFileName); } }
		public COlpUtilRoboticOperation CurrentOperation { get; private set; }
		public COlpUtilRoboticProgram CurrentDownloadedProgram { get { return m_currentProgram; } }
		/// <summary>The operations of the program being downloaded.</summary>
		public List<COlpUtilRoboticOperation> RoboticOperationsInCurrentDownloadedProgram
		{
			get { return m_currentProgram == null ? new List<COlpUtilRoboticOperation>() : m_currentProgram.Operations; }
		}
		/// <summary>Downloads for simulation (markups around operations and commands); false for a download to the controller.</summary>
		public bool InsertSimulationMarkups { get; set; }
		/// <summary>The files written by the download.</summary>
		public List<string> GeneratedFiles { get { return m_generatedTabsAndFiles.ConvertAll(t => t.File); } }
		#endregion

		/// <summary>The download, behind the licence check: each program to a file of the output folder.</summary>
		public List<string> DownloadPrograms(string outputFolder)
		{
			foreach (ITxObject o in m_roboticPrograms)
			{
				TxRoboticProgram program = o as TxRoboticProgram;
				if (program == null) continue;
				m_currentProgram = new COlpUtilRoboticProgram(program, this);
				MainProgramFileName = Path.Combine(outputFolder, program.Name + "." + MainProgramFileDefaultExtension);
				if (!PerformPreDownloadActions()) continue;
				foreach (COlpUtilRoboticOperation op in m_currentProgram.Operations)
				{
					CurrentOperation = op;
					DownloadPathInformation(op);
					foreach (COlpUtilLocation loc in op.Locations)
					{
						DownloadLocationInformation(loc);
					}
				}
				CurrentOperation = null;
				if (!PerformPostDownloadActions()) continue;
				WriteProgramFilesToDisk();
			}
			return GeneratedFiles;
		}

		/// <summary>Lines of a customized motion (none: this host has no customized motion commands).</summary>
		public string[] CreateCustomizedMotion(COlpUtilLocation loc) { return null; }

		public void ReportOperationWarning(string key, params object[] args)
		{
			ReportWarning(key, args);
		}
	}

	/// <summary>The viewer of the generated files; a tab is a file.</summary>
	public class CUiOlpUtilMultiFilesViewer
	{
		public struct tOlpUtilTabAndFile
		{
			public string Tab, File;
			public tOlpUtilTabAndFile(string tab, string file) { Tab = tab; File = file; }
		}
	}

	/// <summary>A robotic program as the framework sees it: its operations in order.</summary>
	public class COlpUtilRoboticProgram
	{
		private readonly COlpUtilApplicationLayer m_app;
		public COlpUtilRoboticProgram(TxRoboticProgram program, COlpUtilApplicationLayer app) { TxProgram = program; m_app = app; }
		public TxRoboticProgram TxProgram { get; private set; }
		public string Name { get { return TxProgram.Name; } }
		/// <summary>The robotic operations, each as the package's operation class, depth first.</summary>
		public List<COlpUtilRoboticOperation> Operations
		{
			get
			{
				List<COlpUtilRoboticOperation> res = new List<COlpUtilRoboticOperation>();
				Collect(TxProgram, res);
				return res;
			}
		}
		private void Collect(TxOperation parent, List<COlpUtilRoboticOperation> res)
		{
			foreach (ITxObject o in parent.Children)
			{
				TxRoboticOperation op = o as TxRoboticOperation;
				if (op != null && op.Kind != TxRoboticOperationKind.Seam)
				{
					COlpUtilRoboticOperation wrapped = new COlpUtilRoboticOperation(op, m_app);
					if (m_app.RobotSystem != null) m_app.RobotSystem.WrapOperation(ref wrapped);
					res.Add(wrapped);
				}
				else if (o is TxCompoundOperation) Collect((TxOperation)o, res);
			}
		}
		public bool ContainsScheduler { get { return Operations.Exists(op => op.IsScheduler()); } }
	}
}

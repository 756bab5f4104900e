// Stand-in for the host's OLP framework (TxEuOlpUtil): the upload of a robot program into robotic operations. The
// base class drives the package's overrides in order, behind the host's licence check: the robot system, the file
// (MainProgramFileName, CurrentUploadedFile), the root compound operation, UploadProgram(), then
// GenerateRoboticProgramForUpload; it creates the host's operations and locations the package asks for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Olp;

namespace TxEuOlpUtil
{
	/// <summary>A procedure of the uploaded program: its name and body.</summary>
	public struct tOlpUtilProcedureNameAndBody
	{
		public string Name;
		public string Body;
		public EnumOlpUtilReturnType ReturnType;
		public object Arguments;
		public tOlpUtilProcedureNameAndBody(string name, string body, EnumOlpUtilReturnType returnType, object arguments)
		{
			Name = name; Body = body; ReturnType = returnType; Arguments = arguments;
		}
	}

	public abstract class COlpUtilUpload : COlpUtilApplicationLayer
	{
		protected COlpUtilCompoundOperation m_rootUploadCompoundOperation;
		protected ArrayList m_auxiliaryProceduresToUpload = new ArrayList();
		protected bool m_bNotifyAllApplicationsToReloadDataDefinitionsRequired;

		protected COlpUtilUpload(EnumOlpUtilSimulationEngine engine) : base(engine) { }

		#region The package's part
		public virtual string FilesFilter { get { return null; } }
		protected abstract bool UploadProgram();
		protected virtual COlpUtilRoboticProgram GenerateRoboticProgramForUpload(string progName) { return null; }
		#endregion

		#region State of the upload
		public string MainProgramFileName { get; private set; }
		/// <summary>The module name of the uploaded file (the module of its inline targets).</summary>
		public string CurrentUploadedFile { get; private set; }
		public COlpUtilRoboticOperation CurrentUploadedOperation { get; set; }
		public COlpUtilLocation CurrentUploadedLocation { get; set; }
		/// <summary>The program generated from the upload.</summary>
		public COlpUtilRoboticProgram UploadedProgram { get; private set; }
		#endregion

		/// <summary>The upload, behind the licence check: the file's procedures become operations under parent.</summary>
		public COlpUtilRoboticProgram UploadFile(TxRobot robot, TxOperation parent, string file)
		{
			Init(robot);
			MainProgramFileName = file;
			CurrentUploadedFile = Path.GetFileNameWithoutExtension(file);
			TxCompoundOperation root = parent.Add(new TxCompoundOperation("Upload_" + CurrentUploadedFile));
			m_rootUploadCompoundOperation = new COlpUtilCompoundOperation(root, this);
			if (!UploadProgram()) return null;
			UploadedProgram = GenerateRoboticProgramForUpload(CurrentUploadedFile);
			if (UploadedProgram != null) parent.Add(UploadedProgram.TxProgram);
			if (m_bNotifyAllApplicationsToReloadDataDefinitionsRequired) ReportNote("DATA_DEFINITIONS_RELOAD_REQUIRED");
			return UploadedProgram;
		}

		#region Procedures
		/// <summary>The procedures the user selects (the host hands all of them).</summary>
		protected List<tOlpUtilProcedureNameAndBody> SelectProcedures(List<tOlpUtilProcedureNameAndBody> procs) { return procs; }
		/// <summary>Customized location types found in a body (this host defines none).</summary>
		protected void GetCustomizedLocType(string body, ref bool bVia, ref bool bWeld, ref bool bContinuous, ref bool bPickAndPlace) { }
		#endregion

		#region Customized (XML-defined) commands: this host defines none
		public bool UploadCustomizedMotionCommand(ref string line, COlpUtilStringReader reader, out TxOlpUploadCustomizedMotionCommandData data)
		{
			data = null;
			return false;
		}
		public bool UploadCustomizedOlpCommand(ref string line, COlpUtilStringReader reader, out TxOlpUploadCustomizedOlpCommandData data)
		{
			data = null;
			return false;
		}
		public void CreateAndAppendCustomizedOlpCommand(IOlpUtilMotionParametrizableObjectWithCommands owner, TxOlpUploadCustomizedOlpCommandData data)
		{
			owner.AppendCommand(data.CommandCreationData == null ? "" : data.CommandCreationData.Name);
		}
		public bool CreateAndAppendCustomizedLocation(COlpUtilRoboticOperation op, TxOlpUploadCustomizedMotionCommandData data,
			out COlpUtilLocation main, out ArrayList pre, out ArrayList post)
		{
			main = null; pre = new ArrayList(); post = new ArrayList();
			return false;
		}
		public string FindDynamicParameterValueByName(List<TxOlpDynamicParameter> parameters, string name)
		{
			TxOlpDynamicParameter p = parameters == null ? null : parameters.Find(x => x.Name == name);
			return p == null ? null : p.Value;
		}
		public EnumOlpUtilProcess GetProcessFromCustomizedCommandData(TxOlpUploadCustomizedMotionCommandData data) { return EnumOlpUtilProcess.COUNT; }
		public void ResetCustomXmlPerformanceDictionaries() { }
		#endregion

		/// <summary>Makes the current operation's locations relative to a moving frame (a conveyor's).</summary>
		public void AssignDynamicReferenceFrameToCurrentOperation(TxFrame frame)
		{
			if (CurrentUploadedOperation != null) CurrentUploadedOperation.TxOperation.SetParameter("OLP_DYNAMIC_REFERENCE_FRAME", frame);
		}

		/// <summary>Creates a seam sub-operation of a continuous operation.</summary>
		public COlpUtilRoboticOperation CreateAndAppendSeamOperation(COlpUtilRoboticOperation parent, string name, EnumOlpUtilProcess process)
		{
			TxRoboticOperation op = parent.TxOperation.Add(new TxRoboticOperation(name, TxRoboticOperationKind.Seam) { Robot = parent.TxOperation.Robot });
			op.SetParameter("OLP_PROCESS", (int)process);
			return new COlpUtilRoboticOperation(op, this);
		}
	}

	/// <summary>A compound operation of the host: operations are created under it.</summary>
	public class COlpUtilCompoundOperation
	{
		private readonly COlpUtilApplicationLayer m_app;
		public COlpUtilCompoundOperation(TxCompoundOperation op, COlpUtilApplicationLayer app) { TxOperation = op; m_app = app; }
		public TxCompoundOperation TxOperation { get; private set; }
		public string Name { get { return TxOperation.Name; } }

		public COlpUtilCompoundOperation CreateAndAppendCompoundOperation(string name, object unused)
		{
			return new COlpUtilCompoundOperation(TxOperation.Add(new TxCompoundOperation(name)), m_app);
		}

		private COlpUtilRoboticOperation Create(string name, TxRoboticOperationKind kind, EnumOlpUtilProcess process)
		{
			TxRoboticOperation op = TxOperation.Add(new TxRoboticOperation(name, kind) { Robot = m_app.RobotSystem.Robot });
			if (process != EnumOlpUtilProcess.Undefined) op.SetParameter("OLP_PROCESS", (int)process);
			return new COlpUtilRoboticOperation(op, m_app);
		}

		public COlpUtilRoboticOperation CreateAndAppendWeldOperation(string name, COlpUtilRobot robot, EnumOlpUtilProcess process) { return Create(name, TxRoboticOperationKind.Weld, process); }
		public COlpUtilRoboticOperation CreateAndAppendSchedulerOperation(string name, COlpUtilRobot robot) { return Create(name, TxRoboticOperationKind.Scheduler, EnumOlpUtilProcess.Undefined); }
		public COlpUtilRoboticOperation CreateAndAppendContinuousOperation(string name, COlpUtilRobot robot) { return Create(name, TxRoboticOperationKind.Continuous, EnumOlpUtilProcess.Undefined); }
		public COlpUtilRoboticOperation CreateAndAppendPickAndPlaceOperation(string name, COlpUtilRobot robot) { return Create(name, TxRoboticOperationKind.PickAndPlace, EnumOlpUtilProcess.Undefined); }

		/// <summary>A robotic program holding the operations of this compound operation.</summary>
		public COlpUtilRoboticProgram GenerateRoboticProgram(string name)
		{
			TxRoboticProgram program = new TxRoboticProgram(name) { Robot = m_app.RobotSystem.Robot };
			foreach (ITxObject o in TxOperation.Children) program.Children.Add(o);
			return new COlpUtilRoboticProgram(program, m_app);
		}
	}
}

namespace Tecnomatix.Engineering.Olp
{
	/// <summary>A parameter of a customized command, by name.</summary>
	public class TxOlpDynamicParameter
	{
		public TxOlpDynamicParameter(string name, string value) { Name = name; Value = value; }
		public string Name { get; set; }
		public string Value { get; set; }
	}

	public enum TxOlpLocationType { Undefined = 0, Via, ViaTransit, Weld, Pick, Place }

	/// <summary>What a customized motion command creates.</summary>
	public class TxOlpUploadCustomizedMotionCommandData
	{
		public TxOlpLocationType LocationType { get; set; }
		public TxRRSMotionType MotionType { get; set; }
		public string ProcessType { get; set; }
		public List<TxOlpDynamicParameter> DynamicParameters { get; } = new List<TxOlpDynamicParameter>();
		public TxRoboticCompositeCommandCreationData CommandCreationData { get; set; }
	}

	/// <summary>What a customized OLP command creates.</summary>
	public class TxOlpUploadCustomizedOlpCommandData
	{
		public TxRoboticCompositeCommandCreationData CommandCreationData { get; set; }
	}
}

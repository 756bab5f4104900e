// Stand-in for the ABB virtual controller's service contract (AbbVrcTecnomatixService): the operations the
// package's VRC client calls over WCF and their data contracts, in the shapes of the client's calls.
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace AbbVrcTecnomatixService
{
	/// <summary>The service a virtual controller offers to the simulation; the id is the one Connect returned.</summary>
	[ServiceContract]
	public interface IAbbVrcTecnomatixService
	{
		/// <summary>Connects to the mechanism (robot) of that name: the id of the connection, null when unknown.</summary>
		[OperationContract] string Connect(string vrcName);
		[OperationContract] bool SetJointTypes(string id, List<JointType> jointTypes);
		/// <summary>The robot's joint values (radians, mm), then its external axes.</summary>
		[OperationContract] bool SetInitialPosition(string id, List<double> pose);
		[OperationContract] bool SetProgramPointer(string id, string taskName, string routineName);
		/// <summary>The output signals whose changes GetNextStep reports.</summary>
		[OperationContract] bool SetRequiredOutputChannels(string id, List<IOSignalDefinition> signals);
		[OperationContract] bool GetRequiredOutputChannelValues(string id, out List<IOSignalValue> values);
		[OperationContract] bool SetRobotInputSignal(string id, List<IOSignalValue> values);
		[OperationContract] bool Start(string id);
		[OperationContract] bool Stop(string id);
		[OperationContract] bool Disconnect(string id);
		/// <summary>Runs the controller for a time slice: the joint values then, the monitored outputs changed and the messages.</summary>
		[OperationContract] bool GetNextStep(string id, uint stepTimeMs, ref List<double> pose, ref List<IOSignalValue> changedSignals, ref List<VrcMessage> messages);
		[OperationContract] bool LoadProgram(string id, string fileName);
	}

	[DataContract] public enum JointType { [EnumMember] Prismatic, [EnumMember] Revolute }

	[DataContract] public enum IOSignalType { [EnumMember] BIT, [EnumMember] UNSIGNED_INTEGER, [EnumMember] INTEGER }

	[DataContract]
	public class IOSignalDefinition
	{
		[DataMember] public string IOSignalName { get; set; }
		[DataMember] public IOSignalType Type { get; set; }
	}

	/// <summary>A signal's value: bool (BIT), uint (UNSIGNED_INTEGER), int (INTEGER) or double.</summary>
	[DataContract]
	[KnownType(typeof(bool))]
	[KnownType(typeof(uint))]
	[KnownType(typeof(int))]
	[KnownType(typeof(double))]
	public class IOSignalValue
	{
		[DataMember] public string IOSignalName { get; set; }
		[DataMember] public object Value { get; set; }
	}

	[DataContract] public enum VrcMessageSeverity { [EnumMember] INFO, [EnumMember] DEBUG, [EnumMember] NONE, [EnumMember] SEVERE, [EnumMember] WARNING, [EnumMember] ERROR }

	[DataContract]
	public class VrcMessage
	{
		[DataMember] public string Text { get; set; }
		[DataMember] public VrcMessageSeverity Severity { get; set; }
	}
}

// Stand-in for the ABB virtual controller (RobotStudio's VRC): the service host and the service. Each connection
// (Connect with a mechanism name the server was started with) is one controller running the module's routines.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using AbbVrcTecnomatixService;

namespace AbbVrcServer
{
	/// <summary>Hosts the service over NetTcpBinding (no security) at net.tcp://host:port/AbbVrcTecnomatixService.</summary>
	public sealed class CAbbVrcServiceHost : IDisposable
	{
		private readonly ServiceHost m_host;
		private readonly CAbbVrcService m_service;

		public CAbbVrcServiceHost(string host, int port, string moduleFile, IEnumerable<string> mechanisms)
		{
			if (!IsLocalHost(host)) throw new ArgumentException("only 127.0.0.1 or localhost", "host");
			Address = string.Format("net.tcp://{0}:{1}/AbbVrcTecnomatixService", host, port);
			m_service = new CAbbVrcService(moduleFile, mechanisms, s => { if (Log != null) Log(s); });
			m_host = new ServiceHost(m_service);
			m_host.AddServiceEndpoint(typeof(IAbbVrcTecnomatixService), new NetTcpBinding(SecurityMode.None), Address);
		}

		public static bool IsLocalHost(string host) { return host == "127.0.0.1" || string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase); }

		public string Address { get; private set; }
		/// <summary>What the controllers do (connections, program pointer, start, stop, lines not run).</summary>
		public Action<string> Log { get; set; }

		public void Open() { m_host.Open(); }

		public void Dispose()
		{
			try { m_host.Close(); } catch (CommunicationException) { m_host.Abort(); } catch (TimeoutException) { m_host.Abort(); }
		}
	}

	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
	internal class CAbbVrcService : IAbbVrcTecnomatixService
	{
		private readonly string m_moduleFile;
		private readonly HashSet<string> m_mechanisms = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, CAbbVrcController> m_controllers = new Dictionary<string, CAbbVrcController>();
		private readonly Action<string> m_log;

		public CAbbVrcService(string moduleFile, IEnumerable<string> mechanisms, Action<string> log)
		{
			m_moduleFile = moduleFile;
			m_mechanisms.UnionWith(mechanisms);
			m_log = log;
		}

		public string Connect(string vrcName)
		{
			if (vrcName == null || !m_mechanisms.Contains(vrcName))
			{
				m_log("connect " + vrcName + ": no such mechanism");
				return null;
			}
			string id = Guid.NewGuid().ToString("N");
			m_controllers[id] = new CAbbVrcController(vrcName, m_moduleFile, m_log);
			m_log("connect " + vrcName + ": " + id);
			return id;
		}

		private CAbbVrcController Get(string id)
		{
			CAbbVrcController c;
			return id != null && m_controllers.TryGetValue(id, out c) ? c : null;
		}

		public bool SetJointTypes(string id, List<JointType> jointTypes) { CAbbVrcController c = Get(id); return c != null && c.SetJointTypes(jointTypes); }
		public bool SetInitialPosition(string id, List<double> pose) { CAbbVrcController c = Get(id); return c != null && c.SetInitialPosition(pose); }
		public bool SetProgramPointer(string id, string taskName, string routineName) { CAbbVrcController c = Get(id); return c != null && c.SetProgramPointer(taskName, routineName); }
		public bool SetRequiredOutputChannels(string id, List<IOSignalDefinition> signals) { CAbbVrcController c = Get(id); return c != null && c.SetRequiredOutputChannels(signals); }
		public bool SetRobotInputSignal(string id, List<IOSignalValue> values) { CAbbVrcController c = Get(id); return c != null && c.SetInputSignals(values); }
		public bool Start(string id) { CAbbVrcController c = Get(id); return c != null && c.Start(); }
		public bool Stop(string id) { CAbbVrcController c = Get(id); return c != null && c.Stop(); }
		public bool LoadProgram(string id, string fileName) { CAbbVrcController c = Get(id); return c != null && c.LoadProgram(fileName); }

		public bool GetRequiredOutputChannelValues(string id, out List<IOSignalValue> values)
		{
			CAbbVrcController c = Get(id);
			values = c == null ? new List<IOSignalValue>() : c.GetRequiredOutputChannelValues();
			return c != null;
		}

		public bool Disconnect(string id)
		{
			CAbbVrcController c = Get(id);
			if (c == null) return false;
			m_controllers.Remove(id);
			m_log("disconnect " + c.Mechanism);
			return true;
		}

		public bool GetNextStep(string id, uint stepTimeMs, ref List<double> pose, ref List<IOSignalValue> changedSignals, ref List<VrcMessage> messages)
		{
			CAbbVrcController c = Get(id);
			if (c == null) return false;
			c.Step(stepTimeMs / 1000.0, out pose, out changedSignals, out messages);
			return true;
		}
	}
}

// Stand-in for the host's OLP framework (TxEuOlpUtil): the robot modules loaded for the simulation (program files
// of the controller whose procedures OLP commands call), their procedures and parameters. The modules loaded for a
// robot are named by the robot's parameter OLP_ROBOT_MODULES (file paths separated by ';', relative ones taken
// from the robot's folder); OLP_PARALLEL_TASK_MODULES names those of parallel tasks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	/// <summary>What a simulated command can call: a procedure of a robot module.</summary>
	public interface IOlpUtilCallableObject
	{
		string Name { get; }
		/// <summary>The required parameters, in order.</summary>
		List<COlpUtilProcedureParameter> Arguments { get; }
	}

	/// <summary>Controller-specific information of a call (switches, optional parameters ...).</summary>
	public interface IOlpUtilRobotModuleProcedureAdditionalCallInfo { }

	#region Parameters
	/// <summary>A parameter of a procedure.</summary>
	public abstract class COlpUtilProcedureParameter
	{
		protected COlpUtilProcedureParameter(string name, EnumOlpUtilParameterDirection direction) { Name = name; Direction = direction; }
		public string Name { get; private set; }
		public EnumOlpUtilParameterDirection Direction { get; private set; }
		public bool IsOptional { get; protected set; }
	}
	public class COlpUtilProcedureDoubleParameter : COlpUtilProcedureParameter
	{
		public COlpUtilProcedureDoubleParameter(string name, EnumOlpUtilParameterDirection direction, bool bOptional) : base(name, direction) { IsOptional = bOptional; }
	}
	public class COlpUtilProcedureBoolParameter : COlpUtilProcedureParameter
	{
		public COlpUtilProcedureBoolParameter(string name, EnumOlpUtilParameterDirection direction, bool bOptional) : base(name, direction) { IsOptional = bOptional; }
	}
	public class COlpUtilProcedureStringParameter : COlpUtilProcedureParameter
	{
		public COlpUtilProcedureStringParameter(string name, EnumOlpUtilParameterDirection direction, bool bOptional, string defaultValue) : base(name, direction) { IsOptional = bOptional; DefaultValue = defaultValue; }
		public string DefaultValue { get; private set; }
	}
	/// <summary>A parameter of a robot data type (passed by the data's name).</summary>
	public class COlpUtilProcedureDataParameter : COlpUtilProcedureParameter
	{
		public COlpUtilProcedureDataParameter(string name, EnumOlpUtilParameterDirection direction, string dataType, bool bOptional) : base(name, direction) { DataType = dataType; IsOptional = bOptional; }
		public string DataType { get; private set; }
	}
	public class COlpUtilProcedureDoubleArrayParameter : COlpUtilProcedureParameter
	{
		public COlpUtilProcedureDoubleArrayParameter(string name, EnumOlpUtilParameterDirection direction) : base(name, direction) { }
	}
	public class COlpUtilProcedureBoolArrayParameter : COlpUtilProcedureParameter
	{
		public COlpUtilProcedureBoolArrayParameter(string name, EnumOlpUtilParameterDirection direction) : base(name, direction) { }
	}
	public class COlpUtilProcedureStringArrayParameter : COlpUtilProcedureParameter
	{
		public COlpUtilProcedureStringArrayParameter(string name, EnumOlpUtilParameterDirection direction) : base(name, direction) { }
	}
	public class COlpUtilProcedureDataArrayParameter : COlpUtilProcedureParameter
	{
		public COlpUtilProcedureDataArrayParameter(string name, EnumOlpUtilParameterDirection direction, string dataType) : base(name, direction) { DataType = dataType; }
		public string DataType { get; private set; }
	}
	#endregion

	/// <summary>A procedure (or function) of a robot module: its parameters and the command lines of its body.</summary>
	public class COlpUtilRobotModuleProcedure : IOlpUtilCallableObject
	{
		protected COlpUtilApplicationLayer m_app;
		protected string m_name;
		protected StringCollection m_body = new StringCollection();

		public COlpUtilRobotModuleProcedure(COlpUtilApplicationLayer app, string name, COlpUtilRobotModule module, bool bDummy)
		{
			m_app = app; m_name = name; Module = module; IsDummy = bDummy;
			Arguments = new List<COlpUtilProcedureParameter>();
		}
		public string Name { get { return m_name; } }
		public COlpUtilRobotModule Module { get; private set; }
		/// <summary>A procedure the framework defines itself (string and math helpers), not read from a file.</summary>
		public bool IsDummy { get; private set; }
		public List<COlpUtilProcedureParameter> Arguments { get; set; }
		public EnumOlpUtilReturnType ReturnType { get; set; }

		/// <summary>The body's command lines for a call (the package adapts them to the call's switches and options).</summary>
		protected virtual StringCollection GetBody(COlpUtilMopSim simLayer, IOlpUtilRobotModuleProcedureAdditionalCallInfo additionalCallInfo) { return m_body; }
		internal StringCollection GetCallBody(COlpUtilMopSim sim, IOlpUtilRobotModuleProcedureAdditionalCallInfo info) { return GetBody(sim, info); }

		/// <summary>The lines with each regex replaced by its replacement (same index).</summary>
		protected StringCollection ReplaceParameters(StringCollection lines, List<Regex> toReplace, List<string> replacements)
		{
			StringCollection res = new StringCollection();
			foreach (string line in lines)
			{
				string s = line;
				for (int i = 0; i < toReplace.Count && i < replacements.Count; i++) s = toReplace[i].Replace(s, replacements[i]);
				res.Add(s);
			}
			return res;
		}
	}

	/// <summary>A robot module: a program file of the controller and the procedures it defines.</summary>
	public class COlpUtilRobotModule
	{
		protected COlpUtilApplicationLayer m_app;
		protected string m_name;
		protected ArrayList m_procs = new ArrayList();

		/// <param name="name">the module's file (or a name, for a module the framework fills itself)</param>
		public COlpUtilRobotModule(COlpUtilApplicationLayer app, string name, bool bIsParallelTask)
		{
			m_app = app; m_name = name; IsParallelTask = bIsParallelTask;
		}
		public string Name { get { return m_name; } }
		public bool IsParallelTask { get; private set; }
		public ArrayList Procedures { get { return m_procs; } }

		/// <summary>Reads the module's file and extracts its procedures.</summary>
		protected bool Analyze()
		{
			if (!File.Exists(m_name)) return false;
			StringCollection buffer = new StringCollection();
			buffer.AddRange(File.ReadAllLines(m_name));
			return ExtractProcedures(buffer);
		}

		/// <summary>Extracts the procedures of the module's lines (controller specific).</summary>
		protected virtual bool ExtractProcedures(StringCollection buffer) { return false; }

		public COlpUtilRobotModuleProcedure GetProcedure(string name)
		{
			foreach (COlpUtilRobotModuleProcedure p in m_procs) if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) return p;
			return null;
		}
	}

	/// <summary>The robot modules of the simulated robot; the package's handler reads them.</summary>
	public class COlpUtilRobotModulesHandler
	{
		public const string C_ATTR_ROBOT_MODULES = "OLP_ROBOT_MODULES";
		public const string C_ATTR_PARALLEL_TASK_MODULES = "OLP_PARALLEL_TASK_MODULES";
		protected COlpUtilApplicationLayer m_app;
		protected ArrayList m_modules = new ArrayList();

		public COlpUtilRobotModulesHandler(COlpUtilApplicationLayer app) { m_app = app; }
		public ArrayList Modules { get { return m_modules; } }

		/// <summary>The module files loaded for the robot (its parameter OLP_ROBOT_MODULES).</summary>
		protected string[] GetLoadedRobotModuleNames(TxRobot robot) { return GetModuleFiles(robot, C_ATTR_ROBOT_MODULES); }
		protected string[] GetLoadedParallelTaskModuleNames(TxRobot robot) { return GetModuleFiles(robot, C_ATTR_PARALLEL_TASK_MODULES); }

		private static string[] GetModuleFiles(TxRobot robot, string parameter)
		{
			string list = robot == null ? null : robot.GetParameter(parameter) as string;
			if (string.IsNullOrEmpty(list)) return new string[0];
			return list.Split(new[] { ';', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0)
				.Select(s => Path.IsPathRooted(s) || robot.RobotPathName == null ? s : Path.Combine(robot.RobotPathName, s)).ToArray();
		}

		/// <summary>A procedure of the modules by its name (null: none).</summary>
		public COlpUtilRobotModuleProcedure GetProcedure(string name)
		{
			foreach (COlpUtilRobotModule m in m_modules)
			{
				COlpUtilRobotModuleProcedure p = m.GetProcedure(name);
				if (p != null) return p;
			}
			return null;
		}

		/// <summary>The package's own handler (the class deriving from this one in the application's assembly), or the framework's.</summary>
		internal static COlpUtilRobotModulesHandler Create(COlpUtilApplicationLayer app)
		{
			Type own = app.GetType().Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && typeof(COlpUtilRobotModulesHandler).IsAssignableFrom(t)
				&& t.GetConstructor(new[] { typeof(COlpUtilApplicationLayer) }) != null);
			return own == null ? new COlpUtilRobotModulesHandler(app) : (COlpUtilRobotModulesHandler)Activator.CreateInstance(own, app);
		}
	}
}

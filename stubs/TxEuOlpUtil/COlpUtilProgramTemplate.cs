// Stand-in for the host's OLP framework (TxEuOlpUtil): program templates and the program file writer. A template
// is the text of a program with tags: <Name> or <Name param="value">, matched without regard to case. Writing a
// tag puts lines in its place, indented as the tag is; a tag that is not written disappears with the program.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace TxEuOlpUtil
{
	public class COlpUtilProgramTemplate
	{
		private static readonly Regex C_REGEX_TAG = new Regex(@"<(\w+)((?:\s+\w+\s*=\s*""[^""]*"")*)\s*>");
		private const string C_STR_EMPTY = "\u0001";
		private const string C_STR_TAG_FILE_NAME = "FileName";
		private static readonly Regex C_REGEX_TAG_PARAM = new Regex(@"(\w+)\s*=\s*""([^""]*)""");

		protected readonly COlpUtilApplicationLayer m_app;
		protected string m_sContents;
		private readonly Dictionary<string, List<string>> m_written = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		public COlpUtilProgramTemplate(string file, COlpUtilApplicationLayer app) { FileName = file; m_app = app; }

		public string FileName { get; private set; }

		/// <summary>The form of a tag parameter: name="value".</summary>
		public static string TagParamFormat(string name, string value) { return string.Format("{0}=\"{1}\"", name, value); }

		/// <summary>The path by which a template's Body tag names an operation.</summary>
		public static string OperationPath(COlpUtilRoboticOperation op) { return op.Name; }

		public bool ReadContents()
		{
			try { m_sContents = File.ReadAllText(FileName); return true; }
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
			{
				m_app.ReportError("CANNOT_OPEN_FILE_FOR_READING", FileName);
				m_sContents = null;
				return false;
			}
		}

		public bool IsTagInTemplate(string tag)
		{
			if (m_sContents == null) return false;
			foreach (Match m in C_REGEX_TAG.Matches(m_sContents))
				if (string.Equals(m.Groups[1].Value, tag, StringComparison.OrdinalIgnoreCase)) return true;
			return false;
		}

		public void WriteTag(string tag, string text) { WriteTag(tag, null, new[] { text ?? "" }); }

		public void WriteTag(string tag, StringCollection lines)
		{
			string[] arr = new string[lines.Count];
			lines.CopyTo(arr, 0);
			WriteTag(tag, null, arr);
		}

		/// <summary>Writes the Body tag (or another) whose operation parameter names this operation.</summary>
		public void WriteTag(string tag, COlpUtilRoboticOperation op, StringCollection lines)
		{
			string[] arr = new string[lines.Count];
			lines.CopyTo(arr, 0);
			WriteTag(tag, OperationPath(op), arr);
		}

		private void WriteTag(string tag, string operation, string[] lines)
		{
			if (m_sContents == null) return;
			if (Array.TrueForAll(lines, l => string.IsNullOrEmpty(l))) lines = new[] { C_STR_EMPTY };
			m_sContents = C_REGEX_TAG.Replace(m_sContents, m =>
			{
				if (!string.Equals(m.Groups[1].Value, tag, StringComparison.OrdinalIgnoreCase)) return m.Value;
				if (operation != null && ParamOf(m, "operation") != operation) return m.Value;
				// indentation: what stands before the tag on its line
				int lineStart = m_sContents.LastIndexOf('\n', Math.Max(0, m.Index - 1)) + 1;
				if (m.Index == 0) lineStart = 0;
				string prefix = m_sContents.Substring(lineStart, m.Index - lineStart);
				string indent = prefix.Trim().Length == 0 ? prefix : "";
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < lines.Length; i++)
				{
					if (i > 0) sb.Append(Environment.NewLine).Append(indent);
					sb.Append(lines[i].Replace("\n", Environment.NewLine + indent));
				}
				return sb.ToString();
			});
		}

		private static string ParamOf(Match tag, string name)
		{
			foreach (Match p in C_REGEX_TAG_PARAM.Matches(tag.Groups[2].Value))
				if (string.Equals(p.Groups[1].Value, name, StringComparison.OrdinalIgnoreCase)) return p.Groups[2].Value;
			return null;
		}

		/// <summary>Writes the program: the template with its written tags; lines left with only an unwritten tag go.</summary>
		public bool WriteProgramToDisk(string fileName)
		{
			if (m_sContents == null) return false;
			WriteTag(C_STR_TAG_FILE_NAME, Path.GetFileNameWithoutExtension(fileName));
			StringBuilder sb = new StringBuilder();
			foreach (string line in m_sContents.Replace("\r\n", "\n").Split('\n'))
			{
				string rest = C_REGEX_TAG.Replace(line, "");
				if (rest != line && rest.Trim().Length == 0) continue;
				if (rest.Trim() == C_STR_EMPTY) continue;
				sb.Append(rest.Replace(C_STR_EMPTY, "").TrimEnd()).Append(Environment.NewLine);
			}
			try
			{
				File.WriteAllText(fileName, sb.ToString().TrimEnd() + Environment.NewLine);
				return true;
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				m_app.ReportError("CANNOT_OPEN_FILE_FOR_WRITING", fileName);
				return false;
			}
		}
	}

	public class COlpUtilAsciiProgramTemplate : COlpUtilProgramTemplate
	{
		public COlpUtilAsciiProgramTemplate(string file, COlpUtilApplicationLayer app) : base(file, app) { }
	}

	/// <summary>Writes a downloaded program through its template.</summary>
	public abstract class COlpUtilProgramFileWriter
	{
		private const string C_STR_TEMPLATES_FOLDER = "Templates";
		private const string C_STR_DOWN_SIM_START = "!#OpDownSimStart ";
		private const string C_STR_DOWN_SIM_END = "!#OpDownSimEnd ";
		/// <summary>
		/// The robot parameter holding the template selected for a kind of program ({0}: MOD, PRG ...), as the template
		/// selector stores it under the name of its template info.
		/// </summary>
		public const string C_STR_SELECTED_TEMPLATE_PARAMETER_FMT = "Selected {0} Template";

		protected COlpUtilDownload m_app;
		protected COlpUtilAsciiProgramTemplate m_programTemplate;

		/// <summary>
		/// Loads the template of the program's kind (mod for modx): the one selected for the robot, else
		/// default.t&lt;extension&gt;.
		/// </summary>
		protected COlpUtilProgramFileWriter(COlpUtilDownload app)
		{
			m_app = app;
			string ext = app.MainProgramFileDefaultExtension;
			if (ext == "modx") ext = "mod";
			string file = null;
			if (ext != null && app.RobotSystem != null)
			{
				string selected = app.RobotSystem.GetStringParameter(string.Format(C_STR_SELECTED_TEMPLATE_PARAMETER_FMT, ext.ToUpperInvariant()));
				if (!string.IsNullOrEmpty(selected)) file = FindTemplate(app, selected);
			}
			if (file == null) file = FindTemplate(app, "default.t" + ext);
			if (file != null)
			{
				m_programTemplate = new COlpUtilAsciiProgramTemplate(file, app);
				m_programTemplate.ReadContents();
			}
		}

		/// <summary>The folders of the robot's templates: the robot's folder, then the package's Templates folder.</summary>
		internal static string[] TemplateFolders(COlpUtilApplicationLayer app)
		{
			// the package's folder: where its assembly was loaded from (a shadow copy has no Templates folder)
			string packageFolder = Path.Combine(Path.GetDirectoryName(new Uri(app.GetType().Assembly.CodeBase).LocalPath), C_STR_TEMPLATES_FOLDER);
			return app.RobotPathName == null ? new[] { packageFolder } : new[] { app.RobotPathName, packageFolder };
		}

		/// <summary>The robot's template of that name: in its folder, else in the package's Templates folder.</summary>
		internal static string FindTemplate(COlpUtilApplicationLayer app, string name)
		{
			foreach (string folder in TemplateFolders(app))
			{
				if (File.Exists(Path.Combine(folder, name))) return Path.Combine(folder, name);
			}
			return null;
		}

		public virtual void Reset() { }
		public abstract bool WriteFileToDisk(string filename);

		public static string DownSimulationStartMarkup(string opName) { return C_STR_DOWN_SIM_START + opName; }
		public static string DownSimulationEndMarkup(string opName) { return C_STR_DOWN_SIM_END + opName; }
		public bool IsOpDownSimulationStartMarkup(string line) { return line != null && line.StartsWith(C_STR_DOWN_SIM_START); }
		public bool IsOpDownSimulationEndMarkup(string line) { return line != null && line.StartsWith(C_STR_DOWN_SIM_END); }
	}
}

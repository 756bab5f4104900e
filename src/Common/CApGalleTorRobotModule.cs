/*
 * Splits a robot module's source lines into procedures. Each block from a header line to an end
 * line becomes one CApGalleTorRobotModuleProcedure, which is added to the inherited m_procs list.
 * The constructor passes the parallel-task flag to the base only when the module is file-backed.
 * For file-backed modules it then runs Analyze and reports an error under the module name when
 * that fails.
 */
using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// CApGalleTorRobotModule
	/// </summary>
	public class CApGalleTorRobotModule : COlpUtilRobotModule
	{

		#region Methods

		/// <summary>
		/// CApGalleTorRobotModule
		/// </summary>
		public CApGalleTorRobotModule
			(COlpUtilApplicationLayer app, string name, bool bFile, bool bIsParallelTask = false)
			: base(app, name, bIsParallelTask && bFile)
		{
			// Analysis is attempted only for file-backed modules, and a failed analysis is
			// reported without stopping construction.
			if (bFile && !Analyze())
			{
				m_app.ReportError("ROBOT_MODULE_ANALYSIS_FAILED", m_name);
			}
		}

		/// <summary>
		/// ExtractProcedures
		/// </summary>
		protected override bool ExtractProcedures(System.Collections.Specialized.StringCollection buffer)
		{
			// bInProc marks that a header has been seen and that lines are being collected until
			// an end line. bInMultiLineParams marks that the header's parameter list spans several
			// lines, which are still being joined into paramBuffer.
			bool bInProc = false;
			string paramBuffer = "";
			string procName = "";
			bool bInMultiLineParams = false;

			System.Text.RegularExpressions.Match match;
			System.Collections.Specialized.StringCollection procLines =
				new System.Collections.Specialized.StringCollection();

			foreach (string line in buffer)
			{
				// Header patterns are tried in a fixed order: one-line procedure, one-line
				// function, multi-line procedure start, then multi-line function start. Any header
				// restarts collection, so the lines of an unclosed previous block are discarded.
				match = CGalleTorConst.C_REGEX_PROC_PARAM_ONE_LINE.Match(line);
				if (match != null && match.Success)
				{
					bInProc = true;
					procLines.Clear();
					procLines.Add(line);
					procName = match.Groups[1].Value;
				}
				else
				{
					match = CGalleTorConst.C_REGEX_FUNC_PARAM_ONE_LINE.Match(line);
					if (match != null && match.Success)
					{
						bInProc = true;
						procLines.Clear();
						procLines.Add(line);
						// Function headers take their name from group 2 rather than group 1.
						procName = match.Groups[2].Value;
					}
					else
					{
						match = CGalleTorConst.C_REGEX_PROC_PARAM_BEGIN_LINE.Match(line);
						if (match != null && match.Success)
						{
							bInProc = true;
							bInMultiLineParams = true;
							procLines.Clear();
							// A multi-line header is kept in paramBuffer rather than procLines,
							// and is added to procLines only once the parameter end line arrives.
							paramBuffer = line;
							procName = match.Groups[1].Value;
						}
						else
						{
							match = CGalleTorConst.C_REGEX_FUNC_PARAM_BEGIN_LINE.Match(line);
							if (match != null && match.Success)
							{
								bInProc = true;
								bInMultiLineParams = true;
								procLines.Clear();
								paramBuffer = line;
								procName = match.Groups[2].Value;
							}
							else if (bInProc == true)
							{
								// An end line closes the block even while parameters are still
								// being joined, so a block closed that way keeps no header line.
								match = CGalleTorConst.C_REGEX_END_PROC_LINE.Match(line);
								if (match != null && match.Success)
								{
									procLines.Add(line);
									CApGalleTorRobotModuleProcedure proc =
										new CApGalleTorRobotModuleProcedure(m_app, this, procName, procLines, false);
									m_procs.Add(proc);
									bInProc = false;
									bInMultiLineParams = false;
									paramBuffer = "";
									procName = "";
								}
								else if (bInMultiLineParams == true)
								{
									match = CGalleTorConst.C_REGEX_PROC_PARAM_END_LINE.Match(line);
									if (match != null && match.Success)
									{
										// Continuation lines are concatenated with no separator,
										// so lines "x(" and "y)" join into "x(y)".
										paramBuffer += line;
										procLines.Add(paramBuffer);
										bInMultiLineParams = false;
									}
									else
									{
										//multi line params; not end of param yet
										paramBuffer += line;
									}
								}
								else
								{
									// Body lines are kept only inside a block; lines outside any
									// header-to-end block are ignored.
									procLines.Add(line);
								}
							}
						}
					}
				}
			}
			// Always reports success; unclosed blocks are dropped silently.
			return true;
		}

		#endregion

	}
}

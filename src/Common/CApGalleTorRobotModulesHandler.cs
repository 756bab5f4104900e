/*
 * Builds the module list for an application layer. It first adds the robot modules already loaded
 * on the robot, then two generated modules of helper routines written as controller source text,
 * then the parallel task modules when the application is a MopSim. The constructor fills m_modules
 * through ReadRobotModules only after base(app) has run, so m_app is available to every lookup and
 * the list is complete as soon as the object exists. The generated routines declare themselves in
 * the FUNC/PROC header form that CGalleTorConst's parameter patterns parse; for example, "FUNC num
 * StrLen(string _sTxSrc)" matches C_REGEX_FUNC_PARAM_ONE_LINE.
 */
using System.Collections;

using System.Collections.Specialized;



using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	public class CApGalleTorRobotModulesHandler : COlpUtilRobotModulesHandler
	{
		public CApGalleTorRobotModulesHandler(COlpUtilApplicationLayer app)
			: base(app)
		{
			ReadRobotModules();
		}

		/// <summary>
		/// Appends to m_modules in a fixed order. Loaded modules get the flags (true, false),
		/// StrFunctions and MathFunctions get (false, false), and parallel task modules get (true,
		/// true). One StringCollection is cleared and refilled before each generated procedure is
		/// built from it.
		/// </summary>
		private void ReadRobotModules()
		{
			string[] robotModuleNames = null;

			// An exception from the loaded-module lookup is swallowed and treated as "no modules",
			// so the generated helper modules are still added.
			try
			{
				robotModuleNames = base.GetLoadedRobotModuleNames(m_app.RobotSystem.Robot);
			}
			catch
			{
				robotModuleNames = null;
			}

			// A null array and an empty array both take the else branch, which gives m_modules a
			// fresh empty ArrayList before the helper modules are appended.
			if (robotModuleNames != null && robotModuleNames.Length > 0)
			{
				foreach (string robotModuleName in robotModuleNames)
				{
					m_modules.Add(new CApGalleTorRobotModule(m_app, robotModuleName, true, false));
				}
			}
			else
			{
				m_modules = new ArrayList();
			}

			// Add module for Str..., ValToStr
			CApGalleTorRobotModule templateModule = new CApGalleTorRobotModule(m_app, "StrFunctions", false, false);

			StringCollection strProcContent = new StringCollection();
			strProcContent.Clear();
			strProcContent.Add("FUNC num StrLen(string _sTxSrc)");
			strProcContent.Add("VAR num _iTxRet:=0;");
			strProcContent.Add("# STRLEN _iTxRet _sTxSrc");
			strProcContent.Add("RETURN _iTxRet;");
			strProcContent.Add("ENDFUNC");
			CApGalleTorRobotModuleProcedure strlenProc;
			strlenProc = new CApGalleTorRobotModuleProcedure(m_app, templateModule, "StrLen", strProcContent, true);
			templateModule.Procedures.Add(strlenProc);

			strProcContent.Clear();
			// When the STRSTR step leaves 0 in _iTxRet, StrMatch returns the first string's length
			// plus one. For example, a search in "abcde" that finds nothing returns 6, one past
			// the last position.
			strProcContent.Add("FUNC num StrMatch(string _sTxSrc1, num _iTxSrc2, string _sTxSrc3)");
			strProcContent.Add("VAR num _iTxRet:=0;");
			strProcContent.Add("# STRSTR _iTxRet _iTxSrc2 _sTxSrc1 _sTxSrc3");
			strProcContent.Add("IF _iTxRet=0 THEN");
			strProcContent.Add("# STRLEN _iTxRet _sTxSrc1");
			strProcContent.Add("_iTxRet:= _iTxRet + 1;");
			strProcContent.Add("ENDIF");
			strProcContent.Add("RETURN _iTxRet;");
			strProcContent.Add("ENDFUNC");
			CApGalleTorRobotModuleProcedure strmatchProc;
			strmatchProc = new CApGalleTorRobotModuleProcedure(m_app, templateModule, "StrMatch", strProcContent, true);
			templateModule.Procedures.Add(strmatchProc);

			strProcContent.Clear();
			// The regular string "\\switch" yields a single backslash in the generated header.
			// StrFind passes FALSE to STRCHR when the NotInSet switch is present and TRUE
			// otherwise. It then applies StrMatch's not-found rule: a result of 0 becomes the
			// source length plus one.
			strProcContent.Add("FUNC num StrFind(string _sTxSrc1, num _iTxSrc2, string _sTxSrc3\\switch NotInSet)");
			strProcContent.Add("VAR num _iTxRet:=0;");
			strProcContent.Add("IF Present(NotInSet) THEN");
			strProcContent.Add("# STRCHR _iTxRet _iTxSrc2 _sTxSrc1 _sTxSrc3 FALSE");
			strProcContent.Add("ELSE");
			strProcContent.Add("# STRCHR _iTxRet _iTxSrc2 _sTxSrc1 _sTxSrc3 TRUE");
			strProcContent.Add("ENDIF");
			strProcContent.Add("IF _iTxRet=0 THEN\n");
			strProcContent.Add("# STRLEN _iTxRet _sTxSrc1\n");
			strProcContent.Add("_iTxRet:= _iTxRet + 1;");
			strProcContent.Add("ENDIF");
			strProcContent.Add("RETURN _iTxRet;");
			strProcContent.Add("ENDFUNC");
			CApGalleTorRobotModuleProcedure strFindProc;
			strFindProc = new CApGalleTorRobotModuleProcedure(m_app, templateModule, "StrFind", strProcContent, true);
			templateModule.Procedures.Add(strFindProc);

			strProcContent.Clear();
			// The value returned is the status left by STRTOREAL, while the converted number comes
			// back through the INOUT parameter _dTxDst.
			strProcContent.Add("FUNC num StrToVal(INOUT num _dTxDst, string _sTxSrc)");
			strProcContent.Add("VAR num _bTxRet:=0;");
			strProcContent.Add("# STRTOREAL _bTxRet _dTxDst _sTxSrc");
			strProcContent.Add("RETURN _bTxRet;");
			strProcContent.Add("ENDFUNC");
			CApGalleTorRobotModuleProcedure strToValProc;
			strToValProc = new CApGalleTorRobotModuleProcedure(m_app, templateModule, "StrToVal", strProcContent, true);
			templateModule.Procedures.Add(strToValProc);

			strProcContent.Clear();
			strProcContent.Add("FUNC string ValToStr(num _dTxSrc)");
			strProcContent.Add("VAR string _sTxDst;");
			strProcContent.Add("# STRFROMREAL _sTxDst _dTxSrc");
			strProcContent.Add("RETURN _sTxDst;");
			strProcContent.Add("ENDFUNC");
			CApGalleTorRobotModuleProcedure valToStrProc;
			valToStrProc = new CApGalleTorRobotModuleProcedure(m_app, templateModule, "ValToStr", strProcContent, true);
			templateModule.Procedures.Add(valToStrProc);

			strProcContent.Clear();
			// GetDataVal is a PROC, so it returns nothing. Its result reaches the caller only
			// through the INOUT parameter _sTxDst, after passing through the local _sTxDst1.
			strProcContent.Add("PROC GetDataVal(string _sTxSrc, INOUT string _sTxDst)");
			strProcContent.Add("VAR string _sTxDst1;");
			strProcContent.Add("# SETVARIABLE _sTxDst1 _sTxSrc");
			strProcContent.Add("# SETDATAVARIABLE _sTxDst _sTxDst1");
			strProcContent.Add("ENDPROC");
			CApGalleTorRobotModuleProcedure GetDataValProc;
			GetDataValProc = new CApGalleTorRobotModuleProcedure(m_app, templateModule, "GetDataVal", strProcContent, true);
			templateModule.Procedures.Add(GetDataValProc);
			// StrFunctions is added only after all six routines are attached to it, and it always
			// follows the loaded modules in the list.
			m_modules.Add(templateModule);

			// Add module for MathFunctions
			CApGalleTorRobotModule templateModule1 = new CApGalleTorRobotModule(m_app, "MathFunctions", false, false);
			strProcContent.Clear();
			strProcContent.Clear();
			strProcContent.Add("FUNC num Abs(num _dTxSrc)");
			strProcContent.Add("VAR num _dTxRet:=0;");
			strProcContent.Add("# MATHABS _dTxRet _dTxSrc");
			strProcContent.Add("RETURN _dTxRet;");
			strProcContent.Add("ENDFUNC");
			CApGalleTorRobotModuleProcedure absProc;
			absProc = new CApGalleTorRobotModuleProcedure(m_app, templateModule1, "Abs", strProcContent, true);
			templateModule1.Procedures.Add(absProc);

			strProcContent.Clear();
			strProcContent.Add("FUNC num Sqrt(num _dTxSrc)");
			strProcContent.Add("VAR num _dTxRet:=0;");
			strProcContent.Add("# MATHSQRT _dTxRet _dTxSrc");
			strProcContent.Add("RETURN _dTxRet;");
			strProcContent.Add("ENDFUNC");
			CApGalleTorRobotModuleProcedure sqrtProc;
			sqrtProc = new CApGalleTorRobotModuleProcedure(m_app, templateModule1, "Sqrt", strProcContent, true);
			templateModule1.Procedures.Add(sqrtProc);

			strProcContent.Clear();
			// Bit numbers start at 1, because the mask is 1 << (n - 1). The OR sets the bit and
			// the XOR then clears it whatever its prior state. For example, _dTxDst 7 and _dTxSrc
			// 2 give mask 2 and (7 | 2) ^ 2 = 5.
			strProcContent.Add("PROC BitClear(INOUT num _dTxDst, num _dTxSrc)");
			strProcContent.Add("VAR num _dTxBit:=0;");
			strProcContent.Add("# SETVARIABLE _dTxBit 1 << (_dTxSrc - 1)");
			strProcContent.Add("# SETVARIABLE _dTxDst (_dTxDst | _dTxBit) ^ _dTxBit");
			strProcContent.Add("ENDPROC");
			CApGalleTorRobotModuleProcedure bitClearProc;
			bitClearProc = new CApGalleTorRobotModuleProcedure(m_app, templateModule1, "BitClear", strProcContent, true);
			templateModule1.Procedures.Add(bitClearProc);

			strProcContent.Clear();
			strProcContent.Add("PROC BitSet(INOUT num _dTxDst, num _dTxSrc)");
			// Uses the same 1-based bit numbering as BitClear. For example, _dTxDst 0 and _dTxSrc
			// 3 give 0 | (1 << 2) = 4.
			strProcContent.Add("# SETVARIABLE _dTxDst _dTxDst | (1 << (_dTxSrc - 1))");
			strProcContent.Add("ENDPROC");
			CApGalleTorRobotModuleProcedure bitSetProc;
			bitSetProc = new CApGalleTorRobotModuleProcedure(m_app, templateModule1, "BitSet", strProcContent, true);
			templateModule1.Procedures.Add(bitSetProc);
			m_modules.Add(templateModule1);


			// Only a MopSim application gets parallel task modules. The robotModuleNames variable
			// is reused here, and this lookup has no try/catch around it.
			if (m_app is COlpUtilMopSim)
			{
				robotModuleNames = base.GetLoadedParallelTaskModuleNames(m_app.RobotSystem.Robot);

				if (robotModuleNames != null && robotModuleNames.Length > 0)
				{
					foreach (string robotModuleName in robotModuleNames)
					{
						// Parallel task modules come last and are the only ones built with both
						// flags true.
						m_modules.Add(new CApGalleTorRobotModule(m_app, robotModuleName, true, true));
					}
				}
			}
		}

	}


}

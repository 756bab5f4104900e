/*
 * Interprets single lines of a robot controller program during simulation. Each command has its
 * trailing comment removed. It is then tested, in a fixed order, against a long chain of regular
 * expressions, and the first match is sent to a handler that sets signals, waits, changes motion
 * parameters, opens operator dialogs, runs control flow or calls a procedure. Unmatched lines fall
 * back to the base executor. Handlers share the simulation object (m_sim, also seen as App and
 * RrsSim), the active brush table and a buffered multi-line IF. Multi-step behaviours push
 * synthetic command lines onto the simulation's traverser, and those lines come back through the
 * same dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using Tecnomatix.Engineering;
using TxEuGalleTor.Common;
using TxEuGalleTor.Sim;
using TxEuOlpUtil;

namespace TxEuGalleTor.RrsSim
{
	/// <summary>
	/// Adds controller-language parsing on top of the default executor. Simulate tries
	/// SimulateGalleTorCommand first and uses the base implementation only when that returns
	/// FAILED. Most handlers return FAILED_BLOCKING while the simulation must wait for motion,
	/// time, a conveyor or an operator reply.
	/// </summary>
	public class CApGalleTorCommandExecutor : COlpUtilDefaultCommandExecutor
	{
		#region Constants

		/// <summary>
		/// First array index of the controller language. It is passed with C_STR_ARRAY_SYMBOLS to
		/// SimulateQuoteStringAssignment, so element access inside braces starts counting at 1, not
		/// 0.
		/// </summary>
		private const int C_INT_ARRAY_START_INDEX = 1;

		/// <summary>
		/// Opening and closing array brackets as a pair. They are the same characters the
		/// constructor stores in m_cArrayOpen and m_cArrayClose, which keeps single-character
		/// string assignment consistent with the base's array handling.
		/// </summary>
		private string C_STR_ARRAY_SYMBOLS = "{}";
		private const string C_STR_WHITE_VALUE = " \t";
		private const string C_STR_DIGITS_VALUE = "0123456789";
		/// <summary>
		/// Character set that Init publishes as the predefined string variable STR_UPPER.
		/// STR_LOWER, STR_WHITE and STR_DIGITS are set the same way from the neighbouring
		/// constants.
		/// </summary>
		private const string C_STR_UPPER_VALUE = "ABCDEFGHIJKLMNOPQRSTUVWXYZ\u00C0\u00C1\u00C2\u00C3" +
			"\u00C4\u00C5\u00C6\u00C7\u00C8\u00C9\u00CA\u00CB\u00CC\u00CD\u00CE\u00CF\u00D1\u00D2\u00D3\u00D4" +
			"\u00D5\u00D6\u00D8\u00D9\u00DA\u00DB\u00DC";
		private const string C_STR_LOWER_VALUE = "abcdefghijklmnopqrstuvwxyz\u00E0\u00E1\u00E2\u00E3\u00E4" +
			"\u00E5\u00E6\u00E7\u00E8\u00E9\u00EA\u00EB\u00EC\u00ED\u00EE\u00EF\u00F1\u00F2\u00F3\u00F4\u00F5" +
			"\u00F6\u00F8\u00F9\u00FA\u00FB\u00FC\u00DF\u00FF";

		/// <summary>
		/// Numeric answer codes written into result variables after a dialog closes. The literal
		/// values used in ConvertButtonReplyToABBResponse (1, 3, 5, 6, 7) equal ANSWER_OK,
		/// ANSWER_RETRY, ANSWER_CANCEL, ANSWER_YES and ANSWER_NO here, and UiListView uses the enum
		/// members directly. Changing a value here therefore also requires changing those literals.
		/// </summary>
		internal enum EnumGalleTorMessagingAnswerValue
		{
			[COlpUtilDescription("Unknown")]
			ANSWER_UNKNOWN = 0,
			[COlpUtilDescription("OK")]
			ANSWER_OK = 1,
			[COlpUtilDescription("Abort")]
			ANSWER_ABORT = 2,
			[COlpUtilDescription("Retry")]
			ANSWER_RETRY = 3,
			[COlpUtilDescription("Ignore")]
			ANSWER_IGNORE = 4,
			[COlpUtilDescription("Cancel")]
			ANSWER_CANCEL = 5,
			[COlpUtilDescription("Yes")]
			ANSWER_YES = 6,
			[COlpUtilDescription("No")]
			ANSWER_NO = 7
		};

		/// <summary>
		/// Passed to SimulateCloseMessageDialog by the TPErase handler in place of the id of a
		/// single dialog.
		/// </summary>
		private const int C_INT_MESSAGING_CLEAR_ALL = -99;

		/// <summary>
		/// Greedy removal from the first semicolon to the end of the line. For example, "Set do1; !
		/// note" becomes "Set do1". The compact-IF handler also uses this pattern on the raw text
		/// to test whether a line was terminated.
		/// </summary>
		private static readonly Regex C_REGEX_RIGHT_OF_SEMI_COLON = new Regex(";.*$");
		/// <summary>
		/// Applied after the semicolon pattern, so a line that is only a comment, such as "! text",
		/// becomes empty.
		/// </summary>
		private static readonly Regex C_REGEX_RIGHT_OF_EXCLAMATION_MARK = new Regex("!.*$");
		/// <summary>
		/// Both ends are anchored and at least one whitespace character must follow the keyword.
		/// "Set do1" matches with group 1 "do1", while "SetDO do1, 1" does not, because the letter
		/// D follows "Set" directly.
		/// </summary>
		private static readonly Regex C_REGEX_SET =
			new Regex(@"^Set\s+(\w+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_RESET =
			new Regex(@"^Reset\s+(\w+)$", RegexOptions.IgnoreCase);
		/// <summary>
		/// Not anchored at the start. Groups are the delay, the signal name and an integer value:
		/// "SetDO \SDelay:=0.5, do3, 1" gives 0.5, do3 and 1. Only a digit literal is accepted for
		/// the value, so a variable value falls through to the general SetDO pattern.
		/// </summary>
		private static readonly Regex C_REGEX_SET_DO_DELAY =
			new Regex(@"SetDO\s*\\SDelay\s*:=\s*(\d+\.?\d*)\s*,\s*(\w+)\s*,\s*(\d+)$" , RegexOptions.IgnoreCase);
		/// <summary>
		/// Signal name and value are each a run of non-space characters. The value is evaluated
		/// later as an expression, so "SetGO go1, n" works when n is a known variable.
		/// </summary>
		private static readonly Regex C_REGEX_SET_DGO =
			new Regex(@"^Set[D|G]O\s+(\S+)\s*,\s*(\S+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_SET_AO =
			new Regex(@"^SetAO\s+(\S+)\s*,\s*(\S+)$", RegexOptions.IgnoreCase);
		/// <summary>
		/// The value group takes everything up to the first backslash, and group 3 keeps the
		/// remaining optional arguments. "WaitDI di1, 1 \MaxTime:=5" gives "di1", "1 " and
		/// "\MaxTime:=5".
		/// </summary>
		private static readonly Regex C_REGEX_WAIT_DI = new Regex(@"^WaitDI\s+(\w+)\s*,\s*([^\\]+)(.*)$", RegexOptions.IgnoreCase);
		/// <summary>
		/// Matches both WaitAI and WaitGI, with an optional comparison switch before the value.
		/// "WaitGI gi1, \GT, 3" gives gi1, GT and 3. Without the switch, group 2 is empty and the
		/// comparison becomes equality.
		/// </summary>
		private static readonly Regex C_REGEX_WAIT_AGI =
			new Regex(@"^Wait[A|G]I\s+(\w+)\s*,(?:\s*\\(NOTEQ|LT|GT)\s*,)?\s*([^\\]+)(.*)$", RegexOptions.IgnoreCase);
		/// <summary>
		/// Reads the number after \MaxTime. It is shared by WaitDI, WaitAI/WaitGI and WaitUntil,
		/// and in WaitUntil the matched text is also removed from the expression.
		/// </summary>
		private static readonly Regex C_REGEX_MAX_TIME = new Regex(@"\\MaxTime\s*:=\s*(\d+\.?\d*)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_TIME_FLAG = new Regex(@"\\TimeFlag\s*:=\s*(\w+)", RegexOptions.IgnoreCase);
		/// <summary>
		/// Used only to remove the \InPos switch from a WaitUntil expression before the condition
		/// is evaluated.
		/// </summary>
		private static readonly Regex C_REGEX_INPOS = new Regex(@"\\InPos", RegexOptions.IgnoreCase);
		/// <summary>
		/// The optional group takes everything before the last comma as switches, and group 2 is
		/// the final signal. "PulseDO \High, \PLength:=0.5, do1" yields the switch text and "do1".
		/// "PulseDO do1" leaves group 1 empty.
		/// </summary>
		private static readonly Regex C_REGEX_PULSE_DO = new Regex(@"^PulseDO(?:([^\,]+)\s*,)?\s*(\S+)$", RegexOptions.IgnoreCase);
		/// <summary>
		/// Pulse length stops at a comma or backslash, so the value of "\PLength:=0.5, do1" is
		/// "0.5". The value is evaluated as an expression, so it may also be a variable.
		/// </summary>
		private static readonly Regex C_REGEX_PLENGTH = new Regex(@"\\PLength\s*:=\s*([^,\\]+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_HIGH = new Regex(@"\\High", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_WAIT_UNTIL = new Regex(@"^WaitUntil\s*(.+)$", RegexOptions.IgnoreCase);
		/// <summary>
		/// Only a numeric literal is accepted. "WaitTime 0.5" and "WaitTime \InPos, 2" match, while
		/// "WaitTime tDelay" does not match here.
		/// </summary>
		private static readonly Regex C_REGEX_WAIT_TIME = new Regex(@"^WaitTime(?:\s*\\InPos\s*,)?\s*([\d\.]+)$", RegexOptions.IgnoreCase);
		/// <summary>
		/// Group 1 is J or L and group 2 is On or Off. Both are upper-cased before SimulateConf
		/// compares them.
		/// </summary>
		private static readonly Regex C_REGEX_CONF = new Regex(@"^Conf([J|L])\s*\\(On|Off)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_SINGAREA = new Regex(@"^Singarea\s*\\(Wrist|Off)$", RegexOptions.IgnoreCase);
		/// <summary>
		/// Not anchored at the end, so anything after the second argument is ignored.
		/// </summary>
		private static readonly Regex C_REGEX_VELSET = new Regex(@"^VelSet\s+(\S+)\s*,\s*(\S+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_ACCSET = new Regex(@"^AccSet\s+(\S+)\s*,\s*(\S+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MOTION_PROCESS_MODE_SET =
			new Regex(@"^MotionProcessModeSet\s+(\S+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_GRIPLOAD = new Regex(@"^GripLoad\s+(\w+)$", RegexOptions.IgnoreCase);
		/// <summary>
		/// Any single word matches. Keyword commands that are also single words (EXIT, STOP,
		/// TPErase, Return, the synthetic weld steps) are therefore tested earlier in
		/// SimulateGalleTorCommand, or they would run as procedure calls.
		/// </summary>
		private static readonly Regex C_REGEX_CALL = new Regex(@"^(\w+)$");
		/// <summary>
		/// Late-bound call whose procedure name is written inside %"…"%. Only a literal name is
		/// accepted here.
		/// </summary>
		private static readonly Regex C_REGEX_CALL_BY_VAR = new Regex(@"^%""(\w+)""%$");
		/// <summary>
		/// A procedure name followed by whitespace, an opening parenthesis or a backslash. Group 2
		/// is that separator and group 3 the rest. For "Fn(1,2)" the groups are "(" and "1,2)".
		/// "MyProc \Fast, a" gives " " and "\Fast, a".
		/// </summary>
		private static readonly Regex C_REGEX_CALL_WITH_PARAMS = new Regex(@"^(\w+)(\s+|\s*\(|\s*\\)(.+)$");
		private static readonly Regex C_REGEX_CALL_BY_VAR_WITH_PARAMS = new Regex(@"^%""(\w+)""%(\s+|\s*\(|\s*\\)(.+)$");
		/// <summary>
		/// An optional argument "\Name := value". The value stops at a backslash, comma or
		/// semicolon, so in "\Speed:=100, a" the value is "100".
		/// </summary>
		private static readonly Regex C_REGEX_CALL_OPTIONAL_PARAM = new Regex(@"\\(\w+)\s*:=\s*([^\\,;]+)", RegexOptions.Compiled);
		/// <summary>
		/// A bare switch "\Name". It would also match the name part of an optional argument, so
		/// ExtractFunctionCallParameters removes optional arguments before it looks for switches.
		/// </summary>
		private static readonly Regex C_REGEX_CALL_SWITCH_PARAM = new Regex(@"\\(\w+)", RegexOptions.Compiled);
		private static readonly Regex C_REGEX_LEADING_SWITCH_PARAM_FOLLOWED_BY_COMMA = new Regex(@"^(\\\w+)\s*,", RegexOptions.Compiled);
		/// <summary>
		/// The target excludes whitespace, colon, equals sign and backslash, so an indexed target
		/// such as "a{2}" is kept whole. "VAR num n := 5" gives n and 5, as does "n := 5".
		/// </summary>
		private static readonly Regex C_REGEX_VARIABLE_ASSIGNMENT = new Regex(@"^(?:VAR\s+\w+\s+)?([^\s:=\\]+)\s*:=\s*(.+)$");
		/// <summary>
		/// A line starting with CONST fails the VAR pattern, because its first word is followed by
		/// another word rather than by :=. Such lines reach this pattern and are assigned the same
		/// way.
		/// </summary>
		private static readonly Regex C_REGEX_CONST_ASSIGNMENT = new Regex(@"^(?:CONST\s+\w+\s+)?([^\s:=\\]+)\s*:=\s*(.+)$");
		/// <summary>
		/// The value must be a one-character quoted literal or an indexed element, for example c :=
		/// "A" or s{2} := t{1}. When SimulateQuoteStringAssignment returns FAILED, the line
		/// continues to the general assignment patterns.
		/// </summary>
		private static readonly Regex C_REGEX_QUOTED_STRING_CHAR_ASSIGNMENT = new Regex(@"^(\w+|\w+\{.+\})\s*:=\s*("+"\"" + @"\w"+ "\"" + @"|\w+\{.+\})$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_ACT_UNIT = new Regex(@"^ActUnit\s+(\w+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_DEACT_UNIT = new Regex(@"^DeActUnit\s+(\w+)$", RegexOptions.IgnoreCase);
		/// <summary>
		/// The keyword must be followed by at least one character. A bare "Return" therefore fails
		/// here and is caught by C_REGEX_RETURN.
		/// </summary>
		private static readonly Regex C_REGEX_RETURN_EXPRESSION = new Regex(@"^Return(.+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_RETURN = new Regex(@"^Return$", RegexOptions.IgnoreCase);
		/// <summary>
		/// An IF with no THEN block. It is tested only after the block-IF pattern of
		/// CApGalleTorIfConditionInfo, so only single-line forms such as "IF n &gt; 1 Reset do1"
		/// reach it.
		/// </summary>
		private static readonly Regex C_REGEX_COMPACT_IF = new Regex(@"^IF\s+(.+)$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_EXIT = new Regex(@"^EXIT$", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_STOP = new Regex(@"^STOP$", RegexOptions.IgnoreCase);
		/// <summary>
		/// Field assignment on a speed data object, such as "vFast.v_tcp := 500". Group 1 is the
		/// data name, group 2 the field and group 3 the expression.
		/// </summary>
		private static readonly Regex C_REGEX_SPEED_DATA_FIELD_ASSIGNMENT =
			new Regex(@"^(\w+)\.(v_tcp|v_ori|v_leax|v_reax)\s*:=\s*(.+)$");
		/// <summary>
		/// Field assignment on a zone data object. finep takes a boolean expression, and the other
		/// fields take numbers.
		/// </summary>
		private static readonly Regex C_REGEX_ZONE_DATA_FIELD_ASSIGNMENT =
			new Regex(@"^(\w+)\.(finep|pzone_tcp|pzone_ori|pzone_eax|zone_ori|zone_leax|zone_reax)\s*:=\s*(.+)$");
		private static readonly Regex C_REGEX_GOTO = new Regex(@"^GOTO\s+(\w+)$", RegexOptions.IgnoreCase);
		/// <summary>
		/// ConvertToStandardExpression replaces ValToStr(x) with x alone, so the value of x appears
		/// directly in the text.
		/// </summary>
		private static readonly Regex C_REGEX_VAL_TO_STR = new Regex(@"ValToStr\((\S+)\)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_TPWRITE = new Regex(@"^TPWrite\s+(.+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_TPERASE = new Regex(@"^TPErase$", RegexOptions.IgnoreCase);
		/// <summary>
		/// Group 1 is Num or DNum, group 2 the target variable, group 3 the quoted prompt and group
		/// 4 any trailing options such as \MaxTime.
		/// </summary>
		private static readonly Regex C_REGEX_TPREADNUM = new Regex(@"^TPRead(Num|DNum)\s+(\S+)\s*,\s*\""(.+)\""(.*)", RegexOptions.IgnoreCase);
		/// <summary>
		/// Group 1 is the target variable and group 3 the argument list inside the outer
		/// parentheses. Group 2 only selects between the Num and DNum forms.
		/// </summary>
		private static readonly Regex C_REGEX_UINUMENTRY = new Regex(@"^(\w+)\s*:=\s*UI(Num|Dnum)Entry\s*\((.+)\)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_UIALPHAENTRY = new Regex(@"^(\w+)\s*:=\s*UIAlphaEntry\s*\((.+)\)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_UINUMTUNE = new Regex(@"^(\w+)\s*:=\s*UI(Num|Dnum)Tune\s*\((.+)\)", RegexOptions.IgnoreCase);
		/// <summary>
		/// The message box form that assigns no result. Its arguments are parsed again inside
		/// SimulateUiMsgBox with its own header and message patterns.
		/// </summary>
		private static readonly Regex C_REGEX_UIMSGBOX = new Regex(@"^\s*UiMsgBox\s+(.+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_UIMESSAGEBOX = new Regex(@"^(\w+)\s*:=\s*UiMessageBox\s*\((.+)\)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_UILISTVIEW = new Regex(@"^(\w+)\s*:=\s*UiListView\s*\((.+)\)", RegexOptions.IgnoreCase);
		/// <summary>
		/// Every messaging pattern starts with a lazy "^.*?", so the first occurrence of the option
		/// in the argument list is the one extracted.
		/// </summary>
		private static readonly Regex C_REGEX_MESSAGING_HEADER = new Regex(@"^.*?\\Header\s*:=\s*""(.+?)""", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_BUTTONS = new Regex(@"^.*?\\Buttons\s*:=\s*(\w+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_MESSAGE = new Regex(@"^.*?\\Message\s*:=\s*""([^""]+?)""", RegexOptions.IgnoreCase);
		/// <summary>
		/// MsgArray accepts either the name of a string array or a literal bracketed list.
		/// GetMessageFromMessagingParamList tells them apart by the leading "[".
		/// </summary>
		private static readonly Regex C_REGEX_MESSAGING_MSGARRAY = new Regex(@"^.*?\\MsgArray\s*:=\s*(\w+|\[.+\])", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_MINVALUE = new Regex(@"^.*?\\MinValue\s*:=\s*([-+]?[0-9]*\.?[0-9]+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_MAXVALUE = new Regex(@"^.*?\\MaxValue\s*:=\s*([-+]?[0-9]*\.?[0-9]+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_INITVALUE = new Regex(@"^.*?\\InitValue\s*:=\s*([-+]?[0-9]*\.?[0-9]+)", RegexOptions.IgnoreCase);
		/// <summary>
		/// Takes the number that follows the quoted \Message argument directly. This is where
		/// UiNumTune carries its initial value, instead of an \InitValue option.
		/// </summary>
		private static readonly Regex C_REGEX_MESSAGING_INITVALUE_FOR_UINUMTUNE = new Regex(@"^.*?\\Message\s*:=\s*""([^""]+?)""\s*,\s*([-+]?[0-9]*\.?[0-9]+)\s*,", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_INITSTRING = new Regex(@"^.*?\\InitString\s*:=\s*""([^""]+?)""", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_ASINTEGER = new Regex(@"^.*?\\AsInteger\s*", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_MAXTIME = new Regex(@"^.*?\\MaxTime\s*:=\s*([-+]?[0-9]*\.?[0-9]+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_DIBREAK = new Regex(@"^.*?\\DIBreak\s*:=\s*(\w+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_DIPASSIVE = new Regex(@"^.*?\\DIPassive\s*", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_DOBREAK = new Regex(@"^.*?\\DOBreak\s*:=\s*(\w+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_DOPASSIVE = new Regex(@"^.*?\\DOPassive\s*", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_BREAKFLAG = new Regex(@"^.*?\\BreakFlag\s*:=\s*(\w+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MESSAGING_RESULT = new Regex(@"^.*?\\Result\s*:=\s*(\w+)", RegexOptions.IgnoreCase);
		/// <summary>
		/// The greedy prefix makes the last word after a comma the name of the list-item array. In
		/// "\Header:=\"H\", items" it is "items".
		/// </summary>
		private static readonly Regex C_REGEX_MESSAGING_LIST_VAR = new Regex(@"^.*,\s*(\w+)", RegexOptions.IgnoreCase);

		/// <summary>
		/// Commands listed here report AT_LOCATION from GetCommandSimulationMode. The base then
		/// runs them at the location instead of after the motion completes.
		/// </summary>
		private static Regex[] C_REGEX_AT_LOCATION_COMMANDS = new[]
		{
			C_REGEX_SET, C_REGEX_RESET, C_REGEX_SET_DO_DELAY, C_REGEX_SET_DGO, C_REGEX_SET_AO,
			CGalleTorConst.C_REGEX_USEBRUSHTAB
		};

		/// <summary>
		/// Commands listed here report AFTER_FULL_ARRIVAL: wait instructions and mechanical-unit
		/// activation wait until the robot has fully reached the location.
		/// </summary>
		private static Regex[] C_REGEX_AFTER_FULL_ARRIVAL_COMMANDS = new[]
		{
			C_REGEX_WAIT_DI, C_REGEX_WAIT_UNTIL, C_REGEX_WAIT_TIME, C_REGEX_ACT_UNIT, C_REGEX_DEACT_UNIT
		};

		/// <summary>
		/// Single-line constructs that GetCommandSimulationMode's base and block scanning must not
		/// treat as the start of a block.
		/// </summary>
		private static Regex[] C_REGEX_INLINE_BLOCKS = new[]
		{
			C_REGEX_COMPACT_IF
		};

		/// <summary>
		/// A block IF needs THEN on the same line. A compact IF is therefore not counted as a block
		/// start when the base skips over or matches nested blocks.
		/// </summary>
		private static readonly Regex C_REGEX_STARTBLOCK = new Regex(@"^\s*(for|if\b.+\bthen|test|while)\b", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_ENDBLOCK = new Regex(@"^\s*(endfor|endif|endtest|endwhile)\b", RegexOptions.IgnoreCase);
		/// <summary>
		/// Turns a single "=" comparison into "==" while leaving "&lt;=", "&gt;=", ":=" and "=="
		/// untouched. "a=1" becomes "a == 1".
		/// </summary>
		private static readonly Regex C_REGEX_ABB_IS_EQUAL_TO = new Regex(@"([^><:=])=([^=])");
		/// <summary>
		/// DInput(sig), AOutput(sig) and similar calls are reduced to the bare signal name, so the
		/// expression evaluator reads the signal value directly.
		/// </summary>
		private static readonly Regex C_REGEX_GET_INPUT_OUTPUT_SIGNAL_VALUE_CALL = new Regex(@"(?:A|D|G)(?:In|Out)put\s*\((\w+)\s*\)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_MOVE_SERVO_GUN_TO_SOFT_EQ_RETRACT_STEP =
			new Regex(@"MoveServoGunToSoftEqRetractStep\s+(\S+)");
		private static readonly Regex C_REGEX_MOVE_PNEUM_GUN_TO_RETRACT_STEP = new Regex(@"MovePneumGunToRetractStep");

		/// <summary>
		/// Finds "name.field" pairs for ReplaceDataFields. Compiled because it runs on every
		/// ReplaceVariables call.
		/// </summary>
		private static readonly Regex C_REGEX_DATA_FIELD = new Regex(@"\b(\w+)\.(\S+)\b", RegexOptions.Compiled);
		/// <summary>
		/// When the action left over after splitting a compact IF starts with AND/OR or with an
		/// operator, the condition is incomplete and continues on the next line.
		/// </summary>
		private static readonly Regex C_REGEX_START_WITH_CONDITION_OP = new Regex(@"^(OR|AND)\b", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_START_WITH_ARITHMETIC_OP = new Regex(@"^(=|>|<|\+|-|\*)");

		/// <summary>
		/// Synthetic step names pushed by the weld simulations and recognised again by exact
		/// comparison in SimulateGalleTorCommand. They must stay identical in both places.
		/// </summary>
		private const string C_STR_WAIT_WELDING_TIME_STEP = "WaitWeldingTime";
		private const string C_STR_FMT_MOVE_SERVO_GUN_TO_SOFT_EQ_RETRACT_STEP = "MoveServoGunToSoftEqRetractStep {0}";
		private const string C_STR_MOVE_PNEUM_GUN_TO_RETRACT_STEP = "MovePneumGunToRetractStep";
		private static string C_STR_DRIVE_PNEUM_GUN_TO_CLOSE_POSITION = "DrivePneumGunToClosePosition";
		/// <summary>
		/// Pulse length used by PulseDO when the command has no \PLength option.
		/// </summary>
		private const double C_DBL_DEFAULT_PULSE_DO_DURATION = 0.2;
		#endregion

		// Member variables
		private CApGalleTorBrushDataArray m_currentPaintBrushTable;
		/// <summary>
		/// Set after the first "gun data not found" note, so that note is reported only once for
		/// this executor instance.
		/// </summary>
		private bool m_missingGunDataOnLoc;
		/// <summary>
		/// Cleaned text of a compact IF whose condition is not yet complete. When it is set,
		/// SimulateGalleTorCommand prepends it to the next line, and it is cleared once the IF is
		/// simulated.
		/// </summary>
		private string m_sPendingMultiLineIfInstruction;

		/// <summary>
		/// Both views cast the same m_sim object. RrsSim is null when the simulation is not the
		/// RRS-based one, and many handlers then skip their motion-parameter updates but still
		/// return SUCCESS.
		/// </summary>
		private IApGalleTorSim App { get { return m_sim as IApGalleTorSim; } }
		private CApGalleTorRrsSim RrsSim { get { return m_sim as CApGalleTorRrsSim; } }

		/// <summary>
		/// Block delimiters supplied to the base for skipping or jumping over FOR/IF/TEST/WHILE
		/// bodies, for example in GOTO and Return handling.
		/// </summary>
		protected override Regex ControllerStartBlock { get { return C_REGEX_STARTBLOCK; } }
		protected override Regex ControllerEndBlock { get { return C_REGEX_ENDBLOCK; } }
		protected override Regex[] ControllerInlineBlocks { get { return C_REGEX_INLINE_BLOCKS; } }


		/// <summary>
		/// Default constructor with individual parameters.
		/// </summary>
		/// <param name="app">OLP application layer</param>
		public CApGalleTorCommandExecutor(COlpUtilMopSim app)
			: base(app)
		{
			// The controller language assigns with ":=" and indexes arrays with braces. The base
			// parser uses these members when it splits assignments and element access.
			m_sMessageSymbolAssignment = ":=";
			m_cArrayOpen = '{';
			m_cArrayClose = '}';
		}

		/// <summary>
		/// Returns SUCCESS without doing anything for comment lines. It then tries the
		/// controller-specific dispatcher and only falls back to base.Simulate when that dispatcher
		/// returns FAILED. Any other status, including FAILED_BLOCKING and ERROR, is returned as
		/// is.
		/// </summary>
		public override EnumOlpUtilSimulationStatus Simulate(COlpUtilLocation loc, COlpUtilRoboticCommand command)
		{
			EnumOlpUtilSimulationStatus simResult = EnumOlpUtilSimulationStatus.FAILED;

			if(CommandShouldBeIgnored(command))
				return EnumOlpUtilSimulationStatus.SUCCESS; // Ignore comments

			simResult = SimulateGalleTorCommand(loc, command);
			if(simResult != EnumOlpUtilSimulationStatus.FAILED)
				return simResult;

			simResult = base.Simulate(loc, command);
			return simResult;
		}

		/// <summary>
		/// Data fields are resolved first, so "mydata.speed" is replaced by that field's value
		/// before the base replaces plain variable names, which would not recognise the dotted
		/// form.
		/// </summary>
		public override string ReplaceVariables(string expression)
		{
			expression = ReplaceDataFields(expression);

			return base.ReplaceVariables(expression);
		}

		/// <summary>
		/// Clean each command before proceeding with the pattern matching function.
		/// </summary>
		/// <param name="command">The command to be cleaned up</param>
		/// <returns>The cleaned up command</returns>
		protected override string CleanCommand(string command)
		{
			// The semicolon cut comes first, then the exclamation cut, then trimming. For example,
			// "  Reset do2 ; ! off" becomes "Reset do2".
			string sNewCommand = C_REGEX_RIGHT_OF_SEMI_COLON.Replace(command, string.Empty);
			sNewCommand = C_REGEX_RIGHT_OF_EXCLAMATION_MARK.Replace(sNewCommand, string.Empty);
			sNewCommand = sNewCommand.Trim();

			return sNewCommand;
		}

		/// <summary>
		/// Separate a procedure call arguments string into an array of arguments strings.
		/// </summary>
		/// <param name="sArgs">The procedure call arguments string</param>
		/// <param name="additionalCallInfo">additional call info that will be added whether this
		/// is an ABB proc call</param>
		/// <returns>The arguments strings array</returns>
		protected override string[] ExtractFunctionCallParameters(string sArgs, out IOlpUtilRobotModuleProcedureAdditionalCallInfo additionalCallInfo)
		{
			// Removes optional arguments and switches from the argument text, records them in a
			// call-info object, and passes only the positional remainder to the base splitter. The
			// returned call info is always the controller-specific one.
			CApGalleTorRobotModuleProcedureAdditionalCallInfo rapidCallInfo = new CApGalleTorRobotModuleProcedureAdditionalCallInfo();

			// Optional arguments must be removed before switches, because
			// C_REGEX_CALL_SWITCH_PARAM would otherwise treat "\Speed" of "\Speed:=100" as a
			// switch.
			while(true)
			{
				Match optionalMatch = C_REGEX_CALL_OPTIONAL_PARAM.Match(sArgs);
				if(optionalMatch != null && optionalMatch.Success)
				{
					string sOptionalName = optionalMatch.Groups[1].Value;
					string sOptionalValue = optionalMatch.Groups[2].Value;
					rapidCallInfo.AddOptionalParam(sOptionalName, sOptionalValue);
					// Only the first occurrence is removed, which is the one just matched. The
					// loop then looks for the next. For "x, y \Speed:=100" it records Speed=100
					// and leaves "x, y ".
					sArgs = C_REGEX_CALL_OPTIONAL_PARAM.Replace(sArgs, "", 1);
				}
				else
				{
					break;
				}
			}

			// Each remaining "\Name" is recorded as a switch and removed. The loop ends when none
			// is left.
			while(true)
			{
				Match switchMatch = C_REGEX_CALL_SWITCH_PARAM.Match(sArgs);
				if(switchMatch != null && switchMatch.Success)
				{
					string sSwitchName = switchMatch.Groups[1].Value;
					rapidCallInfo.AddSwitchParam(sSwitchName);
					sArgs = C_REGEX_CALL_SWITCH_PARAM.Replace(sArgs, "", 1);
					// Drops the separating comma only when the switch was at the very start.
					// "\Fast, x" becomes ", x" and then " x".
					if(sArgs.StartsWith(","))
						sArgs = sArgs.Remove(0, 1);
				}
				else
				{
					break;
				}
			}

			// The base splits the remaining positional arguments. Its call-info output is then
			// replaced by the collected optional and switch arguments, which GetCheckParameters
			// reads.
			string[] sBaseParams = base.ExtractFunctionCallParameters(sArgs, out additionalCallInfo);
			additionalCallInfo = rapidCallInfo;

			return sBaseParams;
		}

		/// <summary>
		/// Chooses a weld simulation under the RRS engine. A servo gun with SOFTEQ spot ware uses
		/// the servo close-and-retract sequence. A pneumatic projection weld or any fusion weld
		/// uses the pneumatic sequence when a release distance is defined. Every other case,
		/// including simulations without RRS, uses the base weld.
		/// </summary>
		public override EnumOlpUtilSimulationStatus SimulateWeld(COlpUtilLocation loc)
		{
			if(RrsSim != null)
			{
				if(loc.IsActiveGunAServoGun &&
					GetSpotWareSimulationType(loc as CApGalleTorLocation) == EnumGalleTorSpotWareType.SOFTEQ)
				{
					return SimulateMoveToServoSpotEqWeld(loc as CApGalleTorLocation);
				}
				else if((loc.ActiveGunType == EnumOlpUtilGunType.PNEUME &&
					RrsSim.CurrentSimulatedOperation.Process == EnumOlpUtilProcess.PROJECTION_WELD) ||
					RrsSim.CurrentSimulatedOperation.Process == EnumOlpUtilProcess.FUSION_WELD)
				{
					// The pneumatic sequence is used only when the release distance is not the
					// undefined marker. Otherwise control falls through to base.SimulateWeld.
					double dDepDist = GetReleaseDist(loc as CApGalleTorLocation, EnumGalleTorSimulationWeldPoint.APPROACH);
					if(dDepDist != CGalleTorConst.C_DBL_ABB_UNDEFINED)
					{
						return SimulateMovePneumGunToWeld(loc as CApGalleTorLocation);
					}
				}
			}

			return base.SimulateWeld(loc);
		}

		/// <summary>
		/// The location's spot data wins when its release distance is neither the undefined marker
		/// nor -1. Otherwise the gun data value is used, and 3 when there is no soft-eq gun data.
		/// Approach and retract moves use this distance along the tool Z axis.
		/// </summary>
		public virtual double GetReleaseDist(CApGalleTorLocation loc, EnumGalleTorSimulationWeldPoint weldPoint)
		{
			CApGalleTorSpotData spotData = loc.SpotData;
			if(spotData != null &&
			   spotData.ReleaseDistance != CGalleTorConst.C_INT_ABB_UNDEFINED &&
			   spotData.ReleaseDistance != -1)
			{
				return spotData.ReleaseDistance;
			}

			return GetReleaseDistFromGunData(loc);
		}

		/// <summary>
		/// Sets, resets and brush-table commands run at the location. Waits and unit activation run
		/// after full arrival. The clean text is tested against both lists before the base decides
		/// for every other command.
		/// </summary>
		protected override EnumOlpUtilCommandSimulationMode GetCommandSimulationMode(COlpUtilRoboticCommand cmd)
		{
			string sCleanCommand = CleanCommand(cmd.Text);
			foreach(Regex regex in C_REGEX_AT_LOCATION_COMMANDS)
			{
				if(regex.IsMatch(sCleanCommand))
					return EnumOlpUtilCommandSimulationMode.AT_LOCATION;
			}

			foreach(Regex regex in C_REGEX_AFTER_FULL_ARRIVAL_COMMANDS)
			{
				if(regex.IsMatch(sCleanCommand))
					return EnumOlpUtilCommandSimulationMode.AFTER_FULL_ARRIVAL;
			}

			return base.GetCommandSimulationMode(cmd);
		}

		/// <summary>
		/// Runs the base check on positional arguments first. Then every switch in the call must be
		/// declared by the procedure, and every optional argument must match a declared optional
		/// parameter by case-insensitive name. Optional values are converted by the declared type
		/// and placed before the positional arguments in parms. Any mismatch reports an error and
		/// returns false.
		/// </summary>
		protected override bool GetCheckParameters(IOlpUtilCallableObject procOrOp,
			string[] paramNames, IOlpUtilRobotModuleProcedureAdditionalCallInfo additionalCallInfo,
			out COlpUtilSimVariable[] parms)
		{
			if(!base.GetCheckParameters(procOrOp, paramNames, additionalCallInfo, out parms))
				return false;

			CApGalleTorRobotModuleProcedureAdditionalCallInfo rapidCallInfo =
				additionalCallInfo as CApGalleTorRobotModuleProcedureAdditionalCallInfo;
			if(rapidCallInfo != null)
			{
				CApGalleTorRobotModuleProcedure rapidProc = procOrOp as CApGalleTorRobotModuleProcedure;

				// Switches and optional arguments are supported only for module procedures. A call
				// on a robotic operation that carries them is reported as an internal error.
				foreach(string sSwitchName in rapidCallInfo.SwitchParameters)
				{
					if(rapidProc == null)
					{
						m_sim.ReportInternalError("CApGalleTorCommandExecutor.GetCheckParameters with " +
							"robotic operation and switches not supported");
						return false;
					}

					if(!CGalleTorUtils.IsStringInStringCollection(sSwitchName, rapidProc.SwitchParams))
					{
						m_sim.ReportError("ABB_ROBOT_MODULE_PROC_CALL_PARAMETERS_CHECK_FAILED_UNEXPECTED_SWITCH",
							procOrOp.Name, sSwitchName);
						return false;
					}
				}

				ArrayList simParams = new ArrayList();
				foreach(CApGalleTorRobotModuleProcedureAdditionalCallInfo.tNameAndValue optional in
					rapidCallInfo.OptionalParameters)
				{
					if(rapidProc == null)
					{
						m_sim.ReportInternalError("CApGalleTorCommandExecutor.GetCheckParameters with " +
							"robotic operation and optional parameters not supported");
						return false;
					}

					bool bFound = false;
					foreach(COlpUtilProcedureParameter expectedOptional in rapidProc.OptionalParams)
					{
						// Name comparison ignores case, so "\speed:=5" matches a declared optional
						// "Speed".
						if(expectedOptional.Name.ToLower() != optional.Name.ToLower())
						{
							continue;
						}

						bFound = true;
						string sValue = optional.Value;
						// The value may name a simulation variable, in which case its current
						// value is used. For "\Speed:=vSpd" with vSpd = 200, the checked value is
						// "200".
						COlpUtilSimVariable sVariable = GetSimVariable(sValue);

						if(sVariable != null)
							sValue = sVariable.ValueAsString;

						// A boolean parameter rejects text that converts to UNDEFINED. A number
						// parameter rejects text that converts to the undefined decimal marker.
						// String and data parameters accept any text.
						if(expectedOptional is COlpUtilProcedureBoolParameter)
						{
							if(COlpUtilMisc.StringToEnumOlpUtilBool(sValue) == EnumOlpUtilBool.UNDEFINED)
							{
								m_sim.ReportError(
									"ABB_ROBOT_MODULE_PROC_CALL_PARAMETERS_CHECK_FAILED_WRONG_OPTIONAL_PARAMETER_TYPE_BOOL_EXPECTED",
									procOrOp.Name, optional.Name, optional.Value);
								return false;
							}

							simParams.Add(new COlpUtilSimBoolVariable(optional.Name,
								COlpUtilMisc.StringToBool(sValue)));
						}
						else if(expectedOptional is COlpUtilProcedureDoubleParameter)
						{
							decimal dValue = COlpUtilMisc.StringToDecimal(sValue);
							if(dValue == CGalleTorConst.C_DEC_ABB_UNDEFINED_VALUE)
							{
								m_sim.ReportError(
									"ABB_ROBOT_MODULE_PROC_CALL_PARAMETERS_CHECK_FAILED_WRONG_OPTIONAL_PARAMETER_TYPE_NUM_EXPECTED",
									procOrOp.Name, optional.Name, optional.Value);
								return false;
							}

							simParams.Add(new COlpUtilSimDecimalVariable(optional.Name, dValue));
						}
						else if(expectedOptional is COlpUtilProcedureStringParameter)
						{
							simParams.Add(new COlpUtilSimStringVariable(optional.Name, sValue));
						}
						else if(expectedOptional is COlpUtilProcedureDataParameter)
						{
							simParams.Add(new COlpUtilSimDataNameVariable(optional.Name, sValue));
						}
					}

					if(!bFound)
					{
						m_sim.ReportError("ABB_ROBOT_MODULE_PROC_CALL_PARAMETERS_CHECK_FAILED_UNEXPECTED_OPTIONAL_PARAMETER",
							procOrOp.Name, optional.Name, optional.Value);
						return false;
					}
				}

				// Optional arguments come first and positional arguments follow, and the result is
				// copied back into the out array that the caller uses.
				simParams.AddRange(parms);
				parms = new COlpUtilSimVariable[simParams.Count];
				simParams.CopyTo(parms);
			}

			return true;
		}

		/// <summary>
		/// Collects the unit's joints with their external-axis indices and fails if the joints or
		/// the mechanical unit device are missing. It then adds the joints to the RRS robot, waits
		/// C_DBL_UPDATE_EXTERNALS_DELAY, and runs SimulateActDeActUnitStep2 to refresh the axis
		/// mapping and initial position.
		/// </summary>
		protected EnumOlpUtilSimulationStatus SimulateActUnit(COlpUtilLocation loc, string unitName)
		{
			ArrayList joints = GetMechUnitDeviceJointsWithExtAxis(unitName);
			if(joints == null)
			{
				m_sim.ReportError("ABB_SIM_FAILED_TO_ACTIVATE_MECHANICAL_UNIT_JOINTS_NOT_FOUND", unitName);
				return EnumOlpUtilSimulationStatus.FAILED;
			}

			COlpUtilDevice dev = App.Robot.MechanicalUnitHandler.GetMechanicalUnitDevice(unitName);

			if(dev == null)
			{
				m_sim.ReportError("ABB_SIM_FAILED_TO_ACTIVATE_MECHANICAL_UNIT_DEVICE_NOT_FOUND", unitName);
				return EnumOlpUtilSimulationStatus.FAILED;
			}

			// Without RRS the joints are not attached, but the delayed refresh step is still
			// scheduled.
			if(RrsSim != null)
				RrsSim.AddRobotExternalJoints(joints);
			return SimulateWaitTime(loc, C_DBL_UPDATE_EXTERNALS_DELAY,
				true, SimulateActDeActUnitStep2, null);
		}

		/// <summary>
		/// Mirrors SimulateActUnit, but detaches joints through the unit's device instead of the
		/// joint list. The joint list is still built, so a unit whose joints cannot be found fails
		/// here too.
		/// </summary>
		protected EnumOlpUtilSimulationStatus SimulateDeActUnit(COlpUtilLocation loc, string unitName)
		{
			ArrayList joints = GetMechUnitDeviceJointsWithExtAxis(unitName);
			if(joints == null)
			{
				m_sim.ReportError("ABB_SIM_FAILED_TO_DEACTIVATE_MECHANICAL_UNIT_JOINTS_NOT_FOUND", unitName);
				return EnumOlpUtilSimulationStatus.FAILED;
			}

			COlpUtilDevice dev = App.Robot.MechanicalUnitHandler.GetMechanicalUnitDevice(unitName);

			if(dev == null)
			{
				m_sim.ReportError("ABB_SIM_FAILED_TO_DEACTIVATE_MECHANICAL_UNIT_DEVICE_NOT_FOUND", unitName);
				return EnumOlpUtilSimulationStatus.FAILED;
			}

			if(RrsSim != null)
				RrsSim.RemoveRobotExternalJoints(dev.TxDevice);
			return SimulateWaitTime(loc, C_DBL_UPDATE_EXTERNALS_DELAY,
				true, SimulateActDeActUnitStep2, null);

		}

		/// <summary>
		/// Virtual hook with a base answer of false. Derived executors may override it.
		/// </summary>
		protected virtual bool IsSoftEqGunData(CApGalleTorGunData gunData)
		{
			return false;
		}

		/// <summary>
		/// After base initialisation it defines the four predefined character-set strings. It then
		/// loads global variables into the shared handler once when parallel tasks run, and finally
		/// assigns every available global num and string data value as a simulation variable.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			SimulateStringVariableAssignation("STR_UPPER", C_STR_UPPER_VALUE);
			SimulateStringVariableAssignation("STR_LOWER", C_STR_LOWER_VALUE);
			SimulateStringVariableAssignation("STR_WHITE", C_STR_WHITE_VALUE);
			SimulateStringVariableAssignation("STR_DIGITS", C_STR_DIGITS_VALUE);

			// Only the first executor to initialise with DoInitGlobalVariables set loads the
			// globals. NUM becomes a decimal, BOOL a boolean, and both STRING and DATA become
			// string variables.
			if(m_sim.HasParallelTasks && m_sim.GlobalVariablesHandler != null && m_sim.GlobalVariablesHandler.DoInitGlobalVariables)
			{
				foreach(CApGalleTorRobot.CGlobalVarData varData in App.Robot.AllGlobalVariables)
				{
					if(varData.Type == EnumOlpUtilExpressionType.NUM)
					{
						COlpUtilSimVariable simVariable = new COlpUtilSimDecimalVariable(varData.Name,
							COlpUtilMisc.StringToDecimal(varData.StringVal));
						m_sim.GlobalVariablesHandler.AddGlobalVariable(simVariable);
					}
					else if(varData.Type == EnumOlpUtilExpressionType.BOOL)
					{
						COlpUtilSimVariable simVariable = new COlpUtilSimBoolVariable(varData.Name,
							COlpUtilMisc.StringToBool(varData.StringVal));
						m_sim.GlobalVariablesHandler.AddGlobalVariable(simVariable);
					}
					else if(varData.Type == EnumOlpUtilExpressionType.STRING)
					{
						COlpUtilSimVariable simVariable = new COlpUtilSimStringVariable(varData.Name,
							varData.StringVal);
						m_sim.GlobalVariablesHandler.AddGlobalVariable(simVariable);
					}
					else if(varData.Type == EnumOlpUtilExpressionType.DATA)
					{
						COlpUtilSimVariable simVariable = new COlpUtilSimStringVariable(varData.Name,
							varData.StringVal);
						m_sim.GlobalVariablesHandler.AddGlobalVariable(simVariable);
					}
				}

				// Cleared so that the next Init, for example from another task, does not add the
				// same globals again.
				m_sim.GlobalVariablesHandler.DoInitGlobalVariables = false;
			}

			// Global num data is assigned by name and value, so expressions can use these names
			// like ordinary variables.
			foreach(CApGalleTorNumData numData in App.Robot.GetAllAvailableGlobalNumData())
			{
				SimulateDecimalVariableAssignation(numData.Name, numData.Value);
			}

			foreach(CApGalleTorStringData stringData in App.Robot.GetAllAvailableGlobalStringData())
			{
				SimulateStringVariableAssignation(stringData.Name, stringData.Value);
			}
		}

		/// <summary>
		/// Checks the parameters in the location to empty parameters that can cause
		/// problems during the simulation
		/// </summary>
		/// <param name="loc">location to check the parameters of</param>
		protected internal virtual void CheckLocationParameters(COlpUtilLocation loc)
		{
			// Not for SERVO!
			if(loc.IsWeld && !IsActiveGunAServoGun(loc))
			{
				// Applies only to non-servo weld locations. Resistance welds are forced to a
				// CLOSED software gun state. Any other process keeps OPEN or CLOSED and otherwise
				// becomes OPEN. Gun wait is always set to FALSE.
				EnumOlpUtilProcess process = loc.Process;
				if(process == EnumOlpUtilProcess.RESISTANCE_WELD ||
					process == EnumOlpUtilProcess.SERVO_RESISTANCE_WELD)
				{
					if(loc.SwGunState != EnumOlpUtilSwGunState.CLOSED)
					{
						loc.SwGunState = EnumOlpUtilSwGunState.CLOSED;
					}
				}
				else
				{
					if(loc.SwGunState != EnumOlpUtilSwGunState.CLOSED &&
						loc.SwGunState != EnumOlpUtilSwGunState.OPEN)
					{
						loc.SwGunState = EnumOlpUtilSwGunState.OPEN;
					}
				}

				if(loc.SwGunWait != EnumOlpUtilBool.FALSE)
				{
					loc.SwGunWait = EnumOlpUtilBool.FALSE;
				}
			}

			// Every weld location has its zone cleared, servo or not.
			if(loc.IsWeld)
			{
				CApGalleTorLocation rapidLoc = loc as CApGalleTorLocation;
				if(rapidLoc.Zone != null)
				{
					rapidLoc.Zone = null;
				}
			}

			// In auto-teach mode, a location whose work object is not program-fixed (UfProg false)
			// gets its parent operation's reference frame from the mechanical unit named by UfMec.
			// This happens only when the operation has no teached frame yet.
			if(m_sim.AutoTeach)
			{
				// Process WObjData if available
				CApGalleTorLocation rapidLoc = loc as CApGalleTorLocation;
				CApGalleTorWobjData locWobj = rapidLoc.WobjData;
				if(locWobj != null)
				{
					if(!locWobj.UfProg)
					{
						// User frame is synchronized
						// This can be a conveyor

						// Extract reference frame from Mechanical group
						COlpUtilRoboticOperation parentOp = loc.ParentNonSeamOperation;
						// The frame is assigned only once per operation, so later locations of the
						// same operation keep the first frame found.
						if(parentOp.TeachedReferenceFrame == null)
						{
							TxFrame refFrame = App.Robot.GetMechanicalUnitObjectFrame(locWobj.UfMec);
							if(refFrame != null)
							{
								m_sim.ReportNote("ASSIGNING_DYNAMIC_REFERENCE_FRAME", refFrame.Name,
									parentOp.Name);
								parentOp.TeachedReferenceFrame = refFrame;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Brush 0 closes the paint gun. Any other number opens it, unless the active brush table's
		/// entry for that number has no fluid, in which case the gun is closed instead. In every
		/// case the brush number is then applied to the gun.
		/// </summary>
		internal EnumOlpUtilSimulationStatus SimulateSetBrush(COlpUtilLocation loc,
			COlpUtilPaintGun paintGun, int iBrushNumber)
		{
			// Manual mode comes from the location when there is one, and otherwise from the
			// current operation. It stays false when neither exists.
			bool bIsManual = false;
			if(loc != null)
			{
				bIsManual = loc.IsRtcp;
			}
			else if(m_sim.CurrentSimulatedOperation != null)
			{
				bIsManual = m_sim.CurrentSimulatedOperation.IsRtcp;
			}

			bool bOpenPaintGun = true;
			if(iBrushNumber == 0)
			{
				bOpenPaintGun = false;
			}
			else if(m_currentPaintBrushTable != null)
			{
				// this is clumsy and will take time...
				// the indirect alternative would be to read
				// the value of p_Fluid in robotstudio itself
				// but currently we have no means to do this
				// since the RrsBrushTab is internal to the robot

				CApGalleTorBrushData brushData = m_currentPaintBrushTable.GetBrushDataAt(iBrushNumber - 1);
				// Brush numbers are 1-based and the table is 0-based. Brush 3 reads entry index 2.
				// Without a table set by UseBrushTab, the gun simply opens.
				if(brushData != null && brushData.Fluid == (int)EnumGalleTorFluidType.FLUID_NONE)
				{
					// the gun doesn't really open ...
					bOpenPaintGun = false;
					m_sim.ReportSimulationViewMessage("Simulating SetBrush {0} as Close Paint Gun via Brush Table {1}",
						iBrushNumber, m_currentPaintBrushTable.Name);
				}
			}

			if(bOpenPaintGun)
				OpenPaintGun(paintGun, bIsManual);
			else
				ClosePaintGun(paintGun, bIsManual);

			// The brush is changed after opening or closing, including when brush 0 has just
			// closed the gun.
			ChangePaintBrush(paintGun, iBrushNumber.ToString(), bIsManual);

			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>
		/// Moves relative to the tool by the release distance along negative Z, away from the weld
		/// point. Fusion welds use a fine zone and other processes z30.
		/// </summary>
		internal EnumOlpUtilSimulationStatus SimulateMovePneumGunToApproach(CApGalleTorLocation loc)
		{
			m_sim.ReportDebugNote("Simulate pneumo weld (approach)");

			// For a release distance of 3 the relative move is (0, 0, -3).
			double dApproachDist = GetReleaseDist(loc, EnumGalleTorSimulationWeldPoint.APPROACH);
			TxVector approachDist = new TxVector(0, 0, -dApproachDist);
			HybridDictionary extraAttributes = new HybridDictionary();
			if(loc.Process == EnumOlpUtilProcess.FUSION_WELD)
				extraAttributes.Add("Zone Data", "fine");
			else
				extraAttributes.Add("Zone Data", "z30");


			return base.SimulateMoveRelTool(approachDist, extraAttributes, loc);
		}

		/// <summary>
		/// Same approach move as the pneumatic case. The zone is z10 when the location or the robot
		/// uses the SMEQ variant, and z30 otherwise.
		/// </summary>
		internal EnumOlpUtilSimulationStatus SimulateMoveToServoSpotEqApproach(
			CApGalleTorLocation loc)
		{
			m_sim.ReportDebugNote("Simulate servo weld softeq (approach)");
			HybridDictionary extraAttributes = new HybridDictionary();

			double dApproachDist = GetReleaseDist(loc, EnumGalleTorSimulationWeldPoint.APPROACH);
			TxVector approachDist = new TxVector(0, 0, -dApproachDist);
			if(loc.SMEQ || App.Robot.SpotWareType == EnumGalleTorSpotWareType.SOFTEQ_SMEQ)
				extraAttributes.Add("Zone Data", "z10");
			else
				extraAttributes.Add("Zone Data", "z30");

			return base.SimulateMoveRelTool(approachDist, extraAttributes, loc);
		}

		#region Helpers
		/// <summary>
		/// For older controller versions whose robot reports SOFTEQ, the location's gun data
		/// decides: SOFTEQ when that gun is soft-eq, STANDARD otherwise. Newer controllers, and
		/// locations without soft-eq gun data, use the robot's configured type.
		/// </summary>
		internal EnumGalleTorSpotWareType GetSpotWareSimulationType(CApGalleTorLocation loc)
		{
			// backward compatibility for RW5 programs that doesn't define SpotWareType attribute on robot system
			if(App.Robot.ControllerVersion < EnumGalleTorControllerVersion.RW60 &&
				App.Robot.SpotWareType == EnumGalleTorSpotWareType.SOFTEQ)
			{
				CApGalleTorSoftEqGunData softEqGunData = loc.GunData as CApGalleTorSoftEqGunData;
				if(softEqGunData != null)
				{
					if(softEqGunData.IsSoftEq)
						return EnumGalleTorSpotWareType.SOFTEQ;
					else
						return EnumGalleTorSpotWareType.STANDARD;
				}
			}

			return App.Robot.SpotWareType;
		}

		/// <summary>
		/// Falls back to a release distance of 3 when the location has no soft-eq gun data, and
		/// notes the missing data the first time only.
		/// </summary>
		private double GetReleaseDistFromGunData(CApGalleTorLocation loc)
		{
			double dDepDist = 3;
			CApGalleTorSoftEqGunData gunData = loc.GunData as CApGalleTorSoftEqGunData;
			if(gunData != null)
			{
				dDepDist = gunData.ReleaseDistance;
			}
			else
			{
				if(!m_missingGunDataOnLoc)
				{
					// Report only once
					m_sim.ReportNote("ABB_GUN_DATA_NOT_FOUND", string.Empty);
					m_missingGunDataOnLoc = true;
				}
			}

			return dDepDist;
		}

		#endregion Helpers

		#region Simulation Functions

		/// <summary>
		/// Returns the status of the first handler whose pattern matches, or FAILED when nothing
		/// matches so that Simulate tries the base executor. The order matters wherever patterns
		/// overlap, for example block IF before compact IF, and the single-word call pattern after
		/// every one-word keyword.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateGalleTorCommand(COlpUtilLocation loc,
			COlpUtilRoboticCommand command)
		{
			// A buffered compact-IF start is joined with a space to this line before any pattern
			// is tried, so "IF a > 1 AND" followed by "b < 2 Set do1" is parsed as one IF.
			string sCleanCommand = CleanCommand(command.Text);

			// pending multi-line compact IF instruction
			if(m_sPendingMultiLineIfInstruction != null)
				sCleanCommand = m_sPendingMultiLineIfInstruction + " " + sCleanCommand;

			// Set signal_name
			Match match = C_REGEX_SET.Match(sCleanCommand);
			// Set drives the signal to 1 and Reset drives it to 0. The signal name may be a
			// variable, which ReplaceVariables resolves.
			if(match != null && match.Success)
			{
				string signal = ReplaceVariables(match.Groups[1].Value);
				return SimulateSendSignal(loc, signal, 1, false);
			}

			// Reset signal_name
			match = C_REGEX_RESET.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string signal = ReplaceVariables(match.Groups[1].Value);
				return SimulateSendSignal(loc, signal, 0, false);
			}

			// SetDO \SDelay := dDelay, signal_name, value
			match = C_REGEX_SET_DO_DELAY.Match(sCleanCommand);
			// The delay and value are parsed as literals, and only the signal name goes through
			// variable replacement.
			if(match != null && match.Success)
			{
				double delay = COlpUtilMisc.StringToDouble(match.Groups[1].Value);
				string signal = ReplaceVariables(match.Groups[2].Value);
				int value = COlpUtilMisc.StringToInt(match.Groups[3].Value);

				return SimulateSendSignal(loc, signal, value, delay, false);
			}

			// SetAO
			match = C_REGEX_SET_AO.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sAo = ReplaceVariables(match.Groups[1].Value);
				// NOTE: in ABB they can have AOs with decimals such as 12.34
				double dValue = (double)EvaluateAbbRapidExpression(match.Groups[2].Value);
				// The analog value is evaluated as a decimal and sent as a double, so fractional
				// output values are kept.
				return SimulateSendSignal(loc, sAo, dValue, false);
			}

			// SetDGO
			match = C_REGEX_SET_DGO.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sDgo = ReplaceVariables(match.Groups[1].Value);
				// Casting the evaluated decimal to int truncates toward zero, so a value of 2.7
				// sends 2.
				int iValue = (int)EvaluateAbbRapidExpression(match.Groups[2].Value);
				return SimulateSendSignal(loc, sDgo, iValue, false);
			}

			// PulseDO
			match = C_REGEX_PULSE_DO.Match(sCleanCommand);
			// Group 1 holds the switches before the signal, for example "\High, \PLength:=0.5".
			// Group 2 is the signal name, resolved through ReplaceVariables.
			if(match != null && match.Success)
			{
				string sExtraOptions = match.Groups[1].Value.Trim();
				string sSignalName = ReplaceVariables(match.Groups[2].Value.Trim());
				return SimulateSendPulseDO(loc, sSignalName, sExtraOptions);
			}

			// WaitDI signal_name, value
			match = C_REGEX_WAIT_DI.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string signal = ReplaceVariables(match.Groups[1].Value);
				// The expected value is evaluated and truncated to an integer. The trailing
				// options are passed on unparsed for SimulateWaitDI to read.
				int val = (int)EvaluateAbbRapidExpression(match.Groups[2].Value);
				string sOptions = match.Groups[3].Value.Trim();
				return SimulateWaitDI(loc, signal, val, sOptions);
			}

			// WaitAI
			// WaitGI
			match = C_REGEX_WAIT_AGI.Match(sCleanCommand);
			// Group 2 is empty when no comparison switch was given, and SimulateWaitAGI then
			// compares for equality.
			if(match != null && match.Success)
			{
				string signal = ReplaceVariables(match.Groups[1].Value.Trim());
				string sOper = match.Groups[2].Value.Trim();
				double dValue = (double)EvaluateAbbRapidExpression(match.Groups[3].Value.Trim());
				string sOptions = match.Groups[4].Value.Trim();
				return SimulateWaitAGI(loc, signal, sOper, dValue, sOptions);
			}

			// WaitUntil expr
			match = C_REGEX_WAIT_UNTIL.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sExpression = match.Groups[1].Value.Trim();
				return SimulateWaitUntil(loc, sExpression);
			}

			// WaitTime time
			match = C_REGEX_WAIT_TIME.Match(sCleanCommand);
			// The literal time is handed to SimulateAbbWaitTime, which waits only after the robot
			// has fully arrived.
			if(match != null && match.Success)
			{
				double dTime = COlpUtilMisc.StringToDouble(match.Groups[1].Value);
				return SimulateAbbWaitTime(loc, dTime);
			}

			// ConfL\On
			match = C_REGEX_CONF.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sConf = match.Groups[1].Value.ToUpperInvariant();
				string sVal = match.Groups[2].Value.ToUpperInvariant();
				return SimulateConf(sConf, sVal);
			}

			// Singarea [\Off] | [\Wrist]
			match = C_REGEX_SINGAREA.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sType = match.Groups[1].Value;
				return SimulateSingarea(sType);
			}

			// VelSet speed max
			match = C_REGEX_VELSET.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				// Without RRS, motion-parameter commands are accepted as SUCCESS but change
				// nothing. The same applies to AccSet, WorldAccLim, PathAccLim and
				// MotionProcessModeSet below.
				if(RrsSim != null)
				{
					double speed = COlpUtilMisc.StringToDouble(ReplaceVariables(match.Groups[1].Value));
					double max = COlpUtilMisc.StringToDouble(ReplaceVariables(match.Groups[2].Value));
					RrsSim.MotionParamsHandler.SetVelSet(speed, max);
				}
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			// AccSet acc_override ramp
			match = C_REGEX_ACCSET.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				if(RrsSim != null)
				{
					double acc = COlpUtilMisc.StringToDouble(ReplaceVariables(match.Groups[1].Value));
					double ramp = COlpUtilMisc.StringToDouble(ReplaceVariables(match.Groups[2].Value));
					RrsSim.MotionParamsHandler.SetAccSet(acc, ramp, false);
				}
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			// Detection and parsing are delegated to the WorldAccLim helper, which receives the
			// whole clean line.
			if(CApGalleTorWorldAccLim.IsWorldAccLimInstruction(sCleanCommand))
			{
				if(RrsSim != null)
					RrsSim.MotionParamsHandler.SetWorldAccLim(new CApGalleTorWorldAccLim(sCleanCommand));
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			if(CApGalleTorPathAccLim.IsPathAccLimInstruction(sCleanCommand))
			{
				if(RrsSim != null)
					RrsSim.MotionParamsHandler.SetPathAccLim(new CApGalleTorPathAccLim(sCleanCommand));
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			// MotionProcessModeSet
			match = C_REGEX_MOTION_PROCESS_MODE_SET.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				if(RrsSim != null)
				{
					// The mode name is upper-cased and looked up through the enum's description
					// attributes.
					EnumGalleTorMotionProcessMode motionProcessMode =
						(EnumGalleTorMotionProcessMode)COlpUtilMisc.GetEnumFromDescription(
							typeof(EnumGalleTorMotionProcessMode),
							match.Groups[1].Value.ToUpperInvariant());
					RrsSim.MotionParamsHandler.SetMotionProcessMode(motionProcessMode);
				}
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			match = C_REGEX_GRIPLOAD.Match(sCleanCommand);
			// Grip load changes the load used by the RRS motion parameters. SimulateGripLoad fails
			// when the load data is unknown.
			if(match != null && match.Success)
			{
				string sLoadName = match.Groups[1].Value;
				return SimulateGripLoad(sLoadName);
			}

			// ActUnit mechunit_name
			match = C_REGEX_ACT_UNIT.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sUnitName = match.Groups[1].Value;
				return SimulateActUnit(loc, sUnitName);
			}

			// DeActUnit mechunit_name
			match = C_REGEX_DEACT_UNIT.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sUnitName = match.Groups[1].Value;
				return SimulateDeActUnit(loc, sUnitName);
			}

			// speed_data.field := speed
			match = C_REGEX_SPEED_DATA_FIELD_ASSIGNMENT.Match(sCleanCommand);
			// The field name is lower-cased so the switch in SimulateSpeedDataFieldAssignment can
			// compare it exactly.
			if(match != null && match.Success)
			{
				string sSpeedDataName = match.Groups[1].Value;
				string sField = match.Groups[2].Value.ToLower();
				string sExpression = match.Groups[3].Value.Trim();

				return SimulateSpeedDataFieldAssignment(sSpeedDataName, sField, sExpression);
			}

			// zone_data.field := speed or finep := true/false
			match = C_REGEX_ZONE_DATA_FIELD_ASSIGNMENT.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sZoneDataName = match.Groups[1].Value;
				string sField = match.Groups[2].Value.ToLower();
				string sExpression = match.Groups[3].Value.Trim();

				return SimulateZoneDataFieldAssignment(sZoneDataName, sField, sExpression);
			}

			// TPWrite constant expression ['+' constant expression]
			match = C_REGEX_TPWRITE.Match(sCleanCommand);
			// TPWrite passes only the text after the keyword.
			if(match != null && match.Success)
				return SimulateTPWrite(match.Groups[1].Value.Trim());

			match = C_REGEX_TPERASE.Match(sCleanCommand);
			// Above the tuning-version threshold, TPErase closes the open dialogs. Below it, the
			// command is accepted and does nothing.
			if(match != null && match.Success)
			{
				// all previous UI from the procedure are cancelled
				if((int)COlpUtilConst.TuneVersion > -99957)
					SimulateCloseMessageDialog(C_INT_MESSAGING_CLEAR_ALL);

				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			match = C_REGEX_TPREADNUM.Match(sCleanCommand);
			// The TPRead, UI entry and tune handlers match their own pattern again on the clean
			// line to extract groups.
			if(match != null && match.Success)
			{
				return SimulateTPReadNum(sCleanCommand);
			}

			match = C_REGEX_UINUMENTRY.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateUiNumEntry(sCleanCommand);
			}

			match = C_REGEX_UIALPHAENTRY.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateUiAlphaEntry(sCleanCommand);
			}

			match = C_REGEX_UINUMTUNE.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateUiNumTune(sCleanCommand);
			}

			// case insensitive TPReadFK
			if(sCleanCommand.TrimStart().ToUpper().StartsWith("TPREADFK"))
				return SimulateTPReadFK(sCleanCommand);

			// Plain message boxes without an assigned result. Forms that assign a result, such as
			// "r := UiMessageBox(...)", are caught by the next pattern.
			match = C_REGEX_UIMSGBOX.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateUiMsgBox(sCleanCommand);
			}

			match = C_REGEX_UIMESSAGEBOX.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateUiMessageBox(sCleanCommand);
			}

			match = C_REGEX_UILISTVIEW.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateUiListView(sCleanCommand);
			}

			// quoted string char assignement (begin)
			match = C_REGEX_QUOTED_STRING_CHAR_ASSIGNMENT.Match(sCleanCommand);
			// A single-character string assignment. When its handler returns FAILED, the line goes
			// on to the general assignment patterns instead of failing the command.
			if(match != null && match.Success)
			{
				EnumOlpUtilSimulationStatus simStatus = SimulateQuoteStringAssignment(
					sCleanCommand, match.Groups[1].Value.Trim(), match.Groups[2].Value.Trim(),
					C_STR_ARRAY_SYMBOLS, C_INT_ARRAY_START_INDEX);
				if(simStatus != EnumOlpUtilSimulationStatus.FAILED)
					return simStatus;
			}
			// quoted string char assignement (end)

			match = C_REGEX_VARIABLE_ASSIGNMENT.Match(sCleanCommand);
			// General assignment. The expression is converted to the evaluator's syntax, with "="
			// becoming "==" and signal calls becoming names, before the base assigns it.
			if(match != null && match.Success)
			{
				string sVariable = match.Groups[1].Value;
				string sExpression = match.Groups[2].Value.Trim();

				return SimulateAbbVariableAssignation(sVariable, sExpression);
			}

			match = C_REGEX_CONST_ASSIGNMENT.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sVariable = match.Groups[1].Value;
				string sExpression = match.Groups[2].Value.Trim();

				return SimulateAbbVariableAssignation(sVariable, sExpression);
			}

			match = CApGalleTorIfConditionInfo.C_REGEX_IF.Match(sCleanCommand);
			// A block IF. Reaching it means any buffered compact-IF text has been consumed, so the
			// buffer is cleared before the condition is simulated.
			if(match != null && match.Success)
			{
				string sCondition = match.Groups[1].Value.Trim();
				// simulation of if follows
				m_sPendingMultiLineIfInstruction = null;
				return SimulateAbbIf(sCondition);
			}

			match = CApGalleTorIfConditionInfo.C_REGEX_ELSEIF.Match(sCleanCommand);
			// ELSEIF, ELSE and ENDIF go to the base's condition stack, so each must follow a block
			// IF simulated earlier.
			if(match != null && match.Success)
			{
				string sCondition = match.Groups[1].Value.Trim();
				return SimulateElseIf(ConvertToStandardExpression(sCondition));
			}

			match = CApGalleTorIfConditionInfo.C_REGEX_ELSE.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateElse();
			}

			match = CApGalleTorIfConditionInfo.C_REGEX_ENDIF.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateEndIf();
			}

			match = C_REGEX_COMPACT_IF.Match(sCleanCommand);
			// Splits a compact IF into its condition and its action. When no complete condition
			// can be found, the text is buffered for the next line, or reported as a syntax error
			// if the line was already terminated.
			if(match != null && match.Success)
			{
				// allow multi-line if while last line is not ended with ';'
				bool bIsLineEnded = C_REGEX_RIGHT_OF_SEMI_COLON.IsMatch(command.Text);
				// The condition and action are in group 1. The raw command text, not the cleaned
				// one, decides whether the line ended with a semicolon.
				string sClean = match.Groups[1].Value;
				// A space after each closing parenthesis separates "(a>1)Set" into "(a>1) Set", so
				// the word-by-word loop below can cut between condition and action.
				sClean = sClean.Replace(")", ") ");
				// clean up extra spaces
				sClean = System.Text.RegularExpressions.Regex.Replace(sClean, @"\s+", " ");

				// Starts from the whole text and drops one trailing word per pass until
				// IsWellFormedConditionExpression accepts the rest. For "n > 1 Reset do1", the
				// first candidate is "n > 1 Reset". When a shorter candidate such as "n > 1" is
				// accepted, the action left over is "Reset do1".
				string sLeading = sClean;
				bool bFound = false;
				while(sLeading != string.Empty && !bFound)
				{
					// Removes the last run of non-space characters and trims. The loop ends when a
					// condition is accepted or the text is empty.
					sLeading = Regex.Replace(sLeading, @"\S+$", "").Trim();
					string sLeadingCondition = ConvertToStandardExpression(sLeading);
					// At least one condition
					bFound = IsWellFormedConditionExpression(sLeadingCondition,
						new Regex(@"^\S+$"), new Regex(@"^\S+"));
				}

				// remove condition
				string sAction = sClean.Remove(0, sLeading.Length).Trim();
				// An empty condition, or an action that begins with AND/OR or an operator, means
				// the condition has not ended. The line is buffered only when it has no semicolon,
				// and SUCCESS is returned so the next line can complete it.
				if(sLeading == string.Empty ||
					C_REGEX_START_WITH_CONDITION_OP.IsMatch(sAction) ||
					C_REGEX_START_WITH_ARITHMETIC_OP.IsMatch(sAction))
				{
					if(!bIsLineEnded)
						m_sPendingMultiLineIfInstruction = sCleanCommand;
					else
						// syntax error
						m_sim.ReportError("SIM_FAILED_TO_SIMULATE_SYNTAX_ERROR", sCleanCommand);

					// do nothing with this line
					return EnumOlpUtilSimulationStatus.SUCCESS;
				}

				// simulation of if follows
				m_sPendingMultiLineIfInstruction = null;
				// Clearing the buffer first prevents the joined text from being prefixed again to
				// the next line.
				return SimulateCompactIf(loc, sLeading, sAction);
			}

			match = CApGalleTorForLoopInfo.C_REGEX_FOR.Match(sCleanCommand);
			// Bounds are parsed as integer literals. A bound that does not convert becomes the
			// undefined marker, which SimulateAbbForLoop reports as a syntax error.
			if(match != null && match.Success)
			{
				string loopVar = match.Groups[1].Value.Trim();
				int fromVal = COlpUtilMisc.StringToInt(match.Groups[2].Value.Trim());
				int toVal = COlpUtilMisc.StringToInt(match.Groups[3].Value.Trim());

				return SimulateAbbForLoop(loopVar, fromVal, toVal);
			}

			match = CApGalleTorForLoopInfo.C_REGEX_FOR_STEP.Match(sCleanCommand);
			// The stepped FOR form carries a fourth group for the step, which gets the same
			// undefined check.
			if(match != null && match.Success)
			{
				string loopVar = match.Groups[1].Value.Trim();
				int fromVal = COlpUtilMisc.StringToInt(match.Groups[2].Value.Trim());
				int toVal = COlpUtilMisc.StringToInt(match.Groups[3].Value.Trim());
				int stepVal = COlpUtilMisc.StringToInt(match.Groups[4].Value.Trim());

				return SimulateAbbForLoop(loopVar, fromVal, toVal, stepVal);
			}

			match = CApGalleTorForLoopInfo.C_REGEX_ENDFOR.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateEndForLoop();
			}

			match = CApGalleTorWhileLoopInfo.C_REGEX_WHILE.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sCondition = match.Groups[1].Value.Trim();

				return SimulateAbbWhileLoop(sCondition);
			}

			match = CApGalleTorWhileLoopInfo.C_REGEX_ENDWHILE.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateEndWhileLoop();
			}

			match = CApGalleTorSwitchConditionInfo.C_REGEX_SWITCH.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sExpression = match.Groups[1].Value.Trim();
				return SimulateAbbSwitch(sExpression);
			}

			match = CApGalleTorSwitchConditionInfo.C_REGEX_CASE.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				// CASE values are split on commas, so "CASE 1, 2, 3:" gives three values that are
				// compared against the TEST expression.
				string[] values = match.Groups[1].Value.Trim().Split(',');
				return SimulateSwitchCase(values);
			}

			match = CApGalleTorSwitchConditionInfo.C_REGEX_DEFAULT.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateSwitchDefault();
			}

			match = CApGalleTorSwitchConditionInfo.C_REGEX_ENDSWITCH.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateEndSwitch();
			}

			match = C_REGEX_RETURN_EXPRESSION.Match(sCleanCommand);
			// The returned expression is converted before evaluation. The block delimiters let the
			// base unwind the open FOR/IF/TEST/WHILE blocks of the procedure.
			if(match != null && match.Success)
			{
				string sReturnExpression = match.Groups[1].Value.Trim();
				sReturnExpression = ConvertToStandardExpression(sReturnExpression);
				return SimulateReturn(sReturnExpression, C_REGEX_STARTBLOCK, C_REGEX_ENDBLOCK);
			}

			match = C_REGEX_RETURN.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateReturn(C_REGEX_STARTBLOCK, C_REGEX_ENDBLOCK);
			}

			// WaitWobj wobjParam\RelDist:dRelDist;
			match = CGalleTorConst.C_REGEX_WAIT_WOBJ.Match(sCleanCommand);
			// WaitWobj takes a work-object name and an optional relative distance, which is 0 when
			// the option is absent.
			if(match != null && match.Success)
			{
				string sWobjName = match.Groups[1].Value;
				string sOptions = match.Groups[2].Value;
				double dRelDist = 0;
				// optional parameter
				Match relMatch = CGalleTorConst.C_REGEX_REL_DIST.Match(sOptions);
				if(relMatch != null && relMatch.Success)
				{
					dRelDist = COlpUtilMisc.StringToDouble(relMatch.Groups[1].Value);
				}

				return SimulateWaitWobj(loc, sWobjName, dRelDist);
			}

			// Brush-table selection, brush changes, EXIT and STOP are deferred with their clean
			// text, and run by SimulateAbbCommandAtLocation once the location is reached.
			if(CGalleTorConst.C_REGEX_USEBRUSHTAB.IsMatch(sCleanCommand) ||
			   CGalleTorConst.C_REGEX_SET_BRUSH_CMD.IsMatch(sCleanCommand) ||
			   C_REGEX_EXIT.IsMatch(sCleanCommand) ||
			   C_REGEX_STOP.IsMatch(sCleanCommand))
			{
				ArrayList actionParams = new ArrayList();
				actionParams.Add(sCleanCommand);
				return m_sim.PerformActionAtLocation(loc, SimulateAbbCommandAtLocation, actionParams);
			}

			match = C_REGEX_GOTO.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sLabel = match.Groups[1].Value.Trim();
				// Builds a pattern for the label as it appears at the start of a line, "name:",
				// case-insensitive. The base searches forward from the current line for it.
				Regex labelRegex = new Regex(@"^\s*" + sLabel + @"\s*:", RegexOptions.IgnoreCase);
				return SimulateGoto(sLabel, labelRegex,
					C_REGEX_STARTBLOCK, C_REGEX_ENDBLOCK,
					EnumOlpUtilSimDirection.FORWARD);
			}

			// Synthetic step pushed by the pneumatic and servo weld sequences. It waits the
			// location's total weld time, and does nothing when that time is 0 or less.
			if(sCleanCommand == C_STR_WAIT_WELDING_TIME_STEP)
			{
				if(loc.SwTotalWeldTime > 0)
				{
					return SimulateWaitTime(loc, loc.SwTotalWeldTime, EnumOlpUtilWaitTimeType.WELDING_TIME,
						false, null, null);
				}
				else
				{
					return EnumOlpUtilSimulationStatus.SUCCESS;
				}
			}

			match = C_REGEX_MOVE_SERVO_GUN_TO_SOFT_EQ_RETRACT_STEP.Match(sCleanCommand);
			// Synthetic servo retract step. Group 1 carries the departure servo value formatted by
			// SimulateMoveToServoSpotEqWeld.
			if(match != null && match.Success)
			{
				double dRetractValue = COlpUtilMisc.StringToDouble(match.Groups[1].Value);
				return SimulateMoveToServoSpotEqRetract(loc as CApGalleTorLocation, dRetractValue);
			}

			// Synthetic step of the pneumatic weld. It drives the active pneumatic gun to its
			// CLOSE pose, and returns SUCCESS without motion when there is no such gun or pose.
			if(sCleanCommand == C_STR_DRIVE_PNEUM_GUN_TO_CLOSE_POSITION)
			{
				COlpUtilPneumaticGun gun = GetActiveGun(loc) as COlpUtilPneumaticGun;
				if(gun != null)
				{
					TxPose closePose = gun.GetPose(EnumOlpUtilSwGunState.CLOSE);
					if(closePose != null)
					{
						return SimulateDriveDevice(gun.TxObject as ITxDevice, closePose,
							true, null, null);
					}
				}

				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			match = C_REGEX_MOVE_PNEUM_GUN_TO_RETRACT_STEP.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				return SimulateMovePneumGunToRetract(loc as CApGalleTorLocation);
			}

			// A bare or late-bound call with no arguments. This pattern must stay after every
			// one-word keyword test above.
			match = C_REGEX_CALL.Match(sCleanCommand);
			if(match == null || !match.Success)
				match = C_REGEX_CALL_BY_VAR.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sProcName = match.Groups[1].Value;
				return SimulateCall(sProcName, true);
			}

			// Data declarations matched here are skipped as SUCCESS rather than treated as calls
			// with arguments.
			if(CApGalleTorData.C_REGEX_DECLARATION_RANGE.IsMatch(sCleanCommand))
				return EnumOlpUtilSimulationStatus.SUCCESS;

			match = C_REGEX_CALL_WITH_PARAMS.Match(sCleanCommand);
			if(match == null || !match.Success)
				match = C_REGEX_CALL_BY_VAR_WITH_PARAMS.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sProcName = match.Groups[1].Value;
				// The separator and rest are joined and then stripped of outer parentheses.
				// "Fn(1,2)" gives "(" + "1,2)" and then "1,2". "MyProc \Fast, a" gives "\Fast, a".
				string sCallArgs = match.Groups[2].Value.Trim() + match.Groups[3].Value.Trim();
				sCallArgs = sCallArgs.TrimStart('(');
				sCallArgs = sCallArgs.TrimEnd(')');
				sCallArgs = sCallArgs.Trim();
				IOlpUtilRobotModuleProcedureAdditionalCallInfo callInfo;
				// Optional and switch arguments travel in callInfo. Positional arguments come back
				// as the array.
				string[] aCallParams = ExtractFunctionCallParameters(sCallArgs, out callInfo);
				return SimulateCall(sProcName, aCallParams, true, callInfo);
			}

			// FAILED tells Simulate to hand the command to the base executor.
			return EnumOlpUtilSimulationStatus.FAILED;
		}

		/// <summary>
		/// Returns null when there is no \Header option. Callers then substitute the instruction
		/// name.
		/// </summary>
		private string GetHeaderFromMessagingParamList(string sParams)
		{
			Match match = C_REGEX_MESSAGING_HEADER.Match(sParams);
			if(match != null && match.Success)
			{
				return match.Groups[1].Value;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Defaults to "btnOK" when no \Buttons option is present, so callers always get a button
		/// type.
		/// </summary>
		private string GetButtonsTypeFromMessagingParamList(string sParams)
		{
			Match match = C_REGEX_MESSAGING_BUTTONS.Match(sParams);
			if(match != null && match.Success)
			{
				return match.Groups[1].Value;
			}
			else
			{
				return "btnOK";
			}
		}

		/// <summary>
		/// A quoted \Message wins. Otherwise \MsgArray is used, either as a literal bracketed list
		/// or as the name of a string array, whose definition has its brackets turned into quotes
		/// before it is split. Returns null when neither is found or the array is unknown.
		/// </summary>
		private string GetMessageFromMessagingParamList(string sParams)
		{
			string sMessage = null;
			Match match = C_REGEX_MESSAGING_MESSAGE.Match(sParams);
			if(match != null && match.Success)
			{
				sMessage = match.Groups[1].Value;
			}
			else
			{
				match = C_REGEX_MESSAGING_MSGARRAY.Match(sParams);
				if(match != null && match.Success)
				{
					if(match.Groups[1].Value.Trim().StartsWith("["))
					{
						// MsgArray list
						sMessage = CreateMessageFromListOfStrings(match.Groups[1].Value.Trim());
					}
					else
					{
						// MsgArray stringName
						CApGalleTorStringDataArray stringData =
							App.Robot.GetStringDataArrayByName(match.Groups[1].Value);
						if(stringData == null)
						{
							m_sim.ReportError("MSGARRAY_NOT_FOUND", match.Groups[1].Value);
							return null;
						}
						else
						{
							sMessage = CreateMessageFromListOfStrings(
								stringData.DataDefinition.Replace('[', '"').Replace(']', '"'));
						}
					}
				}
			}

			return sMessage;
		}

		/// <summary>
		/// Joins the list items with newlines. The items ["a", "b"] become "a\nb". An empty or
		/// unparseable list reports MSGARRAY_INVALID and returns null.
		/// </summary>
		private string CreateMessageFromListOfStrings(string listOfStrings)
		{
			string sMessage = null;
			StringCollection listItems = new StringCollection();
			listItems = CApGalleTorData.ExplodeToParams(listOfStrings);
			if(listItems == null || listItems.Count < 1)
			{
				m_sim.ReportError("MSGARRAY_INVALID");
				return null;
			}

			foreach(string message in listItems)
			{
				// Each item is followed by a newline, and the final one is removed below, which
				// relies on at least one item having passed the count check.
				sMessage = sMessage + message + "\n";
			}

			// remove last carriage return
			sMessage = sMessage.Remove(sMessage.Length - 1, 1);
			return sMessage;
		}

		/// <summary>
		/// The min, max, init and max-time readers share one rule: they return C_DBL_ABB_UNDEFINED
		/// when the option is absent and the parsed number otherwise.
		/// </summary>
		private double GetMinValueFromMessagingParamList(string sParams)
		{
			double dValue = CGalleTorConst.C_DBL_ABB_UNDEFINED;

			Match match = C_REGEX_MESSAGING_MINVALUE.Match(sParams);
			if(match != null && match.Success)
			{
				dValue = COlpUtilMisc.StringToDouble(match.Groups[1].Value);
			}

			return dValue;
		}

		private double GetMaxValueFromMessagingParamList(string sParams)
		{
			double dValue = CGalleTorConst.C_DBL_ABB_UNDEFINED;

			Match match = C_REGEX_MESSAGING_MAXVALUE.Match(sParams);
			if(match != null && match.Success)
			{
				dValue = COlpUtilMisc.StringToDouble(match.Groups[1].Value);
			}

			return dValue;
		}

		private double GetInitValueFromMessagingParamList(string sParams)
		{
			double dValue = CGalleTorConst.C_DBL_ABB_UNDEFINED;

			Match match = C_REGEX_MESSAGING_INITVALUE.Match(sParams);
			if(match != null && match.Success)
			{
				dValue = COlpUtilMisc.StringToDouble(match.Groups[1].Value);
			}

			return dValue;
		}

		/// <summary>
		/// Returns null both when \InitString is absent and when its value is empty.
		/// </summary>
		private string GetInitStringFromMessagingParamList(string sParams)
		{
			Match match = C_REGEX_MESSAGING_INITSTRING.Match(sParams);
			if(match != null && match.Success)
			{
				if(match.Groups[1].Value.Length > 0)
				{
					return match.Groups[1].Value;
				}
			}

			return null;
		}

		/// <summary>
		/// Reads group 2, the number that follows the quoted message, as the UiNumTune initial
		/// value.
		/// </summary>
		private double GetInitValueFromMessagingParamListForUiNumTune(string sParams)
		{
			double dValue = CGalleTorConst.C_DBL_ABB_UNDEFINED;

			Match match = C_REGEX_MESSAGING_INITVALUE_FOR_UINUMTUNE.Match(sParams);
			if(match != null && match.Success)
			{
				dValue = COlpUtilMisc.StringToDouble(match.Groups[2].Value);
			}

			return dValue;
		}

		private bool GetAsIntegerFromMessagingParamList(string sParams)
		{
			Match match = C_REGEX_MESSAGING_ASINTEGER.Match(sParams);
			if(match != null && match.Success)
			{
				return true;
			}

			return false;
		}

		private double GetMaxTimeFromMessagingParamList(string sParams)
		{
			double dValue = CGalleTorConst.C_DBL_ABB_UNDEFINED;

			Match match = C_REGEX_MESSAGING_MAXTIME.Match(sParams);
			if(match != null && match.Success)
			{
				dValue = COlpUtilMisc.StringToDouble(match.Groups[1].Value);
			}

			return dValue;
		}

		private string GetBreakFlagFromMessagingParamList(string sParams)
		{
			Match match = C_REGEX_MESSAGING_BREAKFLAG.Match(sParams);
			if(match != null && match.Success)
			{
				return match.Groups[1].Value;
			}

			return null;
		}

		private string GetResultVarFromMessagingParamList(string sParams)
		{
			Match match = C_REGEX_MESSAGING_RESULT.Match(sParams);
			if(match != null && match.Success)
			{
				return match.Groups[1].Value;
			}

			return null;
		}

		/// <summary>
		/// Adds one observer for \DIBreak and one for \DOBreak when present. Each is marked
		/// non-blocking when the matching passive switch appears, and the watched state is always
		/// true. Returns whether the list, which may already hold entries, is non-empty.
		/// </summary>
		private bool GetSignalFlagsFromMessagingParamList(string sParams,
			ref List<tOlpUtilSignalAndValue> signalObserverList)
		{
			Match match = null;
			string sSignalName = null;
			bool bSignalState = true;
			bool bIsBlockingSignal = true;

			match = C_REGEX_MESSAGING_DIBREAK.Match(sParams);
			if(match != null && match.Success)
			{
				sSignalName = match.Groups[1].Value;
				Match matchNeg = C_REGEX_MESSAGING_DIPASSIVE.Match(sParams);
				if(matchNeg != null && matchNeg.Success)
				{
					// not blocking
					bIsBlockingSignal = false;
				}

				tOlpUtilSignalAndValue signalData =
					new tOlpUtilSignalAndValue(sSignalName, bSignalState, bIsBlockingSignal);

				signalObserverList.Add(signalData);
			}

			match = C_REGEX_MESSAGING_DOBREAK.Match(sParams);
			if(match != null && match.Success)
			{
				sSignalName = match.Groups[1].Value;
				// Reset to true so a \DIPassive switch does not make the \DOBreak observer
				// non-blocking.
				bIsBlockingSignal = true;
				Match matchNeg = C_REGEX_MESSAGING_DOPASSIVE.Match(sParams);
				if(matchNeg != null && matchNeg.Success)
				{
					// not blocking
					bIsBlockingSignal = false;
				}

				tOlpUtilSignalAndValue signalData =
					new tOlpUtilSignalAndValue(sSignalName, bSignalState, bIsBlockingSignal);

				signalObserverList.Add(signalData);
			}

			return signalObserverList.Count > 0;
		}

		/// <summary>
		/// The last comma-separated word names a list-item array on the robot. Its item names
		/// replace the caller's collection. Returns false, with an error for an empty or unknown
		/// array, when no items are available.
		/// </summary>
		private bool GetListItemsFromMessagingParamList(string sParams, ref StringCollection listItems)
		{
			listItems.Clear();

			Match regMatch = C_REGEX_MESSAGING_LIST_VAR.Match(sParams);
			if(regMatch == null || !regMatch.Success)
			{
				return false;
			}

			CApGalleTorListitemDataArray stringCollection =
				App.Robot.GetListitemDataArrayByName(regMatch.Groups[1].Value);
			if(stringCollection == null || stringCollection.Count < 1)
			{
				m_sim.ReportError("ABB_SIM_MSG_HAS_NO_LIST_ITEMS", "\"For\"");
				return false;
			}

			listItems = stringCollection.ItemNames;
			return true;
		}

		private bool CommandShouldBeIgnored(COlpUtilRoboticCommand command)
		{
			if(CGalleTorConst.C_REGEX_ABB_COMMENT.IsMatch(command.Text))
				return true;

			return false;
		}

		/// <summary>
		/// Reads \PLength (default C_DBL_DEFAULT_PULSE_DO_DURATION) and \High. With \High, the
		/// high-level overload is used, and otherwise the plain pulse overload.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateSendPulseDO(COlpUtilLocation loc, string signal, string sFlags)
		{
			bool pulseValue = false; // "LOW" as default

			double pulseDuration = C_DBL_DEFAULT_PULSE_DO_DURATION;
			Match matchPulse = C_REGEX_PLENGTH.Match(sFlags);
			if(matchPulse != null && matchPulse.Success)
			{
				pulseDuration = (double)EvaluateAbbRapidExpression(matchPulse.Groups[1].Value);
			}

			if(C_REGEX_HIGH.IsMatch(sFlags))
				pulseValue = true;

			if(pulseValue)
				return SimulateSendPulseSignal(loc, signal, true, pulseDuration, false, false);
			else
				return SimulateSendPulseSignal(loc, signal, pulseDuration, false);
		}

		/// <summary>
		/// Reads \MaxTime and \TimeFlag from the trailing options. A negative max time selects the
		/// wait without timeout. Otherwise the timed wait receives the time and the flag variable
		/// name, which is null when absent.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateWaitDI(COlpUtilLocation loc, string signal, int val, string sOptions)
		{
			double dMaxTime = CGalleTorConst.C_DBL_ABB_UNDEFINED;

			Match matchMaxTime = C_REGEX_MAX_TIME.Match(sOptions);
			if(matchMaxTime != null && matchMaxTime.Success)
			{
				dMaxTime = COlpUtilMisc.StringToDouble(matchMaxTime.Groups[1].Value);
			}

			string sTimeFlag = null;
			Match matchTimeFlag = C_REGEX_TIME_FLAG.Match(sOptions);
			if(matchTimeFlag != null && matchTimeFlag.Success)
			{
				sTimeFlag = matchTimeFlag.Groups[1].Value;
			}

			if(dMaxTime < 0)
			{
				return SimulateWaitSignal(loc, signal, val);
			}

			// else
			return SimulateWaitSignal(loc, signal, val, dMaxTime, sTimeFlag);
		}

		/// <summary>
		/// Builds a comparison text for the generic signal wait from the optional switch. "WaitGI
		/// gi1, \GT, 3" becomes "gi1 &gt; 3", and no switch gives "gi1 == 3".
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateWaitAGI(COlpUtilLocation loc, string signal,
			string sAbbOperator, double val, string sOptions)
		{
			double dMaxTime = CGalleTorConst.C_DBL_ABB_UNDEFINED;

			Match matchMaxTime = C_REGEX_MAX_TIME.Match(sOptions);
			if(matchMaxTime != null && matchMaxTime.Success)
			{
				dMaxTime = COlpUtilMisc.StringToDouble(matchMaxTime.Groups[1].Value);
			}

			string sOlpOperator = "==";
			switch(sAbbOperator.ToUpper())
			{
				case "NOTEQ":
				sOlpOperator = "<>";
				break;
				case "GT":
				sOlpOperator = ">";
				break;
				case "LT":
				sOlpOperator = "<";
				break;
			}

			string sWaitSignalExpression = string.Format("{0} {1} {2}", signal, sOlpOperator, COlpUtilMisc.DoubleToString(val));

			if(dMaxTime < 0)
			{
				return SimulateWaitSignals(loc, sWaitSignalExpression);
			}

			// else
			return SimulateWaitSignals(loc, sWaitSignalExpression, dMaxTime, null);
		}

		/// <summary>
		/// Strips \InPos, \MaxTime and \TimeFlag out of the text, so only the condition is left for
		/// conversion. "WaitUntil \InPos, di1 = 1 \MaxTime:=2" leaves "di1 = 1", which becomes "di1
		/// == 1" with a max time of 2.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateWaitUntil(COlpUtilLocation loc, string sFullExpression)
		{
			sFullExpression = C_REGEX_INPOS.Replace(sFullExpression, "").TrimStart(',', ' ');

			double dMaxTime = CGalleTorConst.C_DBL_ABB_UNDEFINED;

			Match matchMaxTime = C_REGEX_MAX_TIME.Match(sFullExpression);
			if(matchMaxTime != null && matchMaxTime.Success)
			{
				dMaxTime = COlpUtilMisc.StringToDouble(matchMaxTime.Groups[1].Value);
				sFullExpression = C_REGEX_MAX_TIME.Replace(sFullExpression, "");
			}

			string sTimeFlag = null;
			Match matchTimeFlag = C_REGEX_TIME_FLAG.Match(sFullExpression);
			if(matchTimeFlag != null && matchTimeFlag.Success)
			{
				sTimeFlag = matchTimeFlag.Groups[1].Value;
				sFullExpression = C_REGEX_TIME_FLAG.Replace(sFullExpression, "");
			}

			// replace & with && etc.
			sFullExpression = ConvertToStandardExpression(sFullExpression);

			if(dMaxTime < 0)
			{
				return SimulateWaitSignals(loc, sFullExpression);
			}

			// else
			return SimulateWaitSignals(loc, sFullExpression, dMaxTime, sTimeFlag);
		}

		/// <summary>
		/// Translates ConfJ/ConfL with On/Off into a configuration-control setting. Other values
		/// leave onOff UNDEFINED, and nothing is sent.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateConf(string confStr, string valStr)
		{
			string sConfName = "ConfJ";
			if(confStr.ToUpperInvariant() == "L")
				sConfName = "ConfL";

			EnumOlpUtilOnOff onOff = EnumOlpUtilOnOff.UNDEFINED;
			switch(valStr.ToUpperInvariant())
			{
				case "ON":
				onOff = EnumOlpUtilOnOff.ON;
				break;
				case "OFF":
				onOff = EnumOlpUtilOnOff.OFF;
				break;
			}

			if(onOff != EnumOlpUtilOnOff.UNDEFINED && RrsSim != null)
			{
				RrsSim.MotionParamsHandler.SetConfigControl(sConfName, onOff);
			}

			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>
		/// Off selects uninterpolated orientation and Wrist selects the SHOULDER_2 interpolation
		/// mode. The result is passed to the RRS motion parameters when RRS is active.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateSingarea(string type)
		{
			EnumOlpUtilRrsOrientationInterpolationMode singMode =
				EnumOlpUtilRrsOrientationInterpolationMode.UNDEFINED;
			switch(type.ToUpperInvariant())
			{
				case "OFF":
				// RRS -> uninterpolated orientation
				singMode = EnumOlpUtilRrsOrientationInterpolationMode.UNINTERPOLATED;
				break;
				case "WRIST":
				// if it is 7 axis, then wrist
				singMode = EnumOlpUtilRrsOrientationInterpolationMode.SHOULDER_2;
				break;
			}

			if(RrsSim != null)
			{
				RrsSim.MotionParamsHandler.SetSingarea(singMode);
			}

			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>
		/// Returns one joint-and-external-axis-index entry per axis of the mechanical unit. Returns
		/// null when the unit, its axes or any device joint is missing, and also for a unit with no
		/// axes.
		/// </summary>
		private ArrayList GetMechUnitDeviceJointsWithExtAxis(string unitName)
		{
			// NOTE: iterate through mechanical unit axis to get all joints and add them to list
			ArrayList joints = new ArrayList();
			CApGalleTorMechanicalUnit mechUnit = App.Robot.MechanicalUnitHandler.GetMechanicalUnitByName(unitName);
			if(mechUnit == null || mechUnit.MechUnitAxis == null)
				return null;
			foreach(CApGalleTorMechanicalUnit.tApGalleTorMechUnitAxis mechUnitAxis in
				mechUnit.MechUnitAxis)
			{
				TxJoint jnt = App.Robot.MechanicalUnitHandler.GetMechanicalUnitDeviceJoint(unitName,
					mechUnitAxis.LogicalAxisNumber);
				if(jnt == null)
				{
					m_sim.ReportError("Device joint not found for mechanical unit {0} axis {1}", unitName,
						mechUnitAxis.LogicalAxisNumber);
					return null;
				}

				int extAxisIdx = App.Robot.MechanicalUnitHandler.
					GetExternalIndexByLogicalAxisNumberToBeMounted(mechUnitAxis.LogicalAxisNumber);

				tOlpUtilJointIdAndExtAxisIndex jointAndExtAxisIndex =
					new tOlpUtilJointIdAndExtAxisIndex(jnt, extAxisIdx);

				joints.Add(jointAndExtAxisIndex);
			}

			if(joints.Count == 0)
			{
				return null;
			}

			return joints;
		}

		/// <summary>
		/// Without RRS the command is accepted and ignored. Otherwise the named load becomes the
		/// current grip load and is applied through SetLoad.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateGripLoad(string loadName)
		{
			if(RrsSim == null)
				return EnumOlpUtilSimulationStatus.SUCCESS;

			CApGalleTorLoadData loadData = App.Robot.GetLoadDataByName(loadName);

			if(loadData == null)
			{
				m_sim.ReportError("LOADDATA_NOT_FOUND", loadName);
				return EnumOlpUtilSimulationStatus.FAILED;
			}

			RrsSim.MotionParamsHandler.CurrGripLoadData = loadData;
			RrsSim.MotionParamsHandler.SetLoad();

			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		private EnumOlpUtilSimulationStatus SimulateAbbVariableAssignation(string var, string expression)
		{
			expression = ConvertToStandardExpression(expression);
			return base.SimulateVariableAssignation(var, expression);
		}

		/// <summary>
		/// Assigns one field of a named speed data. Unknown data, an undefined result and a zero
		/// v_tcp are all reported or skipped with SUCCESS, so a bad assignment never stops the
		/// simulation.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateSpeedDataFieldAssignment(string sSpeedDataName,
			string sField, string sExpression)
		{
			CApGalleTorSpeedData spDataObj = App.Robot.GetSpeedDataByName(sSpeedDataName);
			if(spDataObj == null)
			{
				m_sim.ReportError("S4_SPEEDDATA_NOT_FOUND", sSpeedDataName);
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			decimal dValue = EvaluateAbbRapidExpression(sExpression);

			if(dValue == CGalleTorConst.C_DEC_ABB_UNDEFINED_VALUE)
			{
				// skip assignment
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			// skip assignment if null speed would be assigned to v_tcp
			if(dValue == decimal.Zero && sField == "v_tcp")
			{
				m_sim.ReportWarning("ABB_NULL_SPEED_DATA_VTCP_ASSIGNMENT_SKIPPED", sSpeedDataName, sExpression);
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			switch(sField)
			{
				case "v_tcp":
				spDataObj.VTcp = (double)dValue;
				break;
				case "v_ori":
				spDataObj.VOri = (double)dValue;
				break;
				case "v_leax":
				spDataObj.VLinExt = (double)dValue;
				break;
				case "v_reax":
				spDataObj.VRotExt = (double)dValue;
				break;
			}

			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>
		/// Assigns one field of a named zone data. finep is converted from the evaluated number to
		/// a boolean, and the other fields are stored as doubles.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateZoneDataFieldAssignment(string sZoneDataName,
			string sField, string sExpression)
		{
			CApGalleTorZoneData zoneDataObj = App.Robot.GetZoneDataByName(sZoneDataName);
			if(zoneDataObj == null)
			{
				m_sim.ReportError("S4_ZONEDATA_NOT_FOUND", sZoneDataName);
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			decimal dValue = EvaluateAbbRapidExpression(sExpression);

			switch(sField)
			{
				case "finep":
				zoneDataObj.FinePoint = COlpUtilMisc.DecimalToBool(dValue);
				break;
				case "pzone_tcp":
				zoneDataObj.PathZoneTcp = (double)dValue;
				break;
				case "pzone_ori":
				zoneDataObj.PathZoneOri = (double)dValue;
				break;
				case "pzone_eax":
				zoneDataObj.PathZoneExt = (double)dValue;
				break;
				case "zone_ori":
				zoneDataObj.ZoneOri = (double)dValue;
				break;
				case "zone_leax":
				zoneDataObj.ZoneLinExt = (double)dValue;
				break;
				case "zone_reax":
				zoneDataObj.ZoneRotExt = (double)dValue;
				break;
			}

			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>
		/// Rewrites a controller expression for the base evaluator: ValToStr and signal-read calls
		/// are removed, a single "=" becomes "==", and logical words are upper-cased. TRUE/EIN and
		/// FALSE/AUS become TRUE and FALSE. "DInput(di1)=1 and ok=TRUE" becomes "di1 == 1 AND ok ==
		/// TRUE".
		/// </summary>
		private string ConvertToStandardExpression(string abbRapidExpression)
		{
			string sExpression = abbRapidExpression;
			sExpression = C_REGEX_VAL_TO_STR.Replace(sExpression, "$1");
			sExpression = C_REGEX_GET_INPUT_OUTPUT_SIGNAL_VALUE_CALL.Replace(sExpression, "$1");
			sExpression = C_REGEX_ABB_IS_EQUAL_TO.Replace(sExpression, "$1 == $2");
			sExpression = System.Text.RegularExpressions.Regex.Replace(sExpression, @"\bOR\b", "OR",
				RegexOptions.IgnoreCase);
			sExpression = System.Text.RegularExpressions.Regex.Replace(sExpression, @"\bAND\b", "AND",
				RegexOptions.IgnoreCase);
			sExpression = System.Text.RegularExpressions.Regex.Replace(sExpression, @"\b(?:TRUE|EIN)\b", "TRUE",
				RegexOptions.IgnoreCase);
			sExpression = System.Text.RegularExpressions.Regex.Replace(sExpression, @"\b(?:FALSE|AUS)\b", "FALSE",
				RegexOptions.IgnoreCase);
			return sExpression;
		}

		/// <summary>
		/// Creates a fresh condition record for each IF and passes the converted condition to the
		/// base, which tracks ELSEIF/ELSE/ENDIF.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateAbbIf(string strCondition)
		{
			CApGalleTorIfConditionInfo ifConditionInfo = new CApGalleTorIfConditionInfo(m_sim);
			return base.SimulateIf(ifConditionInfo, ConvertToStandardExpression(strCondition));
		}

		/// <summary>
		/// A null loop variable or an undefined bound is reported as a syntax error but returns
		/// SUCCESS, so the simulation carries on.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateAbbForLoop(string loopVar, int fromVal, int toVal)
		{
			if(loopVar == null || fromVal == CGalleTorConst.C_INT_ABB_UNDEFINED || toVal == CGalleTorConst.C_INT_ABB_UNDEFINED)
			{
				m_sim.ReportError("SIM_FAILED_TO_SIMULATE_SYNTAX_ERROR", "\"For\"");
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			CApGalleTorForLoopInfo forLoopInfo = new CApGalleTorForLoopInfo(m_sim, loopVar, fromVal, toVal);
			return SimulateForLoop(forLoopInfo);
		}

		/// <summary>
		/// Splits the arguments on "+" and builds one message. A part with \Num, \Bool, \Pos,
		/// \Orient or \Dnum adds its text and the resolved variable. A quoted part is copied up to
		/// its closing quote. Any other part is resolved as a variable or expression. The whole
		/// message is then resolved once more.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateTPWrite(string commandParamsStr)
		{
			string [] parameters = commandParamsStr.Split('+');
			string strMessage = "";
			// Group 1 is the text before the option, group 2 the option name and group 3 the
			// variable. `"Count: "\Num:=n` adds "Count: " and the value of n.
			Regex r_TPwrite = new Regex(@"^(.*?),?\s*\\(Num|Bool|Pos|Orient|Dnum)\s*:=\s*(\w+)", RegexOptions.IgnoreCase);
			foreach(string param in parameters)
			{
				string curParam = param.Trim();
				Match matches = r_TPwrite.Match(curParam);
				if(matches!= null && matches.Success)
				{
					strMessage += matches.Groups[1].Value.Trim(new Char[] {'"'});
					// the variable's content will be retrieved by ReplaceVariables
					string variable = ReplaceVariables(ConvertToStandardExpression(matches.Groups[3].Value.Trim().Trim(new Char[] {'"'})));
					strMessage += variable.Trim().Trim(new Char[] {'"'}) + " ";
				}
				else if(curParam.StartsWith("\""))
				{
					// Copies characters from index 1 until the next quote or the end. For `"abc"`
					// it copies a, b and c and stops before the closing quote.
					int i = 1;

					while(true)
					{
						strMessage += curParam[i++].ToString();
						if(i >= curParam.Length-1)
							break;
						if(curParam[i]=='\"')
							break;
					}

				}
				else
				{
					string sNonStringCstValue = ReplaceVariables(ConvertToStandardExpression(param.Trim().Trim('\u0022')));
					strMessage += sNonStringCstValue.Trim().Trim(new Char[] {'"'})  + " ";
				}
			}

			// replace all variables
			string displayMessage = ReplaceVariables(ConvertToStandardExpression(strMessage));
			string sViewMsg = @"Simulate TPWrite: """ + displayMessage + "\"";
			m_sim.ReportSimulationViewMessage(sViewMsg);

			// Above the tuning-version threshold a notification dialog is opened. Otherwise the
			// text is reported as a simulation note.
			if((int)COlpUtilConst.TuneVersion > -99957)
				SimulateCreateMessageDialog(EnumOlpUtilMsgType.NOTIFICATION, "Notification", displayMessage, "OK", "Module",
					-1, CGalleTorConst.C_DBL_ABB_UNDEFINED, null, null);
			else
				return SimulateNote(displayMessage);

			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>
		/// Splits the command on commas, respecting brackets and quotes. The first field, with the
		/// keyword removed, names the result variable, and the second is the prompt. Every later
		/// field becomes a button text, empty for "stEmpty", and also a numbered list item for the
		/// older list-based prompt.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateTPReadFK(string commandText)
		{
			//Parameters:
			//...TPReadFK reg1, stInput, stEmpty, stEmpty, stEmpty, stEmpty, <SMA Result>, "Which block has the cover?", stEmpty, "Block1", "Block2", "Block3", "Block4", "Block5";

			StringCollection allParams = COlpUtilMisc.LineToStringCollection(commandText, ',', '[', ']', '\"');

			//First field:  Returns status value when terminated with a programmed operator function key.

			string returnStatusVal = COlpUtilMisc.PopStringCollection(ref allParams);
			Regex comR1 = new Regex(@"^TPReadFK\b", RegexOptions.IgnoreCase);
			returnStatusVal = comR1.Replace(returnStatusVal, "").Trim();

			//Second Field: Message string. The message may contain 0 - 40 characters.

			string msgToOperator = COlpUtilMisc.PopStringCollection(ref allParams).Trim('"');

			//Third Field till eight: Blank
			//Nineth field: String reply sent back to the program when terminating with the ENTER key.

			StringCollection validStrings = new StringCollection();
			List<COlpUtilIntAndString> listItems = new List<COlpUtilIntAndString>();
			int itemNumber = 1;

			foreach(string nextParam in allParams)
			{
				string strWithoutQuote = GetStringTillQuote(nextParam.Trim().Trim(new Char[] { '"' }));

				if(!strWithoutQuote.Equals("stEmpty") && strWithoutQuote.Length > 0)
				{
					validStrings.Add(strWithoutQuote);
				}
				else
				{
					validStrings.Add("");
				}

				COlpUtilIntAndString itemToList = new COlpUtilIntAndString(string.Format("{0} - {1}", itemNumber, strWithoutQuote));

				if(itemToList != null && itemToList.StrText != null && itemToList.StrText != "stEmpty")
				{
					listItems.Add(itemToList);
				}

				itemNumber++;
			}

			string sViewMsg = @"Simulate TPReadFK: """ + commandText + "\"";
			m_sim.ReportSimulationViewMessage(sViewMsg);

			if((int)COlpUtilConst.TuneVersion > -99957)
			{
				double dMaxTime = GetMaxTimeFromMessagingParamList(commandText);
				List<tOlpUtilSignalAndValue> signalObserverList = new List<tOlpUtilSignalAndValue>();
				GetSignalFlagsFromMessagingParamList(commandText, ref signalObserverList);
				string sBreakFlag = GetBreakFlagFromMessagingParamList(commandText);
				SimulateCreateBlockingSelectionDialog("TPReadFK", msgToOperator, validStrings, "", 0, dMaxTime,
					signalObserverList, sBreakFlag, returnStatusVal);
				// FAILED_BLOCKING holds the simulation until the operator answers the selection
				// dialog.
				return EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
			}
			else
			{
				return SimulateGetEnumValueFromUser("TPreadFK", msgToOperator, listItems, returnStatusVal);
			}
		}

		/// <summary>
		/// Opens a value dialog that stores the reply in the target variable. Above the version
		/// threshold it reads \MaxTime, break signals and \BreakFlag from the trailing options and
		/// blocks. Below it, it asks through the older decimal prompt.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateTPReadNum(string commandText)
		{
			Match match = C_REGEX_TPREADNUM.Match(commandText);
			if(match != null && match.Success)
			{
				string sVariableName = match.Groups[2].Value.Trim();
				string sMessage = match.Groups[3].Value.Trim().Trim(new Char[] {'"'});
				string sBreakFlag = null;
				bool bIsInteger = false;

				string sViewMsg = @"Simulate TPReadNum: """ + commandText + "\"";
				m_sim.ReportSimulationViewMessage(sViewMsg);

				if((int)COlpUtilConst.TuneVersion > -99956)
				{
					double maxTime = CGalleTorConst.C_DBL_ABB_UNDEFINED;
					List<tOlpUtilSignalAndValue> signalObserverList = new List<tOlpUtilSignalAndValue>();
					if(match.Groups.Count > 3)
					{
						string sParams = match.Groups[4].Value.Trim();

						maxTime = GetMaxTimeFromMessagingParamList(sParams);

						GetSignalFlagsFromMessagingParamList(commandText, ref signalObserverList);

						sBreakFlag = GetBreakFlagFromMessagingParamList(sParams);
					}

					SimulateCreateGetValueDialog("TPreadNum", sMessage, "", 0,
						CGalleTorConst.C_DBL_ABB_UNDEFINED, CGalleTorConst.C_DBL_ABB_UNDEFINED,
						CGalleTorConst.C_DBL_ABB_UNDEFINED, bIsInteger, maxTime,
						signalObserverList, sBreakFlag, sVariableName);

					return EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
				}
				else
				{
					return SimulateGetDecimalValueFromUser("TPreadNum", sMessage, sVariableName);
				}
			}

			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>
		/// Parses the target variable and arguments, then opens a blocking value dialog with
		/// header, message, min, max, initial value, timeout, break signals, break flag and the
		/// \AsInteger switch. Absent numeric options are passed as the undefined marker.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateUiNumEntry(string commandText)
		{
			Match match = C_REGEX_UINUMENTRY.Match(commandText);
			if(match == null || !match.Success)
			{
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			string sVariableName = match.Groups[1].Value.Trim();
			string sParams = match.Groups[3].Value.Trim();

			IOlpUtilRobotModuleProcedureAdditionalCallInfo callInfo;
			string [] listParams = ExtractFunctionCallParameters(sParams, out callInfo);

			string sMessage = GetMessageFromMessagingParamList(sParams);

			string sViewMsg = @"Simulate UiNumEntry: """ + commandText + "\"";
			m_sim.ReportSimulationViewMessage(sViewMsg);

			if((int)COlpUtilConst.TuneVersion > -99956)
			{
				string sHeader = GetHeaderFromMessagingParamList(sParams);
				if(sHeader == null)
					sHeader = "UiNumEntry";

				double minValue = GetMinValueFromMessagingParamList(sParams);
				double maxValue = GetMaxValueFromMessagingParamList(sParams);
				double initValue = GetInitValueFromMessagingParamList(sParams);

				double maxTime = GetMaxTimeFromMessagingParamList(sParams);

				List<tOlpUtilSignalAndValue> signalObserverList = new List<tOlpUtilSignalAndValue>();
				GetSignalFlagsFromMessagingParamList(sParams,
					ref signalObserverList);

				string sBreakFlag = GetBreakFlagFromMessagingParamList(sParams);
				bool bAsInteger = GetAsIntegerFromMessagingParamList(sParams);  // "\AsInteger" switch
				SimulateCreateGetValueDialog(sHeader, sMessage, "", 0,
					minValue, maxValue, initValue,
					bAsInteger, maxTime, signalObserverList, sBreakFlag, sVariableName);

				return EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
			}
			else
			{
				return SimulateGetDecimalValueFromUser("UiNumEntry", sMessage, sVariableName);
			}
		}

		/// <summary>
		/// Opens a blocking string dialog with optional header, initial string, timeout and break
		/// options. Below its version threshold it returns SUCCESS and assigns nothing.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateUiAlphaEntry(string commandText)
		{
			Match match = C_REGEX_UIALPHAENTRY.Match(commandText);
			if(match == null || !match.Success)
			{
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			string sVariableName = match.Groups[1].Value.Trim();
			string sParams = match.Groups[2].Value.Trim();

			string sMessage = GetMessageFromMessagingParamList(sParams);

			string sViewMsg = @"Simulate UiAlphaEntry: """ + commandText + "\"";
			m_sim.ReportSimulationViewMessage(sViewMsg);

			if((int)COlpUtilConst.TuneVersion > -99955)
			{
				string sHeader = GetHeaderFromMessagingParamList(sParams);
				if(sHeader == null)
					sHeader = "UiAlphaEntry";

				string sInitString = GetInitStringFromMessagingParamList(sParams);

				double maxTime = GetMaxTimeFromMessagingParamList(sParams);

				List<tOlpUtilSignalAndValue> signalObserverList = new List<tOlpUtilSignalAndValue>();
				GetSignalFlagsFromMessagingParamList(sParams,
					ref signalObserverList);

				string sBreakFlag = GetBreakFlagFromMessagingParamList(sParams);
				SimulateCreateGetStringDialog(sHeader, sMessage, "", 0,
					sInitString, maxTime, signalObserverList, sBreakFlag, sVariableName);

				return EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
			}

			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>
		/// Like UiNumEntry, but the initial value comes from the number that follows the message,
		/// and the integer-only flag is always false.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateUiNumTune(string commandText)
		{
			Match match = C_REGEX_UINUMTUNE.Match(commandText);
			if(match == null || !match.Success)
			{
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			string sVariableName = match.Groups[1].Value.Trim();
			string sParams = match.Groups[3].Value.Trim();

			string sMessage = GetMessageFromMessagingParamList(sParams);

			string sViewMsg = @"Simulate UiNumTune: """ + commandText + "\"";
			m_sim.ReportSimulationViewMessage(sViewMsg);

			if((int)COlpUtilConst.TuneVersion > -99956)
			{
				string sHeader = GetHeaderFromMessagingParamList(sParams);
				if(sHeader == null)
					sHeader = "UiNumTune";

				double minValue = GetMinValueFromMessagingParamList(sParams);
				double maxValue = GetMaxValueFromMessagingParamList(sParams);
				double initValue = GetInitValueFromMessagingParamListForUiNumTune(sParams);

				double maxTime = GetMaxTimeFromMessagingParamList(sParams);

				List<tOlpUtilSignalAndValue> signalObserverList = new List<tOlpUtilSignalAndValue>();
				GetSignalFlagsFromMessagingParamList(sParams,
					ref signalObserverList);

				string sBreakFlag = GetBreakFlagFromMessagingParamList(sParams);
				SimulateCreateGetValueDialog(sHeader, sMessage, "", 0,
					minValue, maxValue, initValue,
					false, maxTime, signalObserverList, sBreakFlag, sVariableName);

				return EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
			}
			else
			{
				return SimulateGetDecimalValueFromUser("UiNumTune", sMessage, sVariableName);
			}
		}

		/// <summary>
		/// Builds the message from the leading quoted text, appends \MsgLine2 to \MsgLine5 on new
		/// lines, and reads the result, timeout and break options. BtnNone opens a non-blocking
		/// state message. Any other button type opens a blocking selection and queues the
		/// conversion of the reply.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateUiMsgBox(string commandText)
		{
			string sMessageHeader = null;
			string sParams = commandText;
			Regex r_uiMsgWithHeader = new
		Regex(@"^UIMSGBOX\s+\\Header\s*:=""(.+?)""\s*,\s*""(.+?)""(.*)", RegexOptions.IgnoreCase);

			Regex r_uiMsg = new
		Regex(@"^UIMSGBOX\s+""(.+?)""(.*)", RegexOptions.IgnoreCase);

			Match match = r_uiMsgWithHeader.Match(commandText);
			if(match != null && match.Success)
			{
				sMessageHeader = match.Groups[1].Value.Trim().Trim(new Char[] {'"'});
				sMessageHeader = match.Groups[2].Value.Trim();
				sParams = match.Groups[3].Value.Trim();
			}
			else
			{
				match = r_uiMsg.Match(commandText);
				if(match != null && match.Success)
				{
					sMessageHeader = match.Groups[1].Value.Trim();
					sParams = match.Groups[2].Value.Trim();
				}
			}

			Regex r2 = new Regex(@".*\\MsgLine2\s*:=\s*""(.+?)"".*", RegexOptions.IgnoreCase);
			Match match2 = r2.Match(sParams);
			if(match2 != null && match2.Success)
			{
				// Each extra message line found is appended after a newline, in the order 2, 3, 4,
				// 5.
				sMessageHeader = sMessageHeader + "\n" + match2.Groups[1].Value;
			}

			Regex r3 = new Regex(@".*\\MsgLine3\s*:=\s*""(.+?)"".*", RegexOptions.IgnoreCase);
			Match match3 = r3.Match(sParams);
			if(match3 != null && match3.Success)
			{
				sMessageHeader = sMessageHeader + "\n" + match3.Groups[1].Value;
			}

			Regex r4 = new Regex(@".*\\MsgLine4\s*:=\s*""(.+?)"".*", RegexOptions.IgnoreCase);
			Match match4 = r4.Match(sParams);
			if(match4 != null && match4.Success)
			{
				sMessageHeader = sMessageHeader + "\n" + match4.Groups[1].Value;
			}

			Regex r5 = new Regex(@".*\\MsgLine5\s*:=\s*""(.+?)"".*", RegexOptions.IgnoreCase);
			Match match5 = r5.Match(sParams);
			if(match5 != null && match5.Success)
			{
				sMessageHeader = sMessageHeader + "\n" + match5.Groups[1].Value;
			}

			string sResultVar = GetResultVarFromMessagingParamList(sParams);

			double maxTime = GetMaxTimeFromMessagingParamList(sParams);

			List<tOlpUtilSignalAndValue> signalObserverList = new List<tOlpUtilSignalAndValue>();
			GetSignalFlagsFromMessagingParamList(commandText,
				ref signalObserverList);

			string sBreakFlag = GetBreakFlagFromMessagingParamList(sParams);

			string sViewMsg = @"Simulate UiMsgBox: """ + commandText + "\"";
			m_sim.ReportSimulationViewMessage(sViewMsg);

			StringCollection buttonOptionsStr = new StringCollection();

			string buttonTypeStr = GetButtonsTypeFromMessagingParamList(sParams);

			// always synchronous
			if(buttonTypeStr.ToUpper().Equals("BTNNONE") == true)
			{
				SimulateCreateMessageDialog(EnumOlpUtilMsgType.STATE, "State", sMessageHeader,
					null, "Module", -1, maxTime, signalObserverList, sBreakFlag);
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			SetButtonKeys(buttonTypeStr.ToUpper(), ref buttonOptionsStr);

			SimulateCreateBlockingSelectionDialog("UiMsgBox", sMessageHeader, buttonOptionsStr, "", 0, maxTime,
				signalObserverList, sBreakFlag, sResultVar);

			// Commands that convert the reply are pushed right after the dialog is created, so
			// they run with the value the dialog stores.
			ConvertButtonReplyToABBResponse(buttonTypeStr.ToUpper(), sResultVar);

			return EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
		}

		/// <summary>
		/// Fills the dialog buttons for a known upper-cased button type. An unknown type adds
		/// nothing, and callers then pass an empty button list.
		/// </summary>
		private void SetButtonKeys(string sButtoneType_UC, ref StringCollection keyNames)
		{
			if(sButtoneType_UC.Equals("BTNOK") == true)
			{
				keyNames.Add("OK");
				return;
			}

			if(sButtoneType_UC.Equals("BTNABRTRTRYIGN") == true)
			{
				keyNames.Add("Abort");
				keyNames.Add("Retry");
				keyNames.Add("Ignore");
				return;
			}

			if(sButtoneType_UC.Equals("BTNOKCANCEL") == true)
			{
				keyNames.Add("OK");
				keyNames.Add("Cancel");
				return;
			}

			if(sButtoneType_UC.Equals("BTNRETRYCANCEL") == true)
			{
				keyNames.Add("Retry");
				keyNames.Add("Cancel");
				return;
			}

			if(sButtoneType_UC.Equals("BTNYESNO") == true)
			{
				keyNames.Add("Yes");
				keyNames.Add("No");
				return;
			}

			if(sButtoneType_UC.Equals("BTNYESNOCANCEL") == true)
			{
				keyNames.Add("Yes");
				keyNames.Add("No");
				keyNames.Add("Cancel");
				return;
			}
		}

		/// <summary>
		/// Pushes an IF block that turns the 1-based index of the chosen button into the answer
		/// code in the same variable. For BTNYESNOCANCEL, 1 becomes 6 (Yes), 2 becomes 7 (No) and
		/// anything else 5 (Cancel). BTNOKCANCEL turns 1 into 1 and the rest into 5. BTNOK has no
		/// conversion.
		/// </summary>
		private void ConvertButtonReplyToABBResponse(string sButtoneType_UC, string sResultVarName)
		{
			if(sButtoneType_UC.Equals("BTNABRTRTRYIGN") == true)
			{
				StringCollection abortRetryIgnoreCommands = new StringCollection();
				abortRetryIgnoreCommands.Add("# IF " + sResultVarName + " == 2 THEN ");//Abort
				abortRetryIgnoreCommands.Add("# SetVariable " + sResultVarName + " 3");
				abortRetryIgnoreCommands.Add("# ELSIF " + sResultVarName + " == 1 THEN ");//Retry
				abortRetryIgnoreCommands.Add("# SetVariable " + sResultVarName + " 2");
				abortRetryIgnoreCommands.Add("# ELSE ");//Ignore
				abortRetryIgnoreCommands.Add("# SetVariable " + sResultVarName + " 4");
				abortRetryIgnoreCommands.Add("# ENDIF");

				m_sim.PushCommandsTraverser(abortRetryIgnoreCommands, false);
				return;
			}

			if(sButtoneType_UC.Equals("BTNOKCANCEL") == true)
			{
				StringCollection okCancelCommands = new StringCollection();
				okCancelCommands.Add("# IF " + sResultVarName + " == 1 THEN ");//OK
				okCancelCommands.Add("# SetVariable " + sResultVarName + " 1");
				okCancelCommands.Add("# ELSE ");//Cancel
				okCancelCommands.Add("# SetVariable " + sResultVarName + " 5");
				okCancelCommands.Add("# ENDIF");

				m_sim.PushCommandsTraverser(okCancelCommands, false);
				return;
			}

			if(sButtoneType_UC.Equals("BTNRETRYCANCEL") == true)
			{
				StringCollection retryOrCancelCommands = new StringCollection();

				retryOrCancelCommands.Add("# IF " + sResultVarName + " == 1 THEN ");//Retry
				retryOrCancelCommands.Add("# SetVariable " + sResultVarName + " 3");
				retryOrCancelCommands.Add("# ELSE ");
				retryOrCancelCommands.Add("# SetVariable " + sResultVarName + " 5");//Cancel
				retryOrCancelCommands.Add("# ENDIF");

				m_sim.PushCommandsTraverser(retryOrCancelCommands, false);
				return;
			}

			if(sButtoneType_UC.Equals("BTNYESNO") == true)
			{
				StringCollection yesOrNoCommands = new StringCollection();

				yesOrNoCommands.Add("# IF " + sResultVarName + " == 1 THEN ");//YES
				yesOrNoCommands.Add("# SetVariable " + sResultVarName + " 6");
				yesOrNoCommands.Add("# ELSE ");
				yesOrNoCommands.Add("# SetVariable " + sResultVarName + " 7");//NO
				yesOrNoCommands.Add("# ENDIF");

				m_sim.PushCommandsTraverser(yesOrNoCommands, false);
				return;
			}

			if(sButtoneType_UC.Equals("BTNYESNOCANCEL") == true)
			{
				StringCollection yesNoOrCancelCommands = new StringCollection();

				yesNoOrCancelCommands.Add("# IF " + sResultVarName + " == 1 THEN ");//YES
				yesNoOrCancelCommands.Add("# SetVariable " + sResultVarName + " 6");
				yesNoOrCancelCommands.Add("# ELSIF " + sResultVarName + " == 2 THEN ");
				yesNoOrCancelCommands.Add("# SetVariable " + sResultVarName + " 7");//No
				yesNoOrCancelCommands.Add("# ELSE ");
				yesNoOrCancelCommands.Add("# SetVariable " + sResultVarName + " 5");//cancel
				yesNoOrCancelCommands.Add("# ENDIF");

				m_sim.PushCommandsTraverser(yesNoOrCancelCommands, false);
				return;
			}
		}

		/// <summary>
		/// Works like UiMsgBox for the form that assigns a result. BtnNone opens an OK notification
		/// and returns SUCCESS. Other button types block on a selection and queue the reply
		/// conversion into the assigned variable.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateUiMessageBox(string commandText)
		{
			Match match = C_REGEX_UIMESSAGEBOX.Match(commandText);
			if(match == null || !match.Success)
			{
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			string sVariableName = match.Groups[1].Value.Trim();
			string sParams = match.Groups[2].Value.Trim();

			string sViewMsg = @"Simulate UiMessageBox: """ + commandText + "\"";
			m_sim.ReportSimulationViewMessage(sViewMsg);

			string sMessageHeader = GetMessageFromMessagingParamList(sParams);
			GetHeaderFromMessagingParamList(sParams);

			StringCollection buttonOptionsStr = new StringCollection();

			string buttonTypeStr = GetButtonsTypeFromMessagingParamList(sParams);

			if(buttonTypeStr.ToUpper().Equals("BTNNONE") == true)
			{
				SimulateCreateMessageDialog(EnumOlpUtilMsgType.NOTIFICATION, "Notification", sMessageHeader, "OK", "Module",
					-1, CGalleTorConst.C_DBL_ABB_UNDEFINED, null, null);
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			double maxTime = GetMaxTimeFromMessagingParamList(sParams);

			List<tOlpUtilSignalAndValue> signalObserverList = new List<tOlpUtilSignalAndValue>();
			GetSignalFlagsFromMessagingParamList(commandText,
				ref signalObserverList);

			string sBreakFlag = GetBreakFlagFromMessagingParamList(sParams);

			SetButtonKeys(buttonTypeStr.ToUpper(), ref buttonOptionsStr);

			SimulateCreateBlockingSelectionDialog("UiMessageBox", sMessageHeader, buttonOptionsStr, "", 0, maxTime,
				signalObserverList, sBreakFlag, sVariableName);

			ConvertButtonReplyToABBResponse(buttonTypeStr.ToUpper(), sVariableName);

			return EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
		}

		/// <summary>
		/// Shows the list-item array as a blocking selection. With BtnOKCancel, "Cancel" is added
		/// as the last item. When a \Result variable is given, a pushed IF sets it to ANSWER_CANCEL
		/// (5) when the chosen index equals the item count, and to ANSWER_OK (1) otherwise. With
		/// three items plus Cancel, choosing 4 gives 5.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateUiListView(string commandText)
		{
			Match match = C_REGEX_UILISTVIEW.Match(commandText);
			if(match == null || !match.Success)
			{
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			string sVariableName = match.Groups[1].Value.Trim();
			string sParams = match.Groups[2].Value.Trim();

			string sViewMsg = @"Simulate UiListView: """ + commandText + "\"";
			m_sim.ReportSimulationViewMessage(sViewMsg);

			// As with TPReadFk
			// UiListView returns the index, but the data defines
			// an OK answer

			string sHeader = GetHeaderFromMessagingParamList(sParams);
			if(sHeader == null)
				sHeader = "UiListView";

			StringCollection listItems = new StringCollection();
			if(!GetListItemsFromMessagingParamList(sParams, ref listItems))
			{
				m_sim.ReportError("ABB_SIM_MSG_HAS_NO_LIST_ITEMS","\"For\"");
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			string buttonTypeStr = GetButtonsTypeFromMessagingParamList(sParams);
			if(buttonTypeStr.ToUpper().Equals("BTNOKCANCEL") == true)
			{
				listItems.Add("Cancel");
			}

			double maxTime = GetMaxTimeFromMessagingParamList(sParams);

			List<tOlpUtilSignalAndValue> signalObserverList = new List<tOlpUtilSignalAndValue>();
			GetSignalFlagsFromMessagingParamList(commandText,
				ref signalObserverList);

			string sBreakFlag = GetBreakFlagFromMessagingParamList(sParams);

			SimulateCreateBlockingSelectionDialog("UiListView", sHeader, listItems, "", 0, maxTime,
				signalObserverList, sBreakFlag, sVariableName);

			// handling btnOkCancel + optional variable
			// we cannot simulate variable now, so we push the 'IF result = ok THEN, ELSE...'
			// using the value it will have in the next iteration
			string sResultVar = GetResultVarFromMessagingParamList(sParams);
			if(sResultVar != null && buttonTypeStr.ToUpper().Equals("BTNOKCANCEL") == true)
			{
				StringCollection listViewCommands = new StringCollection();
				listViewCommands.Add("# IF " + sVariableName + " == " + listItems.Count.ToString() + " THEN ");
				listViewCommands.Add("# SetVariable " + sResultVar + " " +
					((int)EnumGalleTorMessagingAnswerValue.ANSWER_CANCEL).ToString());
				listViewCommands.Add("# ELSE");
				listViewCommands.Add("# SetVariable " + sResultVar + " " +
					((int)EnumGalleTorMessagingAnswerValue.ANSWER_OK).ToString());
				listViewCommands.Add("# ENDIF");

				m_sim.PushCommandsTraverser(listViewCommands, false);
			}

			return EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
		}

		/// <summary>
		/// Same checks as the unstepped FOR, with the step also required to be defined.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateAbbForLoop(string loopVar, int fromVal, int toVal, int stepVal)
		{
			if(loopVar == null || fromVal == CGalleTorConst.C_INT_ABB_UNDEFINED ||
				toVal == CGalleTorConst.C_INT_ABB_UNDEFINED || stepVal == CGalleTorConst.C_INT_ABB_UNDEFINED)
			{
				m_sim.ReportError("SIM_FAILED_TO_SIMULATE_SYNTAX_ERROR", "\"For\"");
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			CApGalleTorForLoopInfo forLoopInfo = new CApGalleTorForLoopInfo(m_sim, loopVar, fromVal, toVal, stepVal);
			return SimulateForLoop(forLoopInfo);
		}

		/// <summary>
		/// The condition is converted once, when the loop record is created, and the base
		/// re-evaluates it on each iteration.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateAbbWhileLoop(string strCondition)
		{
			CApGalleTorWhileLoopInfo whileLoopInfo = new CApGalleTorWhileLoopInfo(m_sim,
				ConvertToStandardExpression(strCondition));
			return base.SimulateWhileLoop(whileLoopInfo);
		}

		private EnumOlpUtilSimulationStatus SimulateAbbSwitch(string sExpression)
		{
			sExpression = ConvertToStandardExpression(sExpression);
			CApGalleTorSwitchConditionInfo switchConditionInfo = new CApGalleTorSwitchConditionInfo(m_sim, sExpression);
			return base.SimulateSwitch(switchConditionInfo);
		}

		/// <summary>
		/// Runs after the unit-update delay. It refreshes the robot's external-axis information,
		/// then remaps RRS external axes and resets the robot's initial position.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateActDeActUnitStep2(ArrayList actionParams)
		{
			App.Robot.RefreshExternalAxesInfo();
			if(RrsSim != null)
			{
				RrsSim.MotionParamsHandler.SetRrsExternalAxesMapping();
				RrsSim.SetRobotInitialPosition();
			}
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>
		/// Defers the work-object wait until full arrival, with the name and relative distance as
		/// parameters.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateWaitWobj(COlpUtilLocation loc, string sWobjName, double dRelDist)
		{
			ArrayList actionParams = new ArrayList();
			actionParams.Add(sWobjName);
			actionParams.Add(dRelDist);
			return m_sim.PerformActionAfterFullArrival(loc, SimulateWaitWobjStep2, actionParams);
		}

		private EnumOlpUtilSimulationStatus SimulateWaitWobjStep2(COlpUtilLocation loc, ArrayList actionParams)
		{
			// The location is inserted first, so step 3 receives exactly [location, name,
			// distance].
			actionParams.Insert(0, loc);
			// This delay ensures the positions have already been updated in the sim manager
			if(m_sim.EngineServices.CurrentSimulationTime < 0.1)
			{
				return SimulateWaitTime(loc, 0.1,
					false, SimulateWaitWobjStep3, actionParams);
			}

			return SimulateWaitWobjStep3(actionParams);
		}

		/// <summary>
		/// Projects the work object's user-frame offset from the mechanical unit base onto the
		/// conveyor direction and subtracts it from the requested distance. A non-tracking location
		/// waits for the conveyor to move by that delta. A tracking location waits delta / speed
		/// instead. Errors are reported and return SUCCESS.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateWaitWobjStep3(ArrayList actionParams)
		{
			if(actionParams.Count != 3)
			{
				m_sim.ReportInternalError("SimulateWaitWobjStep3 - wrong parameters number");
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			COlpUtilLocation loc = actionParams[0] as COlpUtilLocation;
			string sWobjName = actionParams[1] as string;
			double dRelDist = COlpUtilMisc.ObjectToDouble(actionParams[2]);

			if(sWobjName == null || dRelDist == CGalleTorConst.C_DBL_ABB_UNDEFINED)
			{
				m_sim.ReportInternalError("SimulateWaitWobjStep3 - wrong parameter types");
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			CApGalleTorWobjData wobjData = App.Robot.GetWobjDataByName(sWobjName);
			if(wobjData == null)
			{
				m_sim.ReportError("ABB_SIM_WAIT_WOBJ_SIMULATION_FAILED_WOBJDATA_NOT_FOUND", sWobjName);
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			// A program-fixed work object does not move with a conveyor, so there is nothing to
			// wait for.
			if(wobjData.UfProg)
			{
				m_sim.ReportError("ABB_SIM_WAIT_WOBJ_SIMULATION_FAILED_FIXED_WOBJDATA", sWobjName);
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			// Get conveyor (hmm slightly diferente behaviour between CNX and OLP engine
			// but in both cases we get the conveyor that the previous command was move to
			// synchronized so we can use this conveyor if the program doesn't have multiple conveyors)
			COlpUtilConveyor conveyor = null;
			// With RRS, the conveyor is the device of the work object's mechanical unit. Without
			// RRS, the robot's first conveyor is used.
			if(RrsSim != null)
			{
				// Robstudio supports multiple external devs
				// we can use internal engines api
				if(App.Robot.MechanicalUnitHandler != null)
				{
					CApGalleTorMechanicalUnit mechUnit =
						App.Robot.MechanicalUnitHandler.GetMechanicalUnitByName(wobjData.UfMec);
					if(mechUnit != null)
					{
						conveyor = mechUnit.DeviceOrConveyor as COlpUtilConveyor;
					}
				}
			}
			else
			{
				// Normal engine
				if(App.Robot.Conveyors != null)
					conveyor = App.Robot.Conveyors[0];
			}

			if(conveyor == null)
			{
				m_sim.ReportError("ABB_SIM_WAIT_WOBJ_SIMULATION_FAILED_CONVEYOR_NOT_FOUND", sWobjName);
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			// Calcul relative displacement
			TxFrame uf = App.Robot.GetCreateUserFrame(wobjData);
			TxFrame mechUnitBaseFrame = App.Robot.GetMechanicalUnitBaseFrame(wobjData.UfMec);
			TxVector ufRelativePositionOnConveyorBase = uf.AbsoluteLocation.Translation -
				mechUnitBaseFrame.AbsoluteLocation.Translation;

			TxVector dir = conveyor.Direction;
			if(dir == null)
			{
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			// Conveyor is usually defining direction of AL1->AX1 of the mechunit
			double ufDistToStart = ufRelativePositionOnConveyorBase * dir;
			double dDeltaDist = dRelDist - ufDistToStart;

			CApGalleTorLocation rapidLoc = loc as CApGalleTorLocation;

			// RRS supports tracking so simulate by moving
			// IF this location is a tracking location
			// (i.e. a MoveJ ... \WObj\TLocal ... or something similar)
            if (rapidLoc == null || rapidLoc.TrackingConveyor == null)
			{
				// Not tracking external axis
				// just move to position
				if(m_sim.RegisterToConveyorReachedValueNotification(conveyor,
					conveyor.CurrentPosition + dDeltaDist) != CGalleTorConst.C_INT_ABB_UNDEFINED)
				{
					// Waiting for conveyor movement
					return EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
				}

				// else error?!
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			// calculate synchronized time
			double speed = m_sim.GetCurrentConveyorSpeed(conveyor);
			// A speed below 0.01 in absolute value is treated as a stopped conveyor.
			if(Math.Abs(speed) < 0.01)
			{
				m_sim.ReportError("ABB_SIM_WAIT_WOBJ_SIMULATION_FAILED_NULL_CONVEYOR_SPEED", sWobjName);
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			// When the delta and the speed have opposite signs, or the delta is zero, the position
			// has already been passed and no wait is needed.
			if(dDeltaDist * speed <= 0)
			{
				// no time needed (the pos is in the past)
				m_sim.ReportNote("ABB_SIM_WAIT_WOBJ_ALREADY_REACHED", sWobjName);
				return EnumOlpUtilSimulationStatus.SUCCESS;

			}

			// For a delta of 200 at speed 100 the wait is 2, handed to SimulateAbbWaitTime.
			double waitTimeOfRefFrame = Math.Abs(dDeltaDist / speed);

			// now calculate a waiting time to the conveyor
			// end we might get the "speed assumption" since the command is
			// in the past we cannot say that conevyor is still accelerating
			return SimulateAbbWaitTime(loc, waitTimeOfRefFrame);
		}

		/// <summary>
		/// Variables are replaced before syntax conversion and arithmetic evaluation, so "n*2" with
		/// n = 3 evaluates to 6.
		/// </summary>
		private decimal EvaluateAbbRapidExpression(string sExpression)
		{
			sExpression = ReplaceVariables(sExpression);
			sExpression = ConvertToStandardExpression(sExpression);

			return EvaluateArithmeticExpression(sExpression);
		}

		/// <summary>
		/// Defers the wait until full arrival. An exception while scheduling is reported as an
		/// internal error and the command returns SUCCESS.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateAbbWaitTime(COlpUtilLocation loc, double dTime)
		{
			try
			{
				ArrayList actionParams = new ArrayList();
				actionParams.Add(dTime);
				return m_sim.PerformActionAfterFullArrival(loc, SimulateAbbWaitTimeStep2, actionParams);

			}
			catch
			{
				m_sim.ReportInternalError("SimulateAbbWaitTime failed");
			}

			// else error?!
			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>
		/// For a tracking location, the robot moves to the location so that the motion takes dTime,
		/// and blocks until the target is reached. Otherwise it blocks on a floating time
		/// notification of dTime.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateAbbWaitTimeStep2(COlpUtilLocation loc, ArrayList actionParams)
		{
			if(actionParams.Count != 1)
			{
				m_sim.ReportInternalError("SimulateAbbWaitTimeStep2 - wrong parameter number");
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			double dTime = COlpUtilMisc.ObjectToDouble(actionParams[0]);
			if(dTime == CGalleTorConst.C_DBL_ABB_UNDEFINED)
			{
				m_sim.ReportInternalError("SimulateAbbWaitTimeStep2 - wrong parameter type");
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			m_sim.DisplayMessage("SIM_WAIT_TIME", COlpUtilMisc.DoubleToString(dTime));

			CApGalleTorLocation rapidLoc = loc as CApGalleTorLocation;
            if (rapidLoc != null && rapidLoc.TrackingConveyor != null)
			{

				// RRS supports tracking so simulate by moving
				// IF this location is a tracking location
				// (i.e. a MoveJ ... \WObj\TLocal ... or something similar)

				if(RrsSim != null)
				{
					// On RW30/RW32, times above 0.5 are shortened by 0.5, and on RW40 times above
					// 0.25 by 0.25. A wait of 2.0 on RW32 becomes a 1.5 motion time.
					switch(RrsSim.RcsVersion)
					{
						case EnumGalleTorControllerVersion.RW30:
						case EnumGalleTorControllerVersion.RW32:
						if(dTime > 0.5)
							dTime -= 0.5;
						break;
						case EnumGalleTorControllerVersion.RW40:
						if(dTime > 0.25)
							dTime -= 0.25;
						break;
					}

					// in the case it was a MoveJ;
					// this way it will complete at this time
					m_sim.ReportDebugNote("Set RrsMotionTime {0}s on {1}", dTime, loc.Name);
					RrsSim.MotionParamsHandler.SetMotionTime(dTime);
					RrsSim.SetNextTarget(loc);
					RrsSim.RrsEngineServices.StartMotion();
				}
				else
				{
					// Without RRS, a joint motion with a floating motion time is started through
					// the motion engine, carrying over the configuration and external axes when
					// the location has them.
					TxRoboticLocationOperationMotionParameters mopMotionParams =
						new TxRoboticLocationOperationMotionParameters();
					m_sim.ReportDebugNote("Set MopMotionTime {0}s on {1}", dTime, loc.Name);
					mopMotionParams.MotionControlType = TxMotionControlType.FLOATING_MOTION_TIME;
					mopMotionParams.ControlParameter = dTime;
					mopMotionParams.MotionType = TxMotionType.JOINT;
					mopMotionParams.TargetLocation = loc.TxLocation;
					if(loc.TxLocation.RobotConfigurationData != null)
					{
						mopMotionParams.RobotConfiguration = loc.TxLocation.RobotConfigurationData;
					}

					if(loc.TxLocation.RobotExternalAxesData != null)
					{
						mopMotionParams.RobotExternalAxes = loc.TxLocation.RobotExternalAxesData;
					}

					m_sim.MopEngineServices.StartMotionToTarget(mopMotionParams);

				}

				EnumOlpUtilSimulationStatus retVal = EnumOlpUtilSimulationStatus.SUCCESS;
				try
				{
					// Waiting for a fine arrival makes the command block. An exception raised here
					// is turned into an ERROR status with the engine's message.
					m_sim.RegisterToLocationReachedNotification(TxRobotTargetReachAccuracy.FINE, null, null);
					retVal = EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
				}
				catch(Exception ex)
				{
					string rrsErrormsg = App.Robot.GetRrsExceptionMessage(ex);
					m_sim.ReportError("FAILED_TO_START_MOTION", rrsErrormsg);
					retVal = EnumOlpUtilSimulationStatus.ERROR;
				}

				return retVal;
			}
			else
			{
				// Not tracking external axis
				// just append a time delay in normal engine

				EnumOlpUtilSimulationStatus retVal = EnumOlpUtilSimulationStatus.FAILED_BLOCKING;
				m_sim.RegisterToTimeReachedNotification(EnumOlpUtilWaitTimeType.FLOATING_TIME,
					dTime, null, null);
				return retVal;
			}
		}

		/// <summary>
		/// Evaluates the condition. When it is true, the action text is simulated as a new command
		/// through Simulate, so it gets the full dispatch, including the comment check and the base
		/// fallback.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateCompactIf(COlpUtilLocation loc,
			string sCondition, string sAction)
		{
			if(COlpUtilMisc.DecimalToBool(EvaluateAbbRapidExpression(sCondition)))
			{
				COlpUtilRoboticCommand actionCommand = new COlpUtilRoboticCommand(sAction, m_sim);
				return this.Simulate(loc, actionCommand);
			}

			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>
		/// Stores the named brush table for later SimulateSetBrush calls. An unknown table gives a
		/// warning and returns FAILED.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateUseBrushTab(string sBrushTabName)
		{
			CApGalleTorBrushDataArray brushTab = App.Robot.GetBrushDataArrayByName(sBrushTabName);
			if(brushTab == null)
			{
				m_sim.ReportWarning("ABB_BRUSHTABLE_NOT_FOUND", sBrushTabName);
				return EnumOlpUtilSimulationStatus.FAILED;
			}

			m_sim.DisplayMessage("ABB_SIM_USING_BRUSH_TABLE", sBrushTabName);

			m_currentPaintBrushTable = brushTab;

			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>
		/// Runs the deferred at-location commands. EXIT aborts, STOP pauses, UseBrushTab selects a
		/// table, and a brush command applies to the active paint gun. The brush command is skipped
		/// when the active gun is not a paint gun.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateAbbCommandAtLocation(COlpUtilLocation loc,
			ArrayList actionParams)
		{
			if(actionParams.Count != 1)
			{
				m_sim.ReportInternalError("SimulateAbbCommandAtLocation : wrong number of parameters");
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			string sCleanCommand = actionParams[0] as string;
			if(sCleanCommand == null)
			{
				m_sim.ReportInternalError("SimulateAbbCommandAtLocation : wrong params type");
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			// EXIT ?
			if(C_REGEX_EXIT.IsMatch(sCleanCommand))
			{
				return SimulateAbort(loc, sCleanCommand);
			}

			if(C_REGEX_STOP.IsMatch(sCleanCommand))
			{
				return SimulatePause(loc, sCleanCommand);
			}

			// UseBrushTab brushTabName <\ResetGun if present>;
			Match match = CGalleTorConst.C_REGEX_USEBRUSHTAB.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				string sBrushTabName = match.Groups[1].Value;
				m_sim.ReportDebugNote("Simulate {0}", sCleanCommand);
				return SimulateUseBrushTab(sBrushTabName);
			}

			// brushTapParam <\RampOfDist> <\ResetGun <\CheckIfOneExists <\Fluid> <\Fan>;
			match = CGalleTorConst.C_REGEX_SET_BRUSH_CMD.Match(sCleanCommand);
			if(match != null && match.Success)
			{
				int brushTabParam = COlpUtilMisc.StringToInt(match.Groups[1].Value);

				COlpUtilPaintGun paintGun = GetActiveGun(loc) as COlpUtilPaintGun;
				if(paintGun == null)
					return EnumOlpUtilSimulationStatus.SUCCESS;

				m_sim.ReportDebugNote("Simulate {0}", sCleanCommand);
				return SimulateSetBrush(loc, paintGun, brushTabParam);
			}

			return EnumOlpUtilSimulationStatus.SUCCESS;
		}

		/// <summary>
		/// Pushes the pneumatic weld steps: close the gun, wait the weld time, return the gun to
		/// its state, and retract only when a retract distance is defined. It then moves linearly
		/// in the tool's +Z direction by the weld distance with a fine zone and an open gun.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateMovePneumGunToWeld(CApGalleTorLocation loc)
		{
			// Move to close position and back
			m_sim.ReportDebugNote("Simulate pneum gun (weld)");

			double dRetractDist = GetReleaseDist(loc, EnumGalleTorSimulationWeldPoint.RETRACT);
			COlpUtilRoboticCommand[] cmds;
			if(dRetractDist != CGalleTorConst.C_DBL_ABB_UNDEFINED)
				cmds = new COlpUtilRoboticCommand[4];
			else
				cmds = new COlpUtilRoboticCommand[3];

			cmds[0] = new COlpUtilRoboticCommand(C_STR_DRIVE_PNEUM_GUN_TO_CLOSE_POSITION, m_sim);
			cmds[1] = new COlpUtilRoboticCommand(C_STR_WAIT_WELDING_TIME_STEP, m_sim);
			// when moving the visual state of the Gun to open
			cmds[2] = COlpUtilRoboticCommand.CreateSimGunToStateCommand(m_sim);

			if(dRetractDist != CGalleTorConst.C_DBL_ABB_UNDEFINED)
				cmds[3] = new COlpUtilRoboticCommand(C_STR_MOVE_PNEUM_GUN_TO_RETRACT_STEP, m_sim);

			// The pushed steps are recognised later by name in SimulateGalleTorCommand, so their
			// texts must match the constants.
			m_sim.PushCommandsTraverser(cmds);

			HybridDictionary extraAttributes = new HybridDictionary();
			extraAttributes.Add("Gun State", "Open");
			// Quick release selects "No Wait" for the gun, and "Wait" otherwise.
			if(loc.QuickRelease)
				extraAttributes.Add("Gun Wait", "No Wait");
			else
				extraAttributes.Add("Gun Wait", "Wait");

			extraAttributes.Add("Zone Data", "fine");

			double dWeldDist = GetReleaseDist(loc, EnumGalleTorSimulationWeldPoint.WELD);

			TxVector toWeldPos = new TxVector(0, 0, dWeldDist);

			return base.SimulateMoveRelTool(TxRRSMotionType.LINEAR, toWeldPos, extraAttributes, loc);
		}

		/// <summary>
		/// Moves linearly in the tool's -Z direction by the release distance with zone z30. For a
		/// distance of 3 this is (0, 0, -3).
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateMovePneumGunToRetract(CApGalleTorLocation loc)
		{
			m_sim.ReportDebugNote("Simulate pneum gun (retract)");

			HybridDictionary extraAttributes = new HybridDictionary();

			extraAttributes.Add("Zone Data", "z30");

			double dRetractDist = GetReleaseDist(loc, EnumGalleTorSimulationWeldPoint.RETRACT);

			TxVector fromWeldPos = new TxVector(0, 0, -dRetractDist);

			return base.SimulateMoveRelTool(TxRRSMotionType.LINEAR, fromWeldPos, extraAttributes, loc);
		}

		/// <summary>
		/// Moves in to the weld along the tool's +Z with the servo set to the gun's CLOSE pose
		/// value, then pushes the weld-time wait. Without quick release it also pushes a retract
		/// step carrying the servo value from the departure external axes.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateMoveToServoSpotEqWeld(CApGalleTorLocation loc)
		{
			// Move to close position and back
			m_sim.ReportDebugNote("Simulate servo weld softeq (close gun)");
			COlpUtilServoGun servoGun = GetActiveGun(loc) as COlpUtilServoGun;

			// A servo gun not connected as a robot external joint is reported and skipped with
			// SUCCESS.
			if(servoGun.RobotExternalJointIdx == CGalleTorConst.C_INT_ABB_UNDEFINED)
			{
				m_sim.ReportError("SIM_SERVO_WELD_FAILED_ACTIVE_GUN_NOT_CONNECTED", servoGun.Name);
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}

			// Stays 0 when the gun device has no pose named CLOSE.
			double dWeldValue = 0;
			TxPose closePose = COlpUtilMisc.GetPoseByName(servoGun.Device, "CLOSE");
			if(closePose != null)
			{
				dWeldValue = (double)closePose.PoseData.JointValues[servoGun.MainJointIdx];
			}

			HybridDictionary extraAttributes = new HybridDictionary();

			double dWeldDist = GetReleaseDist(loc, EnumGalleTorSimulationWeldPoint.WELD);

			TxVector toWeldPos = new TxVector(0, 0, dWeldDist);

			extraAttributes.Add("Zone Data", "fine");
			extraAttributes.Add("Servo Value", COlpUtilMisc.DoubleToString(dWeldValue));

			COlpUtilRoboticCommand[] weldCmds;
			if(loc.QuickRelease)
			{
				weldCmds = new COlpUtilRoboticCommand[1];
				weldCmds[0] = new COlpUtilRoboticCommand(C_STR_WAIT_WELDING_TIME_STEP, RrsSim);
			}
			else
			{
				// The servo gun's joint index selects its entry in the departure external-axes
				// data. That joint value becomes the retract step's parameter.
				double dDepValue = GetDepartureExternalAxesData(loc)[servoGun.RobotExternalJointIdx].JointValue;

				weldCmds = new COlpUtilRoboticCommand[2];
				weldCmds[0] = new COlpUtilRoboticCommand(C_STR_WAIT_WELDING_TIME_STEP, RrsSim);

				weldCmds[1] = new COlpUtilRoboticCommand(
					string.Format(C_STR_FMT_MOVE_SERVO_GUN_TO_SOFT_EQ_RETRACT_STEP,
					COlpUtilMisc.DoubleToString(dDepValue)), RrsSim);
			}

			RrsSim.PushCommandsTraverser(weldCmds);

			return base.SimulateMoveRelTool(TxRRSMotionType.LINEAR, toWeldPos, extraAttributes, loc);
		}

		/// <summary>
		/// Retracts linearly in the tool's -Z direction by the release distance. It uses zone z10
		/// for SMEQ and z30 otherwise, and drives the servo to the value carried by the step.
		/// </summary>
		private EnumOlpUtilSimulationStatus SimulateMoveToServoSpotEqRetract(CApGalleTorLocation loc, double dServoValue)
		{
			m_sim.ReportDebugNote("Simulate servo weld softeq (retract)");

			HybridDictionary extraAttributes = new HybridDictionary();

			double dRetractDist = GetReleaseDist(loc, EnumGalleTorSimulationWeldPoint.RETRACT);

			TxVector fromWeldPos = new TxVector(0, 0, -dRetractDist);

			if(loc.SMEQ || App.Robot.SpotWareType == EnumGalleTorSpotWareType.SOFTEQ_SMEQ)
				extraAttributes.Add("Zone Data", "z10");
			else
				extraAttributes.Add("Zone Data", "z30");

			extraAttributes.Add("Servo Value", COlpUtilMisc.DoubleToString(dServoValue));

			return base.SimulateMoveRelTool(TxRRSMotionType.LINEAR, fromWeldPos, extraAttributes, loc);
		}

		/// <summary>
		/// Substitutes all data fields to their values (if they are available)
		/// </summary>
		/// <param name="sExpr">The expression with data fields</param>
		/// <returns>The expression with its data fields substituted</returns>
		private string ReplaceDataFields(string sExpr)
		{
			// Finds each "name.field" in turn. When the name is custom data with that field, the
			// match is replaced by the field value.
			Match match = C_REGEX_DATA_FIELD.Match(sExpr);
			while(match != null && match.Success)
			{
				string sDataName = match.Groups[1].Value;
				string sField = match.Groups[2].Value;

				// First verify if it is a valid data field
				bool bReplaced = false;
				CApGalleTorData data = App.Robot.GetDataByName(sDataName);
				if(data != null && data is CApGalleTorCustomData)
				{
					string sValue = (data as CApGalleTorCustomData).GetParamValueAsString(sField);
					if(sValue != null)
					{
						// Replaces exactly this occurrence, counting from its index. The search
						// then restarts from the beginning, because the new text shifts later
						// positions.
						sExpr = C_REGEX_DATA_FIELD.Replace(sExpr, sValue, 1, match.Index);
						bReplaced = true;
					}
				}

				// An unresolved pair is kept as written and the search moves on, so the loop ends
				// once no pair can be replaced.
				if(bReplaced)
					// Restart search
					match = C_REGEX_DATA_FIELD.Match(sExpr);
				else
					match = match.NextMatch();
			}

			return sExpr;
		}

		/// <summary>
		/// Returns the text before the first double quote, or the whole text when there is none.
		/// `abc"def` gives "abc".
		/// </summary>
		private string GetStringTillQuote(string input_str)
		{
			string strValue = input_str;

			if(input_str !=null && input_str.Contains("\""))
			{
				strValue = input_str.Substring(0,input_str.IndexOf('"'));
			}

			return strValue;
		}

		#endregion
	}
}

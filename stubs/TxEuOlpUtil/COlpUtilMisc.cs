// Stand-in for the host's OLP framework (TxEuOlpUtil): descriptions of enum members, conversions of numbers and
// strings in RAPID's invariant notation, the tokeniser, and the string-format exception.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	/// <summary>The text by which an enum member is written and read.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class COlpUtilDescriptionAttribute : Attribute
	{
		public COlpUtilDescriptionAttribute(string description) { Description = description; }
		public string Description { get; private set; }
	}

	/// <summary>Thrown when a string does not have the expected format.</summary>
	public class COlpUtilWrongStringFormatException : Exception
	{
		public COlpUtilWrongStringFormatException() : base("Wrong string format") { }
		public COlpUtilWrongStringFormatException(string message) : base(message) { }
	}

	public static class COlpUtilMisc
	{
		public const int C_INT_UNINITIALIZED = -99999;
		public const double C_DOUBLE_UNINITIALIZED = -999999.270471;
		public const double C_UNDEFINED_DOUBLE_VALUE = -999999.270471;

		private static readonly CultureInfo C = CultureInfo.InvariantCulture;

		/// <summary>
		/// Waits for a task's result (millisecondsTimeout -1: as long as it takes), letting the user interface handle its
		/// messages meanwhile when it runs a message loop; the task's own exception is thrown.
		/// </summary>
		public static T PumpingResult<T>(System.Threading.Tasks.Task<T> task, int millisecondsTimeout)
		{
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			while (!((IAsyncResult)task).AsyncWaitHandle.WaitOne(10))
			{
				if (System.Windows.Forms.Application.MessageLoop) System.Windows.Forms.Application.DoEvents();
				if (millisecondsTimeout >= 0 && watch.ElapsedMilliseconds > millisecondsTimeout) throw new TimeoutException();
			}
			return task.GetAwaiter().GetResult();
		}

		/// <summary>Shop-floor platform: not this host.</summary>
		public static bool IsShopFloorLicensePlatform { get { return false; } }
		/// <summary>The RRS recorder (motion keys recorded while simulating) is not offered by this host.</summary>
		public static bool IsRrsRecorderFeatureToggledOn { get { return false; } }
		/// <summary>A pose of a device by its name (null: none).</summary>
		public static TxPose GetPoseByName(ITxDevice device, string name)
		{
			if (device == null) return null;
			foreach (ITxObject p in device.PoseList) if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) return p as TxPose;
			return null;
		}
		/// <summary>Robot Expert platform: not this host.</summary>
		public static bool IsRobotExpertPlatform { get { return false; } }

		#region Conversions
		public static int StringToInt(string s)
		{
			int i;
			if (s != null && int.TryParse(s.Trim(), NumberStyles.Integer, C, out i)) return i;
			double d;
			if (s != null && double.TryParse(s.Trim(), NumberStyles.Float, C, out d)) return (int)Math.Round(d);
			return C_INT_UNINITIALIZED;
		}
		public static long StringToInt64(string s)
		{
			long i;
			if (s != null && long.TryParse(s.Trim(), NumberStyles.Integer, C, out i)) return i;
			return C_INT_UNINITIALIZED;
		}
		public static double StringToDouble(string s)
		{
			double d;
			if (s != null && double.TryParse(s.Trim(), NumberStyles.Float, C, out d)) return d;
			return C_DOUBLE_UNINITIALIZED;
		}
		public static decimal StringToDecimal(string s)
		{
			decimal d;
			if (s != null && decimal.TryParse(s.Trim(), NumberStyles.Float, C, out d)) return d;
			double dd;
			if (s != null && double.TryParse(s.Trim(), NumberStyles.Float, C, out dd)) return (decimal)dd;
			return (decimal)C_DOUBLE_UNINITIALIZED;
		}
		public static bool StringToBool(string s)
		{
			return s != null && (s.Trim().Equals("TRUE", StringComparison.OrdinalIgnoreCase) || s.Trim() == "1");
		}
		public static EnumOlpUtilBool StringToEnumOlpUtilBool(string s)
		{
			if (s == null) return EnumOlpUtilBool.UNDEFINED;
			s = s.Trim();
			if (s.Equals("TRUE", StringComparison.OrdinalIgnoreCase)) return EnumOlpUtilBool.TRUE;
			if (s.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) return EnumOlpUtilBool.FALSE;
			return EnumOlpUtilBool.UNDEFINED;
		}
		public static bool DecimalToBool(decimal d) { return d != 0; }
		public static double ObjectToDouble(object o)
		{
			if (o == null) return C_DOUBLE_UNINITIALIZED;
			if (o is string) return StringToDouble((string)o);
			return Convert.ToDouble(o, C);
		}
		public static string DoubleToString(double d) { return d.ToString(C); }
		public static string DoubleToString(double d, string format) { return d.ToString(format, C); }
		public static string DecimalToString(decimal d) { return d.ToString("0.############", C); }
		public static double[] StringToDoubleList(string s, char sep)
		{
			string[] parts = s.Split(new char[] { sep }, StringSplitOptions.RemoveEmptyEntries);
			double[] res = new double[parts.Length];
			for (int i = 0; i < parts.Length; i++) res[i] = StringToDouble(parts[i]);
			return res;
		}
		public static string DoubleListToString(double[] values, char sep, string format)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < values.Length; i++)
			{
				if (i > 0) sb.Append(sep);
				sb.Append(DoubleToString(values[i], format));
			}
			return sb.ToString();
		}
		public static double[] ArrayListToDoubleList(ArrayList list)
		{
			double[] res = new double[list.Count];
			for (int i = 0; i < list.Count; i++) res[i] = Convert.ToDouble(list[i], C);
			return res;
		}
		/// <summary>The number a name ends with (Brush12 -> 12), or C_INT_UNINITIALIZED.</summary>
		public static int GetTrailingNumber(string s)
		{
			Match m = Regex.Match(s ?? "", @"(\d+)$");
			return m.Success ? int.Parse(m.Groups[1].Value, C) : C_INT_UNINITIALIZED;
		}
		/// <summary>The name of the user logged in.</summary>
		public static string GetUserName() { return Environment.UserName; }
		public static string ReadFullFile(COlpUtilApplicationLayer app, string path)
		{
			try { return File.ReadAllText(path); }
			catch (IOException) { app.ReportError("CANNOT_OPEN_FILE_FOR_READING", path); return null; }
		}
		#endregion

		#region Customized locations
		/// <summary>The location type of a customized motion command.</summary>
		public static EnumOlpUtilLocType GetLocationType(Tecnomatix.Engineering.Olp.TxOlpUploadCustomizedMotionCommandData data)
		{
			switch (data == null ? Tecnomatix.Engineering.Olp.TxOlpLocationType.Undefined : data.LocationType)
			{
				case Tecnomatix.Engineering.Olp.TxOlpLocationType.Via: return EnumOlpUtilLocType.VIA;
				case Tecnomatix.Engineering.Olp.TxOlpLocationType.ViaTransit: return EnumOlpUtilLocType.SeamLocation_ViaTransit;
				case Tecnomatix.Engineering.Olp.TxOlpLocationType.Weld: return EnumOlpUtilLocType.WELD;
				case Tecnomatix.Engineering.Olp.TxOlpLocationType.Pick: return EnumOlpUtilLocType.PICK;
				case Tecnomatix.Engineering.Olp.TxOlpLocationType.Place: return EnumOlpUtilLocType.PLACE;
				default: return EnumOlpUtilLocType.Undefined;
			}
		}
		public static bool IsPickLocType(Tecnomatix.Engineering.Olp.TxOlpLocationType type) { return type == Tecnomatix.Engineering.Olp.TxOlpLocationType.Pick; }
		public static bool IsPlaceLocType(Tecnomatix.Engineering.Olp.TxOlpLocationType type) { return type == Tecnomatix.Engineering.Olp.TxOlpLocationType.Place; }
		#endregion

		#region Joints and devices
		public static ITxDevice GetDeviceFromJoint(TxJoint joint) { return joint == null ? null : joint.Device; }
		public static TxJoint GetJointIdByName(ITxDevice device, string name)
		{
			if (device == null || name == null) return null;
			foreach (TxJoint j in device.DrivingJoints) if (string.Equals(j.Name, name, StringComparison.OrdinalIgnoreCase)) return j;
			return null;
		}
		/// <summary>Direction of a joint's axis in absolute coordinates.</summary>
		public static TxVector GetJointAxisDirection(TxJoint joint) { return joint == null || joint.Axis == null ? new TxVector(1, 0, 0) : new TxVector(joint.Axis); }
		public static void JumpDeviceToHomePose(ITxDevice device)
		{
			if (device == null) return;
			ArrayList zero = new ArrayList();
			foreach (ITxObject j in device.DrivingJoints) zero.Add(0.0);
			device.CurrentPose = new TxPoseData(zero);
		}
		public static void UpdateJointValueInPoseData(TxPoseData pose, int index, double value)
		{
			if (index < pose.JointValues.Count) pose.JointValues[index] = value;
		}
		/// <summary>The RCS cell frame's joint numbers as bits (bit i: axis i+1 moves the frame).</summary>
		public static System.Collections.Specialized.BitVector32 RrsGetCellFrameJointNumbersToBitVector32(int jointNumbers)
		{
			return new System.Collections.Specialized.BitVector32(jointNumbers);
		}
		/// <summary>Type and value of each of the joints from index start, count of them.</summary>
		public static COlpUtilJointTypeAndValue[] BuildJointTypeAndValueList(TxObjectList joints, double[] values, int start, int count)
		{
			if (joints == null || values == null) return null;
			List<COlpUtilJointTypeAndValue> res = new List<COlpUtilJointTypeAndValue>();
			for (int i = start; i < start + count && i < values.Length && i < joints.Count; i++)
				res.Add(new COlpUtilJointTypeAndValue(((TxJoint)joints[i]).Type, values[i]));
			return res.ToArray();
		}
		#endregion

		#region Descriptions
		public static string GetDescription(Enum value)
		{
			if (value == null) return null;
			Type t = value.GetType();
			long v = Convert.ToInt64(value, C);
			string fallback = null;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (Convert.ToInt64(f.GetValue(null), C) != v) continue;
				object[] attrs = f.GetCustomAttributes(typeof(COlpUtilDescriptionAttribute), false);
				if (attrs.Length > 0) return ((COlpUtilDescriptionAttribute)attrs[0]).Description;
				if (fallback == null) fallback = f.Name;
			}
			return fallback ?? value.ToString();
		}
		public static Enum GetEnumFromDescription(Type enumType, string description)
		{
			if (description == null) return null;
			foreach (FieldInfo f in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				object[] attrs = f.GetCustomAttributes(typeof(COlpUtilDescriptionAttribute), false);
				string d = attrs.Length > 0 ? ((COlpUtilDescriptionAttribute)attrs[0]).Description : f.Name;
				if (string.Equals(d, description.Trim(), StringComparison.OrdinalIgnoreCase)) return (Enum)f.GetValue(null);
			}
			foreach (FieldInfo f in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (string.Equals(f.Name, description.Trim(), StringComparison.OrdinalIgnoreCase)) return (Enum)f.GetValue(null);
			}
			return null;
		}
		public static StringCollection GetAllDescriptions(Type enumType)
		{
			StringCollection res = new StringCollection();
			foreach (FieldInfo f in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				object[] attrs = f.GetCustomAttributes(typeof(COlpUtilDescriptionAttribute), false);
				if (attrs.Length > 0 && !res.Contains(((COlpUtilDescriptionAttribute)attrs[0]).Description))
					res.Add(((COlpUtilDescriptionAttribute)attrs[0]).Description);
			}
			return res;
		}
		#endregion

		#region Tokeniser
		/// <summary>
		/// Splits a line on the separator, except inside the brackets open..close and inside quotes.
		/// </summary>
		public static StringCollection LineToStringCollection(string line, char sep, char open, char close, char quote)
		{
			StringCollection res = new StringCollection();
			if (line == null) return res;
			StringBuilder cur = new StringBuilder();
			int depth = 0;
			bool inQuote = false;
			foreach (char c in line)
			{
				if (c == quote) inQuote = !inQuote;
				else if (!inQuote && c == open) depth++;
				else if (!inQuote && c == close) depth--;
				if (c == sep && depth == 0 && !inQuote)
				{
					res.Add(cur.ToString().Trim());
					cur.Length = 0;
				}
				else cur.Append(c);
			}
			if (cur.ToString().Trim().Length > 0 || res.Count > 0) res.Add(cur.ToString().Trim());
			return res;
		}
		/// <summary>Removes and returns the first string of the collection (null when empty).</summary>
		public static string PopStringCollection(ref StringCollection sc)
		{
			if (sc == null || sc.Count == 0) return null;
			string s = sc[0];
			sc.RemoveAt(0);
			return s;
		}
		#endregion
	}
}

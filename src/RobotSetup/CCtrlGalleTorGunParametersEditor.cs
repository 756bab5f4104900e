/*
 * A gun-parameter panel built on the shared parameter editor. Init registers two integer entries,
 * two True/False choice entries and thirteen double entries under fixed labels, then fills them
 * with default values and disables the panel. DisplayParameters shows a gun's data and enables the
 * panel, or restores the defaults when no gun is given. The change callbacks copy each edit into a
 * private field, matched by label. ReadFromUiAndCreateGunData builds new gun data from those
 * fields, so Init must run first to create the entries and store the robot.
 */
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.RobotSetup
{
	public class CCtrlGalleTorGunParametersEditor : CCtrlOlpUtilParametersEditor
	{
		/// <summary>
		/// Each label is both the name shown for an entry and the key that the setters and
		/// callbacks compare against, so changing one label's text changes it in every place it is
		/// used.
		/// </summary>
		private const string C_STR_NUM_OF_TIPS = "Num of tips";
		private const string C_STR_GUN_PLEVELS = "Plevels";
		private const string C_STR_GUN_CLOSURE = "Closure req.";
		private const string C_STR_GUN_OPENING = "Opening req.";
		private const string C_STR_GUN_TIP1_COUNTER = "Tip1 counter";
		private const string C_STR_GUN_TIP2_COUNTER = "Tip2 counter";
		private const string C_STR_GUN_TIP1_MAX = "Tip1 max";
		private const string C_STR_GUN_TIP2_MAX = "Tip2 max";
		private const string C_STR_GUN_CLOSE_TIME1 = "Close time 1";
		private const string C_STR_GUN_CLOSE_TIME2 = "Close time 2";
		private const string C_STR_GUN_CLOSE_TIME3 = "Close time 3";
		private const string C_STR_GUN_CLOSE_TIME4 = "Close time 4";
		private const string C_STR_GUN_BUILD_UP_P1 = "Build up p1";
		private const string C_STR_GUN_BUILD_UP_P2 = "Build up p2";
		private const string C_STR_GUN_BUILD_UP_P3 = "Build up p3";
		private const string C_STR_GUN_BUILD_UP_P4 = "Build up p4";
		private const string C_STR_GUN_OPEN_TIME2 = "Open time 2";

		/// <summary>
		/// Passed as the minimum and maximum for every entry, the double ones included, so each
		/// value is bounded by 0 and 99999.
		/// </summary>
		private const int C_INT_PARAM_MIN = 0;
		private const int C_INT_PARAM_MAX = 99999;

		#region Members

		/// <summary>
		/// Set by Init and read only in ReadFromUiAndCreateGunData, where it supplies the
		/// application for new gun data.
		/// </summary>
		private CApGalleTorRobot m_robot;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// These fields mirror the entries and are the only source ReadFromUiAndCreateGunData
		/// reads. The uninitialized markers they start with are replaced by Reset during Init.
		/// </summary>
		private int m_nbOfTips = COlpUtilMisc.C_INT_UNINITIALIZED;
		private int m_plevels = COlpUtilMisc.C_INT_UNINITIALIZED;
		/// <summary>
		/// Without an initializer these start as false, but Reset sets both to true before anything
		/// reads them.
		/// </summary>
		private bool m_closure;
		private bool m_opening;
		private double m_cntTip1 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
		private double m_cntTip2 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
		private double m_maxTip1 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
		private double m_maxTip2 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
		private double m_closeTime1 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
		private double m_closeTime2 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
		private double m_closeTime3 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
		private double m_closeTime4 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
		private double m_buildUpP1 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
		private double m_buildUpP2 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
		private double m_buildUpP3 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
		private double m_buildUpP4 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
		private double m_openTime2 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;

		#endregion Members

		#region Constructors

		public CCtrlGalleTorGunParametersEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion Constructors

		#region Dispose

		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit dispose, not during finalization,
			// and the base class always gets its call.
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CCtrlGalleTorGunParametersEditor));
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "CCtrlGalleTorGunParametersEditor";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Title = "Gun Parameters";
		}

		#endregion

		/// <summary>
		/// Create the input entries
		/// </summary>
		public void Init(CApGalleTorRobot robot)
		{
			// Clearing first means a repeated Init starts from the base editor's cleared state
			// before the entries are added again.
			Clear();
			// Keep this before any call that builds gun data, which casts the robot and reads its
			// App.
			m_robot = robot;
			AddIntParameter(C_STR_NUM_OF_TIPS, "",
				C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnIntValueChanged, null);
			AddIntParameter(C_STR_GUN_PLEVELS, "",
				C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnIntValueChanged, null);
			// The two booleans are offered as a two-item choice. These exact strings must match
			// those passed to SetEnumValue and understood by StringToBool.
			StringCollection boolValues = new StringCollection();
			boolValues.Add("True");
			boolValues.Add("False");
			AddEnumParameter(C_STR_GUN_CLOSURE, boolValues, OnBoolValueChanged);
			AddEnumParameter(C_STR_GUN_OPENING, boolValues, OnBoolValueChanged);
			AddDoubleParameter(C_STR_GUN_TIP1_COUNTER, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
			AddDoubleParameter(C_STR_GUN_TIP2_COUNTER, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
			AddDoubleParameter(C_STR_GUN_TIP1_MAX, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
			AddDoubleParameter(C_STR_GUN_TIP2_MAX, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
			AddDoubleParameter(C_STR_GUN_CLOSE_TIME1, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
			AddDoubleParameter(C_STR_GUN_CLOSE_TIME2, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
			AddDoubleParameter(C_STR_GUN_CLOSE_TIME3, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
			AddDoubleParameter(C_STR_GUN_CLOSE_TIME4, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
			AddDoubleParameter(C_STR_GUN_BUILD_UP_P1, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
			AddDoubleParameter(C_STR_GUN_BUILD_UP_P2, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
			AddDoubleParameter(C_STR_GUN_BUILD_UP_P3, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
			AddDoubleParameter(C_STR_GUN_BUILD_UP_P4, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
			AddDoubleParameter(C_STR_GUN_OPEN_TIME2, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
			// Reset fills the fields and DisplayCurrentValues pushes them into the new entries.
			// The panel stays disabled until a gun is shown.
			Reset();
			DisplayCurrentValues();
			Enabled = false;
		}

		public void DisplayParameters(CApGalleTorGunData gundata)
		{
			// No gun selected: show the defaults again and lock the panel, so its fields hold
			// defaults rather than the last gun's values.
			if (gundata == null)
			{
				// Reset fields.
				Reset();
				DisplayCurrentValues();
				Enabled = false;
				return;
			}
			// Dislpay curr params.
			this.SetIntValue(C_STR_NUM_OF_TIPS, gundata.NbOfTips);
			// The values come from gundata, not from the fields, so what is shown matches the gun
			// even before SetLocalData runs below.
			this.SetIntValue(C_STR_GUN_PLEVELS, gundata.Plevels);
			SetEnumValue(C_STR_GUN_CLOSURE, gundata.Closure ? "True" : "False");
			SetEnumValue(C_STR_GUN_OPENING, gundata.Opening ? "True" : "False");
			this.SetDoubleValue(C_STR_GUN_TIP1_COUNTER, gundata.CntTip1);
			this.SetDoubleValue(C_STR_GUN_TIP2_COUNTER, gundata.CntTip2);
			this.SetDoubleValue(C_STR_GUN_TIP1_MAX, gundata.MaxTip1);
			this.SetDoubleValue(C_STR_GUN_TIP2_MAX, gundata.MaxTip2);
			this.SetDoubleValue(C_STR_GUN_CLOSE_TIME1, gundata.CloseTime1);
			this.SetDoubleValue(C_STR_GUN_CLOSE_TIME2, gundata.CloseTime2);
			this.SetDoubleValue(C_STR_GUN_CLOSE_TIME3, gundata.CloseTime3);
			this.SetDoubleValue(C_STR_GUN_CLOSE_TIME4, gundata.CloseTime4);
			this.SetDoubleValue(C_STR_GUN_BUILD_UP_P1, gundata.BuildUpP1);
			this.SetDoubleValue(C_STR_GUN_BUILD_UP_P2, gundata.BuildUpP2);
			this.SetDoubleValue(C_STR_GUN_BUILD_UP_P3, gundata.BuildUpP3);
			this.SetDoubleValue(C_STR_GUN_BUILD_UP_P4, gundata.BuildUpP4);
			this.SetDoubleValue(C_STR_GUN_OPEN_TIME2, gundata.OpenTime2);
			// The fields are copied directly rather than through the change callbacks, so they
			// match the gun whether or not the setters above raise those callbacks.
			SetLocalData(gundata);
			Enabled = true;
		}

		/// <summary>
		/// The result reflects the fields, meaning the last displayed gun plus any later edits;
		/// after a null display it holds the Reset defaults. It needs the robot stored by Init.
		/// </summary>
		public CApGalleTorGunData ReadFromUiAndCreateGunData(string gunName, EnumGalleTorDataDeclarationRange storeType)
		{
			CApGalleTorGunData gundata =
				new CApGalleTorGunData(gunName, ((COlpUtilRobotSystem)m_robot).App,
				storeType,
				m_nbOfTips,
				m_plevels,
				m_closure,
				m_opening,
				m_cntTip1,
				m_cntTip2,
				m_maxTip1,
				m_maxTip2,
				m_closeTime1,
				m_closeTime2,
				m_closeTime3,
				m_closeTime4,
				m_buildUpP1,
				m_buildUpP2,
				m_buildUpP3,
				m_buildUpP4,
				m_openTime2);
			return gundata;
		}

		/// <summary>
		/// Sets fields to default values.
		/// </summary>
		protected virtual void Reset()
		{
			// Defaults give one tip and one level, with both flags true. Tip 1's counter starts at
			// 18 and tip 2's at 0, each tip max is 20000, the close times are 0.05, the build-up
			// values are 0.1 and open time 2 is 1.0.
			m_nbOfTips = 1;
			m_plevels = 1;
			m_closure = true;
			m_opening = true;
			m_cntTip1 = 18.0;
			m_cntTip2 = 0.0;
			m_maxTip1 = 20000.0;
			m_maxTip2 = 20000.0;
			m_closeTime1 = 0.05;
			m_closeTime2 = 0.05;
			m_closeTime3 = 0.05;
			m_closeTime4 = 0.05;
			m_buildUpP1 = 0.1;
			m_buildUpP2 = 0.1;
			m_buildUpP3 = 0.1;
			m_buildUpP4 = 0.1;
			m_openTime2 = 1.0;
		}

		/// <summary>
		/// Updates fields display with current values.
		/// </summary>
		protected virtual void DisplayCurrentValues()
		{
			// Dislpay curr params.
			this.SetIntValue(C_STR_NUM_OF_TIPS, m_nbOfTips);
			// Writes every field to its entry by label. It is called after Reset, so the entries
			// show exactly what ReadFromUiAndCreateGunData would use.
			this.SetIntValue(C_STR_GUN_PLEVELS, m_plevels);
			SetEnumValue(C_STR_GUN_CLOSURE, m_closure ? "True" : "False");
			SetEnumValue(C_STR_GUN_OPENING, m_opening ? "True" : "False");
			this.SetDoubleValue(C_STR_GUN_TIP1_COUNTER, m_cntTip1);
			this.SetDoubleValue(C_STR_GUN_TIP2_COUNTER, m_cntTip2);
			this.SetDoubleValue(C_STR_GUN_TIP1_MAX, m_maxTip1);
			this.SetDoubleValue(C_STR_GUN_TIP2_MAX, m_maxTip2);
			this.SetDoubleValue(C_STR_GUN_CLOSE_TIME1, m_closeTime1);
			this.SetDoubleValue(C_STR_GUN_CLOSE_TIME2, m_closeTime2);
			this.SetDoubleValue(C_STR_GUN_CLOSE_TIME3, m_closeTime3);
			this.SetDoubleValue(C_STR_GUN_CLOSE_TIME4, m_closeTime4);
			this.SetDoubleValue(C_STR_GUN_BUILD_UP_P1, m_buildUpP1);
			this.SetDoubleValue(C_STR_GUN_BUILD_UP_P2, m_buildUpP2);
			this.SetDoubleValue(C_STR_GUN_BUILD_UP_P3, m_buildUpP3);
			this.SetDoubleValue(C_STR_GUN_BUILD_UP_P4, m_buildUpP4);
			this.SetDoubleValue(C_STR_GUN_OPEN_TIME2, m_openTime2);
		}

		private void SetLocalData(CApGalleTorGunData gundata)
		{
			// Copies every value that DisplayParameters shows, one to one, so the fields and the
			// entries agree after a gun is displayed.
			m_nbOfTips = gundata.NbOfTips;
			m_plevels = gundata.Plevels;
			m_closure = gundata.Closure;
			m_opening = gundata.Opening;
			m_cntTip1 = gundata.CntTip1;
			m_cntTip2 = gundata.CntTip2;
			m_maxTip1 = gundata.MaxTip1;
			m_maxTip2 = gundata.MaxTip2;
			m_closeTime1 = gundata.CloseTime1;
			m_closeTime2 = gundata.CloseTime2;
			m_closeTime3 = gundata.CloseTime3;
			m_closeTime4 = gundata.CloseTime4;
			m_buildUpP1 = gundata.BuildUpP1;
			m_buildUpP2 = gundata.BuildUpP2;
			m_buildUpP3 = gundata.BuildUpP3;
			m_buildUpP4 = gundata.BuildUpP4;
			m_openTime2 = gundata.OpenTime2;
		}		

		private void OnIntValueChanged(string param, int val)
		{
			// An integer edit is routed to its field by label. A label that matches neither is
			// ignored.
			if (C_STR_NUM_OF_TIPS == param)
			{
				m_nbOfTips = val;
			}
			else if (C_STR_GUN_PLEVELS == param)
			{
				m_plevels = val;
			}
		}
		private void OnDoubleValueChanged(string param, double val)
		{
			// Each double entry maps to exactly one field. An unmatched label changes nothing, so
			// an entry added in Init without a branch here would never reach the gun data.
			if (C_STR_GUN_TIP1_COUNTER == param)
			{
				m_cntTip1= val;
			}
			else if (C_STR_GUN_TIP2_COUNTER == param)
			{
				m_cntTip2 = val;
			}
			else if (C_STR_GUN_TIP1_MAX == param)
			{
				m_maxTip1 = val;
			}
			else if (C_STR_GUN_TIP2_MAX == param)
			{
				m_maxTip2 = val;
			}
			else if (C_STR_GUN_CLOSE_TIME1 == param)
			{
				m_closeTime1 = val;
			}
			else if (C_STR_GUN_CLOSE_TIME2 == param)
			{
				m_closeTime2 = val;
			}
			else if (C_STR_GUN_CLOSE_TIME3 == param)
			{
				m_closeTime3 = val;
			}
			else if (C_STR_GUN_CLOSE_TIME4 == param)
			{
				m_closeTime4 = val;
			}
			else if (C_STR_GUN_BUILD_UP_P1 == param)
			{
				m_buildUpP1 = val;
			}
			else if (C_STR_GUN_BUILD_UP_P2 == param)
			{
				m_buildUpP2 = val;
			}
			else if (C_STR_GUN_BUILD_UP_P3 == param)
			{
				m_buildUpP3 = val;
			}
			else if (C_STR_GUN_BUILD_UP_P4 == param)
			{
				m_buildUpP4 = val;
			}
			else if (C_STR_GUN_OPEN_TIME2 == param)
			{
				m_openTime2 = val;
			}
		}

		private void OnBoolValueChanged(string param, string val)
		{
			if (C_STR_GUN_CLOSURE == param)
			{
				// The chosen item is converted with StringToBool, which is why the choice list
				// holds the same "True"/"False" strings that the display code writes.
				m_closure = COlpUtilMisc.StringToBool(val);
			}
			else if (C_STR_GUN_OPENING == param)
			{
				m_opening = COlpUtilMisc.StringToBool(val);
			}
		}
	}
}

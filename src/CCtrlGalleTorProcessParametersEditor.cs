/*
 * Provides an abstract process-parameters editor that, on each DisplayParameters call, clears the
 * base editor and adds the rows that fit the edited object. The rows depend on its process type,
 * on whether it is a weld, via or seam location, and on its active gun type. Rows are added
 * through base helpers such as DisplayStringParam, DisplayIntParam and AddReadOnlyStringParameter,
 * and the Display methods are virtual so derived classes can add or replace rows. Value-change
 * handlers forward edits to m_roboticParametersEditor as strings, and only a string change
 * triggers a full redisplay.
 */
namespace TxEuGalleTor.TeachPendant
{
	using System.ComponentModel;
	using System.Windows.Forms;

    using TxEuOlpUtil;

    using TxEuGalleTor.Common;

	/// <summary>
	/// Summary description for CCtrlGalleTorProcessParametersEditor.
	/// </summary>
	public abstract class CCtrlGalleTorProcessParametersEditor : TxEuOlpUtil.CCtrlOlpUtilProcessParametersEditor
	{
		private System.ComponentModel.Container components = null;

        #region CTORS

        public CCtrlGalleTorProcessParametersEditor()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #endregion

        #region VIRTUAL FUNCTIONS

        /// <summary>
        /// Process types outside the listed cases leave the editor empty after Clear.
        /// </summary>
        protected override void DisplayParameters()
        {
            m_app.SetBusyCursor();
            base.Clear();
            switch (CurrEditedObj.Process)
            {
                case EnumOlpUtilProcess.SPOT_WELD:
                    this.DisplaySpotParameters();
                    break;
                case EnumOlpUtilProcess.NUT_WELD:
                    DisplayNutParameters();
                    break;
                case EnumOlpUtilProcess.STUD_WELD:
                    DisplayStudParameters();
                    break;
                case EnumOlpUtilProcess.HANDLING:
                    DisplayHandlingParameters();
                    break;
                case EnumOlpUtilProcess.DISP:
                    DisplayDispParameters();
                    break;
                case EnumOlpUtilProcess.ARC:
                    DisplayArcParameters();
                    break;
                case EnumOlpUtilProcess.PAINT:
                    DisplayPaintParameters();
                    break;
            }
            m_app.RestoreCursor();
        }

        /// <summary>
        /// The process row appears only for weld locations, and DisplayGun adds a gun row for via
        /// and weld locations. For welds, a Spot Data row is followed by rows chosen by gun type,
        /// and any gun type other than SERVO or PNEUMATIC_SERVO is handled as pneumatic. Via
        /// locations get only the gun-type rows.
        /// </summary>
        protected virtual void DisplaySpotParameters()
        {
            if (CurrEditedObj.IsWeld)
                base.DisplayProcess();
            DisplayGun();
            if (CurrEditedObj.IsWeld)
            {
                base.DisplayStringParam("Spot Data");
                switch (CurrEditedObj.ActiveGunType)
                {
                    default:
                        DisplayPneumaticWeldParameters();
                        break;
                    case EnumOlpUtilGunType.SERVO:
                        this.DisplayServoWeldParameters();
                        break;
                    case EnumOlpUtilGunType.PNEUMATIC_SERVO:
                        DisplayPneumaticServoWeldParameters();
                        break;
                }
            }
            else if (CurrEditedObj.IsVia)
            {
                switch (CurrEditedObj.ActiveGunType)
                {
                    default:
                        DisplayPneumaticViaParameters();
                        break;
                    case EnumOlpUtilGunType.SERVO:
                        DisplayServoViaParameters();
                        break;
                    case EnumOlpUtilGunType.PNEUMATIC_SERVO:
                        DisplayPneumaticServoViaParameters();
                        break;
                }
            }
        }

        protected virtual void DisplayServoWeldParameters()
        {
            this.DisplayServoGunValue();
            this.DisplayWeldTime();
            this.DisplayCoolDownTime();
        }

        protected virtual void DisplayPneumaticServoWeldParameters()
        {
            this.DisplayGunPosition();
            this.DisplayWeldTime();
            this.DisplayCoolDownTime();
        }

        protected virtual void DisplayPneumaticWeldParameters()
        {
            DisplayWeldTime();
            DisplayCoolDownTime();
        }

        protected virtual void DisplayServoViaParameters()
        {
            DisplayServoGunValue();
        }

        protected virtual void DisplayPneumaticServoViaParameters()
        {
            this.DisplayGunPosition();
            this.DisplayGunWait();
        }

        protected virtual void DisplayPneumaticViaParameters()
        {
            this.DisplayGunState();
            this.DisplayGunWait();
        }

        /// <summary>
        /// Nut welding shows exactly the spot-welding rows.
        /// </summary>
        protected virtual void DisplayNutParameters()
        {
            DisplaySpotParameters();
        }

        /// <summary>
        /// Works like spot welding, but adds a Weld Program Number row instead of the gun and Spot
        /// Data rows, and chooses only between servo and non-servo using IsActiveGunAServoGun.
        /// </summary>
        protected virtual void DisplayStudParameters()
        {
            if (CurrEditedObj.IsWeld)
                base.DisplayProcess();
            if (CurrEditedObj.IsWeld)
            {
                base.DisplayIntParam("Weld Program Number");
                if (CurrEditedObj.IsActiveGunAServoGun)
                    this.DisplayServoWeldParameters();
                else
                    DisplayPneumaticWeldParameters();
            }
            else if (CurrEditedObj.IsVia)
            {
                if (CurrEditedObj.IsActiveGunAServoGun)
                    DisplayServoViaParameters();
                else
                    DisplayPneumaticViaParameters();
            }
        }

        /// <summary>
        /// Handling shows only the process row, and shows it only for locations that are not via
        /// locations.
        /// </summary>
        protected virtual void DisplayHandlingParameters()
        {
            if (!CurrEditedObj.IsVia)
                base.DisplayProcess();
        }

        /// <summary>
        /// Rows are added only for seam locations; other arc locations show nothing.
        /// </summary>
        protected virtual void DisplayArcParameters()
        {
            if (CurrEditedObj.IsSeam)
            {
                DisplayContProcess();
                base.DisplayStringParam("Seam Data");
                base.DisplayStringParam("Weld Data");
                base.DisplayStringParam("Weave Data");
            }
        }

        protected virtual void DisplayDispParameters()
        {
            if (CurrEditedObj.IsSeam)
            {
                DisplayContProcess();
                base.DisplayStringParam("Bead Data");
                base.DisplayDoubleParam("Bead Distance");
                base.DisplayStringParam("Trigg Data");
            }
        }

        /// <summary>
        /// Adds Process as a read-only row whose text is m_roboticParametersEditor's complex
        /// representation of that id.
        /// </summary>
        protected virtual void DisplayContProcess()
        {
            string id = "Process";
            base.AddReadOnlyStringParameter(id);
            string val = m_roboticParametersEditor.GetComplexRepresentation(id);
            base.SetStringValue(id, val);
        }    

        /// <summary>
        /// Via is tested before weld, so an object reporting both gets the Gun Number row.
        /// </summary>
        protected virtual void DisplayGun()
        {
            if (CurrEditedObj.IsVia)
                DisplayStringParam("Gun Number");
            else
                if (CurrEditedObj.IsWeld)
                    DisplayStringParam("Gun Data");
        }

        /// <summary>
        /// Works only on a single location. Each robotic trigger is shown with a 1-based number, so
        /// three triggers appear as 1, 2 and 3. The loop is bounded by numTriggers, so the array
        /// must hold at least that many entries.
        /// </summary>
        protected virtual void DisplayPaintParameters()
        {
            if (base.CurrEditedObjectAsSingleLoc == null)
                return;
            int numTriggers = base.CurrEditedObjectAsSingleLoc.NumRoboticTriggers;
            COlpUtilRoboticTrigger[] roboticTriggers =
                base.CurrEditedObjectAsSingleLoc.RoboticTriggers;
            for (int i = 0; i < numTriggers; i++)
                DisplayTrigger(i + 1, roboticTriggers[i]);
        }
        #endregion

        #region PROPERTIES

        private CApGalleTorTeachPendant App
        {
            get { return m_app as CApGalleTorTeachPendant; }
        }

        /// <summary>
        /// The as-cast yields null when the motion object does not implement this interface.
        /// </summary>
        private IApGalleTorMotionParametrizableObjectWithCommands CurrEditedObj
        {
            get { return CurrEditedData.MotionObject as IApGalleTorMotionParametrizableObjectWithCommands; }
        }

        #endregion

        #region Component Designer generated code

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CCtrlGalleTorProcessParametersEditor
			// 
			this.Name = "CCtrlGalleTorProcessParametersEditor";
			this.ResumeLayout(false);

		}
		#endregion

        #region EVENT HANDLERS

        /// <summary>
        /// A string change is forwarded and then followed by a full rebuild; the real and integer
        /// handlers below only forward the change.
        /// </summary>
        protected void OnStringValueChanged(string param, string val)
        {
            m_roboticParametersEditor.OnComplexValueChanged(param, val);
            DisplayParameters();
        }

        protected void OnRealValueChanged(string param, double val)
        {
            // Doubles are converted with COlpUtilMisc.DoubleToString before forwarding, and
            // integers with ToString.
            m_roboticParametersEditor.OnComplexValueChanged(param, COlpUtilMisc.DoubleToString(val));
        }

        protected void OnIntValueChanged(string param, int val)
        {
            m_roboticParametersEditor.OnComplexValueChanged(param, val.ToString());
        }

        #endregion
    }
}

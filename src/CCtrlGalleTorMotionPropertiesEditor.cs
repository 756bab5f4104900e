/*
 * Provides an abstract user control that lists the motion properties of a robot location in a list
 * box and lets the user add, edit and remove them. One of three DisplayProperties overloads
 * records what is being edited: a single location, a location list or an operation. It then calls
 * the virtual DisplayProperties, which clears the list, rebuilds the Add context menu for the
 * robot's controller version and, for a single location only, adds one text entry per property
 * that has a value. Add-menu items, list double-clicks and the Delete key lead to handlers that
 * either open a modal editor dialog or set an enumerated value on the edited object, and each of
 * these paths ends by calling DisplayProperties again so the list follows the object. Entry text
 * always begins with the property name, because EditProperty and DeleteProperty identify the
 * property by prefix match.
 */
namespace TxEuGalleTor.TeachPendant
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

    using TxEuOlpUtil;

    using Tecnomatix.Engineering.Ui;

    using TxEuGalleTor.Common;

	/// <summary>
	/// Summary description for CCtrlGalleTorMotionPropertiesEditor.
	/// </summary>
	public abstract class CCtrlGalleTorMotionPropertiesEditor : System.Windows.Forms.UserControl
	{
        #region CONSTANTS

        private const string C_STR_SET = "Set";

        // Place the following constants according to the Standard Properties 
        // Context Menu initialization in the InitializeStandardPropertiesMenuItems
        // method.
        private const int C_INT_VELSET_MI = 0;
        private const int C_INT_ACCSET_MI = 1;
        /// <summary>
        /// These are insertion indexes for MenuItems.Add(index, item). With a version 6 controller
        /// the menu first holds VelSet, AccSet, PathAccLim and WorldAccLim. Inserting SingArea at
        /// 2, ConfL at 3, ConfJ at 4 and MotionProcessModeSet at 5 then yields VelSet, AccSet,
        /// SingArea, ConfL, ConfJ, MotionProcessModeSet, PathAccLim, WorldAccLim. Below version 6
        /// the menu ends after ConfJ.
        /// </summary>
        private const int C_INT_SINGAREA_MI = 2;
        private const int C_INT_CONFL_MI = 3;
        private const int C_INT_CONFJ_MI = 4;
        private const int C_INT_MOTION_PROCESS_MODE_SET_MI = 5;

        #endregion
        #region PRIVATE MEMBERS

        /// <summary>
        /// Holds the editor dialog last opened by an Edit...Property method. The Add button and
        /// list double-click handlers close it and set this back to null before opening anything
        /// else.
        /// </summary>
        private TxForm m_currDlg = null;
        #endregion
        #region CONTROLS

        private System.Windows.Forms.Button        m_btnAdd;
        private System.Windows.Forms.ListBox       m_lbxMoProperties;
        private System.Windows.Forms.Label         m_lblMoProperties;
        #endregion
        private System.ComponentModel.Container components;

        /// <summary>
        /// The teach pendant application, used for the busy cursor, the robot's controller version
        /// and as an argument to every editor dialog.
        /// </summary>
        protected CApGalleTorTeachPendant       m_app;
        /// <summary>
        /// Each public DisplayProperties call sets one of m_loc, m_locList and m_op and resets the
        /// other two to null.
        /// </summary>
        protected CApGalleTorLocation           m_loc;
        protected CApGalleTorLocationList       m_locList;
        protected CApGalleTorRoboticOperation   m_op;

        /// <summary>
        /// Rebuilt from scratch on every DisplayProperties call, so its version-dependent items
        /// match the robot of the object now displayed.
        /// </summary>
        private ContextMenu        m_cmnAddProperty = new ContextMenu();
        /// <summary>
        /// A shared popup for choosing a value for an existing SingArea, ConfL, ConfJ or
        /// MotionProcessModeSet entry. Its items are cleared and re-added each time it is shown, so
        /// only the current property's choices appear.
        /// </summary>
        private ContextMenu        m_cmnPopUpProps = new System.Windows.Forms.ContextMenu();
   
		public CCtrlGalleTorMotionPropertiesEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

        #region PROPERTIES

        /// <summary>
        /// True only while a single location is edited; the list is filled and the Add menu is
        /// offered only in this mode.
        /// </summary>
        private bool IsSingleSelectionMode
        {
            get { return (m_loc != null); }
        }

        /// <summary>
        /// Returns the single location when one is set, otherwise the location list. When an
        /// operation is edited, both fields are null and so is this result.
        /// </summary>
        private IApGalleTorMotionParametrizableObjectWithCommands CurrEditedObj
        {
            get 
            { 
                if (m_loc != null)
                    return m_loc;
                return m_locList;
            }
        }

        protected CApGalleTorTeachPendant App
        { 
            get { return m_app; }
        }

        protected TxForm CurrDlg
        { 
            get { return m_currDlg; }
            set { m_currDlg = value; }
        }
        #endregion
        #region VIRTUAL METHODS

        /// <summary>
        /// Chooses the editor from the prefix of a list entry's text, so a value after the name is
        /// ignored: the entry ConfL \On opens the ConfL popup. An entry that matches no prefix does
        /// nothing. Derived classes may override this to handle further names.
        /// </summary>
        protected virtual void EditProperty(string propertyName)
        {
            if (propertyName.StartsWith("VelSet"))
                EditVelSetProperty();
            else
                if (propertyName.StartsWith("AccSet"))
                    EditAccSetProperty();
                else
                    if (propertyName.StartsWith("SingArea"))
                        EditSingAreaProperty();
                    else
                        if (propertyName.StartsWith("ConfL"))
                            EditConfLProperty();
                        else
                            if (propertyName.StartsWith("ConfJ"))
                                EditConfJProperty();
                            else
                                if (propertyName.StartsWith("PathAccLim"))
                                    EditPathAccLimProperty();
                                else
                                    if (propertyName.StartsWith("WorldAccLim"))
                                        EditWorldAccLimProperty();
                                    else
                                        if (propertyName.StartsWith("MotionProcessModeSet"))
                                            EditMotionProcessModeSet();
        }


        /// <summary>
        /// Display the parameters description on the operation currently 
        /// edited in this control.
        /// Should be overriden by descendent classes that in order to add other 
        /// parameters, should call first the basic method to add the mutal ones  
        /// then add the other parameters and display them.
        /// </summary>
        protected virtual void DisplayProperties()
        {
            // Shows the busy cursor while the list and menu are rebuilt and restores it at the
            // end.
            m_app.SetBusyCursor();
            m_lbxMoProperties.Items.Clear();
            // The Add menu is rebuilt here along with the list, because its version-6 items must
            // match the robot of the object now shown.
            InitializeStandardPropertiesMenuItems();
            // Location lists and operations end with an empty list. Each Display method adds a row
            // only when its property has a value. Rows appear in the order VelSet, WorldAccLim,
            // AccSet, PathAccLim, MotionProcessModeSet, SingArea, ConfL, ConfJ, and the
            // WorldAccLim, PathAccLim and MotionProcessModeSet rows appear only for controller
            // version 6 or later.
            if (IsSingleSelectionMode)
            {
                DisplayVelSet();
                if (m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.VERSION_6)
                    DisplayWorldAccLim();
                DisplayAccSet();
                if (m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.VERSION_6)
                {
                    DisplayPathAccLim();
                    DisplayMotionProcessModeSet();
                }
                DisplaySingArea();
                DisplayConfL();
                DisplayConfJ();
            }
            m_app.RestoreCursor();
        }

        #endregion
        #region PUBLIC METHODS

        /// <summary>
        /// Remember in the base class the currently edited data and 
        /// call display parameters.
        /// </summary>
        public void DisplayProperties(CApGalleTorTeachPendant app, 
            CApGalleTorLocation loc)
        {
            // Storing the target and clearing the other two fields makes CurrEditedObj and
            // IsSingleSelectionMode reflect only the latest call; the two overloads below do the
            // same for their targets.
            m_app = app;
            m_loc = loc;
            m_locList = null;
            m_op = null;
            DisplayProperties();
        }

        public void DisplayProperties(CApGalleTorTeachPendant app, 
            CApGalleTorLocationList locList)
        {
            m_app = app;
            m_loc = null;
            m_locList = locList;
            m_op = null;
            DisplayProperties();
        }

        public void DisplayProperties(CApGalleTorTeachPendant app, 
            CApGalleTorRoboticOperation op)
        {
            m_app = app;
            m_loc = null;
            m_locList = null;
            m_op = op;
            DisplayProperties();
        }

        #endregion
        #region PRIVATE METHODS

        /// <summary>
        /// Resets the values behind the named entry to their undefined state, using the same prefix
        /// matching as EditProperty, then rebuilds the list from the object. VelSet and AccSet each
        /// reset two numeric fields to the ABB undefined constant; the others reset one enum or set
        /// one object to null.
        /// </summary>
        private void DeleteProperty(string propertyName)
        {
            if (propertyName.StartsWith("VelSet"))
            {
                CurrEditedObj.RrsOverrideSpeed = CGalleTorConst.C_DBL_ABB_UNDEFINED;
                CurrEditedObj.MaxSpeed = CGalleTorConst.C_DBL_ABB_UNDEFINED;
            }
            else if (propertyName.StartsWith("AccSet"))
            {
                CurrEditedObj.RrsOverrideAcceleration = CGalleTorConst.C_DBL_ABB_UNDEFINED;
                CurrEditedObj.AccelerationRamp = CGalleTorConst.C_DBL_ABB_UNDEFINED;
            }
            else if (propertyName.StartsWith("SingArea"))
            {
                CurrEditedObj.RrsOrientationInterpolationMode = EnumOlpUtilRrsOrientationInterpolationMode.UNDEFINED;
            }
            else if (propertyName.StartsWith("ConfL"))
                CurrEditedObj.ConfLFlag = EnumOlpUtilOnOff.UNDEFINED;
            else if (propertyName.StartsWith("ConfJ"))
                CurrEditedObj.ConfJFlag = EnumOlpUtilOnOff.UNDEFINED;
            else if (propertyName.StartsWith("PathAccLim"))
                CurrEditedObj.PathAccLim = null;
            else if (propertyName.StartsWith("WorldAccLim"))
                CurrEditedObj.WorldAccLim = null;
            else if (propertyName.StartsWith("MotionProcessModeSet"))
                CurrEditedObj.MotionProcessModeSet = EnumGalleTorMotionProcessMode.UNDEFINED;
            DisplayProperties();
        }

        /// <summary>
        /// Rebuilds the Add menu. VelSet and AccSet are always added; PathAccLim and WorldAccLim
        /// are added only when a robot is known and its controller version is 6 or later. Submenus
        /// are then inserted at the C_INT_*_MI positions. The submenu items share their click
        /// handlers with the popups built by the Edit methods for SingArea, ConfL, ConfJ and
        /// MotionProcessModeSet.
        /// </summary>
        private void InitializeStandardPropertiesMenuItems()
        {
            m_cmnAddProperty.MenuItems.Clear();
            m_cmnAddProperty.MenuItems.Add("VelSet", new System.EventHandler(this.OnVelSetClickCb));
            m_cmnAddProperty.MenuItems.Add("AccSet", new System.EventHandler(this.OnAccSetClickCb));
            if ((m_app.Robot != null) && (m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.VERSION_6))
            {
                m_cmnAddProperty.MenuItems.Add("PathAccLim", new System.EventHandler(this.OnPathAccLimClickCb));
                m_cmnAddProperty.MenuItems.Add("WorldAccLim", new System.EventHandler(this.OnWorldAccLimClickCb));
            }
            MenuItem mi = new MenuItem();
            mi.Text = "SingArea";
            mi.MenuItems.Add(new MenuItem("\\Wrist", 
                new System.EventHandler(OnSingAreaWristClickCb)));
            mi.MenuItems.Add(new MenuItem("\\Off", 
                new System.EventHandler(OnSingAreaOffClickCb)));
            // Inserting at index 2 places SingArea ahead of PathAccLim and WorldAccLim whenever
            // those were added.
            m_cmnAddProperty.MenuItems.Add(C_INT_SINGAREA_MI, mi);
            mi = new MenuItem();
            mi.Text = "ConfL";
            mi.MenuItems.Add(new MenuItem("\\On", 
                new System.EventHandler(OnConfLOnClickCb)));
            mi.MenuItems.Add(new MenuItem("\\Off", 
                new System.EventHandler(OnConfLOffClickCb)));
            m_cmnAddProperty.MenuItems.Add(C_INT_CONFL_MI, mi);
            mi = new MenuItem();
            mi.Text = "ConfJ";
            mi.MenuItems.Add(new MenuItem("\\On", 
                new System.EventHandler(OnConfJOnClickCb)));
            mi.MenuItems.Add(new MenuItem("\\Off", 
                new System.EventHandler(OnConfJOffClickCb)));
            m_cmnAddProperty.MenuItems.Add(C_INT_CONFJ_MI, mi);
            if ((m_app.Robot != null) && (m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.VERSION_6))
            {
                mi = new MenuItem();
                mi.Text = "MotionProcessModeSet";
                mi.MenuItems.Add(new MenuItem("OPTIMAL_CYCLE_TIME_MODE", 
                    new System.EventHandler(OnMotionProcessModeSetOptimalCycleTimeClickCb)));
                mi.MenuItems.Add(new MenuItem("LOW_SPEED_ACCURACY_MODE", 
                    new System.EventHandler(OnMotionProcessModeSetLowSpeedAccuracyModeClickCb)));
                mi.MenuItems.Add(new MenuItem("LOW_SPEED_STIFF_MODE", 
                    new System.EventHandler(OnMotionProcessModeSetLowSpeedStiffModeClickCb)));

                m_cmnAddProperty.MenuItems.Add(C_INT_MOTION_PROCESS_MODE_SET_MI, mi);
            }
        }

        /// <summary>
        /// Each of these Display methods appends the property's own string form and skips the
        /// property when it is null.
        /// </summary>
        private void DisplayVelSet()
        {
            if (CurrEditedObj.VelSet == null)
                return;
            m_lbxMoProperties.Items.Add(CurrEditedObj.VelSet.ToString());
        }

        private void DisplayWorldAccLim()
        {
            if (CurrEditedObj.WorldAccLim == null)
                return;
            m_lbxMoProperties.Items.Add(CurrEditedObj.WorldAccLim.ToString());
        }

        private void DisplayAccSet()
        {
            if (CurrEditedObj.AccSet == null)
                return;
            m_lbxMoProperties.Items.Add(CurrEditedObj.AccSet.ToString());
        }

        private void DisplayPathAccLim()
        {
            if (CurrEditedObj.PathAccLim == null)
                return;
            m_lbxMoProperties.Items.Add(CurrEditedObj.PathAccLim.ToString());
        }

        /// <summary>
        /// The undefined mode adds nothing. Any other value is shown as the name followed by the
        /// enum name, for example MotionProcessModeSet LOW_SPEED_STIFF_MODE.
        /// </summary>
        private void DisplayMotionProcessModeSet()
        {
            if (CurrEditedObj.MotionProcessModeSet != EnumGalleTorMotionProcessMode.UNDEFINED)
            {
                string str = string.Format("MotionProcessModeSet {0}", 
                    CurrEditedObj.MotionProcessModeSet.ToString());
                m_lbxMoProperties.Items.Add(str);
            }
        }

        /// <summary>
        /// Only the Wrist and Off modes produce an entry, which reads SingArea \Wrist or SingArea
        /// \Off; the leading name lets EditProperty and DeleteProperty recognise it.
        /// </summary>
        private void DisplaySingArea()
        {
            if (CurrEditedObj.RrsOrientationInterpolationMode == EnumOlpUtilRrsOrientationInterpolationMode.Wrist)
                m_lbxMoProperties.Items.Add(string.Format("{0} {1}", "SingArea", "\\Wrist"));
            if (CurrEditedObj.RrsOrientationInterpolationMode == EnumOlpUtilRrsOrientationInterpolationMode.Off)
                m_lbxMoProperties.Items.Add(string.Format("{0} {1}", "SingArea", "\\Off"));
        }

        /// <summary>
        /// UNDEFINED, or any value other than On and Off, adds no row.
        /// </summary>
        private void DisplayConfL()
        {
            if (CurrEditedObj.ConfLFlag == EnumOlpUtilOnOff.On)
                m_lbxMoProperties.Items.Add(string.Format("{0} {1}", "ConfL", "\\On"));
            if (CurrEditedObj.ConfLFlag == EnumOlpUtilOnOff.Off)
                m_lbxMoProperties.Items.Add(string.Format("{0} {1}", "ConfL", "\\Off"));
        }

        private void DisplayConfJ()
        {
            if (CurrEditedObj.ConfJFlag == EnumOlpUtilOnOff.On)
                m_lbxMoProperties.Items.Add(string.Format("{0} {1}", "ConfJ", "\\On"));
            if (CurrEditedObj.ConfJFlag == EnumOlpUtilOnOff.Off)
                m_lbxMoProperties.Items.Add(string.Format("{0} {1}", "ConfJ", "\\Off"));
        }

        #endregion
        #region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CCtrlGalleTorMotionPropertiesEditor));
			this.m_lbxMoProperties = new System.Windows.Forms.ListBox();
			this.m_btnAdd = new System.Windows.Forms.Button();
			this.m_lblMoProperties = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_lbxMoProperties
			// 
			resources.ApplyResources(this.m_lbxMoProperties, "m_lbxMoProperties");
			this.m_lbxMoProperties.Name = "m_lbxMoProperties";
			this.m_lbxMoProperties.DoubleClick += new System.EventHandler(this.m_lbxMoPropertiesDoubleClickCb);
			this.m_lbxMoProperties.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_lbxMoPropertiesKeyUpCb);
			// 
			// m_btnAdd
			// 
			resources.ApplyResources(this.m_btnAdd, "m_btnAdd");
			this.m_btnAdd.Name = "m_btnAdd";
			this.m_btnAdd.Click += new System.EventHandler(this.m_btnAdd_Click);
			// 
			// m_lblMoProperties
			// 
			resources.ApplyResources(this.m_lblMoProperties, "m_lblMoProperties");
			this.m_lblMoProperties.Name = "m_lblMoProperties";
			// 
			// CCtrlGalleTorMotionPropertiesEditor
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.m_lblMoProperties,
            this.m_btnAdd,
            this.m_lbxMoProperties});
			this.Name = "CCtrlGalleTorMotionPropertiesEditor";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}
		#endregion
        #region WINDOW EVENT HANDLERS

        /// <summary>
        /// Pressing Delete on a selected entry removes that property through DeleteProperty.
        /// </summary>
        private void m_lbxMoPropertiesKeyUpCb(object sender, 
            System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && m_lbxMoProperties.SelectedItem != null)
            {
                string propertyName = m_lbxMoProperties.SelectedItem.ToString();
                if (propertyName != null)
                    DeleteProperty(propertyName);
            }
        }

        /// <summary>
        /// Closes any tracked editor dialog first. The Add menu opens at the button's top-left
        /// corner, and only in single-location mode, so nothing can be added for a location list or
        /// an operation.
        /// </summary>
        private void m_btnAdd_Click(object sender, System.EventArgs e)
        {
            if (m_currDlg != null)
            {
                m_currDlg.Close();
                m_currDlg = null;
            }

            if (IsSingleSelectionMode)
                m_cmnAddProperty.Show(m_btnAdd, new Point(0, 0));
        }

        /// <summary>
        /// Opens the editor for the double-clicked entry after closing any tracked dialog; with no
        /// selection, nothing is opened.
        /// </summary>
        private void m_lbxMoPropertiesDoubleClickCb(object sender, System.EventArgs e)
        {
            if (m_currDlg != null)
            {
                m_currDlg.Close();
                m_currDlg = null;
            }
            if (m_lbxMoProperties.SelectedItem != null)
            {
                string propertyName = m_lbxMoProperties.SelectedItem.ToString();
                EditProperty(propertyName);
            }
        }

        private void OnVelSetClickCb(object sender, System.EventArgs e)
        {
            EditVelSetProperty();
        }

        /// <summary>
        /// Opens a modal editor seeded with the current VelSet. The new value is written back only
        /// when the dialog returns OK, but the list is redisplayed either way. AccSet, PathAccLim
        /// and WorldAccLim follow the same pattern below.
        /// </summary>
        private void EditVelSetProperty()
        {
            CUiGalleTorVelSetEditor velDlg = new CUiGalleTorVelSetEditor(m_app, CurrEditedObj.VelSet);
            CurrDlg = velDlg;
            if ((velDlg != null) && (velDlg.ShowDialog(this) == DialogResult.OK))
                CurrEditedObj.VelSet = velDlg.VelSet;
            DisplayProperties();
        }

        private void OnAccSetClickCb(object sender, System.EventArgs e)
        {
            EditAccSetProperty();
        }

        private void EditAccSetProperty()
        {
            CUiGalleTorAccSetEditor accDlg = new CUiGalleTorAccSetEditor(m_app, CurrEditedObj.AccSet);
            CurrDlg = accDlg;
            if ((accDlg != null) && (accDlg.ShowDialog(this) == DialogResult.OK))
                CurrEditedObj.AccSet = accDlg.AccSet;
            DisplayProperties();
        }

        /// <summary>
        /// Shows a popup at the list's top-left with the two SingArea choices. This method changes
        /// nothing itself; the chosen item's handler stores the value and redisplays.
        /// </summary>
        private void EditSingAreaProperty()
        {
            m_cmnPopUpProps.MenuItems.Clear();
            m_cmnPopUpProps.MenuItems.Add("\\Wrist", 
                new System.EventHandler(OnSingAreaWristClickCb));
            m_cmnPopUpProps.MenuItems.Add("\\Off", 
                new System.EventHandler(OnSingAreaOffClickCb));
            m_cmnPopUpProps.Show(m_lbxMoProperties, new Point(0, 0));
        }

        private void OnPathAccLimClickCb(object sender, System.EventArgs e)
        {
            EditPathAccLimProperty();
        }

        private void EditPathAccLimProperty()
        {
            CUiGalleTorPathAccLimEditor plDlg = 
                new CUiGalleTorPathAccLimEditor(m_app, 
                CurrEditedObj.PathAccLim);
            CurrDlg = plDlg;
            if ((plDlg != null) && (plDlg.ShowDialog(this) == DialogResult.OK))
                CurrEditedObj.PathAccLim = plDlg.PathAccLim;
            DisplayProperties();
        }

        private void OnWorldAccLimClickCb(object sender, System.EventArgs e)
        {
            EditWorldAccLimProperty();
        }

        private void EditWorldAccLimProperty()
        {
            CUiGalleTorWorldAccLimEditor wlDlg = new 
                CUiGalleTorWorldAccLimEditor(m_app, 
                CurrEditedObj.WorldAccLim);
            CurrDlg = wlDlg;
            if ((wlDlg != null) && (wlDlg.ShowDialog(this) == DialogResult.OK))
                CurrEditedObj.WorldAccLim = wlDlg.WorldAccLim;
            DisplayProperties();
        }

        /// <summary>
        /// Each MotionProcessModeSet handler stores one mode and redisplays. These handlers serve
        /// both the Add submenu and the edit popup.
        /// </summary>
        private void OnMotionProcessModeSetOptimalCycleTimeClickCb(object sender, System.EventArgs e)
        {
            CurrEditedObj.MotionProcessModeSet = EnumGalleTorMotionProcessMode.OPTIMAL_CYCLE_TIME_MODE;
            DisplayProperties();
        }

        private void OnMotionProcessModeSetLowSpeedAccuracyModeClickCb(object sender, System.EventArgs e)
        {
            CurrEditedObj.MotionProcessModeSet = EnumGalleTorMotionProcessMode.LOW_SPEED_ACCURACY_MODE;
            DisplayProperties();
        }

        private void OnMotionProcessModeSetLowSpeedStiffModeClickCb(object sender, System.EventArgs e)
        {
            CurrEditedObj.MotionProcessModeSet = EnumGalleTorMotionProcessMode.LOW_SPEED_STIFF_MODE;
            DisplayProperties();
        }

        private void EditMotionProcessModeSet()
        {
            m_cmnPopUpProps.MenuItems.Clear();
            m_cmnPopUpProps.MenuItems.Add(new MenuItem("OPTIMAL_CYCLE_TIME_MODE", 
                new System.EventHandler(OnMotionProcessModeSetOptimalCycleTimeClickCb)));
            m_cmnPopUpProps.MenuItems.Add(new MenuItem("LOW_SPEED_ACCURACY_MODE", 
                new System.EventHandler(OnMotionProcessModeSetLowSpeedAccuracyModeClickCb)));
            m_cmnPopUpProps.MenuItems.Add(new MenuItem("LOW_SPEED_STIFF_MODE", 
                new System.EventHandler(OnMotionProcessModeSetLowSpeedStiffModeClickCb)));

            m_cmnPopUpProps.Show(m_lbxMoProperties, new Point(0, 0));
        }

        /// <summary>
        /// Serves the Add submenu and the edit popup alike.
        /// </summary>
        private void OnSingAreaWristClickCb(object sender, System.EventArgs e)
        {
            CurrEditedObj.RrsOrientationInterpolationMode = EnumOlpUtilRrsOrientationInterpolationMode.Wrist;
            DisplayProperties();
        }

        private void OnSingAreaOffClickCb(object sender, System.EventArgs e)
        {
            CurrEditedObj.RrsOrientationInterpolationMode = EnumOlpUtilRrsOrientationInterpolationMode.Off;
            DisplayProperties();
        }

        /// <summary>
        /// Uses the same popup pattern as EditSingAreaProperty, with the On and Off handlers
        /// setting ConfLFlag.
        /// </summary>
        private void EditConfLProperty()
        {
            m_cmnPopUpProps.MenuItems.Clear();
            m_cmnPopUpProps.MenuItems.Add("\\On", 
                new System.EventHandler(OnConfLOnClickCb));
            m_cmnPopUpProps.MenuItems.Add("\\Off", 
                new System.EventHandler(OnConfLOffClickCb));
            m_cmnPopUpProps.Show(m_lbxMoProperties, new Point(0, 0));
        }

        private void OnConfLOnClickCb(object sender, System.EventArgs e)
        {
            CurrEditedObj.ConfLFlag = EnumOlpUtilOnOff.On;
            DisplayProperties();
        }

        private void OnConfLOffClickCb(object sender, System.EventArgs e)
        {
            CurrEditedObj.ConfLFlag = EnumOlpUtilOnOff.Off;
            DisplayProperties();
        }

        /// <summary>
        /// Uses the same popup pattern for ConfJFlag.
        /// </summary>
        private void EditConfJProperty()
        {
            m_cmnPopUpProps.MenuItems.Clear();
            m_cmnPopUpProps.MenuItems.Add("\\On", 
                new System.EventHandler(OnConfJOnClickCb));
            m_cmnPopUpProps.MenuItems.Add("\\Off", 
                new System.EventHandler(OnConfJOffClickCb));
            m_cmnPopUpProps.Show(m_lbxMoProperties, new Point(0, 0));
        }

        private void OnConfJOnClickCb(object sender, System.EventArgs e)
        {
            CurrEditedObj.ConfJFlag = EnumOlpUtilOnOff.On;
            DisplayProperties();
        }

        private void OnConfJOffClickCb(object sender, System.EventArgs e)
        {
            CurrEditedObj.ConfJFlag = EnumOlpUtilOnOff.Off;
            DisplayProperties();
        }
        #endregion
    }
}

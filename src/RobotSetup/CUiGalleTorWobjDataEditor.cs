/*
 * Lists the robot's wobjdata entries in a combo box, shows the chosen entry as a user frame and an
 * object frame in two frame editor controls, and lets the user save or delete entries. Choosing an
 * entry runs UpdateData, which picks the user frame's reference frame (world, tool or mechanical
 * unit object frame) and displays the user frame first and then the object frame relative to the
 * user frame's dummy frame. Changing the robot-hold, program-frame or mechanical unit combo runs
 * UpdateReframe, which keeps both relative offsets but moves them onto the new reference. OK
 * builds a new data object from the relative locations shown in the controls and adds it to the
 * robot. A successful save or delete ends with InitUi, which resets the form.
 */
using System.Resources;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System;
using System.Collections;
using System.Collections.Specialized;
using global::System.Diagnostics;
using TxEuOlpUtil;

namespace TxEuGalleTor.RobotSetup
{
    /// <summary>
    /// Dialog handling wobjdata values
    /// </summary>
    public class CUiGalleTorWobjDataEditor : CUiGalleTorDataEditor
    {
        /// <summary>
        /// Current wobjdata values
        /// </summary>
        private Common.CApGalleTorWobjData m_wobjData;

        /// <summary>
        /// Current wobj name
        /// </summary>
        private string m_wobjName;

        /// <summary>
        /// All wobjdata values
        /// </summary>
        private ArrayList m_allWobjData;

        /// <summary>
        /// Current user frame absolute location
        /// Used for updating the object frame on userframe coordinate changes
        /// </summary>
        private Tecnomatix.Engineering.TxTransformation m_UserFrameAbsoluteLocation;

        /// <summary>
        /// Set once in the constructor. When it is false the mechanical unit combo is never filled,
        /// and the user frame is forced to be program-defined.
        /// </summary>
        private bool m_isMechUnitListAvailable;

        private Button m_btnCancel;
        private Button m_btnDelete;
        private Button m_btnDeleteAll;
        private Button m_btnOk;
        private Label m_lblRobotHold;
        /// <summary>
        /// Its text is compared with the literal strings "True" and "False" and parsed with
        /// StringToBool on OK, so its items must keep exactly those spellings.
        /// </summary>
        private ComboBox m_cbxRobotHold;
        private ComboBox m_cbxUserFrameProg;
        private Label m_lblUseFrameProg;
        private Label m_lblMechUnit;
        /// <summary>
        /// Item 0 is the plain string "Default value" and the rest are CComboDataItem entries; the
        /// user can also type a name.
        /// </summary>
        private ComboBox m_cbxWobj;
        private Label m_lblWobj;
        private GroupBox groupBox1;
        /// <summary>
        /// The dummy frame of this control is the parent of the object frame, so the user frame
        /// must always be displayed before the object frame.
        /// </summary>
        private CCtrlGalleTorAbbFrameEditor m_ctrlUserFrame;
        private GroupBox groupBox2;
        private ComboBox m_cbxMechUnit;
        private CCtrlGalleTorAbbFrameEditor m_ctrlObjectFrame;
        private Label m_lblStorageType;
        /// <summary>
        /// Lists the storage range descriptions except INLINE. It is enabled only when the base
        /// class allows storage type editing.
        /// </summary>
        private ComboBox m_cbxStorageType;

        /// <summary>
        /// Constructor. Initializes a new class.
        /// </summary>
        public CUiGalleTorWobjDataEditor(CApGalleTorRobotSetup app, bool editStorageType) : base(app, editStorageType)
        {
            // Only a null list marks the units as unavailable. An empty list still counts as
            // available and just leaves the combo empty.
            if (Robot.MechanicalUnitHandler.MechanicalUnits == null)
            {
                m_isMechUnitListAvailable = false;
            }
            else
                m_isMechUnitListAvailable = true;

            // Set data member variables
            m_wobjData = null;
            m_wobjName = string.Empty;

            // Initialize form
            m_cbxRobotHold.Items.Clear();
            // These literals must match the "True"/"False" comparisons in DataMissing,
            // UpdateReframe and InitMechUnitsAndUserFrameProg.
            m_cbxRobotHold.Items.Add("True");
            m_cbxRobotHold.Items.Add("False");
            m_cbxUserFrameProg.Items.Clear();
            m_cbxUserFrameProg.Items.Add("True");
            m_cbxUserFrameProg.Items.Add("False");

            if (m_isMechUnitListAvailable)
            {
                m_cbxMechUnit.Items.Clear();
                foreach (Common.CApGalleTorMechanicalUnit mechUnit in Robot.MechanicalUnitHandler.MechanicalUnits)
                {
                    m_cbxMechUnit.Items.Add(mechUnit.Name);
                }
            }

            // Runs after the boolean and mechanical unit combos are filled, because it sets their
            // default text.
            InitUi();

            // Set the search mode
            SemiModal = false;
        }
        /// <summary>
        /// Initialize ui
        /// </summary>
        private void InitUi()
        {
            // Initialize user frame control
            m_ctrlUserFrame.Init(App);

            // Initialize object frame control
            m_ctrlObjectFrame.Init(App);

            // Editing stays locked until UpdateData accepts a wobj name.
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            m_cbxRobotHold.Enabled = false;
            m_cbxUserFrameProg.Enabled = false;
            m_cbxMechUnit.Enabled = false;

            // The count includes only entries with an empty Module. For example, 3 entries of
            // which 2 belong to modules return 1, and Delete All is switched on.
            if (FillAvailableWobjCombo() > 0)
            {
                m_btnDeleteAll.Enabled = true;
            }

            // Set default values
            m_cbxRobotHold.Text = "False";
            // The defaults are: not held by the robot, and a user frame defined in the program.
            m_cbxUserFrameProg.Text = "True";

            // INLINE is removed from the list, so that range can never be chosen here.
            StringCollection allStorageTypeDescriptions = COlpUtilMisc.GetAllDescriptions(typeof(Common.EnumGalleTorDataDeclarationRange));
            allStorageTypeDescriptions.Remove(COlpUtilMisc.GetDescription(Common.EnumGalleTorDataDeclarationRange.INLINE));

            m_cbxStorageType.Items.Clear();
            foreach (string description in allStorageTypeDescriptions)
            {
                m_cbxStorageType.Items.Add(description);
            }

            // Any exception from the selection is swallowed, so a missing PERS description does
            // not stop the dialog from opening.
            try
            {
                    m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(Common.EnumGalleTorDataDeclarationRange.PERS);
            }
            catch { }
        }

        /// <summary>
        /// Returns the reference frame required to create the desired user frame based on the
        /// attributes of the specified wobjdata
        /// </summary>
        /// <param name="data"> Specified wobjdata </param>
        /// <returns> The required reference frame</returns>
        private Tecnomatix.Engineering.TxFrame GetUserFrameReferenceFrameFromData(Common.CApGalleTorWobjData data)
        {
            // The later checks override the earlier ones. World is the start, tool wins if
            // RobotHold is set, and the mechanical unit frame wins if UfProg is false. For
            // example, RobotHold=true with UfProg=false gives the object frame of UfMec.
            Tecnomatix.Engineering.TxFrame refFrame = ((COlpUtilRobotSystem)Robot).RrsWorldFrame;

            // If robhold is true then use the tool frame
            if (data.RobotHold) refFrame = ((COlpUtilRobotSystem)Robot).Toolframe;

            // If ufprog is false then use the mech unit object frame
            if (data.UfProg == false) refFrame = Robot.GetMechanicalUnitObjectFrame(data.UfMec);

            return refFrame;
        }

        /// <summary>
        /// Initializes the mech unit combobox, CAD frame flags and controls according to the current selected values in cbxWobj 
        /// and cbxUserFrameProg and checks occupancy by modules
        /// </summary>
        private void InitMechUnitsAndUserFrameProg()
        {
            /* If no mech units available disable combobox and leave the user frame as it 
             * is in editable state. Set program flag to true. */
            if (!m_isMechUnitListAvailable)
            {
                // Without mechanical units the user frame can only come from the program, so the
                // flag is forced to "True" and locked.
                m_cbxMechUnit.Enabled = false;
                m_ctrlUserFrame.Enabled = true;
                m_cbxUserFrameProg.Enabled = false;
                m_cbxUserFrameProg.Text = "True";
                return;
            }


            // The code reaches this point only when units exist; the program flag then becomes a
            // free choice.
            m_cbxUserFrameProg.Enabled = true;

            // If user frame program is false then user must specify mechanical unit
            if (m_cbxUserFrameProg.Text == "False")
            {
                // A non-program user frame sits on the unit's object frame, so a unit must be
                // picked and the coordinates cannot be edited.
                m_cbxMechUnit.Enabled = true;
                m_ctrlUserFrame.Enabled = false;
                return;
            }


            //reset user frame values
            if (m_cbxUserFrameProg.Text == "True")
            {
                // The unit name is cleared because OK passes m_cbxMechUnit.Text into the new data,
                // even when the user frame is program-defined.
                m_cbxMechUnit.Enabled = false;
                m_cbxMechUnit.Text = string.Empty;
                m_ctrlUserFrame.Enabled = true;
            }
        }

        /// <summary>
        /// Fills wobjname combobox with available wobjdata
        /// </summary>
        /// <returns> The number of available wobjdata </returns>
        private int FillAvailableWobjCombo()
        {
            m_cbxWobj.Items.Clear();
            m_cbxWobj.BeginUpdate();

            // Refreshes the cached list that DeleteAllClickCb iterates over.
            m_allWobjData = Robot.GetAllAvailableWobjData();
            int localWobjDataCount = 0;

            // UpdateData and the OK handler recognise this entry by its text.
            m_cbxWobj.Items.Add("Default value");
            foreach (Common.CApGalleTorWobjData data in m_allWobjData)
            {
                CUiGalleTorDataEditor.CComboDataItem item = new CUiGalleTorDataEditor.CComboDataItem(data);
                m_cbxWobj.Items.Add(item);
                // Entries that name a module are listed but not counted.
                if (string.IsNullOrEmpty(data.Module)) localWobjDataCount++;
            }
            m_cbxWobj.EndUpdate();
            m_cbxWobj.Text = string.Empty;
            // With the name cleared, OK and Delete do nothing until a new name is accepted.
            m_wobjName = string.Empty;
            m_cbxMechUnit.Enabled = false;

            return localWobjDataCount;
        }

        /// <summary>
        /// Checks if all necessary data is available
        /// </summary>
        private bool DataMissing()
        {
            // The object frame location and the robot-hold value are always required. The user
            // frame requirement depends on the program flag.
            if (m_ctrlObjectFrame.CurrAbsoluteLocation == null || m_cbxRobotHold.Text == "")
                return true;
            if (m_isMechUnitListAvailable)
            {
                // "False" needs a unit name, and "True" needs a user frame location. Any other
                // text adds no check.
                if (m_cbxUserFrameProg.Text == "False")
                {
                    // An empty unit name counts as missing data.
                    if (m_cbxMechUnit.Text == "")
                        return true;
                }
                else if (m_cbxUserFrameProg.Text == "True")
                {
                    if (m_ctrlUserFrame.CurrAbsoluteLocation == null)
                        return true;
                }

            }
            else if (m_ctrlUserFrame.CurrAbsoluteLocation == null)
                    return true;
            // Every required value is present.
            return false;
        }

        /// <summary>
        /// Updates wobjdata values and displays it as current active wobj name in combobox
        /// </summary>
        private void UpdateData()
        {
            // reset update
            bool occupiedByModule = false;

            // The text may be the display text of a combo item; it is replaced below if it fails
            // the name check.
            m_wobjName = m_cbxWobj.Text;

            // Everything is locked first. Only the branch at the end unlocks the controls again.
            m_cbxRobotHold.Enabled = false;
            m_cbxUserFrameProg.Enabled = false;
            m_ctrlUserFrame.Enabled = false;
            m_ctrlObjectFrame.Enabled = false;
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            m_cbxStorageType.Enabled = false;
            m_cbxMechUnit.Enabled = false;

            // This case shows a neutral user frame on the world frame and a neutral object frame
            // on that, with PERS storage. It returns before any control is unlocked, and OK
            // rejects this name too, so the default cannot be saved.
            if (m_wobjName == "Default value")
            {
                m_cbxRobotHold.Text = "False";
                m_cbxUserFrameProg.Text = "True";
                m_cbxMechUnit.Enabled = false;
                // The ABB-style offset string is parsed and applied to the world frame location.
                Tecnomatix.Engineering.TxTransformation transform1 =
                    m_app.RobotSystem.RrsWorldFrame.AbsoluteLocation *
                    Common.CGalleTorUtils.AbbStringToTxTransformation("[[0,0,0],[1,0,0,0]]");
                m_ctrlUserFrame.DisplayFrame(transform1, ((COlpUtilRobotSystem)Robot).RrsWorldFrame);
                if (m_ctrlUserFrame.DummyFrame != null) m_UserFrameAbsoluteLocation = m_ctrlUserFrame.DummyFrame.AbsoluteLocation;
                Tecnomatix.Engineering.TxTransformation transform2 =
                    m_ctrlUserFrame.DummyFrame.AbsoluteLocation *
                    Common.CGalleTorUtils.AbbStringToTxTransformation("[[0,0,0],[1,0,0,0]]");
                m_ctrlObjectFrame.DisplayFrame(transform2, m_ctrlUserFrame.DummyFrame);
                m_cbxStorageType.SelectedItem = COlpUtilMisc.
                    GetDescription(Common.EnumGalleTorDataDeclarationRange.PERS);
                m_app.ActiveSelect();
                return;
            }

            // When the display text of a selected data item fails the name check, the item's
            // DataName is used instead.
            if (m_cbxWobj.SelectedItem is CUiGalleTorDataEditor.CComboDataItem &&
                Common.CGalleTorConst.C_REGEX_DATA_CHECK.IsMatch(m_wobjName) == false)
                m_wobjName = ((CUiGalleTorDataEditor.CComboDataItem)m_cbxWobj.SelectedItem).DataName;


            Match match = Common.CGalleTorConst.C_REGEX_DATA_CHECK.Match(m_wobjName);
            // A name that fails the check leaves every control locked.
            if (match != null && match.Success)
            {
                Common.CApGalleTorWobjData data = Robot.GetWobjDataByName(m_wobjName);
                if (data != null)
                {
                    // Data that belongs to a module is displayed but stays read-only.
                    if (!string.IsNullOrEmpty(data.Module))
                        occupiedByModule = true;

                    Tecnomatix.Engineering.TxFrame refFrame = GetUserFrameReferenceFrameFromData(data);

                    // bool.ToString gives "True"/"False", which match the combo items.
                    m_cbxRobotHold.Text = data.RobotHold.ToString();
                    // Detach the object frame if the robot does not hold it
                    if (!data.RobotHold)
                        Robot.GetCreateObjectFrame(data).Detach();

                    if (data.UfProg)
                    {
                        m_cbxUserFrameProg.Text = "True";
                        m_cbxMechUnit.Enabled = false;
                        // Stored UFrame is relative to the reference, so absolute = reference
                        // absolute * UFrame. For example, an identity UFrame puts the user frame
                        // exactly on the reference.
                        Tecnomatix.Engineering.TxTransformation location = refFrame.AbsoluteLocation * data.UFrame;
                        m_ctrlUserFrame.DisplayFrame(location, refFrame);
                        if (m_ctrlUserFrame.DummyFrame != null)
                            m_UserFrameAbsoluteLocation = m_ctrlUserFrame.DummyFrame.AbsoluteLocation;
                    }
                    // User frame is relative mech unit object frame
                    else
                    {
                        m_cbxUserFrameProg.Text = "False";
                        if (occupiedByModule)
                        {
                            m_cbxUserFrameProg.Enabled = false;
                            m_cbxMechUnit.Enabled = false;
                        }
                        else
                        {
                            m_cbxMechUnit.Enabled = true;
                        }
                        m_cbxMechUnit.Text = data.UfMec;
                        // Here the user frame is shown at the unit's object frame itself, and the
                        // stored UFrame is not applied.
                        m_ctrlUserFrame.DisplayFrame(refFrame.AbsoluteLocation, refFrame);
                    }

                    // Object frame is relative user frame
                    Tecnomatix.Engineering.TxTransformation ofLocation = m_ctrlUserFrame.DummyFrame.AbsoluteLocation * data.OFrame;

                    // OFrame is relative to the user frame's dummy frame, which was displayed just
                    // above.
                    m_ctrlObjectFrame.DisplayFrame(ofLocation, m_ctrlUserFrame.DummyFrame);

                    string selectedStorageTypeDescription = COlpUtilMisc.GetDescription(data.DeclRange);
                    // The stored range is mapped to its description to pick the combo item.
                    m_cbxStorageType.SelectedItem = selectedStorageTypeDescription;


                    // Select the object frame
                    Tecnomatix.Engineering.TxFrame objectFrame = Robot.GetCreateObjectFrame(data);
                    // The entry's object frame is fetched with GetCreateObjectFrame and made the
                    // active selection.
                    m_app.ActiveSelect(objectFrame);
                }

                // This branch is reached both for existing entries without a module and for new
                // valid names with no stored data. The second case is how a new entry gets
                // created.
                if (!occupiedByModule)
                {
                    m_cbxRobotHold.Enabled = true;
                    m_ctrlObjectFrame.Enabled = true;
                    // Runs after the generic unlock, so the program flag can re-lock the unit
                    // combo or the user frame editor.
                    InitMechUnitsAndUserFrameProg();
                    m_btnOk.Enabled = true;
                    m_btnDelete.Enabled = true;

                    // This flag is inherited from the base class.
                    if (m_editStorageType)
                    {
                        m_cbxStorageType.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Displays the updated location
        /// </summary>
        private void UpdateReframe()
        {
            // Uses the same order as GetUserFrameReferenceFrameFromData but reads the combos. The
            // unit frame is used only once a unit is named.
            Tecnomatix.Engineering.TxFrame refFrame = m_app.RobotSystem.RrsWorldFrame;
            if (m_cbxRobotHold.Text == "True") refFrame = ((COlpUtilRobotSystem)Robot).Toolframe;
            if (m_cbxUserFrameProg.Text == "False" &&
                m_cbxMechUnit.Text != string.Empty)
                refFrame = Robot.GetMechanicalUnitObjectFrame(m_cbxMechUnit.Text);

            // Read before the user frame moves, so the object frame keeps its offset from the user
            // frame.
            Tecnomatix.Engineering.TxTransformation objectFrameRelativeLocation = m_ctrlObjectFrame.CurrRelativeLocation;

            // The relative offset stays and the reference changes. For example, a user frame 100
            // mm from the world frame ends up 100 mm from the tool frame when robot hold becomes
            // "True".
            Tecnomatix.Engineering.TxTransformation userFrameAbsoluteLocation =
                refFrame.AbsoluteLocation * m_ctrlUserFrame.CurrRelativeLocation;

            m_ctrlUserFrame.DisplayFrame(userFrameAbsoluteLocation, refFrame);

            // Saved as the baseline for UserFrameCoordinatesChanged.
            m_UserFrameAbsoluteLocation = m_ctrlUserFrame.DummyFrame.AbsoluteLocation;
            Tecnomatix.Engineering.TxTransformation objectFrameAbsoluteLocation =
                m_ctrlUserFrame.DummyFrame.AbsoluteLocation * objectFrameRelativeLocation;


            m_ctrlObjectFrame.DisplayFrame(objectFrameAbsoluteLocation, m_ctrlUserFrame.DummyFrame);
        }
        /// <summary>
        /// Deletes the specified wobjdata and its frames
        /// </summary>
        /// <param name="wobjName"> Specified wobjdata name </param>
        private void DeleteWobjDataByName(string wobjName)
        {
            // An unknown name or data with a module set leaves everything untouched.
            Common.CApGalleTorWobjData data = Robot.GetWobjDataByName(wobjName);
            if (data != null && string.IsNullOrEmpty(data.Module))
            {
                // Both frames are deleted before the data entry is removed.
                Tecnomatix.Engineering.TxFrame uf = Robot.GetCreateUserFrame(data);
                if (uf != null) uf.Delete();
                Tecnomatix.Engineering.TxFrame of = Robot.GetCreateObjectFrame(data);
                if (of != null) of.Delete();
                Robot.RemoveLocalDataByName(wobjName);
            }
        }


        #region UI Callbacks

        private void m_btnOk_Click(object sender, System.EventArgs e)
        {
            // An empty name or the default entry cannot be saved.
            if (m_wobjName == "" || m_wobjName == "Default value") return;
            if (DataMissing())
            {
                // "ABB_DATA_MISSING" is passed to ReportError, and the form is left as it is.
                m_app.ReportError("ABB_DATA_MISSING");
                return;
            }

            // PERS is the fallback when no storage type is selected.
            Common.EnumGalleTorDataDeclarationRange storageType = Common.EnumGalleTorDataDeclarationRange.PERS;
            if (m_cbxStorageType.SelectedItem != null)
            {
                // The description is mapped back to its enum value.
                storageType = (Common.EnumGalleTorDataDeclarationRange)COlpUtilMisc.GetEnumFromDescription(typeof(Common.EnumGalleTorDataDeclarationRange), m_cbxStorageType.SelectedItem.ToString());
            }

            // Create wobjdata
            m_wobjData = new Common.CApGalleTorWobjData(m_wobjName, m_app, storageType, COlpUtilMisc.StringToBool(m_cbxRobotHold.Text),
                COlpUtilMisc.StringToBool(m_cbxUserFrameProg.Text), m_cbxMechUnit.Text,
                m_ctrlUserFrame.CurrRelativeLocation, m_ctrlObjectFrame.CurrRelativeLocation);
            
            // Create data
            Robot.AddLocalData(m_wobjData);
            // Clean up form
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            // InitUi reloads the combo so the new entry appears, and clears the current name.
            InitUi();
        }

        private void DeleteAllClickCb(object sender, System.EventArgs e)
        {
            // Delete wobj
            if (m_allWobjData != null)
            {
                // Uses the list cached by the last FillAvailableWobjCombo. DeleteWobjDataByName
                // skips entries with a module.
                foreach (Common.CApGalleTorWobjData data in m_allWobjData)
                {
                    DeleteWobjDataByName(data.Name);
                }
            }
            // Clean up form
            InitUi();
        }

        private void DeleteClickCb(object sender, System.EventArgs e)
        {
            // Nothing to delete until a name has been accepted.
            if (m_wobjName == "" || m_wobjName == null) return;

            DeleteWobjDataByName(m_wobjName);

            // Clean up form
            InitUi();
        }

        private void m_cbxWobj_DropDownClosed(object sender, System.EventArgs e)
        {
            // UpdateData also runs on every text change, so a typed name is checked again after
            // each keystroke.
            UpdateData();
        }

        private void m_cbxWobj_TextChanged(object sender, System.EventArgs e)
        {
            UpdateData();
        }

        private void m_cbxUserFrameProg_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The enable state is decided first, then both frames are rebuilt on the new
            // reference.
            InitMechUnitsAndUserFrameProg();
            UpdateReframe();
        }

        private void m_cbxRobotHold_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateReframe();
        }

        private void m_cbxMechUnit_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateReframe();
        }

        private void UserFrameCoordinatesChanged()
        {
            // Moves the object frame with the user frame: new user location * inverse of the old
            // user location * object frame absolute location. For example, if the user frame moves
            // +50 in x, the object frame moves +50 in x as well.
            m_ctrlObjectFrame.DisplayFrame(m_ctrlUserFrame.DummyFrame.AbsoluteLocation *
                m_UserFrameAbsoluteLocation.Inverse * m_ctrlObjectFrame.AbsoluteLocation,
                m_ctrlUserFrame.DummyFrame);
            // The new location becomes the baseline for the next coordinate change.
            m_UserFrameAbsoluteLocation = m_ctrlUserFrame.DummyFrame.AbsoluteLocation;
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        protected override void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorWobjDataEditor));
            this.m_lblWobj = new System.Windows.Forms.Label();
            this.m_cbxWobj = new System.Windows.Forms.ComboBox();
            this.m_btnDelete = new System.Windows.Forms.Button();
            this.m_btnDeleteAll = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_lblRobotHold = new System.Windows.Forms.Label();
            this.m_cbxRobotHold = new System.Windows.Forms.ComboBox();
            this.m_cbxUserFrameProg = new System.Windows.Forms.ComboBox();
            this.m_lblUseFrameProg = new System.Windows.Forms.Label();
            this.m_lblMechUnit = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ctrlUserFrame = new TxEuGalleTor.RobotSetup.CCtrlGalleTorAbbFrameEditor();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_ctrlObjectFrame = new TxEuGalleTor.RobotSetup.CCtrlGalleTorAbbFrameEditor();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.m_cbxMechUnit = new System.Windows.Forms.ComboBox();
            this.m_lblStorageType = new System.Windows.Forms.Label();
            this.m_cbxStorageType = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // m_lblWobj
            // 
            resources.ApplyResources(this.m_lblWobj, "m_lblWobj");
            this.m_lblWobj.Name = "m_lblWobj";
            // 
            // m_cbxWobj
            // 
            resources.ApplyResources(this.m_cbxWobj, "m_cbxWobj");
            this.m_cbxWobj.Name = "m_cbxWobj";
            this.m_cbxWobj.DropDownClosed += new System.EventHandler(m_cbxWobj_DropDownClosed);
            this.m_cbxWobj.TextChanged += new System.EventHandler(this.m_cbxWobj_TextChanged);
            // 
            // m_btnDelete
            // 
            resources.ApplyResources(this.m_btnDelete, "m_btnDelete");
            this.m_btnDelete.Name = "m_btnDelete";
            this.m_btnDelete.Click += new System.EventHandler(this.DeleteClickCb);
            // 
            // m_btnDeleteAll
            // 
            resources.ApplyResources(this.m_btnDeleteAll, "m_btnDeleteAll");
            this.m_btnDeleteAll.Name = "m_btnDeleteAll";
            this.m_btnDeleteAll.Click += new System.EventHandler(this.DeleteAllClickCb);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Click += new System.EventHandler(this.CloseClickCb);
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_lblRobotHold
            // 
            resources.ApplyResources(this.m_lblRobotHold, "m_lblRobotHold");
            this.m_lblRobotHold.Name = "m_lblRobotHold";
            // 
            // m_cbxRobotHold
            // 
            resources.ApplyResources(this.m_cbxRobotHold, "m_cbxRobotHold");
            this.m_cbxRobotHold.Name = "m_cbxRobotHold";
            this.m_cbxRobotHold.SelectedIndexChanged += new System.EventHandler(this.m_cbxRobotHold_SelectedIndexChanged);
            // 
            // m_cbxUserFrameProg
            // 
            resources.ApplyResources(this.m_cbxUserFrameProg, "m_cbxUserFrameProg");
            this.m_cbxUserFrameProg.Name = "m_cbxUserFrameProg";
            this.m_cbxUserFrameProg.SelectedIndexChanged += new System.EventHandler(this.m_cbxUserFrameProg_SelectedIndexChanged);
            // 
            // m_lblUseFrameProg
            // 
            resources.ApplyResources(this.m_lblUseFrameProg, "m_lblUseFrameProg");
            this.m_lblUseFrameProg.Name = "m_lblUseFrameProg";
            // 
            // m_lblMechUnit
            // 
            resources.ApplyResources(this.m_lblMechUnit, "m_lblMechUnit");
            this.m_lblMechUnit.Name = "m_lblMechUnit";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_ctrlUserFrame);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_ctrlUserFrame
            // 
            resources.ApplyResources(this.m_ctrlUserFrame, "m_ctrlUserFrame");
            this.m_ctrlUserFrame.Name = "m_ctrlUserFrame";
            this.m_ctrlUserFrame.CoordinatesChanged += new TxEuGalleTor.RobotSetup.CCtrlGalleTorAbbFrameEditor.CoordinatesChangedHandler(this.UserFrameCoordinatesChanged);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.m_ctrlObjectFrame);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_ctrlObjectFrame
            // 
            resources.ApplyResources(this.m_ctrlObjectFrame, "m_ctrlObjectFrame");
            this.m_ctrlObjectFrame.Name = "m_ctrlObjectFrame";
            // 
            // m_cbxMechUnit
            // 
            resources.ApplyResources(this.m_cbxMechUnit, "m_cbxMechUnit");
            this.m_cbxMechUnit.Name = "m_cbxMechUnit";
            this.m_cbxMechUnit.SelectedIndexChanged += new System.EventHandler(this.m_cbxMechUnit_SelectedIndexChanged);
            // 
            // m_lblStorageType
            // 
            resources.ApplyResources(this.m_lblStorageType, "m_lblStorageType");
            this.m_lblStorageType.Name = "m_lblStorageType";
            // 
            // m_cbxStorageType
            // 
            resources.ApplyResources(this.m_cbxStorageType, "m_cbxStorageType");
            this.m_cbxStorageType.Name = "m_cbxStorageType";
            // 
            // CUiGalleTorWobjDataEditor
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_lblStorageType);
            this.Controls.Add(this.m_cbxStorageType);
            this.Controls.Add(this.m_cbxMechUnit);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_lblMechUnit);
            this.Controls.Add(this.m_lblUseFrameProg);
            this.Controls.Add(this.m_cbxUserFrameProg);
            this.Controls.Add(this.m_cbxRobotHold);
            this.Controls.Add(this.m_lblRobotHold);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnDelete);
            this.Controls.Add(this.m_btnDeleteAll);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_lblWobj);
            this.Controls.Add(this.m_cbxWobj);
            this.Name = "CUiGalleTorWobjDataEditor";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

/*
 * Extends the generic commands editor with GalleTor commands: GripLoad at top level, WaitWObj and
 * DropWObj under Line Tracking, and the Paint commands. Each command that has a dialog follows
 * three steps. A menu click opens an empty editor dialog. Editing an existing line parses its text
 * with a CGalleTorConst regex and opens the dialog prefilled. The dialog's callback then reads the
 * finished command text from CurrDlg and passes it to InsertReplaceCommand. CurrDlg is the state
 * these steps share, so it must still hold that dialog when the callback runs.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Ui;

using TxEuGalleTor.Common;
using TxEuOlpUtil;


namespace TxEuGalleTor.TeachPendant
{
    public class CCtrlGalleTorCommandsEditor : CCtrlOlpUtilCommandsEditor
    {
        #region C'tor

        public CCtrlGalleTorCommandsEditor()
        {
            InitializeComponent();

            // Runs after the designer setup; virtual so subclasses can add or change menu entries.
            InitializeGalleTorCommandsMenuItems();
        }

        #endregion

        #region Implementation

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            // CCtrlGalleTorCommandsEditor
            this.Name = "CCtrlGalleTorCommandsEditor";

            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Initialize GalleTor commands menu items
        /// </summary>
        protected virtual void InitializeGalleTorCommandsMenuItems()
        {
            const string C_STR_LINE_TRACKING_MENU = "Line Tracking";
            const string C_STR_PAINT_MENU = "Paint";


            // GripLoad goes into the additional commands list with no submenu prefix, so it
            // appears at the top level.
            m_additionalCommands.Add(new tOlpUtilCommandMenuItem(C_STR_GRIP_LOAD_COMMAND, OnGripLoadClickCb));

            //Line Tracking commands
            string subMenu = C_STR_LINE_TRACKING_MENU + "|";
            // Submenu entries are the submenu name, a '|' and the command name, e.g. "Line
            // Tracking|WaitWObj".
            m_additionalCommands.Add(new tOlpUtilCommandMenuItem(subMenu + "WaitWObj", OnWaitWobjClickCb));
            m_additionalCommands.Add(new tOlpUtilCommandMenuItem(subMenu + "DropWObj", OnDropWobjClickCb));

            //Paint commands
            subMenu = C_STR_PAINT_MENU + "|";
            m_additionalCommands.Add(new tOlpUtilCommandMenuItem(subMenu + "SetBrush", OnSetBrushClickCb));
            m_additionalCommands.Add(new tOlpUtilCommandMenuItem(subMenu + "SetColor", OnSetColorClickCb));
            // EnableEquip and DisableEquip have no parameters, so their handlers insert fixed text
            // without opening a dialog.
            m_additionalCommands.Add(new tOlpUtilCommandMenuItem(subMenu + "EnableEquip", OnEnableEquipClickCb));
            m_additionalCommands.Add(new tOlpUtilCommandMenuItem(subMenu + "DisableEquip", OnDisableEquipClickCb));
            m_additionalCommands.Add(new tOlpUtilCommandMenuItem(subMenu + "UseBrushTab", OnUseBrushTabClickCb));
        }

        #region Edit Commands

        /// <summary>
        /// Tests each GalleTor regex against the line text; a match opens the matching dialog
        /// prefilled from the line, and the base editor handles the line when no GalleTor dialog
        /// was opened.
        /// </summary>
        protected override void EditCommand(COlpUtilRoboticCommand command, int idx)
        {
            string str = command.Text;
            // A line without text can't be parsed, so the base editor handles it directly.
            if (str == null)
            {
                base.EditCommand(command, idx);
                return;
            }

            str.TrimStart();

            bool bCommandFlag = false;

            // Each Edit…Command method applies the same regex again to pull out its capture
            // groups.
            Match m = CGalleTorConst.C_REGEX_GRIPLOAD.Match(str);
            if ((null != m) && m.Success)
            {
                bCommandFlag = EditGripLoadCommand(idx, str);
            }

            m = CGalleTorConst.C_REGEX_WAIT_WOBJ.Match(str);
            if ((null != m) && m.Success)
            {
                bCommandFlag = EditWaitWobjCommand(idx, str);
            }

            m = CGalleTorConst.C_REGEX_DROP_WOBJ.Match(str);
            if ((null != m) && m.Success)
            {
                bCommandFlag = EditDropWobjCommand(idx, str);
            }

            m = CGalleTorConst.C_REGEX_SET_BRUSH_CMD.Match(str);
            if ((null != m) && m.Success)
            {
                bCommandFlag = EditSetBrushCommand(idx, str);
            }

            m = CGalleTorConst.C_REGEX_SET_COLOR.Match(str);
            if ((null != m) && m.Success)
            {
                bCommandFlag = EditSetColorCommand(idx, str);
            }

            m = CGalleTorConst.C_REGEX_USEBRUSHTAB.Match(str);
            if ((null != m) && m.Success)
            {
                bCommandFlag = EditUseBrushTabCommand(idx, str);
            }

            // bCommandFlag is set only by the Edit…Command calls above, so it stays false when
            // none of the regexes matched.
            if (!bCommandFlag)
            {
                base.EditCommand(command, idx);
            }
        }

        /// <summary>
        /// Filter additional data
        /// </summary>
        protected override bool FilterCustomizedCommandCreationData(TxRoboticCompositeCommandElement element)
        {
            // Only string elements whose type is one of the six data types listed get filtered
            // here; every other element goes to the base filter.
            TxRoboticCompositeCommandStringElement e = element as TxRoboticCompositeCommandStringElement;
            if (null != e)
            {
                string type = e.Type;

                if (type == "Speed Data" || type == "Zone Data" ||
                    type == "Tool Data" || type == "Wobj Data" ||
                    type == "Load Data" || type == "Trigg Data")
                {
                    string oldValue = e.Value;
                    // The value is replaced by StripOffModuleName's result; the return value
                    // reports whether that changed anything, and the base filter is not called for
                    // these types.
                    e.Value = CApGalleTorData.StripOffModuleName(e.Value);
                    element = e;
                    return (oldValue != e.Value);
                }
            }
            return base.FilterCustomizedCommandCreationData(element);
        }

        #endregion

        #endregion


        #region Properties

        private COlpUtilOperationEditor App
        {
            get { return m_app; }
        }

        #endregion

        #region Grip Load

        protected const string C_STR_GRIP_LOAD_COMMAND = "GripLoad";

        /// <summary>
        /// The busy cursor covers only creating and showing the dialog; the command itself is
        /// inserted later by GripLoadCallback, not here.
        /// </summary>
        private void OnGripLoadClickCb(Object sender, EventArgs e)
        {
            App.SetBusyCursor();
            CurrDlg = new CUiGalleTorGripLoadEditor(App, GripLoadCallback);
            CurrDlg.Show();
            App.RestoreCursor();
        }

        private bool EditGripLoadCommand(int idx, string commandStr)
        {
            string name = null;
            Match m = CGalleTorConst.C_REGEX_GRIPLOAD.Match(commandStr);
            if ((null != m) && m.Success)
            {
                // Group 1 holds the name; name stays null when the text doesn't match.
                name = m.Groups[1].Value;
            }

            CurrDlg = new CUiGalleTorGripLoadEditor(App, name, GripLoadCallback);
            if (null != CurrDlg)
            {
                CurrDlg.Show();
                return true;
            }

            return false;
        }

        /// <summary>
        /// GripLoad Command Callback
        /// </summary>
        private void GripLoadCallback()
        {
            // Relies on CurrDlg still being the GripLoad dialog opened by the click or edit
            // handler.
            CUiGalleTorGripLoadEditor dlg = CurrDlg as CUiGalleTorGripLoadEditor;
            InsertReplaceCommand(dlg.GripLoadCommand);
        }

        #endregion

        #region WaitWobj Command

        private void OnWaitWobjClickCb(Object sender, EventArgs e)
	    {
	        App.SetBusyCursor();
            // Same flow as GripLoad: WaitWobjCallback inserts the command once the dialog reports
            // back.
            CurrDlg = new CUiGalleTorWaitWobjEditor(App, WaitWobjCallback);
	        CurrDlg.Show();
	        App.RestoreCursor();
        }

        private bool EditWaitWobjCommand(int idx, string commandStr)
        {
            string wobjName = null;
            string strDistOrWindow = null;
            // distVal stays 0 unless group 2 parses as a relative distance.
            double distVal = 0.0f;

            Match m = CGalleTorConst.C_REGEX_WAIT_WOBJ.Match(commandStr);
            if ((null != m) && m.Success)
            {
                wobjName = m.Groups[1].Value;
                strDistOrWindow = m.Groups[2].Value;
                // Group 2 holds either a distance or a window; only the relative-distance form
                // produces a number, and any other text leaves distVal at 0.
                Match m1 = CGalleTorConst.C_REGEX_REL_DIST.Match(strDistOrWindow);
                if ((null != m1) && m1.Success)
                {
                    distVal = COlpUtilMisc.StringToDouble(m1.Groups[1].Value);
                }
            }

            CurrDlg = new CUiGalleTorWaitWobjEditor(App, wobjName, distVal, WaitWobjCallback);
            if (null != CurrDlg)
            {
                CurrDlg.Show();
                return true;
            }

            return false;
        }

        /// <summary>
        /// WaitWobj Command Callback
        /// </summary>
        private void WaitWobjCallback()
        {
            // Relies on CurrDlg still being the WaitWobj dialog.
            CUiGalleTorWaitWobjEditor dlg = CurrDlg as CUiGalleTorWaitWobjEditor;
            InsertReplaceCommand(dlg.WaitWobjCommand);
        }

        #endregion

        #region DropWobj Command

        private void OnDropWobjClickCb(Object sender, EventArgs e)
        {
            App.SetBusyCursor();
            CurrDlg = new CUiGalleTorDropWobjEditor(App, DropWobjCallback);
            CurrDlg.Show();
            App.RestoreCursor();
        }

        private bool EditDropWobjCommand(int idx, string commandStr)
        {
            string name = null;
            Match m = CGalleTorConst.C_REGEX_DROP_WOBJ.Match(commandStr);
            if ((null != m) && m.Success)
            {
                // Group 1 holds the name passed to the prefilled dialog.
                name = m.Groups[1].Value;
            }

            CurrDlg = new CUiGalleTorDropWobjEditor(App, name, DropWobjCallback);
            if (null != CurrDlg)
            {
                CurrDlg.Show();
                return true;
            }

            return false;
        }

        /// <summary>
        /// DropWobj Command Callback
        /// </summary>
        private void DropWobjCallback()
        {
            // Relies on CurrDlg still being the DropWobj dialog.
            CUiGalleTorDropWobjEditor dlg = CurrDlg as CUiGalleTorDropWobjEditor;
            InsertReplaceCommand(dlg.DropWobjCommand);
        }

        #endregion

        #region SetBrush Command

        private void OnSetBrushClickCb(Object sender, EventArgs e)
        {
            App.SetBusyCursor();
            CurrDlg = new CUiGalleTorSetBrushEditor(App, SetBrushCallback);
            CurrDlg.Show();
            App.RestoreCursor();
        }

        private bool EditSetBrushCommand(int idx, string commandStr)
        {
            // brushIdx keeps the C_INT_UNINITIALIZED marker when the line doesn't match, so the
            // dialog receives that marker instead of an index.
            int brushIdx = COlpUtilMisc.C_INT_UNINITIALIZED;
            Match m = CGalleTorConst.C_REGEX_SET_BRUSH_CMD.Match(commandStr);
            if ((null != m) && m.Success)
            {
                // Group 1 is the brush index text, converted with COlpUtilMisc.StringToInt.
                brushIdx = COlpUtilMisc.StringToInt(m.Groups[1].Value);
            }

            CurrDlg = new CUiGalleTorSetBrushEditor(App, brushIdx, SetBrushCallback);
            if (null != CurrDlg)
            {
                CurrDlg.Show();
                return true;
            }

            return false;
        }

        /// <summary>
        /// SetBrush Command Callback
        /// </summary>
        private void SetBrushCallback()
        {
            // Relies on CurrDlg still being the SetBrush dialog.
            CUiGalleTorSetBrushEditor dlg = CurrDlg as CUiGalleTorSetBrushEditor;
            InsertReplaceCommand(dlg.SetBrushCommand);
        }

        #endregion

        #region SetColor Command

        private void OnSetColorClickCb(Object sender, EventArgs e)
        {
            App.SetBusyCursor();
            CurrDlg = new CUiGalleTorSetColorEditor(App, SetColorCallback);
            CurrDlg.Show();
            App.RestoreCursor();
        }

        private bool EditSetColorCommand(int idx, string commandStr)
        {
            string colorName = null;
            Match m = CGalleTorConst.C_REGEX_SET_COLOR.Match(commandStr);
            if ((null != m) && m.Success)
            {
                // Group 1 holds the color name; colorName stays null when the text doesn't match.
                colorName = m.Groups[1].Value;
            }

            CurrDlg = new CUiGalleTorSetColorEditor(App, colorName, SetColorCallback);
            if (null != CurrDlg)
            {
                CurrDlg.Show();
                return true;
            }

            return false;
        }

        /// <summary>
        /// SetColor Command Callback
        /// </summary>
        private void SetColorCallback()
        {
            // Relies on CurrDlg still being the SetColor dialog.
            CUiGalleTorSetColorEditor dlg = CurrDlg as CUiGalleTorSetColorEditor;
            InsertReplaceCommand(dlg.SetColorCommand);
        }

        #endregion

        #region EnableEquip Command

        private void OnEnableEquipClickCb(Object sender, EventArgs e)
        {
            // The command is inserted as plain text because it has no parameters to edit.
            InsertReplaceCommand("EnableEquip");
        }

        #endregion

        #region DisableEquip Command

        private void OnDisableEquipClickCb(Object sender, EventArgs e)
        {
            // Also plain text with no dialog, like EnableEquip.
            InsertReplaceCommand("DisableEquip");
        }

        #endregion

        #region UseBrushTab Command

        private void OnUseBrushTabClickCb(Object sender, EventArgs e)
        {
            App.SetBusyCursor();
            CurrDlg = new CUiGalleTorUseBrushTabEditor(App, UseBrushTabCallback);
            CurrDlg.Show();
            App.RestoreCursor();
        }

        private bool EditUseBrushTabCommand(int idx, string commandStr)
        {
            string brushTabName = null;
            Match m = CGalleTorConst.C_REGEX_USEBRUSHTAB.Match(commandStr);
            if ((null != m) && m.Success)
            {
                // Group 1 holds the brush table name; brushTabName stays null when the text
                // doesn't match.
                brushTabName = m.Groups[1].Value;
            }

            CurrDlg = new CUiGalleTorUseBrushTabEditor(App, brushTabName, UseBrushTabCallback);
            if (null != CurrDlg)
            {
                CurrDlg.Show();
                return true;
            }

            return false;
        }

        /// <summary>
        /// UseBrushTab Command Callback
        /// </summary>
        private void UseBrushTabCallback()
        {
            // Relies on CurrDlg still being the UseBrushTab dialog when its callback fires.
            CUiGalleTorUseBrushTabEditor dlg = CurrDlg as CUiGalleTorUseBrushTabEditor;
            InsertReplaceCommand(dlg.UseBrushTabCommand);
        }

        #endregion
    }
}

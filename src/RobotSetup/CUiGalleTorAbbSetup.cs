using System;
using System.Windows.Forms;

using TxEuGalleTor.Common;

namespace TxEuGalleTor.RobotSetup
{
    /// <summary>
    /// The robot setup form the user sees: one button per callback of CUiGalleTorSetup.
    /// </summary>
    public class CUiGalleTorAbbSetup : CUiGalleTorSetup
    {
        #region Fields
        private FlowLayoutPanel m_pnlButtons;
        private Button m_btnCustomDataDefinition;
        #endregion

        #region Construction
        public CUiGalleTorAbbSetup(CApGalleTorRobotSetup app)
            : base(app)
        {
            m_pnlButtons = new FlowLayoutPanel();
            m_pnlButtons.Dock = DockStyle.Fill;
            m_pnlButtons.FlowDirection = FlowDirection.TopDown;
            m_pnlButtons.AutoScroll = true;
            Controls.Add(m_pnlButtons);

            AddButton("m_btnProgramTemplatesEdition", "Edit program templates...", ProgramTemplatesEditionClickCb, true);
            AddButton("m_btnProgramTemplateSelection", "Select program templates...", ProgramTemplateSelectionClickCb, true);
            AddButton("m_btnLoadMachineData", "Load machine data...", LoadMachineDataClickCb, true);
            AddButton("m_btnLoadRobotBackup", "Load robot backup...", LoadRobotBackupClick, true);
            AddButton("m_btnCreateUpdateSystemFrames", "Create/update system frames", CreateUpdateSystemFramesClickCb, true);
            AddButton("m_btnExplicitDataUpload", "Explicit data upload...", ExplicitDataUploadClickCb, true);
            AddButton("m_btnImportAdditionalLocalData", "Import additional local data...", ImportAdditionalLocalDataClickCb, true);
            AddButton("m_btnLoadLocalDataDefinitions", "Load local data definitions...", LoadLocalRobcadDataDefinitionsClickCb, true);
            AddButton("m_btnSaveLocalDataDefinitions", "Save local data definitions...", DownLocalDataDefinitionsClickCb, true);
            AddButton("m_btnControllerVersion", "Controller version...", ControllerVersionClickCb, true);
            AddButton("m_btnSpeedData", C_STR_SPEED_DATA, OnSpeedDataClickCb, true);
            AddButton("m_btnLoadData", C_STR_LOAD_DATA, OnLoadDataClickCb, true);
            AddButton("m_btnToolData", C_STR_TOOL_DATA, OnToolDataClickCb, true);
            AddButton("m_btnZoneData", C_STR_ZONE_DATA, OnZoneDataClickCb, true);
            AddButton("m_btnWobjData", C_STR_WOBJ_DATA, OnWobjDataClickCb, true);
            AddButton("m_btnSpotData", C_STR_SPOT_DATA, OnSpotDataClickCb, true);
            AddButton("m_btnGunData", C_STR_GUN_DATA, OnGunDataClickCb, true);
            AddButton("m_btnBeadData", C_STR_BEAD_DATA, OnBeadDataClickCb, true);
            AddButton("m_btnTriggData", C_STR_TRIGG_DATA, OnTriggDataClickCb, true);
            AddButton("m_btnRename", C_STR_RENAME, OnRenameClickCb, true);
            AddButton("m_btnArcDataStructure", C_STR_ARC_DATA_STRUCTURE, OnArcDataStructureClickCb, true);
            AddButton("m_btnSeamData", C_STR_SEAM_DATA, OnSeamDataClickCb, true);
            AddButton("m_btnWeldData", C_STR_WELD_DATA, OnWeldDataClickCb, true);
            AddButton("m_btnWeaveData", C_STR_WEAVE_DATA, OnWeaveDataClickCb, true);
            m_btnCustomDataDefinition = AddButton("m_btnCustomDataDefinition", "Custom data...", CustomDataDefinitionMenuCb, false);
            AddButton("m_btnSimulationSettings", "Simulation settings...", SimulationSettingsClickCb, true);
            AddButton("m_btnDownloadSettings", "Download settings...", DownloadSettingsClickCb, true);
            AddButton("m_btnVrcSettings", "VRC settings...", OnVrcSettingsClick, true);
            AddButton("m_btnVrcConnection", "VRC connection...", OnVrcConnectionClick, true);
            AddButton("m_btnExtAxisMapping", "External axis mapping...", ExtAxisMappingSetupCb, true);
            AddButton("m_btnWeldCompensation", "Weld compensation...", WeldCompensationSettingsCb, true);
            AddButton("m_btnClose", "Close", CloseClickCb, true);
        }
        #endregion

        #region Properties
        public override Button BtnCustomDataDefinition
        {
            get { return m_btnCustomDataDefinition; }
        }
        #endregion

        #region Private methods
        private Button AddButton(string sName, string sText, EventHandler clickCb, bool bEnabled)
        {
            Button btn = new Button();
            btn.Name = sName;
            btn.Text = sText;
            btn.Width = 230;
            btn.Enabled = bEnabled;
            btn.Click += clickCb;
            m_pnlButtons.Controls.Add(btn);
            return btn;
        }

        /// <summary>
        /// Offers one menu item per custom data type of the robot; the item opens its editor.
        /// </summary>
        private void CustomDataDefinitionMenuCb(object sender, EventArgs e)
        {
            ContextMenu menu = new ContextMenu();
            foreach (string sDataType in App.Robot.GetSupportedCustomDataTypes(EnumGalleTorCustomDataType.CUSTOM))
            {
                menu.MenuItems.Add(sDataType, OnCustomDataDefinitionClickCb);
            }
            menu.Show(m_btnCustomDataDefinition, new System.Drawing.Point(0, m_btnCustomDataDefinition.Height));
        }

        private CApGalleTorRobotSetup App
        {
            get { return m_app as CApGalleTorRobotSetup; }
        }
        #endregion
    }
}

/*
 * Provides the base robot-setup class that binds the shared setup framework to the ROBOGUIDE
 * engine, loads the GalleTor message resources and exposes typed views of the robot and main form.
 * Its frame update runs a fixed chain of cell checks and frame creation through the cell
 * configuration handler. The chain stops at the first failed step, and it refreshes the display
 * and announces success only when every step passes.
 */
using TxEuGalleTor.Common;
using System.Windows.Forms;
using TxEuOlpUtil;
using Tecnomatix.Engineering;

namespace TxEuGalleTor.RobotSetup
{
  public abstract class CApGalleTorRobotSetup : COlpUtilRobotSetup
  {

    /// <summary>
    /// Labels for the data categories, visible to derived classes and to other types in this
    /// assembly.
    /// </summary>
    protected internal const string C_STR_SPEED_DATA = "Speed data";
    protected internal const string C_STR_LOAD_DATA = "Load data";
    protected internal const string C_STR_TOOL_DATA = "Tool data";
    protected internal const string C_STR_ZONE_DATA = "Zone data";
    protected internal const string C_STR_WOBJ_DATA = "Wobj data";

    protected CApGalleTorCellConfigHandler m_cellConfigHandler;

    public CApGalleTorRobotSetup(bool bInvokedFromTeachPendant)
      : base( EnumOlpUtilSimulationEngine.ROBOGUIDE, bInvokedFromTeachPendant)
    {
      this.InitMessageHandler("TxEuGalleTor.Common.GalleTorMessages", System.Reflection.Assembly.GetExecutingAssembly());
    }

    public CApGalleTorRobot Robot
    {
      // The as cast yields null when the robot system is not a CApGalleTorRobot, so the frame
      // update below needs a GalleTor robot.
      get { return m_robotSystem as CApGalleTorRobot; }
    }

    public CUiGalleTorSetup SetupMainForm
    {
      get { return m_mainForm as CUiGalleTorSetup; }
    }

    /// <summary>
    /// m_cellConfigHandler must be non-null here. Each failed check ends the run, and only the
    /// frame-creation failure is reported from this method.
    /// </summary>
    public virtual void CreateUpdateSystemFrames()
    {
      if (!m_cellConfigHandler.CheckBasicCellConsistencyAgainstMachineData())
      {
        return;
      }

      Robot.MoveExistingSystemFrames();

      // Create Robot System frame (and Rail if exists)
      if (m_cellConfigHandler.CreateUpdateSystemFrames() == false)
      {
        this.ReportError("SYSTEM_FRAMES_CREATION_FAILED");
        return;
      }

      // Check robot position on rail.
      if (Robot.IsOnRail && !m_cellConfigHandler.CheckRobotPositionOnRail())
      {
        return;
      }

      // check that conveyors orientation is Ok
      if (Robot.NumConveyors > 0)
      {
        foreach (COlpUtilConveyor conveyor in Robot.Conveyors)
        {
          if (!m_cellConfigHandler.CheckConveyorOrientation(conveyor))
          {
            return;
          }
        }

      }

      TxApplication.RefreshDisplay();
      
      DisplayMessage("FRAMES_UPDATED_SUCCESSFULLY");
    }

    protected override string LicenseKey
    {
      get { return CGalleTorConst.LicenseKey; }
    }

  }
}

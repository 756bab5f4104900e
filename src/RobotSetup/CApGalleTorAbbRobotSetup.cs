using TxEuGalleTor.Common;
using Tecnomatix.Engineering;

namespace TxEuGalleTor.RobotSetup
{
  /// <summary>
  /// The robot setup of the GalleTor package, as Process Simulate creates it for an ABB robot.
  /// </summary>
  public class CApGalleTorAbbRobotSetup : CApGalleTorRobotSetup
  {
    public CApGalleTorAbbRobotSetup(bool bInvokedFromTeachPendant)
      : base(bInvokedFromTeachPendant)
    {
    }

    /// <summary>
    /// Creates the robot, the cell configuration handler and the main form.
    /// </summary>
    public override void Init(TxRobot robot)
    {
      base.Init(robot);
      m_cellConfigHandler = new CApGalleTorCellConfigHandler(this);
      m_mainForm = new CUiGalleTorAbbSetup(this);
    }
  }
}

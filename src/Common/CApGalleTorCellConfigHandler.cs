using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
  /// <summary>
  /// handler for cell configuration
  /// </summary>
  public class CApGalleTorCellConfigHandler : COlpUtilCellConfigHandler
  {
    #region Fields
    /// <summary>
    /// application layer
    /// </summary>
    protected COlpUtilApplicationLayer m_app;
    #endregion

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="app">application layer</param>
    public CApGalleTorCellConfigHandler(COlpUtilApplicationLayer app)
      : base(app)
    {
      m_app = app;
    }

    /// <summary>
    /// check basic cell consistency for this manufacturer
    /// </summary>
    /// <returns>true if successfull, false otherwise</returns>
    public virtual bool CheckBasicCellConsistencyAgainstMachineData()
    {
      // nothing to do, as most ABB robots work as standalone : readonly means there's nothing to be updated in CAD, it's just RAPID code generation !
      return true;
    }

    /// <summary>
    /// create/update the system frames "Absolute", "World" and the moving frames of the mechanical units (if any), according to the actual device(s) position
    /// system frames "WorldToAbsolute", "Cell" and "Cell_as_is" are not concerned, as they are defined once and for all
    /// </summary>
    /// <returns>true if successfull, false otherwise</returns>
    public override bool CreateUpdateSystemFrames()
    {
      // store conveyor current external axis values, current poses of movable devices, and put all axes to their 0 pose, before updating the frames
      TxRobotExternalAxisData[] externalAxesData = Robot.ExternalAxesData;
      Robot.SetExternalsToZero();

      // update "World" frame
      if (!CreateUpdateWorldFrame())
      {
        return false;
      }

      // create/update moving frames of mechanical units
      if (!CreateUpdateMechUnitFrames())
      {
        return false;
      }

      // restore conveyor external axis values and current poses of movable devices
      Robot.ExternalAxesData = externalAxesData;

      return true;
    }

    /// <summary>
    /// check robot position on rail and reports inconsistency if any
    /// </summary>
    /// <returns>true if successfull, false otherwise</returns>
    public virtual bool CheckRobotPositionOnRail()
    {
      // check whether world/base/mech unit bases and tool/base/object frames are updated
      if (!CheckBasicCellConsistencyAgainstMachineData())
        return false;

      // nothing to do if robot is static or if MADA base is not coordinated, nothing to check
      if (Robot.IsOnRail == false ||
          Robot.MechanicalUnitHandler.IsRrsBaseCoordinated == false)
      {
        // Returning here leaves any existing Mada base frame untouched.
        return true;
      }

      // The Mada frame is placed here unless a branch below replaces it. When the robot is not
      // moved (compound containing the rail, or cancel with the rail in the robot's compound), the
      // error frame stays at the current robot location.
      TxTransformation trRobotAbsLoc = Robot.AbsoluteLocation;

      // check consistency between robot base orientation and rail orientation
      bool bCreateErrorMada = false;
      TxVector vRailAxisDirectionInAbsolute = COlpUtilMisc.GetJointAxisDirection(Robot.RailJoint);
      TxVector vRailBaseAxisDirectionInRrsWorld =
        COlpUtilMath.GetColumnVectorX(Robot.RrsWorldFrame.AbsoluteLocation *
        Robot.MechanicalUnitHandler.RrsRailBaseLocationInRrsWorld);
      // A mismatch only exists when the rail joint axis differs from the X axis of the RRS rail
      // base, both expressed in absolute coordinates.
      if (!COlpUtilMath.AreVectorsEqual(vRailAxisDirectionInAbsolute, vRailBaseAxisDirectionInRrsWorld))
      // real error
      {
        // rotation of robot base to send to RRS
        TxVector vRailAxisDirectionInRobotBase = Robot.Baseframe.AbsoluteLocation.Inverse.TransformNormal(vRailAxisDirectionInAbsolute);
        // Both directions are expressed in the robot base frame, so the rotation below is a
        // correction that is applied on the right of the robot location.
        TxVector vRailBaseAxisDirectionInRobotBase = Robot.Baseframe.AbsoluteLocation.Inverse.TransformNormal(vRailBaseAxisDirectionInRrsWorld);
        // This rotation turns the RRS rail base X direction onto the actual rail joint axis.
        TxRotation rotModifRobotBaseFrame = COlpUtilMath.GetRotation(vRailBaseAxisDirectionInRobotBase,
                                                                     vRailAxisDirectionInRobotBase);

        // rotation of robot/compound base to give to Pl4
        TxTransformation trRobotBaseCompoundAbsoluteLocExpected = Robot.AbsoluteLocation * rotModifRobotBaseFrame.ToMatrix();

        // display mismatch dialog
        // note : "Client should move" not available, as could be done in RobotStudio
        // note : "Host/Client as is" not implemented, as could be an extra step in "Host should move" and "Client should move"
        CUiOlpUtilRobotOrientationOnRailMismatchSolver formMismatch =
                              new CUiOlpUtilRobotOrientationOnRailMismatchSolver(m_app, true);
        // Any result other than OK is handled as a cancel.
        if (formMismatch.ShowDialog() == DialogResult.OK)
        {
          CUiOlpUtilCellMadaMismatchSolver.EnumOlpUtilMismatchSolverChoice eChoice = formMismatch.Choice;

          switch (eChoice)
          {
            // case 0 impossible here

            case CUiOlpUtilCellMadaMismatchSolver.EnumOlpUtilMismatchSolverChoice.HostShouldMove:
              m_app.SetBusyCursor();

              // change Pl4
              // several solutions are possible
              // particular case : robot and rail in compound equipment : in this case, need to move parent compound
              COlpUtilCompoundEquipment parentCompound = Robot.ParentCompoundEquipment;

              if (parentCompound == null)
              {
                // possible methods, unique methods (no parent compound equipment)
                try
                {
                  // 1) ITxLocatableObject.AbsoluteLocation assignment
                  Robot.AbsoluteLocation = trRobotBaseCompoundAbsoluteLocExpected;
                }
                catch
                {
                  // on failed : create Mada base frame and give up : can't do better !
                  trRobotAbsLoc = trRobotBaseCompoundAbsoluteLocExpected;
                  // The error frame then marks the orientation the robot should have had, and the
                  // report gives the missing rotation in degrees with its axis.
                  bCreateErrorMada = true;

                  m_app.ReportError("RS_FAILED_TO_UPDATE_ROBOT_ORIENTATION_ON_RAIL",
                                    COlpUtilMisc.DoubleToString(COlpUtilMath.RadToDeg(rotModifRobotBaseFrame.Angle)),
                                    rotModifRobotBaseFrame.Axis.ToString());
                }
              }
              else if (parentCompound.Contains(Robot.Rail))
              {
                // abnormal case : robot and rail in compound equipment : impossible to move Pl4
                m_app.ReportError("FAILED_TO_UPDATE_ROBOT_POSITION_ROBOT_AND_RAIL_IN_SAME_COMPOUND_EQUIPMENT");
                // Nothing is moved, and the error frame stays at the current robot location.
                bCreateErrorMada = true;
              }
              else
              {
                // Keeping this relative transformation makes the compound move rigidly, so the
                // robot lands on the expected location after the compound is moved.
                TxTransformation trParentCompoundEquipmentToRobotBaseLoc = COlpUtilMath.GetRelativeTransformation(Robot.AbsoluteLocation,
                                                                                                                  parentCompound.AbsoluteLocation);
                // new position of parent compound equipment
                TxTransformation trParentCompoundEquipmentAbsoluteLocationExpected = trRobotBaseCompoundAbsoluteLocExpected * trParentCompoundEquipmentToRobotBaseLoc;
                try
                {
                  // 1) ITxLocatableObject.AbsoluteLocation assignment
                  parentCompound.AbsoluteLocation = trParentCompoundEquipmentAbsoluteLocationExpected;

                  // move others systemFrames
                  CreateUpdateSystemFrames();
                }
                catch
                {
                  // on failed : create Mada base frame and give up : can't do better !
                  trRobotAbsLoc = trParentCompoundEquipmentAbsoluteLocationExpected;
                  bCreateErrorMada = true;

                  m_app.ReportError("RS_FAILED_TO_UPDATE_COMPOUND_EQUIPMENT_ORIENTATION_ON_RAIL",
                                    COlpUtilMisc.DoubleToString(COlpUtilMath.RadToDeg(rotModifRobotBaseFrame.Angle)),
                                    rotModifRobotBaseFrame.Axis.ToString());
                }
              }

              break;

            case CUiOlpUtilCellMadaMismatchSolver.EnumOlpUtilMismatchSolverChoice.RrsShouldMove:
              m_app.SetBusyCursor();

              // change base of RRS : much better, consistent with MADA machine limits, etc. : relative to RRS Cell, and not station/part
              TxVector vRotationAxis = Robot.RrsWorldFrame.AbsoluteLocation.Inverse.TransformNormal(rotModifRobotBaseFrame.Axis);
              TxTransformation trRailBaseExpected = Robot.MechanicalUnitHandler.RrsRailBaseLocationInRrsWorld;
              TxRotation rotModifRailBase = new TxRotation(trRailBaseExpected.Inverse.TransformNormal(vRotationAxis),
                                                           rotModifRobotBaseFrame.Angle);
              trRailBaseExpected *= rotModifRailBase.ToMatrix();
              try
              {
                // Modify, save, then restart RCS must happen in this order. Any failure returns
                // false after restoring the cursor, and skips the Mada frame update and display
                // refresh.
                Robot.RrsServicesProvider.ModifyCellFrame(TxRRSStorageType.Work, Robot.MechanicalUnitHandler.RrsRailBaseFrameId,
                                                          trRailBaseExpected);
              }
              catch (Exception eMdf)
              {
                string strMdfErrMsg = Robot.GetRrsExceptionMessage(eMdf);
                m_app.ReportError("RRS_MODIFY_CELL_FRAME_FAILED",
                                  Robot.MechanicalUnitHandler.RrsRailBaseFrameId, strMdfErrMsg);
                m_app.RestoreCursor();
                return false;
              }

              try
              {
                Robot.SaveRcsData();
              }
              catch (Exception eRcsSv)
              {
                string strRcsSvErrMsg = Robot.GetRrsExceptionMessage(eRcsSv);
                m_app.ReportError("RRS_SAVE_RCS_DATA_FAILED", strRcsSvErrMsg);
                m_app.RestoreCursor();
                return false;
              }

              try
              {
                Robot.RestartRcs();
              }
              catch (Exception eRcs)
              {
                string strRcsErrMsg = Robot.GetRrsExceptionMessage(eRcs);
                m_app.ReportError("FAILED_TO_RESTART_RCS", strRcsErrMsg);
                m_app.RestoreCursor();
                return false;
              }
              break;
          }

          // This runs for any choice, including one not handled by the switch, so the busy cursor
          // is always reset and the frames are always updated.
          m_app.RestoreCursor();
          // move others systemFrames
          CreateUpdateSystemFrames();
        }
        else // cancel
        {
          // When the dialog is cancelled, the error frame is always shown. If the robot and rail
          // share a compound, it stays at the current robot location.
          bCreateErrorMada = true; // not configured even if could be configured
          // handle the particular case of compound equipment
          COlpUtilCompoundEquipment parentCompound = Robot.ParentCompoundEquipment;
          if (parentCompound == null)
          {
            // no parent compound equipment : use robot absolute loc
            trRobotAbsLoc = trRobotBaseCompoundAbsoluteLocExpected;
          }
          else if (!parentCompound.Contains(Robot.Rail))
          {
            // rail is not in same parent compound equipment as robot : need to move Pl1
            // relative transformation from compound equipment to robot base ( previous robot location for compound )
            TxTransformation trInvRnCmpToRnBls = COlpUtilMath.GetRelativeTransformation(Robot.AbsoluteLocation, parentCompound.AbsoluteLocation);
            // new position of parent compound equipment
            trRobotAbsLoc = trRobotBaseCompoundAbsoluteLocExpected * trInvRnCmpToRnBls;
          }
        }
      }
      // create expected Mada base frame
      CreateExpectedMadaBaseFrame(bCreateErrorMada, trRobotAbsLoc);

      TxApplication.RefreshDisplay();

      return true;
    }

    /// <summary>
    /// check conveyor orientation
    /// </summary>
    /// <param name="conveyor">conveyor</param>
    /// <returns>true if successfull, false otherwise</returns>
    public virtual bool CheckConveyorOrientation(COlpUtilConveyor conveyor)
    {
      // check whether world/base/mech unit bases and tool/base/object frames are updated
      if (!CheckBasicCellConsistencyAgainstMachineData())
        return false;

      // works only for linear conveyors
      if (conveyor.Type != EnumOlpUtilConveyorType.Linear)
      {
        // A non-linear conveyor is reported as a failure, not skipped.
        m_app.ReportWarning("ONLY_LINEAR_CONVEYORS_ARE_SUPPORTED");
        return false;
      }

      TxVector conveyorDirection = conveyor.Direction;
      TxTransformation trConveyorBaseLocInRrsWorld = Robot.MechanicalUnitHandler.GetRrsConveyorBaseLocationInRrsWorld(conveyor);
      // The conveyor has no base location in RRS, so there is nothing to compare against.
      if (trConveyorBaseLocInRrsWorld == null)
      {
        return true;
      }
      TxVector vConveyorXInRrsWorld = COlpUtilMath.GetColumnVectorX(Robot.RrsWorldFrame.AbsoluteLocation * trConveyorBaseLocInRrsWorld);
      if (!COlpUtilMath.AreVectorsEqual(conveyorDirection, vConveyorXInRrsWorld))
      // real error
      {
        TxTransformation locationBase = Robot.Baseframe.AbsoluteLocation;
        // On a rail, the correction is expressed in the rail frame, because HostShouldMove then
        // rotates the rail that carries the robot.
        if (Robot.IsOnRail)
        {
          locationBase = (Robot.Rail as ITxLocatableObject).AbsoluteLocation;
        }

        // rotation of base to send to RRS
        TxVector vConveyorXInMechUnitBase = locationBase.Inverse.TransformNormal(conveyorDirection);
        TxVector vConveyorInRrsWorldXInMechUnitBase = locationBase.Inverse.TransformNormal(vConveyorXInRrsWorld);
        // This rotation turns the RRS conveyor X direction onto the actual conveyor direction,
        // expressed in the mechanical unit base frame.
        TxRotation rotModifMechUnitBase = COlpUtilMath.GetRotation(vConveyorInRrsWorldXInMechUnitBase, vConveyorXInMechUnitBase);

        // display mismatch dialog
        // note : "Client should move" not available, as could be done in RobotStudio
        // note : "Host/Client as is" not implemented, as could be an extra step in "Host should move" and "Client should move"
        CUiOlpUtilConveyorOrientationMismatchSolver formMismatch = new CUiOlpUtilConveyorOrientationMismatchSolver(m_app);
        if (formMismatch.ShowDialog() == DialogResult.OK)
        {
          CUiOlpUtilCellMadaMismatchSolver.EnumOlpUtilMismatchSolverChoice eChoice = formMismatch.Choice;
          switch (eChoice)
          {
            // case 0 impossible here

            case CUiOlpUtilCellMadaMismatchSolver.EnumOlpUtilMismatchSolverChoice.HostShouldMove:
              // Here the host is rotated in place with no busy cursor and no exception handling.
              if (Robot.IsOnRail)
              {
                (Robot.Rail as ITxLocatableObject).AbsoluteLocation = (Robot.Rail as ITxLocatableObject).AbsoluteLocation * rotModifMechUnitBase.ToMatrix();
              }
              else
              {
                Robot.AbsoluteLocation = Robot.AbsoluteLocation * rotModifMechUnitBase.ToMatrix();
              }
              break;

            case CUiOlpUtilCellMadaMismatchSolver.EnumOlpUtilMismatchSolverChoice.RrsShouldMove:
              m_app.SetBusyCursor();

              // change base of RRS : much better, consistent with MADA machine limits, etc. : relative to RRS Cell, and not station/part
              TxVector rotationAxis = Robot.RrsWorldFrame.AbsoluteLocation.Inverse.TransformNormal(rotModifMechUnitBase.Axis);
              TxTransformation trConvLayoutBase = Robot.MechanicalUnitHandler.GetRrsConveyorBaseLocationInRrsWorld(conveyor);
              TxRotation rotModifConvLayoutBase = new TxRotation(trConvLayoutBase.Inverse.TransformNormal(rotationAxis),
                                                                 rotModifMechUnitBase.Angle);
              trConvLayoutBase *= rotModifConvLayoutBase.ToMatrix();
              try
              {
                Robot.RrsServicesProvider.ModifyCellFrame(TxRRSStorageType.Work,
                                                          Robot.MechanicalUnitHandler.GetRrsConveyorBaseFrameId(conveyor),
                                                          trConvLayoutBase);
              }
              catch (Exception eMdf)
              {
                string strMdfErrMsg = Robot.GetRrsExceptionMessage(eMdf);

                m_app.ReportError("RRS_MODIFY_CELL_FRAME_FAILED",
                                  Robot.MechanicalUnitHandler.GetRrsConveyorBaseFrameId(conveyor), strMdfErrMsg);
                m_app.RestoreCursor();
                return false;
              }

              try
              {
                Robot.SaveRcsData();
              }
              catch (Exception eRcsSv)
              {
                string strRcsSvErrMsg = Robot.GetRrsExceptionMessage(eRcsSv);

                m_app.ReportError("RRS_SAVE_RCS_DATA_FAILED", strRcsSvErrMsg);
                m_app.RestoreCursor();
                return false;
              }

              try
              {
                Robot.RestartRcs();
              }
              catch (Exception eRcs)
              {
                string strRcsErrMsg = Robot.GetRrsExceptionMessage(eRcs);

                m_app.ReportError("FAILED_TO_RESTART_RCS", strRcsErrMsg);
                m_app.RestoreCursor();
                return false;
              }

              m_app.RestoreCursor();
              break;
          }

          // move others systemFrames
          CreateUpdateSystemFrames();

          // On cancel, nothing is moved or refreshed, no Mada frame is created, and true is
          // returned.
          TxApplication.RefreshDisplay();
        }
      }

      return true;
    }

    /// <summary>
    /// robot object
    /// </summary>
    private CApGalleTorRobot Robot { get { return m_app.RobotSystem as CApGalleTorRobot; } }

    /// <summary>
    /// An existing Mada base frame marks an unresolved mismatch. When bCreateErrorMada is true, it
    /// is created or reused, placed and coloured brown; when false, any existing one is deleted.
    /// </summary>
    private void CreateExpectedMadaBaseFrame(bool bCreateErrorMada, TxTransformation trRobotAbsLocExpected)
    {
      TxFrame frMadaBase = Robot.GetMadaBaseFrame();
      if (bCreateErrorMada)
      {
        // if null, create and update it
        if (frMadaBase == null)
        {
          frMadaBase = Robot.CreateMadaBaseFrame();
        }
        // update _Absolute_location
        frMadaBase.AbsoluteLocation = trRobotAbsLocExpected;
        frMadaBase.Color = TxColor.TxColorBrown;
      }
      else
      {
        // if null, nothing to do
        if (frMadaBase != null)
        {
          // delete if not null
          frMadaBase.Delete();
        }
      }
    }

    /// <summary>
    /// create/update "World" system frame, according to the base of the first mechanical unit
    /// </summary>
    /// <returns>true if successfull, false otherwise</returns>
    private bool CreateUpdateWorldFrame()
    {
      // get Absolute (ie Pl1) and World (system) frames
      TxFrame trWorld = Robot.RrsWorldFrame;
      TxFrame trRbBase = Robot.Baseframe;

      // if RRS is not used - robot is stationary; will _not_ be included in PlantGeometry
      if (Robot.RrsServicesProvider == null)
      {
        // Without RRS, World coincides with the robot base and is attached to the rail or the
        // robot so that it follows it.
        trWorld.AbsoluteLocation = trRbBase.AbsoluteLocation;

        // attach if necessary
        if (Robot.IsOnRail)
        {
          trWorld.AttachTo(Robot.Rail as ITxLocatableObject);
        }
        else
        {
          Robot.AttachFrame(trWorld);
        }

        return true;
      }

      TxRRSCellFrame rrsCellFrWd;
      // A failure to read the cell frame is reported and aborts the frame update, so
      // CreateUpdateSystemFrames returns false.
      try
      {
        // will throw an exception for stationary robots
        rrsCellFrWd = Robot.RrsServicesProvider.GetCellFrame(TxRRSStorageType.Station,
                                                             Robot.RrsBaseFrameId);
      }
      catch (Exception e)
      {
        string errMsg = Robot.GetRrsExceptionMessage(e);

        m_app.ReportError("RRS_GET_CELL_FRAME_FAILED",
                          Robot.RrsBaseFrameId, errMsg);
        return false;
      }

      // incoming "World" frame position according to RRS:
      TxTransformation trWdLocRrsWd; // incoming world location in RRS world
      // A base frame relative to the RRS world frame means a stationary robot, so its position is
      // used as is.
      if (rrsCellFrWd.RelativeToId == Robot.RrsWorldFrameId)
      {
        // robot is stationary; will _not_ be included in PlantGeometry
        trWdLocRrsWd = rrsCellFrWd.FramePosition;

        // attach (if necessary) - check first : frame is still the first in World : using transformation update can mess with the tree organization
        Robot.AttachFrame(trWorld);
      }
      else
      {
        // robot is in PlantGeometry, on the rail or the track
        // PlantGeometry base frame is "World".
        // "World" is at the location last put in the RRS cell list (sorted from first to last)
        // NB robot bases in Pl4 and RRS are not the same.
        // PL4 : independent of rail orientation.
        // RRS : robot base oriented like orientation of the first rail axis.

        // get rotation between first rail base frame, and constant "world" orientation "absolute" in RRS world
        // get the first RRS cell frame reference ; it's the one that we want to match with our "world" orientation
        TxTransformation trRlBseLocRrsWd = Robot.MechanicalUnitHandler.RrsRailBaseLocationInRrsWorld;
        if (trRlBseLocRrsWd == null)
        {
          // Without a rail base location, World cannot be built, and the system frame update
          // stops.
          return false;
        }
        // better use "RRS World" orientation to create "World"
        trRlBseLocRrsWd = new TxTransformation(trRlBseLocRrsWd.Translation, new TxVector(),
                                               TxTransformation.TxRotationType.RPY_XYZ);

        // calculate World location in CAD world coordinates
        // the orientation of the world frame is the one of the first RRS cell frame
        TxVector trRlBseLocRrsWd_Orientation = rrsCellFrWd.FramePosition.RotationRPY_XYZ;
        // The orientation comes from the Station cell frame of the robot base, not from the rail
        // base, whose rotation was dropped above.
        TxTransformation trRlBseOrnt_World = new TxTransformation(new TxVector(),
                                                                  trRlBseLocRrsWd_Orientation,
                                                                  TxTransformation.TxRotationType.RPY_XYZ);
        // World combines the rail base translation with the orientation of the robot base cell
        // frame. For example, a rail base at (1000, 0, 0) with any rotation and a base frame of
        // RPY (0, 0, 90°) give World = translation (1000, 0, 0) with RPY (0, 0, 90°), because the
        // two parts are a pure translation times a pure rotation.
        trWdLocRrsWd = trRlBseLocRrsWd * trRlBseOrnt_World;

        // attach (if necessary) - check first : frame is still the first in World : using transformation update can mess with the tree organization
        if (Robot.Rail != null)
        {
          // World follows the rail if there is one, otherwise the swing arm. Otherwise it stays
          // detached in the cell.
          trWorld.AttachTo(Robot.Rail as ITxLocatableObject);
        }
        else if (Robot.SwingArm != null)
        {
          trWorld.AttachTo(Robot.SwingArm as ITxLocatableObject);
        }
        else
        {
          trWorld.Detach();
        }
      }

      // override the incoming orientation with the one from the GetFwdkin method
      TxTransformation trRobotBaseRelativeToWorld = GetRobotBaseRelativeToWorldWithGetFwdkinMethod(trWdLocRrsWd.Translation);
      // A null here means the zero pose could not be applied or forward kinematics disagreed with
      // it. In that case the RRS location is kept without a warning.
      if (trRobotBaseRelativeToWorld != null)
      {
        // warning if there's a mismatch
        if (!COlpUtilMath.AreMatricesEqual(trWdLocRrsWd, trRobotBaseRelativeToWorld))
        {
          m_app.ReportWarning("S4_USE_BASE_ORIENTATION_FROM_GET_FWD_KIN_METHOD");

          trWdLocRrsWd = trRobotBaseRelativeToWorld;
        }
      }

      // compute relative transformation between world and _Absolute_ world_to_station
      TxTransformation trWdLocInRbBaseLoc = trWdLocRrsWd.Inverse;

      // transformation to assign to "World" frame : rb base loc in rb base base loc * "Absolute_Location" inverse
      TxTransformation trWorldLocationExpected = trRbBase.AbsoluteLocation * trWdLocInRbBaseLoc;

      // compute "World" frame absolute location in PlantGeometry (do not use "Absolute_Location" incoming data : 5 decimals precision only)
      // don't use anything to set ITxLocatable frame absolute location !
      trWorld.AbsoluteLocation = trWorldLocationExpected;

      return true;
    }

    /// <summary>
    /// method that overides the incoming orientation with the one from the GetFwdkin method
    /// </summary>
    /// <param name="trans">translation component of the returned matrix</param>
    /// <returns>transformation</returns>
    private TxTransformation GetRobotBaseRelativeToWorldWithGetFwdkinMethod(TxVector trans)
    {
      TxTransformation trRobotBaseRelativeToWorld = null;
      // identity matrix
      TxTransformation trIdentity = new TxTransformation();

      // store position
      Robot.StorePosition(true, false, false);

      // reset systems, after having stored robot position
      Robot.RrsServicesProvider.ModifyCellFrame(TxRRSStorageType.Station, Robot.RrsUserFrameId, trIdentity);
      Robot.RrsServicesProvider.ModifyCellFrame(TxRRSStorageType.Station, Robot.RrsObjectFrameId, trIdentity);
      Robot.RrsServicesProvider.ModifyCellFrame(TxRRSStorageType.Station, Robot.RrsToolFrameId, trIdentity);
      // With the tool, object and user frames all set to identity, the forward kinematics below is
      // taken against the bare robot base.
      Robot.RrsServicesProvider.SelectWorkFrame("TOOL", "OBJECT");
      // zero pose
      TxPoseData posePG = new TxPoseData(Robot.CurrentPose);
      // Every joint is set to 0.0, so the tool frame is read at the zero pose that forward
      // kinematics is also asked for.
      for (int i = 0; i < posePG.JointValues.Count; i++ )
      {
        COlpUtilMisc.UpdateJointValueInPoseData(posePG, i, 0.0);
      }
      try
      {
        // Setting the zero pose may throw. The stored position is then restored, and null makes
        // the caller keep the RRS orientation.
        Robot.CurrentPose = posePG;
      }
      catch
      {
        Robot.RestorePosition();
        return null;
      }

      // "incoming" transformation P1 to P2
      TxTransformation posPG_P4_Base = COlpUtilMath.GetRelativeTransformation(Robot.Baseframe.AbsoluteLocation,
                                                                              Robot.Toolframe.AbsoluteLocation);

      // restore position
      Robot.RestorePosition();

      // get result of forward kinematics
      // will be checked with actual joint values with axisMask parameter (which controls whether there are revolute or prismatic joints modified or not)
      TxTransformation trFwdKin = new TxTransformation();
      TxPoseData posePG_advanced = new TxPoseData();
      string stringErr = "";
      int[] axisMask = null;
      int[] toolFlag = null;
      // axisMask and toolFlag are passed as null and filled by the call. posePG_advanced receives
      // the joint values RRS actually used.
      Robot.RrsServicesProvider.GetForwardKinematic(posePG, trFwdKin, ref axisMask, posePG_advanced, ref stringErr, ref toolFlag);
      double[] origValues = COlpUtilMisc.ArrayListToDoubleList(posePG.JointValues);
      double[] modifValues = COlpUtilMisc.ArrayListToDoubleList(posePG_advanced.JointValues);
      // Only axes whose mask entry is nonzero are compared, and the guard on origValues.Length
      // tolerates a mask longer than the pose. A returned joint more than 0.01 away from the zero
      // input rejects the whole result; for example, 0.02 on axis 2 gives |0 - 0.02| > 0.01, so
      // null is returned.
      for (int i = 0; i < axisMask.Length; i++)
      {
        if ((i < origValues.Length) && (axisMask[i] != 0) && (Math.Abs(origValues[i] - modifValues[i]) > 0.01))
        {
          m_app.ReportInternalError("GetRobotBaseRelativeToWorldWithGetFwdkinMethod : GetForwardKin is inconsistent on axis {0}", i);
          return null;
        }
      }

      // compute world/robot base (PL4)
      // mathematical composition
      trRobotBaseRelativeToWorld = trFwdKin * posPG_P4_Base.Inverse;
      // AFA setting robot's PL4 to the expected transformation
      trRobotBaseRelativeToWorld = new TxTransformation(trans, trRobotBaseRelativeToWorld.RotationRPY_XYZ,
                                                        TxTransformation.TxRotationType.RPY_XYZ);
      return trRobotBaseRelativeToWorld;
    } // GetRobotBaseRelativeToWorldWithGetFwdkinMethod

    /// <summary>
    /// create/update moving frames of the mechanical units, according to the actual position of the devices
    /// </summary>
    private bool CreateUpdateMechUnitFrames()
    {
      // Each device may appear in only one mechanical unit, because Dictionary.Add throws on a
      // repeated key.
      Dictionary<COlpUtilDevice, TxPoseData> deviceToInitialPose = new Dictionary<COlpUtilDevice, TxPoseData>();

      // get mechanical units, based on RRS list
      // NB : at least 1 (not delegated) : if 0, something went wrong
      CApGalleTorMechanicalUnit[] mechanicalUnits = Robot.MechanicalUnitHandler.MechanicalUnits;
      // With no mechanical units there are no moving frames to update, which is still a success.
      if (mechanicalUnits == null)
      {
        return true;
      }

      // first move all non-rail devices to home position
      foreach (CApGalleTorMechanicalUnit mechanicalUnit in mechanicalUnits)
      {
        // Only devices are sent home. Conveyors keep their current position.
        COlpUtilTxObject device = mechanicalUnit.DeviceOrConveyor;
        // device only
        if (device != null)
        {
          COlpUtilDevice olpDevice = device as COlpUtilDevice;
          if (olpDevice != null)
          {
            // store pose of station to be restored later
            deviceToInitialPose.Add(olpDevice, olpDevice.CurrentPose);

            // device : update _moving_frame_ position from its offset (from previous station location)
            // first reset to 0 and then put them back to their initial value finally ; the _moving_frame_ is then put back to its initial place
            COlpUtilMisc.JumpDeviceToHomePose(olpDevice.TxDevice);
          }
        }
      }

      // update _moving_frame_ : (from base) loc and orientation
      foreach (CApGalleTorMechanicalUnit mechanicalUnit in mechanicalUnits)
      {
        // _Mech_Unit_Base_frames_ update from Pl4 robot base and update with RRS conveyor base location in cell
        // get incoming Mech Unit base frame
        TxFrame framePclMechUnitBase = Robot.GetMechanicalUnitBaseFrame(mechanicalUnit.Name);

        // compute transformation to assign to Mech Unit base frame
        TxTransformation trChangingOritationAndTranslation =
          Robot.MechanicalUnitHandler.GetRrsMechUnitBaseLocation(mechanicalUnit.Name);

        // incoming orientation in RRS world OR robot tool (for mechanical units which were not previously managed by RRS)
        TxTransformation transfRrsBaseIn;
        // Tool-relative units are placed from the tool frame and attached to it, so they follow
        // the robot tool.
        if (Robot.MechanicalUnitHandler.IsRrsMechUnitBaseRelativeToRobotTool(mechanicalUnit.Name))
        {
          // conveyor ABB specific mechanical unit CNV_* which is not managed by RRS in pre-S4 SW, expressed in Robot's tool frame
          transfRrsBaseIn = Robot.Toolframe.AbsoluteLocation;
          // setup attach
          framePclMechUnitBase.AttachTo(Robot.Toolframe);
        }
        else
        {
          // all other ABB mechanical units but CNV_* which are managed by RRS in pre-S4 SW, expressed in RRS world
          transfRrsBaseIn = Robot.RrsWorldFrame.AbsoluteLocation;
        }

        // concatenation for absolute location of the Mech Unit base frame
        TxTransformation trMatrixMechUnitBaseLocExpected = transfRrsBaseIn * trChangingOritationAndTranslation;

        // set _Mech_Unit_Base_frames abs loc
        // update frames _absolute_location_
        framePclMechUnitBase.AbsoluteLocation = trMatrixMechUnitBaseLocExpected;


        // update _moving_frame_ : (from base) loc and orientation
        TxFrame framePclMechUnitObject = Robot.GetMechanicalUnitObjectFrame(mechanicalUnit.Name);

        // compute incoming Mech Unit transformation
        TxTransformation transfMechUnitBaseInPlantGeom = Robot.MechanicalUnitHandler.GetRrsMechUnitObjectLocationInMechUnitBase(mechanicalUnit.Name);

        // concatenation for absolute location of the Mech Unit object frame
        TxTransformation trMatrixMechUnitObjectLocExpected = trMatrixMechUnitBaseLocExpected * transfMechUnitBaseInPlantGeom;

        // update frames _absolute_location_ and attach
        framePclMechUnitObject.AbsoluteLocation = trMatrixMechUnitObjectLocExpected;
        if (mechanicalUnit.DeviceOrConveyor is COlpUtilDevice)
        {
          if ((mechanicalUnit.MechUnitAxis != null) &&
              (mechanicalUnit.MechUnitAxis.Length > 0))
          {
            // device : connect mech unit moving frame to the bottom-most device axis link
            int indexAxis = mechanicalUnit.MechUnitAxis.Length - 1;
            TxJoint joint = mechanicalUnit.MechUnitAxis[indexAxis].Joint;
            if ((joint != null) && (joint.ChildLink != null))
            {
              framePclMechUnitObject.AttachTo(joint.ChildLink);
            }
            else
            {
              Robot.App.ReportError("ABB_COULD_NOT_FIND_WHERE_TO_ATTACH_MECH_UNIT_MOVING_FRAME",
                                    mechanicalUnit.Name);
            }
          }
          else
          {
            // should not happen : no known robot with a device !
            Robot.App.ReportError("ABB_COULD_NOT_FIND_WHERE_TO_ATTACH_MECH_UNIT_MOVING_FRAME",
                                  mechanicalUnit.Name);
          }
        }
        else if (mechanicalUnit.DeviceOrConveyor is COlpUtilConveyor)
        {
          Robot.SetSystemFrameAsConveyorMovingFrame(framePclMechUnitObject, mechanicalUnit.DeviceOrConveyor as COlpUtilConveyor);
        }
      }

      // restore poses of mechanical units
      foreach (CApGalleTorMechanicalUnit mechanicalUnit in mechanicalUnits)
      {
        // Only devices whose pose was stored in the first loop are restored.
        COlpUtilDevice olpDevice = mechanicalUnit.DeviceOrConveyor as COlpUtilDevice;
        if ((olpDevice != null) &&
            deviceToInitialPose.ContainsKey(olpDevice))
        {
          olpDevice.CurrentPose = deviceToInitialPose[olpDevice];
        }
      }

      return true;
    }
  }
}

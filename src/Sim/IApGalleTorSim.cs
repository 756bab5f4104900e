/*
 * Simulation contract whose only member is a read-only robot.
 */
using TxEuGalleTor.Common;

namespace TxEuGalleTor.Sim
{
    public interface IApGalleTorSim
    {
        CApGalleTorRobot Robot { get; }
    }
}

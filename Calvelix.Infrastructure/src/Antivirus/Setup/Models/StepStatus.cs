/*
 * Enumerates a step's status with explicit values 0 to 3, so the numbers do not depend on member
 * order.
 */
namespace Calvelix.Infrastructure.Antivirus.Setup.Models;

public enum StepStatus
{
    NotStarted = 0,
    InProgress = 1,
    Failed = 2,
    Succeed = 3
}

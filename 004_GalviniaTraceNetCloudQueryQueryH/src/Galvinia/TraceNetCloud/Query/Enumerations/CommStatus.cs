/*
 * Maps several status names onto just two values: Active (0) and Inactive (1).
 */
namespace Galvinia.TraceNetCloud.Query.Enumerations
{
    public enum CommStatus
    {
        Active = 0,
        Inactive = 1,
        None = Active,
        Normal = Active,
        Communicating = Active,
        Fail = Inactive,
        LostComm = Inactive,
    }
}

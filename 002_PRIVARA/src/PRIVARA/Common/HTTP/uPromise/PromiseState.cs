/*
 * Pending starts at 1, so a default value of 0 is not a member.
 */
namespace PRIVARA.Common.HTTP.uPromise
{
    public enum PromiseState
    {
      Pending = 1,
      Resolved,
      Rejected
    }
}

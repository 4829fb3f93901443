/*
 * Object whose integer identifier can be read and assigned.
 */
namespace PRIVARA.Common.UnityHelpers
{
   public interface IIntID
   {
      int GetID();

      void SetID(int id);
   }
}

/*
 * Object that supplies CSV column names and its own values as CSV text.
 */
namespace PRIVARA.Common.UnityHelpers
{
   public interface ICsv
   {
      string[] GetColumnNames();

      string AsCSV();
   }
}

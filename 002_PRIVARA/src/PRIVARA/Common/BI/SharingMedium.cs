/*
 * Four sharing targets, numbered from Facebook (0) to GooglePlus (3).
 */
namespace PRIVARA.Common.BI
{
   public enum SharingMedium
   {
      Facebook,

      Email,

      Twitter,

      GooglePlus,
   }
}

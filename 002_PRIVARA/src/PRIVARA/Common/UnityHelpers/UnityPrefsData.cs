/*
 * Constant preference key names, with fallback constants beside them: the base URL and the timeout
 * (30, read as seconds from its key name) each pair with a default, as does the atlas name.
 * DEFAULT_EXPORT_PATH_KEY has no paired default here. Being const, the values are compiled into
 * calling code, so changing one needs those callers rebuilt.
 */
using PRIVARA.Common.UnityHelpers;

namespace PRIVARA.Common.UnityHelpers
{
   public static class UnityPrefsData
   {
      public const string SAM_BASE_URL_KEY = "SamBaseURL";
      public const string SAM_BASE_URL_DEFAULT = "http://TODO-DeployedSAM/Api/";

      public const string SAM_TIMEOUT_KEY = "SamTimeoutSeconds";
      public const int SAM_TIMEOUT_DEFAULT = 30;

      public const string ITEMTEMPLATE_DEFAULT_ATLASNAME_KEY = "ItemTemplateDefaultAtlasName";
      public const string ITEMTEMPLATE_DEFAULT_ATLASNAME_DEFAULT = "AllItemsAtlas";

      public const string DEFAULT_EXPORT_PATH_KEY = "DefaultExportPath";

      public const string DEFAULT_PROGRAM_ROOT_PATH = "Default program root path";
   }
}

/*
 * Declares an empty subclass of ClassInfo that adds no members of its own.
 */
using PRIVARA.Common.UnityHelpers;

namespace PRIVARA.Common.UnityEditorHelpers
{
    public class EditorClassInfo : ClassInfo
    {

    }
}

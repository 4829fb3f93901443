/*
 * Returns the caller's declaring type and method name as "Type.Method" by reading the second stack
 * frame.
 */
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;


namespace PRIVARA.Common.Helpers
{
    public static class MiscUtility
    {
        /// <summary>
        /// NoInlining keeps this method its own frame, so frame 1 is the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ThisMethod() {
            StackTrace trace = new StackTrace();
            StackFrame frame = trace.GetFrame(1);
            return frame.GetMethod().DeclaringType + "." + frame.GetMethod().Name;
        }
    }
}

/*
 * Folds two or more path segments left to right with Path.Combine, so ("a", "b", "c") becomes
 * Combine(Combine("a", "b"), "c").
 */
using System;
using System.IO;

namespace PRIVARA.Common.Helpers.Extensions
{
    public class PathExtensions
    {
        public static string CombinePaths(params string[] paths)
        {
            if( paths == null || paths.Length < 2 ) {
                // A null array or a single segment throws ArgumentNullException, with this text
                // passed as the parameter name.
                throw new ArgumentNullException("This method needs at least two parameters");
            }
            var combinedPath = paths[0];
            for( int i = 1; i < paths.Length; ++i ) {
                combinedPath = Path.Combine(combinedPath, paths[i]);
            }

            return combinedPath;
        }
    }
}

/*
 * Mutable carrier of one list item and its position flags for a custom formatter.
 */
namespace PRIVARA.Common.Helpers
{
    public class ListItemCustomFormatterArgs<T>
    {
        public T Current { get; set; }
        public int Index { get; set; }
        public int Counter { get; set; }
        public bool IsLast { get; set; }
        public bool IsFirst { get; set; }
    }
}

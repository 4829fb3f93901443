/*
 * Five verbs whose member names match HTTP method spellings, so ToString yields them.
 */
namespace PRIVARA.Common.HTTP
{
    public enum HTTPVerb
    {
        GET,
        POST,
        PUT,
        DELETE,
        PATCH
    }
}

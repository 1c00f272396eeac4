/*
 * HTTP verbs for requests; GET is zero and so the default.
 */
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}

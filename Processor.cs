/*
 * Hands each request to a new RequestProcessor, so that processor's per-request fields are never
 * shared between requests.
 */
using System.Web;
using dortezo.runtime;

public class Processor : IHttpHandler
{
    public Processor()
    {
    }

    public void ProcessRequest(HttpContext context)
    {
        RequestProcessor requestProcessor = new RequestProcessor();
        requestProcessor.ProcessRequest(context);
    }

    public bool IsReusable
    {
        get { return true; }
    }
}

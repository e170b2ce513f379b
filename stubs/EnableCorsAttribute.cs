// Stand-in for System.Web.Http.Cors.EnableCorsAttribute from the Web API package Microsoft.AspNet.WebApi.Cors,
// which is not served here. On ASP.NET Core it adds the CORS headers it is given to the action's response.
using Microsoft.AspNetCore.Mvc.Filters;

namespace System.Web.Http.Cors
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class EnableCorsAttribute : ActionFilterAttribute
    {
        private readonly string origins;
        private readonly string headers;
        private readonly string methods;

        public EnableCorsAttribute(string origins, string headers, string methods)
        {
            this.origins = origins;
            this.headers = headers;
            this.methods = methods;
        }

        public override void OnActionExecuting(ActionExecutingContext context)
        {
            var responseHeaders = context.HttpContext.Response.Headers;
            responseHeaders["Access-Control-Allow-Origin"] = origins;
            responseHeaders["Access-Control-Allow-Headers"] = headers;
            responseHeaders["Access-Control-Allow-Methods"] = methods;
        }
    }
}

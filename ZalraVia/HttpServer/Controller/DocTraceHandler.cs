using AxWebServer;
using System;
using System.Net;
using System.Threading.Tasks;
using JALTELIO.API.Doc.DocTrace;

namespace ZalraVia.HttpServer.Controller
{
    class DocTraceHandler
    {
        public static async Task SetHandler(HttpContext ctx)
        {

            try
            {
                var path = WebUtility.UrlDecode(ctx.Request.Query.Elements["path"].Replace(
                    "\"", String.Empty));
                bool force = false;
                if (!string.IsNullOrEmpty(ctx.Request.Query.Elements["force"]))
                {
                    force = ctx.Request.Query.Elements["force"].Equals("1") == true;
                }
                
                string clickId = string.Empty;
                if (!string.IsNullOrEmpty(ctx.Request.Query.Elements["trigger"]))
                {
                    clickId = ctx.Request.Query.Elements["trigger"];
                }

                var res = DocTrace.SetDocTraceInfo(path, force, clickId);
                if (!res)
                {
                    throw new Exception("SetDocTrace failed");
                }
                                
                ctx.Response.StatusCode = 200;
                ctx.Response.ContentType = "text/plain;charset=utf-8";
                await ctx.Response.Send();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Log(0, null, ex.Message + ex.StackTrace);
                ctx.Response.StatusCode = 500;
                ctx.Response.ContentType = "text/plain;charset=utf-8";
                await ctx.Response.Send(ex.Message);
            }
        }

        public static async Task GetHandler(HttpContext ctx)
        {

            try
            {   
                var path = WebUtility.UrlDecode(ctx.Request.Query.Elements["path"].Replace(
                    "\"", String.Empty));
                string docTraceInfo = String.Empty;
                DocTrace.GetRawDocTraceInfo(path, ref docTraceInfo);

                ctx.Response.StatusCode = 200;
                ctx.Response.ContentType = "text/plain;charset=utf-8";
                await ctx.Response.Send(docTraceInfo);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Log(0, null, ex.Message + ex.StackTrace);
                ctx.Response.StatusCode = 500;
                ctx.Response.ContentType = "text/plain;charset=utf-8";
                await ctx.Response.Send(ex.Message);
            }
        }
    }
}

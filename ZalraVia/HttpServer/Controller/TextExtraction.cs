using System;
using System.Threading.Tasks;
using AxWebServer;
using System.Net;
using JALTELIO.API.Doc.DocText;

namespace ZalraVia.HttpServer.Controller
{
    class TextExtraction
    {
        public static async Task Handler(HttpContext ctx)
        {
            try
            {
                var filePath = WebUtility.UrlDecode(ctx.Request.Query.Elements["path"].Replace(
                    "\"", String.Empty));
                string specifiedExt = String.Empty;
                if (ctx.Request.Query.Elements.ContainsKey("extension"))
                {
                    specifiedExt = ctx.Request.Query.Elements["extension"];
                }
                var pureText = TextExt.GetPureText(filePath, specifiedExt);

                ctx.Response.StatusCode = 200;
                ctx.Response.ContentType = "text/plain;charset=utf-8";
                await ctx.Response.Send(pureText);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Log(0, null, ex.Message + ex.StackTrace);
                ctx.Response.StatusCode = 500;
                ctx.Response.ContentType = "text/plain;charset=utf-8";
                await ctx.Response.Send(String.Format(" failed to get pure text:{0}", ex.Message));
            }
        }
    }
}

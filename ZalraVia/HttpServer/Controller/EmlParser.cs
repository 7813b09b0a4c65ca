using System;
using System.Text;
using System.Threading.Tasks;
using ZalraVia.HttpServer;
using AxWebServer;
using Newtonsoft.Json;
using MsgReader.Mime;
using System.IO;
using System.Net;

namespace ZalraVia.HttpServer.Controller
{
    class EmlData
    {
        public string subject = string.Empty;
        public string html = string.Empty;
        public string text = string.Empty;
    }

    class EmlParser
    {        
        public static async Task Handler(HttpContext ctx)
        {

            try
            {
                var filePath = WebUtility.UrlDecode(ctx.Request.Query.Elements["path"].Replace(
                    "\"", String.Empty));
                var fileInfo = new FileInfo(filePath);
                var reader = Message.Load(fileInfo);
                var emlData = new EmlData();

                if (null != reader.HtmlBody)
                {
                    emlData.html = System.Convert.ToBase64String(reader.HtmlBody.Body);
                }

                if (null != reader.TextBody)
                {
                    emlData.text = System.Convert.ToBase64String(reader.TextBody.Body);
                }

                // base64 subject encode (maybe '\r\n' in )
                emlData.subject = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(reader.Headers.Subject ?? string.Empty));

                var jsonStr = JsonConvert.SerializeObject(emlData);

                ctx.Response.StatusCode = 200;
                ctx.Response.ContentType = "text/plain;charset=utf-8";
                await ctx.Response.Send(jsonStr);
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

using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using AxWebServer;
using Newtonsoft.Json;
using ZalraVia.HttpServer;
using JALTELIO.API.Doc.DocText;
using JALTELIO.API.Doc.Model.PDFWatermark;

namespace ZalraVia.HttpServer.Controller
{
    class WatermarkHandler
    {
        public static async Task FileConversion(HttpContext ctx)
        {
            FileConversionRequest request;
            try
            {
                request = ReadFileConversionRequest(ctx);
            }
            catch (JsonException ex)
            {
                System.Diagnostics.Debugger.Log(0, null,
                    "Watermark!FileConversion bad request: " + ex.Message);
                await SendError(ctx, 400, "bad_request", ex.Message);
                return;
            }
            catch (ArgumentException ex)
            {
                System.Diagnostics.Debugger.Log(0, null,
                    "Watermark!FileConversion bad request: " + ex.Message);
                await SendError(ctx, 400, "bad_request", ex.Message);
                return;
            }

            try
            {
                var taskId = Guid.NewGuid().ToString();
                var outputPath = new WatermarkExt().FileConversion(request.Uid, taskId, request.Args,
                    request.Path);

                var jsonStr = JsonConvert.SerializeObject(new {taskId, outputPath});
                ctx.Response.StatusCode = 200;
                ctx.Response.ContentType = "application/json;charset=utf-8";
                await ctx.Response.Send(jsonStr);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Log(0, null,
                    "Watermark!FileConversion failed: " + ex.Message + ex.StackTrace);
                await SendError(ctx, 500, "conversion_failed", ex.Message);
            }
        }

        public static async Task ReadWatermarkMarker(HttpContext ctx)
        {
            try
            {
                var path = DecodeQueryValue(ctx, "path", true);
                var res = WatermarkExt.ReadWatermarkMarker(path);
                var jsonStr = JsonConvert.SerializeObject(res);
                ctx.Response.StatusCode = 200;
                ctx.Response.ContentType = "application/json;charset=utf-8";
                await ctx.Response.Send(jsonStr);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Log(0, null, ex.Message + ex.StackTrace);
                ctx.Response.StatusCode = 500;
                ctx.Response.ContentType = "text/plain;charset=utf-8";
                await ctx.Response.Send(ex.Message);
            }
        }

        private static string DecodeQueryValue(HttpContext ctx, string key, bool trimWrappingQuotes = false)
        {
            if (ctx?.Request?.Query?.Elements == null)
                return string.Empty;

            if (!ctx.Request.Query.Elements.TryGetValue(key, out string rawValue) || rawValue == null)
                return string.Empty;

            var value = WebUtility.UrlDecode(rawValue);
            if (trimWrappingQuotes && value != null && value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                value = value.Substring(1, value.Length - 2);

            return value ?? string.Empty;
        }

        private static FileConversionRequest ReadFileConversionRequest(HttpContext ctx)
        {
            if (ctx == null || ctx.Request == null)
                throw new ArgumentException("Request context is required.");

            var rawData = ctx.Request.DataAsString;
            if (string.IsNullOrWhiteSpace(rawData))
                throw new ArgumentException("Request body is required.");

            var request = JsonConvert.DeserializeObject<FileConversionRequest>(rawData);
            if (request == null)
                throw new ArgumentException("Request body is invalid.");

            request.Uid = (request.Uid ?? string.Empty).Trim();
            request.Path = request.Path ?? string.Empty;

            if (string.IsNullOrWhiteSpace(request.Uid))
                throw new ArgumentException("UID is required.");

            if (string.IsNullOrWhiteSpace(request.Path))
                throw new ArgumentException("PDF path is required.");

            if (!File.Exists(request.Path))
                throw new ArgumentException("PDF file does not exist.");

            if (request.Args == null)
                throw new ArgumentException("Watermark args are required.");

            return request;
        }

        private static async Task SendError(HttpContext ctx, int statusCode, string error, string message)
        {
            var jsonStr = JsonConvert.SerializeObject(new
            {
                error,
                message = message ?? string.Empty,
            });

            ctx.Response.StatusCode = statusCode;
            ctx.Response.ContentType = "application/json;charset=utf-8";
            await ctx.Response.Send(jsonStr);
        }

        private sealed class FileConversionRequest
        {
            [JsonProperty(PropertyName = "uid")]
            public string Uid { get; set; }

            [JsonProperty(PropertyName = "path")]
            public string Path { get; set; }

            [JsonProperty(PropertyName = "args")]
            public PdfWatermarkJob Args { get; set; }
        }
    }
}

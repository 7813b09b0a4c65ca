using AxWebServer;
using System;
using System.Threading.Tasks;
using JALTELIO.API.WMI;
using Newtonsoft.Json;

namespace ZalraVia.HttpServer.Controller
{
    class WMIHandler
    {
        public static async Task Query(HttpContext ctx)
        {
            try
            {   
                var res = WmiQueryExecuterManager.GetWmiData();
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
    }
}

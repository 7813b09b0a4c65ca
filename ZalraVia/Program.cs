using System.ServiceProcess;

namespace ZalraVia
{
    static class Program
    {
        static void Main(string[] args)
        {
            var svc = new Service();
             ServiceBase.Run(new ServiceBase[]
            {
                svc
            });
        }
    }
}

using System.Security.Cryptography;

namespace ZalraVia.HttpServer
{
    class ServerInstance
    {
        public Instance server = new Instance();
        public string ip;
        public int failedTimes = 0;
    }
}

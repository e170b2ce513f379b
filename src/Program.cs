/*
 * Sets up log4net from log4net.config in a repository tied to the entry assembly, then builds and
 * runs the web host. Startup configures the host, which listens only on the loopback address at
 * port 5003.
 */
using System.IO;
using System.Reflection;
using log4net;
using log4net.Core;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;

namespace Mitch
{
    public class Program
    {
        public static void Main(string[] args)
        {
            ILoggerRepository repository = LogManager.CreateRepository(Assembly.GetEntryAssembly(), typeof(Hierarchy));
            // The config path is relative, so log4net.config is looked up in the process working
            // directory.
            log4net.Config.XmlConfigurator.Configure(repository, new FileInfo("log4net.config"));

            CreateHostBuilder(args).Build().Run();
        }


        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    webBuilder.UseUrls("http://localhost:5003");
                    webBuilder.UseStartup<Startup>();
                });
    }
}

/*
 * Configures the web app. The constructor shares the configuration with SecurityUtils.
 * ConfigureServices registers MVC on the legacy router, a per-request database context, JWT bearer
 * authentication, SignalR and en-US as the default culture. Configure builds the pipeline in this
 * order: error handling, static files, localization, authentication, log4net, the Documenti
 * folder, routing, authorization, the /chathub hub and the MVC route under api/mitch/v1.
 */
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Mitch.Hub;
using Mitch.Security;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Localization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.UserSecrets;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using MySql.EntityFrameworkCore.Infrastructure;

namespace Mitch
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
            // This assignment is static, so SecurityUtils.Configuration holds this configuration
            // only once Startup has been constructed.
            SecurityUtils.Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            // Endpoint routing is off because controllers are mapped through the UseMvc route
            // table below, which requires it.
            services.AddMvc(options => options.EnableEndpointRouting = false);
            
            // Scoped, so each request gets its own context instance.
            services.AddScoped<Models.mitchdbContext>();
            services.AddAuthentication(

                       "Bearer").AddJwtBearer(options =>
                       {
                           // AppSettings:Token must be present, because a null value makes
                           // Encoding.ASCII.GetBytes throw when these options are built.
                           options.TokenValidationParameters = new TokenValidationParameters
                           {
                               ValidateIssuerSigningKey = true,
                               IssuerSigningKey = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(Configuration.GetSection("AppSettings:Token").Value)),
                               ValidateIssuer = false,
                               ValidateAudience = false
                           };
                           // SignalR clients in a browser can send the token of /chathub only in the query string
                           options.Events = new JwtBearerEvents
                           {
                               OnMessageReceived = context =>
                               {
                                   if (context.Request.Path.StartsWithSegments("/chathub"))
                                   {
                                       // For example, /chathub/negotiate?access_token=abc uses
                                       // abc. When the parameter is absent, the token stays empty
                                       // and the handler reads the Authorization header, as it
                                       // does for other paths.
                                       context.Token = context.Request.Query["access_token"];
                                   }
                                   return Task.CompletedTask;
                               }
                           };
                       });


            services.Configure<RequestLocalizationOptions>(
                    options =>
                    {
                        options.DefaultRequestCulture = new RequestCulture("en-US");
                    });

            services.AddSignalR();

            CultureInfo customCulture = new CultureInfo("en-US");

            // Sets the default for new threads too, so numbers and dates format in en-US, with a
            // dot for decimals.
            CultureInfo.DefaultThreadCurrentCulture = customCulture;
            CultureInfo.DefaultThreadCurrentUICulture = customCulture;
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IHostingEnvironment env, ILoggerFactory loggerFactory)
        {
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseHsts();
            }

            // Must precede UseStaticFiles, since it only rewrites a folder request to its default
            // file for the static file middleware to serve.
            app.UseDefaultFiles();
            app.UseStaticFiles();
            app.UseRequestLocalization();

            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseHttpsRedirection();
            }

            app.UseAuthentication();

            loggerFactory.AddLog4Net();

            // Serves files from the Documenti folder under the working directory at the /Documenti
            // path, alongside the default web root.
            app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = new Microsoft.Extensions.FileProviders.PhysicalFileProvider(
        Path.Combine(Directory.GetCurrentDirectory(), @"Documenti")),
                RequestPath = new PathString("/Documenti")
            });


            app.UseRouting();
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapHub<ChatHub>("/chathub");
            });


            app.UseMvc(routes =>
            { 
                // With this template, api/mitch/v1/photo/list/3 selects controller photo, action
                // list and id 3; action and id may be omitted.
                routes.MapRoute(
                    name: "default",
                    template: "api/mitch/v1/{controller}/{action?}/{id?}");
            });

        }
    }
}

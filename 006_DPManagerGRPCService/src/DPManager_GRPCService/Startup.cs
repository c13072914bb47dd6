using DPManager_GRPCService.Model;
using DPManager_GRPCService.Services;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.IdentityModel.Tokens;
using Evvovik.DataProcessing.DPManagerServer;
using System;
using System.Security.Cryptography.X509Certificates;
using X509SecurityKey = Microsoft.IdentityModel.Tokens.X509SecurityKey;

namespace DPManager_GRPCService
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        /// <summary>
        /// This method gets called by the runtime. Use this method to add services to the container.
        /// </summary>
        public void ConfigureServices(IServiceCollection services)
        {
            //auth with user certificate and jwt
            IConfigurationSection certSec = Configuration.GetSection("Kestrel").GetSection("Certificates").GetSection("Default");
            // Same check as in Program; the certificate from this section also signs the tokens.
            if (!certSec.Exists())
            {
                // Certificate section unknown - no chance for login
                throw (new Exception("Invalid or not found certificate section"));
            }

            // Slice configuration and get certificate information
            X509Certificate2 certificate = ServerStatics.LoadCertificate(
                Enum.Parse<System.Security.Cryptography.X509Certificates.StoreLocation>(certSec.GetValue<string>("Location")),
                certSec.GetValue<string>("Subject"),
                System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectName);

            services.AddAuthorization(auth =>
            {
                // Calls guarded by this policy need a Bearer token carrying the RecoXUser role;
                // only OpenSession is exempt.
                auth.AddPolicy("RecoXUser", new AuthorizationPolicyBuilder("Bearer")
                    .RequireAuthenticatedUser()
                    .RequireRole("RecoXUser")
                    .Build());
            });
            services.AddAuthentication(auth =>
            {
                auth.DefaultAuthenticateScheme = JwtBearerDefaults.AuthenticationScheme;
                auth.DefaultChallengeScheme = JwtBearerDefaults.AuthenticationScheme;
            })
            .AddJwtBearer(options =>
            {
                options.RequireHttpsMetadata = true;
                options.SaveToken = true;
                // Only signature and lifetime are checked, so any unexpired token signed with this
                // certificate is accepted whatever its issuer or audience.
                options.TokenValidationParameters = new TokenValidationParameters
                {
                    ValidateIssuerSigningKey = true,
                    IssuerSigningKey = new X509SecurityKey(certificate),
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    ValidateLifetime = true,
                };
            });

            //grpc setup configure max grpc message size up to 30 MiB
            services.AddGrpc(options =>
            {
                // 30 MiB is above the 25 MiB chunk size that GetUploadChunkSize reports, leaving
                // room for protobuf framing of upload packages.
                options.MaxReceiveMessageSize = 30 * 1024 * 1024;
            });

            //add controllers
            services.AddControllers();

            // base server logic for open tasks, status information, etc)
            services.AddSingleton<DPManagerSession>();
        }

        /// <summary>
        /// This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        /// </summary>
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }

            app.UseRouting();
            // Authentication must come after routing and before authorization so that policies see
            // the authenticated user.
            app.UseHttpsRedirection();
            app.UseHsts();

            //add auth
            app.UseAuthentication();
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                // The gRPC service is resolved per call, so its own fields do not outlive a single
                // request.
                endpoints.MapGrpcService<DPManagerServiceServer>();
                endpoints.MapControllers();
            });
        }
    }
}

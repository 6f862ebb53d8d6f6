/*
 * Builds one dependency-injection container in the static constructor on first use; GetService
 * throws InvalidOperationException for an unregistered type.
 */
using LaunchPad.Interface;
using LaunchPad.Utilities;
using Microsoft.Extensions.DependencyInjection;

namespace LaunchPad.Service
{
    public class MyServiceProvider
    {
        private static ServiceProvider ServiceProvider { get; }

        static MyServiceProvider()
        {
            var services = new ServiceCollection();
            services.AddHttpClient();
            // Transient, so each GetService<ApiInterface> call gets a new instance; the two
            // singletons below are shared.
            services.AddTransient<ApiInterface>();
            services.AddSingleton<GroupService>();
            services.AddSingleton<EmjUtils>();

            ServiceProvider = services.BuildServiceProvider();
        }

        public static T GetService<T>()
        {
            return ServiceProvider.GetRequiredService<T>();
        }
    }
}

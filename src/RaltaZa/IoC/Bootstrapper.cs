/*
 * Builds the Autofac container for one run. Types from this assembly and several library
 * assemblies are registered as their interfaces, followed by the modules, the logging interceptor,
 * the file system, the given build info and the runner type. The override instances go in last,
 * the container is built once in the constructor, and GetRunner resolves the runner from it.
 */
using System;
using System.IO.Abstractions;
using System.Linq;
using Autofac;
using Autofac.Extras.DynamicProxy2;
using Castle.DynamicProxy;
using JetBrains.TeamCity.ServiceMessages.Write.Special;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamFoundation;
using RaltaZa.Logging;
using RaltaZa.Runners;
using SystemWrapper.IO;
using ValraLor.Infrastructure.Common.ConfigWizard.Config;
using Yahoo.Yui.Compressor;

namespace RaltaZa.IoC
{
    /// <summary>
    /// Builds the container of a run: every class of this assembly as its interfaces, the modules,
    /// the logging interceptor, the parsed arguments and the runner.
    /// </summary>
    public class Bootstrapper
    {
        private readonly IContainer m_Container;

        public Bootstrapper(IBuildInfo buildInfo, Type runnerType, params object[] overrides)
        {
            var builder = new ContainerBuilder();

            // Types marked DoNotRegisterInContainer are skipped. IBuildInfo implementations are
            // also skipped, because the build info comes from the instance registered below.
            // Interface interceptors let named interceptors wrap the resolved components.
            builder.RegisterAssemblyTypes(typeof(Bootstrapper).Assembly)
                .Where(t => !t.HasAttribute<DoNotRegisterInContainerAttribute>() && !typeof(IBuildInfo).IsAssignableFrom(t))
                .AsImplementedInterfaces()
                .EnableInterfaceInterceptors();

            builder.RegisterAssemblyTypes(typeof(ValraLor.Infrastructure.Common.FileSystem.FileSystem).Assembly, typeof(FileWrap).Assembly,
                                          typeof(JavaScriptCompressor).Assembly, typeof(TeamCityServiceMessages).Assembly)
                .AsImplementedInterfaces();

            builder.RegisterModule<TeamCityModule>();
            builder.RegisterModule<TeamFoundationModule>();

            builder.RegisterType<LoggingInterceptor>().Named<IInterceptor>(LoggingInterceptor.InterceptorName);
            builder.RegisterType<FileSystem>().As<IFileSystem>();
            // The instance is exposed as every interface of its runtime type. ExternallyOwned
            // stops the container from disposing it.
            builder.RegisterInstance(buildInfo).As(buildInfo.GetType().GetInterfaces()).ExternallyOwned();
            builder.RegisterType(runnerType).As<IRunner>().EnableInterfaceInterceptors();

            // Overrides are registered last, so under Autofac's last-registration-wins rule they
            // replace earlier services of the same type or interface. A null array is treated as
            // empty.
            foreach (var instance in overrides ?? new object[0])
                builder.RegisterInstance(instance).As(new[] { instance.GetType() }.Concat(instance.GetType().GetInterfaces()).ToArray()).ExternallyOwned();

            m_Container = builder.Build();
        }

        public IRunner GetRunner()
        {
            // Each call resolves the runner again from the container built in the constructor.
            return m_Container.Resolve<IRunner>();
        }
    }
}

/*
 * Registers the TeamCity helpers with Autofac as singletons exposed through their interfaces, with
 * interface interception enabled.
 */
using System.Linq;
using Autofac;
using Autofac.Extras.DynamicProxy2;
using ValraLor.Infrastructure.Common.ConfigWizard.Config;
using RaltaZa.IoC;

namespace RaltaZa.Helpers.TeamCity
{
    public class TeamCityModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterAssemblyTypes(GetType().Assembly)
                .Where(t => t.Namespace == GetType().Namespace)
                .Where(t => !t.HasAttribute<DoNotRegisterInContainerAttribute>())
                .AsImplementedInterfaces()
                .EnableInterfaceInterceptors()
                .SingleInstance();
        }
    }
}

/*
 * Autofac module registering every type of this assembly in the TeamFoundation namespace, unless
 * marked DoNotRegisterInContainer, as singletons under their interfaces with interface
 * interception enabled.
 */
using Autofac;
using Autofac.Extras.DynamicProxy2;
using ValraLor.Infrastructure.Common.ConfigWizard.Config;
using RaltaZa.IoC;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder
                .RegisterAssemblyTypes(GetType().Assembly)
                .Where(t => !t.HasAttribute<DoNotRegisterInContainerAttribute>())
                .Where(t => t.Namespace == GetType().Namespace)
                .AsImplementedInterfaces().EnableInterfaceInterceptors()
                .SingleInstance();
        }
    }
}

// Stand-in for Autofac.Extras.DynamicProxy2's RegistrationExtensions: wraps each activated instance in a
// Castle DynamicProxy interface proxy whose interceptors are the services its [Intercept] attributes name.
using System;
using System.Linq;
using Autofac.Builder;
using Autofac.Core;
using Castle.DynamicProxy;

namespace Autofac.Extras.DynamicProxy2
{
    public static class RegistrationExtensions
    {
        private static readonly ProxyGenerator ProxyGenerator = new ProxyGenerator();

        public static IRegistrationBuilder<TLimit, TActivatorData, TSingleRegistrationStyle>
            EnableInterfaceInterceptors<TLimit, TActivatorData, TSingleRegistrationStyle>(
                this IRegistrationBuilder<TLimit, TActivatorData, TSingleRegistrationStyle> registration)
        {
            registration.OnActivating(e =>
            {
                var instanceType = e.Instance.GetType();
                var interfaces = e.Component.Services.OfType<IServiceWithType>()
                                  .Select(s => s.ServiceType)
                                  .Where(t => t.IsInterface && ProxyUtil.IsAccessible(t))
                                  .Distinct()
                                  .ToArray();
                if (interfaces.Length == 0)
                    return;

                // Interceptors come only from [Intercept] attributes on the instance type and its
                // interfaces in this stub, while Autofac also applies interceptors registered
                // through InterceptedBy, which this stub never reads.
                var interceptors = new[] { instanceType }.Concat(interfaces)
                    .SelectMany(t => t.GetCustomAttributes(typeof(InterceptAttribute), true).Cast<InterceptAttribute>())
                    .Select(a => a.InterceptorService)
                    .Distinct()
                    .Select(s => (IInterceptor)e.Context.ResolveService(s))
                    .ToArray();
                if (interceptors.Length == 0)
                    return;

                var proxy = ProxyGenerator.CreateInterfaceProxyWithTarget(interfaces[0], interfaces.Skip(1).ToArray(), e.Instance, interceptors);
                e.ReplaceInstance(proxy);
            });
            return registration;
        }
    }
}

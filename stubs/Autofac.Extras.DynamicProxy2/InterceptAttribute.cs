// Stand-in for Autofac.Extras.DynamicProxy2's InterceptAttribute: names the interceptor service of a type.
using System;
using Autofac.Core;

namespace Autofac.Extras.DynamicProxy2
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = true)]
    public class InterceptAttribute : Attribute
    {
        public InterceptAttribute(string interceptorServiceName)
            : this(new KeyedService(interceptorServiceName, typeof(Castle.DynamicProxy.IInterceptor)))
        {
        }

        public InterceptAttribute(Type interceptorServiceType)
            : this(new TypedService(interceptorServiceType))
        {
        }

        public InterceptAttribute(Service interceptorService)
        {
            InterceptorService = interceptorService;
        }

        public Service InterceptorService { get; private set; }
    }
}

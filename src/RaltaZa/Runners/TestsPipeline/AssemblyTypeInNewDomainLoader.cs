/*
 * Reads test metadata from a compiled assembly inside a throwaway AppDomain, so the loaded
 * assembly can be unloaded again afterwards. Each public call creates a fresh domain and a Proxy
 * inside it, calls the proxy through remoting, then unloads the domain in a finally block. The
 * proxy does the reflection with Assembly.LoadFrom in the new domain, and the results return by
 * value as strings or serializable TestInfo objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Policy;
using Castle.Core.Internal;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RaltaZa.Blocks.TestStatistics;

namespace RaltaZa.Runners.TestsPipeline
{
    public class AssemblyTypeInNewDomainLoader : IAssemblyTypeInNewDomainLoader
    {
        public IList<string> GetTestsNames(string assemblyPath)
        {
            AppDomain domain;
            var proxy = CreateAppDomain(assemblyPath, out domain);
            try
            {
                var tests = proxy.GetTestsNames(assemblyPath);
                return tests;
            }
            finally
            {
                // Unloading in finally frees the domain and the loaded assembly even when
                // reflection throws, for example when GetTypes cannot load a type.
                AppDomain.Unload(domain);
            }
        }

        public IList<TestInfo> GetTestsInfos(string assemblyPath)
        {
            AppDomain domain;
            var proxy = CreateAppDomain(assemblyPath, out domain);
            try
            {
                var tests = proxy.GetTestsInfos(assemblyPath);
                return tests;
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// The caller owns the returned domain and must unload it; both public methods do so.
        /// </summary>
        private static Proxy CreateAppDomain(string assemblyPath, out AppDomain domain)
        {
            // A GUID name keeps every created domain distinct.
            var name = Guid.NewGuid().ToString();
            var setup = new AppDomainSetup
            {
                ApplicationName = name,
                ApplicationBase = Environment.CurrentDirectory,
                DynamicBase = Path.GetDirectoryName(assemblyPath)
            };
            var evidence = AppDomain.CurrentDomain.Evidence;
            domain = AppDomain.CreateDomain(name, evidence, setup);
            var type = typeof(Proxy);
            // Because Proxy derives from MarshalByRefObject, this yields a transparent proxy whose
            // method calls run inside the new domain.
            var backToMainDomain =
                (Proxy) domain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName);

            return backToMainDomain; // wrapper that serves to handshake with main domain
        }

        private class Proxy : MarshalByRefObject
        {
            public List<string> GetTestsNames(string assemblyPath)
            {
                // Ignored classes and ignored methods are both excluded here, unlike
                // GetTestsInfos.
                var testClasses =
                     Assembly.LoadFrom(assemblyPath)
                        .GetTypes()
                        .Where(t => (t.HasAttribute<TestClassAttribute>() && !t.HasAttribute<IgnoreAttribute>()))
                        .SelectMany(t => t.GetMethods().Where(m => m.HasAttribute<TestMethodAttribute>() && !m.HasAttribute<IgnoreAttribute>()));


                // ReflectedType.Name is the short type name without namespace, giving e.g.
                // "LoginTests.CanLogIn".
                return testClasses.Select(t => $"{t.ReflectedType.Name}.{t.Name}").ToList();
            }

            public List<TestInfo> GetTestsInfos(string assemblyPath)
            {
                var testsInfo = new List<TestInfo>();
                // Ignored classes are kept here; GenerateTestsInfo marks them with IsIgnored
                // instead.
                var testClasses = Assembly.LoadFrom(assemblyPath).GetTypes().Where(t => t.HasAttribute<TestClassAttribute>());
                GenerateTestsInfo.Generate(testClasses, testsInfo);

                return testsInfo;
            }
        }
    }
}

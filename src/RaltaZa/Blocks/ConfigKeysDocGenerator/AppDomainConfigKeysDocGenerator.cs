/*
 * Builds documentation data for app settings classes found in a binaries folder. It loads every
 * DLL under binariesRoot whose name starts with "Qs" or "Quali", and collects their types into a
 * set. It keeps the types marked with an attribute named AppSettingsShowInDocumentationAttribute,
 * creates an instance of each, and turns it into setting descriptions tagged with the attribute's
 * repository name. Progress messages and non-fatal warnings are collected as text and returned
 * with the descriptions. Deriving from MarshalByRefObject lets an instance created in another
 * AppDomain be called through a proxy, so the loaded assemblies stay in that domain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ValraLor.Infrastructure.Common;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Blocks.ConfigKeysDocGenerator
{
    [Serializable]
    class AppDomainConfigKeysDocGenerator : MarshalByRefObject
    {
        public AppSettingResult Generate(string binariesRoot)
        {
            var result = new AppSettingResult();
            var messageBuilder = new StringBuilder();
            var warningBuilder = new StringBuilder();
            var appSettings = new List<AppSettingDescription>();

            var dlls = new List<string>();
            // Both searches recurse into subfolders. The two prefixes differ in their second
            // letter, so one file cannot be matched by both patterns.
            dlls.AddRange(Directory.GetFiles(binariesRoot, "Qs*.dll", SearchOption.AllDirectories));
            dlls.AddRange(Directory.GetFiles(binariesRoot, "Quali*.dll", SearchOption.AllDirectories));
            
            // The set ensures a type reached through more than one file is processed only once.
            HashSet<Type> loadedTypes = new HashSet<Type>();

            foreach (var file in dlls)
            {
                try
                {
                    var assembly = Assembly.LoadFrom(file);
                    var assemblyTypes = assembly.GetTypes();
                    foreach (var assemblyType in assemblyTypes)
                    {
                        loadedTypes.Add(assemblyType);
                    }
                    messageBuilder.AppendLine(string.Format("File {0} loaded.", file));
                }
                catch (BadImageFormatException) { }
                catch (FileLoadException ex) 
                {
                    // Only a load error reporting an assembly already loaded from another location
                    // is ignored. Any other FileLoadException aborts the whole Generate call.
                    if (!ex.Message.Contains("has already loaded from a different location"))
                        throw;
                }
                catch (ReflectionTypeLoadException ex) 
                {
                    warningBuilder.AppendLine(string.Format("Warnings in {0}:", file));
                    var uniqueErrors = ex.LoaderExceptions.Select(x => x.Message).Distinct();
                    foreach (var err in uniqueErrors)
                        warningBuilder.AppendLine(err);
                }                
            }

            foreach (var type in loadedTypes)
            {
                string repositoryName = null;
                bool typeSupported;

                try
                {
                    // Errors while reading attributes, including more than one matching attribute,
                    // become warnings and the type is skipped.
                    typeSupported = IsAppSettingsType(type, out repositoryName);
                }
                catch (Exception ex)
                {
                    warningBuilder.AppendLine(ex.Message);
                    typeSupported = false;
                }

                if (typeSupported)
                {
                    // Errors from LoadType or the description creator are not caught here and end
                    // the whole scan.
                    var instance = LoadType(type);
                    var settings = AppSettingsDescriptionCreator.Create(instance, repositoryName);
                    appSettings.AddRange(settings);
                    messageBuilder.AppendLine("Loaded class " + type.Name);
                }
            }

            result.Messages = messageBuilder.ToString();
            result.Warnings = warningBuilder.ToString();
            result.AppSettings = appSettings.ToArray();
            return result;
        }

        private static bool IsAppSettingsType(Type type, out string repositoryName)
        {
            // The attribute is matched by type name, not by type identity, so an attribute with
            // that name from any assembly counts. SingleOrDefault throws if a type carries two
            // such attributes.
            var attribute = type.GetCustomAttributes(true)
                                .SingleOrDefault(
                                    x => x.GetType().Name == "AppSettingsShowInDocumentationAttribute");

            if (attribute != null)
            {
                repositoryName = ReflectionHelper.GetPropertyValue(attribute, "RepositoryName").ToString();
                return true;
            }
            else
            {
                repositoryName = null;
                return false;
            }
        }

        /// <summary>
        /// Walks the public constructors in the order reflection returns them and uses the first
        /// usable one. That is either a constructor with one parameter whose type name equals
        /// IAppSettingReader's name, called with null, or a parameterless constructor. The match is
        /// by name only, so a same-named interface from another namespace also qualifies.
        /// </summary>
        private object LoadType(Type type) 
        {
            var constructs = type.GetConstructors();
            string matchingArgumentName = typeof(IAppSettingReader).Name;

            foreach (var construct in constructs) 
            {
                var parameters = construct.GetParameters();
                if (parameters.Length == 1 && parameters[0].ParameterType.Name == matchingArgumentName)
                {
                    try
                    {
                        return construct.Invoke(new object[1] { null });
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("Failed to invoke constructor({0}) on type '{1}': Make sure the '{0}' is NOT used inside the constructor (it is null). Inner Exception: {2}", matchingArgumentName, type.Name, ex));
                    }
                }
                else if (parameters.Length == 0)
                {   
                    return construct.Invoke(null);
                }
            }

            // Reached only when no constructor has either shape, for example when every
            // constructor takes two parameters.
            throw new Exception(string.Format("Failed to load type '{0}': Could not find a default constructor or a constructor which take one parameter of type '{1}'.", type.Name, matchingArgumentName));
        }
    }
}

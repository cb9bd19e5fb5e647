/* This class is responsible for loading configuration for the given import export class. 
 * Configurations are searched in all assemblies in the application, loading the appropriate one based on the generic configuration class type.*/

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Priberex.ImportExport.Core.Implementations
{
    public class ImportExportConfigurationsProvider : IImportExportConfigurationsProvider
    {
        /// <summary>
        /// Keyed by item type alone, each value is the
        /// List&lt;IImportExportConfiguration&lt;T&gt;&gt; for that T, stored as object so one
        /// dictionary can hold lists for many types. Because the key leaves out the search path,
        /// the first lookup for a T decides which assemblies are ever scanned for it.
        /// </summary>
        private readonly ConcurrentDictionary<Type, object> cachedConfigurations = new ConcurrentDictionary<Type, object>();

        /// <summary>
        /// Names are matched case-insensitively with the invariant culture. For example, with no
        /// name given for a Customer item type, the name "Customer" is sought. If no loaded
        /// configuration carries that name, a convention-based one is generated under it and added
        /// to the cache, so later calls with the same name find it there.
        /// </summary>
        public IImportExportConfiguration<T> FindConfigurationFor<T>(string configurationName = null, string configurationFilesPath = null) where T : class, new()
        {
            var assemblyPaths = GetAssemblyPaths(configurationFilesPath);

            if (configurationName == null)
            {
                configurationName = typeof(T).Name;
            }

            // On a cache hit, the assemblyPaths computed above are not used.
            var configurations = GetConfigurationsFor<T>(assemblyPaths);

            // The first match in list order wins when several configurations share a name. That
            // order follows the scanned files, or App_Code and then the loaded assemblies.
            var configuration = configurations.FirstOrDefault(c => string.Compare(c.ConfigurationName, configurationName, StringComparison.InvariantCultureIgnoreCase) == 0);

            if (configuration == null)
            {
                configuration = CreateConventionBasedConfigurationFor<T>();
                ((ImportExportConfiguration<T>)configuration).HasName(configurationName);
                // The cached list is replaced by a copy with the new entry appended, not extended
                // in place, so a list already handed to another caller is not changed under it.
                var updatedConfigurations = new List<IImportExportConfiguration<T>>(configurations) {configuration};
                // If two threads generate a configuration for the same T at once, the last write
                // decides which list stays cached.
                cachedConfigurations.AddOrUpdate(typeof(T), updatedConfigurations, (t, o) => updatedConfigurations);
            }

            return configuration;
        }

        /// <summary>
        /// Only .dll and .exe files directly inside the folder are returned, matched
        /// case-insensitively. A null or whitespace path gives an empty sequence, which switches
        /// the scan to assemblies already loaded.
        /// </summary>
        private IEnumerable<string> GetAssemblyPaths(string configurationFilesPath)
        {
            if (!string.IsNullOrWhiteSpace(configurationFilesPath))
            {
                return Directory.EnumerateFiles(configurationFilesPath, "*.*", SearchOption.TopDirectoryOnly)
                    .Where(f => f.ToLower().EndsWith(".dll") || f.ToLower().EndsWith(".exe"));
            }

            return Enumerable.Empty<string>();
        }

        private IEnumerable<IImportExportConfiguration<T>> GetConfigurationsFor<T>(IEnumerable<string> assemblyPaths) where T : class, new()
        {
            // A cached list is returned as is, no matter which paths this call was given.
            if (cachedConfigurations.ContainsKey(typeof(T)))
            {
                return cachedConfigurations[typeof(T)] as IEnumerable<IImportExportConfiguration<T>>;
            }

            var configurations = new List<IImportExportConfiguration<T>>();

            foreach (var path in assemblyPaths)
            {
                // A file that fails to load or scan for any reason adds nothing, and the remaining
                // files are still tried.
                try
                {
                    var assembly = Assembly.LoadFrom(path);
                    configurations.AddRange(GetConfigurationsFromAssembly<T>(assembly));
                }
                catch (Exception)
                {
                }
            }

            // The loaded assemblies are scanned both when no folder was given and when the folder
            // holds no .dll or .exe file. App_Code is loaded and scanned first, then every
            // assembly in the current AppDomain.
            if (!assemblyPaths.Any())
            {
                configurations.AddRange(GetConfigurationsFromAppCode<T>());
                AppDomain.CurrentDomain.GetAssemblies().ToList().ForEach(a =>
                {
                    configurations.AddRange(GetConfigurationsFromAssembly<T>(a));
                });
            }

            // If another thread cached a list for T first, that list stays cached and this one is
            // only returned to the caller.
            cachedConfigurations.TryAdd(typeof(T), configurations);

            return configurations;
        }

        private static IEnumerable<IImportExportConfiguration<T>> GetConfigurationsFromAssembly<T>(Assembly assembly) where T : class, new()
        {
            var configurations = new List<IImportExportConfiguration<T>>();

            // A type whose dependency is missing leaves a null in the types that did load, and
            // abstract classes and interfaces cannot be created, so all of those are passed over.
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }

            // Any non-abstract type that implements IImportExportConfiguration<T> counts,
            // including types that also serve other item types.
            var configurationTypes = types.Where(t => t != null && !t.IsAbstract && typeof(IImportExportConfiguration<T>).IsAssignableFrom(t)).ToList();

            foreach (var type in configurationTypes)
            {
                // Activator.CreateInstance needs a public parameterless constructor. A type
                // without one throws here, and that exception is caught only on the assembly-file
                // path.
                if (!(Activator.CreateInstance(type) is IImportExportConfiguration<T> configuration))
                {
                    continue;
                }

                configurations.Add(configuration);
            }

            return configurations;
        }

        /// <summary>
        /// The App_Code assembly doesn't normally get loaded when an app starts because it is loaded dynamically when needed
        /// This makes sure this assembly gets loaded too and is available in the ImportExport config loader
        /// </summary>
        private IEnumerable<IImportExportConfiguration<T>> GetConfigurationsFromAppCode<T>()
            where T : class, new()
        {
            try
            {
                // Only a FileNotFoundException, which occurs when no App_Code assembly exists, is
                // swallowed. Any other load failure propagates to the caller.
                var assembly = Assembly.Load("App_Code");

                if (assembly != null)
                {
                    return GetConfigurationsFromAssembly<T>(assembly);
                }
            }
            catch (FileNotFoundException)
            {
            }

            return Enumerable.Empty<IImportExportConfiguration<T>>();
        }

        /// <summary>
        /// Generates, at runtime, a type with no members of its own that derives from
        /// ConventionBasedImportExportConfiguration closed over T, so all its behaviour is
        /// inherited. Each call defines a new run-only dynamic assembly. The Guid suffixes keep
        /// every assembly and type name unique even when this runs more than once for the same T.
        /// </summary>
        private static IImportExportConfiguration<T> CreateConventionBasedConfigurationFor<T>() where T : class, new()
        {
            var assemblyBuilder = AssemblyBuilder.DefineDynamicAssembly(
                new AssemblyName($"ConventionBasedConfiguration_{typeof(T).Name}_{Guid.NewGuid():N}"), AssemblyBuilderAccess.Run);
            var module = assemblyBuilder.DefineDynamicModule(@"ConventionBasedConfiguration_" + typeof(T).Name);
            var typeName =$"ConventionBasedConfiguration_{typeof(T).Name}_{Guid.NewGuid():N}";
            var typeBuilder = module.DefineType(typeName);
            
            var parent = typeof(ConventionBasedImportExportConfiguration<>).MakeGenericType(typeof(T));
            typeBuilder.SetParent(parent);
            
            Type t;

            try
            {
                // Creating the subclass fails with a TypeLoadException when the generated type
                // cannot access its base. The message points at a non-public item class as the
                // cause.
                t = typeBuilder.CreateType();
            }
            catch (TypeLoadException typeLoadException)
            {
                throw new Exception("Error creating convention based configuration. Make sure your item class type is public.", typeLoadException);
            }

            if (t == null)
            {
                throw new Exception("Error creating convention based configuration. Type not found");
            }

            // The generated type declares no constructor, so the default one that TypeBuilder
            // supplies, calling the parent's parameterless constructor, is used.
            return Activator.CreateInstance(t) as IImportExportConfiguration<T>;
        }
    }
}

/*
 * Maps each item type to the ResourceManager of the embedded resource belonging to its
 * configuration class, so header text can be localized per item type. For every ".resources"
 * manifest entry, the constructor strips the suffix to get a resource class name and finds a
 * different type in the assembly with the same simple name. From that type it reads the T of the
 * IImportExportConfiguration<T> it implements. For example,
 * "App.Resources.CustomerConfiguration.resources" pairs with a CustomerConfiguration implementing
 * IImportExportConfiguration<Customer>, so Customer is mapped to that resource. Entries without
 * such a matching type are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Priberex.ImportExport.Core.Implementations
{
    /// <summary>
    /// Resourses managers for all Import Export configurations in <paramref name="assembly"/>
    /// </summary>
    public class LocalizationHelper : ILocalizationHelper
    {
        private readonly Dictionary<Type, ResourceManager> resourceManagers = new Dictionary<Type, ResourceManager>();

        public LocalizationHelper(Assembly assembly)
        {
            var resourceNames = assembly.GetManifestResourceNames();
            
            foreach (var resourceName in resourceNames)
            {
                if (resourceName.ToLowerInvariant().EndsWith(".resources"))
                {
                    var resourceClassName = resourceName.Replace(".resources", string.Empty);

                    // If no type carries this name, resourceClassType is null. No type name can
                    // then equal it, so the entry is passed over.
                    var resourceClassType = assembly.GetType(resourceClassName);

                    var configurationType = assembly.GetTypes()
                        .FirstOrDefault(t => t != resourceClassType && t.Name == resourceClassType?.Name);

                    var interfaceType = configurationType?.GetInterfaces()
                        .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() 
                                             == typeof(IImportExportConfiguration<>));

                    var classType = interfaceType?.GetGenericArguments().FirstOrDefault();
                    if (classType != null)
                    {
                        // The dictionary's Add throws if two resources resolve to the same item
                        // type.
                        resourceManagers.Add(classType, new ResourceManager(resourceClassName, assembly));
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no resource is mapped to T, when the key is missing or when its value
        /// is whitespace. This null is what lets the header resolver move on to the naming
        /// convention.
        /// </summary>
        public string GetStringIfExists<T>(string key) where T : class, new()
        {
            if (resourceManagers.TryGetValue(typeof(T), out var manager))
            {
                var localizedValue = manager.GetString(key);

                if (!string.IsNullOrWhiteSpace(localizedValue))
                {
                    return localizedValue;
                }
            }

            return null;
        }
    }
}

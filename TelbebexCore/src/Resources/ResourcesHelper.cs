using System;
using System.Collections.Generic;
using System.Linq;

namespace Telbebex.Core.Resources
{
    /// <summary>
    /// Collects the static string properties of a resource type, keyed by property name.
    /// </summary>
    public static class ResourcesHelper
    {
        /// <summary>
        /// Gets a dictionary that holds resource keys and values per given resource type.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<string, string> GetResourceSet(Type resourceType)
        {
            // Declaration of the resource key-value container
            Dictionary<string, string> resourceSet = null;
            var resourceFields = resourceType.GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .Where(pi => pi.PropertyType == typeof(string));

            foreach (var fieldInfo in resourceFields)
            {
                // The dictionary is created only on the first string property, so a type with none
                // returns null rather than an empty dictionary.
                if (resourceSet == null)
                {
                    resourceSet = new Dictionary<string, string>();
                }

                var resourceValue = fieldInfo.GetValue(null, null);
                // Static properties are read with a null target, and those whose value is null are
                // left out.
                if (resourceValue != null)
                {
                    resourceSet.Add(fieldInfo.Name, resourceValue.ToString());
                }
            }

            return resourceSet;
        }
    }
}

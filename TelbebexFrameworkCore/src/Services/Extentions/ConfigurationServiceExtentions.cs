using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Telbebex.Framework.Core.Interfaces.Services;
using Unity;

namespace Telbebex.Framework.Core.Services.Extentions
{
    /// <summary>
    /// Reads lists of configured items from the local configuration.
    /// </summary>
    public static class ConfigurationServiceExtentions
    {
        /// <summary>
        /// Reads the items kept under the key as a JSON array. Each item is created by the container
        /// (so <typeparamref name="T"/> may be an interface registered there) and filled from its JSON.
        /// </summary>
        /// <returns>The items; empty when the key has no value.</returns>
        public static IEnumerable<T> LoadFromLocalConfiguration<T>(this IConfigurationServiceBase configurationService, string key, IUnityContainer container)
        {
            List<T> items = new List<T>();

            string value = configurationService.GetLocalConfiguration(key) as string;
            if (string.IsNullOrEmpty(value))
            {
                return items;
            }

            foreach (JToken token in JArray.Parse(value))
            {
                T item = container.Resolve<T>();
                JsonConvert.PopulateObject(token.ToString(), item);
                items.Add(item);
            }

            return items;
        }
    }
}

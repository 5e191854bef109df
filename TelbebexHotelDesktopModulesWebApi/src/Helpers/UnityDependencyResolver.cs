using System;
using System.Collections.Generic;
using System.Web.Http.Dependencies;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Helpers
{
    /// <summary>
    /// Web API's dependency resolver over the program's container: the controllers get their
    /// services through their constructors.
    /// </summary>
    public class UnityDependencyResolver : IDependencyResolver
    {
        private readonly IUnityContainer container;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnityDependencyResolver"/> class.
        /// </summary>
        /// <param name="container">The program's container.</param>
        public UnityDependencyResolver(IUnityContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// Resolves a class or a registered type; null for an unregistered interface or abstract
        /// class, so Web API takes its own default service.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if ((serviceType.IsInterface || serviceType.IsAbstract) && !this.container.IsRegistered(serviceType))
            {
                return null;
            }

            return this.container.Resolve(serviceType);
        }

        /// <summary>
        /// Resolves the named registrations of the type.
        /// </summary>
        public IEnumerable<object> GetServices(Type serviceType)
        {
            return this.container.ResolveAll(serviceType);
        }

        /// <summary>
        /// The container is the program's: a request's scope is this resolver itself.
        /// </summary>
        public IDependencyScope BeginScope()
        {
            return this;
        }

        /// <summary>
        /// The container is the program's and is not disposed with Web API.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

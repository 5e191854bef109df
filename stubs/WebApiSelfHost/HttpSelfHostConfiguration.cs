// Stand-in for System.Web.Http.SelfHost.HttpSelfHostConfiguration of the package
// Microsoft.AspNet.WebApi.SelfHost, which the registry does not serve: the members the program
// calls, written from its callers.
using System;

namespace System.Web.Http.SelfHost
{
    /// <summary>
    /// The Web API configuration of a server that listens at a base address of its own.
    /// </summary>
    public class HttpSelfHostConfiguration : HttpConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HttpSelfHostConfiguration"/> class.
        /// </summary>
        /// <param name="baseAddress">The address to listen at, e.g. http://127.0.0.1:9000/.</param>
        public HttpSelfHostConfiguration(string baseAddress)
            : this(new Uri(baseAddress))
        {
        }

        private HttpSelfHostConfiguration(Uri baseAddress)
            : base(new HttpRouteCollection(baseAddress.AbsolutePath))
        {
            this.BaseAddress = baseAddress;
        }

        /// <summary>
        /// Gets the address the server listens at.
        /// </summary>
        public Uri BaseAddress { get; }
    }
}

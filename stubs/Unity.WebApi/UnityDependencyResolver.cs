// Stand-in for the Unity.WebAPI package (not served here): Web API's dependency resolver over a Unity container,
// a child container for each request scope. A type Unity cannot build resolves to null, so Web API falls back to
// its own default for it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.Dependencies;

namespace Unity.WebApi
{
    public class UnityDependencyResolver : IDependencyResolver
    {
        private readonly IUnityContainer _container;

        public UnityDependencyResolver(IUnityContainer container)
        {
            _container = container;
        }

        public IDependencyScope BeginScope() => new UnityDependencyResolver(_container.CreateChildContainer());

        public object GetService(Type serviceType)
        {
            try
            {
                return _container.Resolve(serviceType);
            }
            catch (ResolutionFailedException)
            {
                return null;
            }
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            try
            {
                return _container.ResolveAll(serviceType).ToList();
            }
            catch (ResolutionFailedException)
            {
                return Enumerable.Empty<object>();
            }
        }

        public void Dispose() => _container.Dispose();
    }
}

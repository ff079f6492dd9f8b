/*
 * Builds the Unity container that maps each service interface to its concrete class and installs
 * it as Web API's global dependency resolver. Controllers such as PhidgetTypesController then
 * receive their services through constructor injection. RegisterComponents must run once at
 * startup, before any request is handled, because controllers cannot be built until the resolver
 * is set.
 */
using SELDELOR.ZALVELIX.API.Services;
using Unity;
using Unity.WebApi;
using System.Web.Http;

namespace SELDELOR.ZALVELIX.Data
{
    public static class UnityConfig
    {
        public static void RegisterComponents()
        {
            var container = new UnityContainer();

            // register all your components with the container here
            // it is NOT necessary to register your controllers
            container.RegisterType<IActiveResidentEventLogService, ActiveResidentEventLogService>();
            // RegisterType with no lifetime manager makes Unity create a new instance each time
            // the interface is resolved, so every controller gets its own service object.
            container.RegisterType<IActiveResidentService, ActiveResidentService>();
            container.RegisterType<IActivityEventLogService, ActivityEventLogService>();
            container.RegisterType<IAmbientInvitationService, AmbientInvitationService>();
            container.RegisterType<IConfigDetailService, ConfigDetailService>();
            container.RegisterType<IConfigService, ConfigService>();
            container.RegisterType<IInteractiveActivityEventLogService, InteractiveActivityEventLogService>();
            container.RegisterType<IInteractiveActivityTypeService, InteractiveActivityTypeService>();
            container.RegisterType<IKioskService, KioskService>();
            container.RegisterType<IMediaFileService, MediaFileService>();
            container.RegisterType<IMediaPathTypeService, MediaPathTypeService>();
            // Maps the interface used by PhidgetTypesController; if an interface is left
            // unregistered here, resolving any controller that needs it fails.
            container.RegisterType<IPhidgetTypeService, PhidgetTypeService>();
            container.RegisterType<IPhidgetStyleTypeService, PhidgetStyleTypeService>();
            container.RegisterType<IResidentService, ResidentService>();
            container.RegisterType<IResponseTypeService, ResponseTypeService>();
            container.RegisterType<IRoleService, RoleService>();
            container.RegisterType<ISyncEventLogService, SyncEventLogService>();
            container.RegisterType<ITextResourceService, TextResourceService>();
            container.RegisterType<IThumbnailService, ThumbnailService>();
            container.RegisterType<IUserRoleService, UserRoleService>();
            container.RegisterType<IUserService, UserService>();

            // for Web API apps
            GlobalConfiguration.Configuration.DependencyResolver = new UnityDependencyResolver(container);
        }
    }
}

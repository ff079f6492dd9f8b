/*
 * Builds the Unity container that maps each service interface to its implementation, then makes it
 * the Web API dependency resolver, so controllers receive services through their constructors.
 * RegisterType with no lifetime manager resolves a new instance every time.
 */
using SELDELOR.ZALVELIX.API.Services;
using System.Web.Http;
using Unity;
using Unity.WebApi;
using Unity.Lifetime;

namespace SELDELOR.ZALVELIX.API
{
    public static class UnityConfig
    {
        public static void RegisterComponents()
        {
            // ABBYContext is not registered. Unity builds it as a concrete type with its
            // parameterless constructor, so each service gets its own new context.
            var container = new UnityContainer();

            // register all your components with the container here
            // it is NOT necessary to register your controllers

            container.RegisterType<IActiveResidentEventLogService, ActiveResidentEventLogService>();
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
            container.RegisterType<IPhidgetService, PhidgetService>();
            container.RegisterType<IPhidgetStyleTypeService, PhidgetStyleTypeService>();
            container.RegisterType<IPhidgetTypeService, PhidgetTypeService>();
            container.RegisterType<IResidentService, ResidentService>();
            container.RegisterType<IResponseTypeService, ResponseTypeService>();
            container.RegisterType<IRoleService, RoleService>();
            container.RegisterType<ISyncEventLogService, SyncEventLogService>();
            container.RegisterType<ITextResourceService, TextResourceService>();
            container.RegisterType<IThumbnailService, ThumbnailService>();
            container.RegisterType<IUserRoleService, UserRoleService>();
            container.RegisterType<IUserService, UserService>();

            // Must run after every registration; from here, Web API resolves controllers and their
            // dependencies through this container.
            GlobalConfiguration.Configuration.DependencyResolver = new UnityDependencyResolver(container);
        }
    }
}

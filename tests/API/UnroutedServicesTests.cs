/*
 * Calls services that no route reaches, resolving each through LocalApi.Resolve so that the
 * program's Unity container builds it. Service methods return tasks, which the test blocks on with
 * Result or Wait. Ids returned by one service feed the next: a phidget type for a phidget, and a
 * role and a user for a user role.
 */
using System.Linq;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;
using Xunit;
using Thumbnail = SELDELOR.ZALVELIX.API.Models.Thumbnail;

namespace SELDELOR.Tests.Api
{
    public class UnroutedServicesTests
    {
        [Fact]
        public void ServicesNoRouteReaches_WorkAsUnityBuildsThem()
        {
            TestEnvironment.ResetDatabase();
            var typeId = LocalApi.Resolve<IPhidgetTypeService>().Post(new PhidgetType { Description = "Button" }).Result;
            var phidgets = LocalApi.Resolve<IPhidgetService>();
            var phidgetId = phidgets.Post(new Phidget { Description = "Button 1", PhidgetTypeId = typeId }).Result;
            // The PUT body has no type id, yet the type still reads Button, so Put keeps the
            // phidget's type link.
            phidgets.Put(phidgetId, new Phidget { Description = "Big button" }).Wait();
            Assert.Equal(("Big button", "Button"), (phidgets.GetAll().Result.Single().Description, phidgets.GetAll().Result.Single().PhidgetType.Description));

            var styles = LocalApi.Resolve<IPhidgetStyleTypeService>();
            var styleId = styles.Post(new PhidgetStyleType { Description = "Toggle" }).Result;
            Assert.Equal("Toggle", styles.GetById(styleId).Result.Description);

            var responseTypes = LocalApi.Resolve<IResponseTypeService>();
            responseTypes.Post(new ResponseType { Description = "Radio", ResponseTypeCategoryId = 2, IsRotational = true }).Wait();
            // One response type is rotational and the other random, so each filter must return
            // exactly its own one.
            responseTypes.Post(new ResponseType { Description = "Photos", ResponseTypeCategoryId = 1, IsRandom = true }).Wait();
            Assert.Equal("Radio", responseTypes.GetRotationalTypes().Result.Single().Description);
            Assert.Equal("Photos", responseTypes.GetRandomTypes().Result.Single().Description);

            var roleId = LocalApi.Resolve<IRoleService>().Post(new Role { Description = "Admin" }).Result;
            var users = LocalApi.Resolve<IUserService>();
            var userId = users.Post(new User { Username = "carer", Password = "a" }).Result;
            // The PUT sends only a new password, and the user is still found by the username
            // carer.
            users.Put(userId, new User { Password = "b" }).Wait();
            Assert.Equal(("b", 1), (users.GetByUsername("carer").Result.Password, users.GetCount().Result));
            var userRoles = LocalApi.Resolve<IUserRoleService>();
            userRoles.Post(new UserRole { UserId = userId, RoleId = roleId }).Wait();
            Assert.Equal("Admin", userRoles.GetByUser(userId).Result.Single().Role.Description);

            var thumbnails = LocalApi.Resolve<IThumbnailService>();
            // The true flag is passed on post, put and get alike. GetAll(false) coming back empty
            // shows that nothing was stored under false.
            var thumbnailId = thumbnails.Post(new Thumbnail { Image = new byte[] { 5 } }, true).Result;
            thumbnails.Put(thumbnailId, new Thumbnail { Image = new byte[] { 6 } }, true).Wait();
            Assert.Equal(6, thumbnails.GetById(thumbnailId, true).Result.Image[0]);
            Assert.Empty(thumbnails.GetAll(false).Result);
        }
    }
}

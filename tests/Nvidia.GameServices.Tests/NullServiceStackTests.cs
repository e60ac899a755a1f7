/*
 * Tests the null service stack. The null factory creates a manager that is already Initialized,
 * runs OnInitialized callbacks at once, and raises Disposing with itself as the data. Its identity
 * manager, data validator, data objects and account throw NotImplementedException on use.
 */
using System;
using Nvidia.GameServices.Configuration;
using Xunit;

namespace Nvidia.GameServices.Tests
{
    public class NullServiceStackTests
    {
        [Fact]
        public void FactoryCreatesAnInitializedManagerThatThrowsOnUse()
        {
            var factory = new Null.GameServiceEntityFactory();
            var manager = factory.CreateServiceManager(1, default(Features), default(LogLevel), null, null, false, null);

            Assert.Equal(ServiceManagerState.Initialized, manager.State);
            IServiceManager initialized = null;
            // The manager is already initialized, so the callback has run by the time the next
            // line checks it.
            manager.OnInitialized(x => initialized = x);
            Assert.Same(manager, initialized);

            object disposing = null;
            // The event data, not the sender, is what the test expects to be the manager.
            manager.Disposing += (sender, args) => disposing = args.Data;
            manager.Dispose();
            Assert.Same(manager, disposing);

            Assert.Throws<NotImplementedException>(() => manager.Identity.SignOutAccount(1));
            Assert.Throws<NotImplementedException>(() => manager.DataValidator.Validate(factory.CreateAuthenticationData()));
            Assert.Throws<NotImplementedException>(() => factory.CreateRegistrationData().Email);
            Assert.Throws<NotImplementedException>(() => factory.CreateThirdPartyRegistrationData().ThirdPartyId);
            Assert.Throws<NotImplementedException>(() => factory.CreateAuthenticationData().UserToken);
            Assert.Throws<NotImplementedException>(() => new Null.Account().Id);
        }
    }
}

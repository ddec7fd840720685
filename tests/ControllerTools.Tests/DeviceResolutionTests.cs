/*
 * Checks DeviceResolutionService: a name given to Add is registered but resolves only after Update
 * gives it an address, and a later update replaces an earlier one, so 4 then 9 resolves to 9.
 * Updating a name that was never added neither registers it nor makes it resolve.
 */
using PrivaZo.ControllerTools.Communication;
using Xunit;

namespace ControllerTools.Tests
{
    public class DeviceResolutionTests
    {
        [Fact]
        public void RegisteredNamesResolveToTheirLastAddressAndUnknownNamesAreRefused()
        {
            var service = new DeviceResolutionService();
            byte address;
            service.Add("Remote");
            Assert.True(service.IsRegisteredDevice("Remote"));
            Assert.False(service.Resolve("Remote", out address));

            service.Update("Remote", 4);
            service.Update("Remote", 9);
            Assert.True(service.Resolve("Remote", out address));
            Assert.Equal(9, address);

            service.Update("Other", 5);
            Assert.False(service.IsRegisteredDevice("Other"));
            Assert.False(service.Resolve("Other", out address));
        }
    }
}

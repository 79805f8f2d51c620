// Stand-in for the Plugin.DeviceInfo package: only the members BRINOREL calls, working on the stand-in phone.
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public interface IDeviceInfo
    {
        string Id { get; }
    }
}

namespace Plugin.DeviceInfo
{
    /// <summary>The phone sets Current with its own device id.</summary>
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; set; }
    }

    public class PhoneDeviceInfo : IDeviceInfo
    {
        public PhoneDeviceInfo(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}

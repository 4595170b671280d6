/*
 * Pairs an integer handle with a device information record.
 */
namespace ElroRel
{
    public class DeviceItem
    {
        public int handle;
        public MelvatecModInt.DEV_INFO_TYPE device;
    }
}

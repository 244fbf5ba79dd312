/*
 * Opens the store at a given location through the native plugin interface.
 */
namespace Magic
{
    public static class Wand
    {
        public static void OpenGmg(string location)
        {
            PluginInterface.NativeInstance.OpenStoreToApp(location);
        }
    }
}

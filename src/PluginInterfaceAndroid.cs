/// <summary>
/// An empty subclass that adds nothing to PluginInterface's members.
/// </summary>
public class PluginInterfaceAndroid : PluginInterface
{
}

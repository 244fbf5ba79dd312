/// <summary>
/// An enumeration whose only member, None, is also its default value.
/// </summary>
public enum IAPKey
{
    None
}

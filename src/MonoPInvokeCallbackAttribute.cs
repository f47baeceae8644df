/// <summary>
/// Attribute taking a delegate type that its constructor ignores.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(System.Type type) { }
}

/// <summary>
/// The build flavours; ProjectRoot holds one ApplicationDetails for each, in this order.
/// </summary>
public enum ApplicationSkin
{
    Default,
}

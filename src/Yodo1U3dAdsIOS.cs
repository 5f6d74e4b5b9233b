/// <summary>
/// Declares an empty class with no members, so it holds no state and does nothing on its own.
/// </summary>
public class Yodo1U3dAdsIOS
{
}

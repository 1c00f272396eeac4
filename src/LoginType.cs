/// <summary>
/// How the player signs in; the name goes into the API path (/register/Fast, /login/new/WeiXin).
/// </summary>
public enum LoginType
{
    Fast,
    WeiXin,
    Facebook,
}

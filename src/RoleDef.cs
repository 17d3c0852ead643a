/// <summary>
/// Role of a user id (UserDef.type); each role has its own value.
/// </summary>
public static class RoleDef
{
    public const byte Robot_RED1 = 1;
    public const byte Robot_RED2 = 2;
    public const byte Robot_RED3 = 3;
    public const byte Robot_RED4 = 4;
    public const byte Robot_RED5 = 5;
    public const byte Robot_BASE = 6;
    public const byte Client_MC = 7;
    public const byte Env_ISLAND = 8;
    public const byte Env_MAINBUFF = 9;
    public const byte Env_AIRPORT = 10;
    public const byte Env_MAG = 11;
    public const byte Env_FIREPOINT = 12;
    public const byte Env_TIM = 13;
    public const byte Env_GROUNDLIGHT = 14;
}

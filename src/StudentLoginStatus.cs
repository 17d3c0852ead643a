/// <summary>
/// Values of ClientDataManager.studentLoginStatus.
/// </summary>
public static class StudentLoginStatus
{
    public const int NonConnected = 0;
    public const int Connected = 1;
    public const int Error = 2;
}

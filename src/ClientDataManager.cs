/// <summary>
/// The client's shared data.
/// </summary>
public class ClientDataManager
{
    static ClientDataManager m_ins;

    /// <summary>
    /// Student PC link status, one of StudentLoginStatus.
    /// </summary>
    public int studentLoginStatus;

    public static ClientDataManager Instance
    {
        get
        {
            if (m_ins == null)
            {
                m_ins = new ClientDataManager();
            }
            return m_ins;
        }
    }
}

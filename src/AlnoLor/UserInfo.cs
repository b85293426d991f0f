namespace AlnoLor
{
    /// <summary>
    /// A chat partner as the socket server describes one.
    /// </summary>
    public class UserInfo
    {
    }
}

namespace ForbiddenKey
{
    /// <summary>
    /// Which forbidden-word list applies: chat text or an entered name.
    /// </summary>
    public enum FbdKey
    {
        chat,
        enterName
    }
}

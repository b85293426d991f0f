/// <summary>
/// Button texts that are shown as they are, without localisation.
/// </summary>
public static class BlankTexts
{
    public const string QUIT = "Quit";
}

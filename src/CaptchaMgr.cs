using System;

/// <summary>
/// Makes the short code that the AFK window asks the player to type back.
/// </summary>
public static class CaptchaMgr
{
    private const string CHARACTERS = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
    private const int LENGTH = 4;
    private static readonly Random s_random = new Random();

    public static string GetCaptcha()
    {
        char[] code = new char[LENGTH];
        lock (s_random)
        {
            for (int i = 0; i < LENGTH; i++)
            {
                code[i] = CHARACTERS[s_random.Next(CHARACTERS.Length)];
            }
        }
        return new string(code);
    }
}

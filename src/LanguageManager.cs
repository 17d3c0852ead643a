/// <summary>
/// Texts shown in the client's language. The keys are the texts of the default language (Simplified
/// Chinese, the first LanguageOption); no table for another language ships, so a key is its own text.
/// </summary>
public static class LanguageManager
{
    public static string GetString(string key)
    {
        return key;
    }
}

namespace Utils
{
    public class Localization
    {
        // No translations ship, so every key gives its default text.
        public static string GetLocString(string key, string defaultValue)
        {
            return defaultValue;
        }
    }
}

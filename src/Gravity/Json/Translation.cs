namespace Gravity.Json
{
    /// <summary>
    /// Rows of the language tables (LanguageContainer, TranslationKeyContainer,
    /// TranslationValueContainer) as read from their JSON files.
    /// </summary>
    public class Translation
    {
    }

    public class TranslationKey
    {
    }

    public class TranslationValue
    {
    }
}

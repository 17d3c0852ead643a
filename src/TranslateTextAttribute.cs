using System;

/// <summary>
/// Marks a text field whose content is a LanguageManager key.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TranslateTextAttribute : Attribute
{
}

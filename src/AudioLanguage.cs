/*
 * Supplies a fixed set of two-letter audio language codes as selectable objects, whose ToString
 * returns the code so a bound list control can display it without a template.
 */
using System.Collections.Generic;

public class AudioLanguage
{
    public string Name { get; set; }

    /// <summary>
    /// Returns Name unchanged, which is null for an instance created without setting it.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// Builds a new list on every call, so a caller may reorder or edit its copy without affecting
    /// others; entries appear in exactly this order.
    /// </summary>
    public static List<AudioLanguage> GetLanguageChoices()
    {
        return new List<AudioLanguage>
        {
            new AudioLanguage { Name = "EN" },
            new AudioLanguage { Name = "DK" },
            new AudioLanguage { Name = "ES" },
            new AudioLanguage { Name = "IT" },
            new AudioLanguage { Name = "NO" },
            new AudioLanguage { Name = "SE" },
            new AudioLanguage { Name = "FI" },
            new AudioLanguage { Name = "DE" },
            new AudioLanguage { Name = "PT" },
            new AudioLanguage { Name = "FR" },
            new AudioLanguage { Name = "PL" },
            new AudioLanguage { Name = "HU" },
            new AudioLanguage { Name = "ET" },
            new AudioLanguage { Name = "LT" },
            new AudioLanguage { Name = "LV" },
            new AudioLanguage { Name = "BG" },
            new AudioLanguage { Name = "RO" },
            new AudioLanguage { Name = "SL" },
            new AudioLanguage { Name = "SR" },
            new AudioLanguage { Name = "HR" },
            new AudioLanguage { Name = "AR" },
            new AudioLanguage { Name = "FA" },
            new AudioLanguage { Name = "NL" },
            new AudioLanguage { Name = "RU" }
        };
    }
}

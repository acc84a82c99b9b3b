using System.Collections.Generic;

/// <summary>
/// The game's settings by key.
/// </summary>
public static class Config
{
    static readonly Dictionary<string, object> values = new Dictionary<string, object>()
    {
        // The level each menu character's skin unlocks at, in menu order.
        { "UNLOCK_SKIN_LV", "0#5#12#20" }
    };

    public static object Get(string key)
    {
        return values[key];
    }
}

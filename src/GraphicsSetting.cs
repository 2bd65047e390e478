/// <summary>
/// Graphics quality chosen in the menu. Fastest and Low are other names of Performant: the setting
/// that stops the pulses.
/// </summary>
public enum GraphicsSetting
{
    Pretty,
    Funk,
    Performant,
    Fastest = Performant,
    Low = Performant
}

namespace ASSParser
{
    /// <summary>
    /// The parameters of a line in the [Events] section, named as in its "Format:" line.
    /// </summary>
    internal enum ASSEventsParam
    {
        Layer,
        Start,
        End,
        Style,
        Name,
        MarginL,
        MarginR,
        MarginV,
        Effect,
        Text
    }
}

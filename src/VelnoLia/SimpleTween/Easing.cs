namespace VelnoLia.SimpleTween
{
    /// <summary>
    /// EaseOut (the default) starts fast and slows down, EaseIn starts slow and speeds up, EaseKick
    /// reaches the end value halfway and comes back to the start.
    /// </summary>
    public enum Easing
    {
        EaseOut,
        EaseIn,
        EaseKick
    }
}

/*
 * Defines two time modes; RealTime is value zero, so it is the default.
 */
namespace AnimationContainersPMGUI
{
    public enum TimeMode
    {
        RealTime,
        GameTime,
    }
}

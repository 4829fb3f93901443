/*
 * Seven body slots numbered 0 to 6, so Count equals 7.
 */
namespace PRIVARA.Character
{
    public enum BodySlotType
    {
        Hair,
        Hands,
        Head,
        Legs,
        Torso,
        Feet,
        Skin,
        Count
    }
}

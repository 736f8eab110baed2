/*
 * Numbers each audio group from 1 to 10, with NULL as 0.
 */
namespace GalriLor
{
    public enum AudioGroup
    {
        NULL = 0,
        EARTH = 1,
        JUPITER = 2,
        MARS = 3,
        MERCURY = 4,
        MOON = 5,
        NEPTUNE = 6,
        SATURN = 7,
        SUN = 8,
        URANUS = 9,
        VENUS = 10,
    }
}

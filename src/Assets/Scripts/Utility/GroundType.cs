/*
 * Ground surface types a level can have.
 */
namespace Utils
{
    public enum GroundType
    {
        Sand,
        Stone,
        Snow
    }
}

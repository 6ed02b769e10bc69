/*
 * A match result: no one, player 1 or player 2.
 */
namespace Utils
{
    public enum Winner
    {
        None,
        Player1,
        Player2
    }
}

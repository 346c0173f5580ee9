/// <summary>
/// Base of the game's screens.
/// </summary>
public class Messenger
{
}

/// <summary>
/// The five states of play: Start, Main, Stop, Over and Aid.
/// </summary>
public enum GameState
{
	Start,
	Main,
	Stop,
	Over,
	Aid
}

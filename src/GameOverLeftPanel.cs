/// <summary>
/// Left branch of the game-over screen; GameOverUI listens to its slide events.
/// </summary>
public class GameOverLeftPanel : MenuTranslationToScreen
{
}

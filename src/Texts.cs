/// <summary>
/// Holds fixed title and text pairs that match the two strings CMessageBox.Show takes. Each Message
/// is read-only after construction, and every shared instance is built once when the class is first
/// used, so the same objects serve every caller.
/// </summary>
public static class Texts
{
    public class Message
    {
        public readonly string Title;
        public readonly string Text;

        public Message(string title, string text)
        {
            Title = title;
            Text = text;
        }
    }

    public static readonly Message GOOGLE_PLAY = new Message("Google Play", "Sign in to Google Play Games?");
    public static readonly Message EXIT_GAME = new Message("Exit", "Do you want to exit the game?");
    public static readonly Message ERASE_CAREER = new Message("Erase career", "Do you really want to erase your career?");
    public static readonly Message ERASE_GAME_CAREER = new Message("Career level", "A game is in progress. Quit it and play this level?");
    public static readonly Message ERASE_GAME_SETTINGS = new Message("Difficulty", "A game is in progress. Quit it and change the difficulty?");
}

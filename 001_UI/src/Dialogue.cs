/// <summary>
/// One line of story dialogue, holding the speaker side, a portrait id, the shown name and the
/// text, all fixed at construction.
/// </summary>
public class Dialogue {
    public enum DialogueSpeaker {
        Player, Npc
    }
    public Dialogue(DialogueSpeaker speaker, int halfId, string name, string content) {
        Speaker = speaker;
        HalfId = halfId;
        Name = name;
        Content = content;
    }

	public DialogueSpeaker Speaker { get; private set; }
	public int HalfId { get; private set; }
	public string Name { get; private set; }
	public string Content { get; private set; }

}

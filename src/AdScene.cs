/// <summary>
/// Plain data holder that pairs a scene id string with a queue id.
/// </summary>
public class AdScene
{
    public string SceneId;
    public int QueueId;

    public AdScene(string sceneId, int queueId)
    {
        SceneId = sceneId;
        QueueId = queueId;
    }
}

/*
 * Playback modes for a battle: a normal fight, a replay, or an episode.
 */
namespace Battle
{
    /// <summary>
    /// 战斗播放方式：正常战斗、回放、剧情
    /// </summary>
    public enum PlayType
    {
        Normal,
        Replay,
        Episode
    }
}

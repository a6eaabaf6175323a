/*
 * Lets any UITweener be handed to QueueAnimator.Add with method-call syntax.
 */
namespace Common
{
    /// <summary>
    /// 把动画加入战斗动画队列(QueueAnimator)
    /// </summary>
    public static class UITweenerQueueExts
    {
        public static void AddToQueue(this UITweener tweener)
        {
            QueueAnimator.Add(tweener);
        }
    }
}

/*
 * Adds nothing of its own; it works purely through SimpleTask.
 */
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class NpcTaskHandler : SimpleTask
    {
        public NpcTaskHandler()
        {

        }
    }
}

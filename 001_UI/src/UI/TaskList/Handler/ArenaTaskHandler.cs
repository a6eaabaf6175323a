/*
 * Adds no behaviour of its own; everything comes from SimpleTask.
 */
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class ArenaTaskHandler : SimpleTask
    {
        public ArenaTaskHandler()
        {

        }
    }
}

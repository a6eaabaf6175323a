/*
 * Adds no behaviour; this task relies wholly on SimpleTask.
 */
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class RecuitTaskHandler : SimpleTask
    {
        public RecuitTaskHandler()
        {

        }

    }
}

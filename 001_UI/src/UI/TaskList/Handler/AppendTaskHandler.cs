/*
 * Only passes CheckTask through to SimpleTask, so it behaves exactly like the base task.
 */
using TaskLib.Tasks;

namespace UI.TaskList.Handler
{
    public class AppendTaskHandler : TaskLib.Tasks.SimpleTask 
    {
        public AppendTaskHandler()
        {

        }

        protected override bool CheckTask(TaskLib.MessageData msg)
        {
            return base.CheckTask(msg);
        }
    }
}

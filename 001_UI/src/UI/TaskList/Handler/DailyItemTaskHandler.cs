/*
 * Only a constructor; SimpleTask supplies every behaviour this task uses.
 */
using Common;
using TaskLib.Tasks;

namespace UI.TaskList.Handler
{
    public class DailyItemTaskHandler : SimpleTask
    {
        public DailyItemTaskHandler()
        {

        }

    }
}

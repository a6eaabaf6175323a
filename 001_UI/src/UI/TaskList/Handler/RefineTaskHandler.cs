/*
 * Only a constructor; everything else is inherited from SimpleTask.
 */
using Common;
using TaskLib.Tasks;

namespace UI.TaskList.Handler
{
    public class RefineTaskHandler : SimpleTask
    {
        public RefineTaskHandler()
        {

        }

    }
}

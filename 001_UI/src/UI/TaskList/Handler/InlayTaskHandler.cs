/*
 * Adds no behaviour; every task method is inherited from SimpleTask.
 */
using TaskLib.Tasks;
using Common;

namespace UI.TaskList.Handler
{
    public class InlayTaskHandler : SimpleTask
    {
        public InlayTaskHandler()
        {

        }

    }
}

/*
 * Fire-and-forget helpers for tasks that are already running. With no action they do nothing; with
 * one, they attach a continuation that runs once the task ends, whatever its outcome.
 */
using System;
using System.Threading.Tasks;

namespace selbevia.hub.Lib.Extentions
{
    public static class TaskExtentions
    {
        public static void Forget(this Task task, Action finallyAction = null)
        {
            if (finallyAction != null)
            {
                task.ContinueWith(t => {
                    finallyAction.Invoke();
                });
            }
        }

        public static void Forget<T>(this Task<T> task, Action<T> finallyAction = null)
        {
            if (finallyAction != null)
            {
                task.ContinueWith(t => {
                    // Reading Result of a faulted or cancelled task throws inside the
                    // continuation, so the action does not run in those cases.
                    finallyAction.Invoke(t.Result);
                });
            }
        }
    }
}

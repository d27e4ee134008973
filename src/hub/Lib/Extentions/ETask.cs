/*
 * Task subclass that only forwards each Task constructor, so instances begin unstarted like plain
 * Tasks, plus two static polling helpers. WaitWhile and WaitUntil check the condition first, then
 * wait at least repeat milliseconds between checks, with no timeout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace selbevia.hub.Lib.Extentions
{
    public class ETask : Task
    {
        public ETask(Action action) : base(action)
        {
        }

        public ETask(Action action, CancellationToken cancellationToken) : base(action, cancellationToken)
        {
        }

        public ETask(Action action, TaskCreationOptions creationOptions) : base(action, creationOptions)
        {
        }

        public ETask(Action<object> action, object state) : base(action, state)
        {
        }

        public ETask(Action action, CancellationToken cancellationToken, TaskCreationOptions creationOptions) : base(action, cancellationToken, creationOptions)
        {
        }

        public ETask(Action<object> action, object state, CancellationToken cancellationToken) : base(action, state, cancellationToken)
        {
        }

        public ETask(Action<object> action, object state, TaskCreationOptions creationOptions) : base(action, state, creationOptions)
        {
        }

        public ETask(Action<object> action, object state, CancellationToken cancellationToken, TaskCreationOptions creationOptions) : base(action, state, cancellationToken, creationOptions)
        {
        }

        public static async Task WaitWhile(Func<bool> func, int repeat = 16)
        {
            // A condition that is already false returns at once. With repeat 16 and a condition
            // that turns false after 40 ms, checks at about 0, 16 and 32 ms see true, and the loop
            // ends after roughly three delays.
            while (func.Invoke())
            {
                await Task.Delay(repeat);
            }
        }

        public static async Task WaitUntil(Func<bool> func, int repeat = 16)
        {
            while (!func.Invoke())
            {
                await Task.Delay(repeat);
            }
        }
    }
}
